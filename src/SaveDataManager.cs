/*
 * Holds the game's save data in one static SaveData and moves it to and from a single file. Load
 * runs in Awake, ahead of default-order scripts, and either reads the file or creates fresh data.
 * Save writes the data out as encrypted JSON.
 */
using UnityEngine;
using System.IO;

[DefaultExecutionOrder(-1)]
public class SaveDataManager : MonoBehaviour
{
    public static SaveData saveData;

    private void Awake()
    {
        Load();
    }
    public void Save()
    {
        string str = JsonUtility.ToJson(saveData);
        // The JSON from JsonUtility is passed through AESCryption.Encrypt, and the file is
        // overwritten because append is false.
        string data = AESCryption.Encrypt(str, "0000000000000000", "0000000000000000");

        StreamWriter writer = new StreamWriter(GetSaveDataPath(), false);
        writer.Write(data);
        writer.Flush();
        writer.Close();
    }
    public void Load()
    {
        if (File.Exists(GetSaveDataPath()))
        {
            StreamReader reader = new StreamReader(GetSaveDataPath());
            string str = reader.ReadToEnd();
            reader.Close();
            // The text is decrypted with the same two strings that Save uses, then parsed back
            // with JsonUtility.
            string data = AESCryption.Decrypt(str, "0000000000000000", "0000000000000000");
            saveData = JsonUtility.FromJson<SaveData>(data);
        }
        else
        {
            saveData = new SaveData();
        }
    }
    /// <summary>
    /// Starts the data anew and writes it as Save does, so a later Save does not bring the old data back.
    /// </summary>
    public void DeleteData()
    {
        saveData = new SaveData();
        Save();
    }
    
    public static string GetSaveDataPath()
    {
        return Application.persistentDataPath + "/Save Data.json";
    }
}
