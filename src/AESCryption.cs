using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES (CBC, PKCS7) with UTF-8 key and IV; the cipher text is Base64. Used for the save file.
/// </summary>
public static class AESCryption
{
    public static string Encrypt(string text, string key, string iv)
    {
        using (Aes aes = Aes.Create())
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            bytes = aes.CreateEncryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv)).TransformFinalBlock(bytes, 0, bytes.Length);
            return Convert.ToBase64String(bytes);
        }
    }

    public static string Decrypt(string text, string key, string iv)
    {
        using (Aes aes = Aes.Create())
        {
            byte[] bytes = Convert.FromBase64String(text);
            bytes = aes.CreateDecryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv)).TransformFinalBlock(bytes, 0, bytes.Length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
