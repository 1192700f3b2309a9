/*
 * Static 2D math helpers: a cross product, a signed angle built from it, and a compact number
 * formatter with K and M suffixes.
 */
using UnityEngine;

public class MathAssistant
{
    /// <summary>
    /// 外積計算
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static float Cross2D(Vector2 a, Vector2 b)
    {
        // The z component of the 3D cross product, positive when b lies counterclockwise from a.
        return a.x * b.y - a.y * b.x;
    }

    /// <summary>
    /// 符号付きでスカラー角度を割り出す
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    public static float AngleWithSign(Vector2 from, Vector2 to)
    {
        float angle = Vector2.Angle(from, to);
        float cross = Cross2D(from, to);

        // A zero cross product means the vectors are parallel, so the unsigned 0 or 180 is
        // returned as is.
        if (cross == 0) return angle;

        return angle * Mathf.Sign(cross);
    }

    /// <summary>
    /// Int型の値を、k(1000),M(1000000)単位の文字列に変換する,
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string IntToString(int value)
    {
        int _value = value;
        int million = _value / 1000000;
        _value -= million * 1000000;
        int thousand = _value / 1000;
        _value -= thousand * 1000;

        if (million > 0)
        {
            // Only thousands reach the decimals: 1,250,000 gives million 1 and thousand 250, which
            // formats as 1.25M.
            return (million + thousand / 1000f).ToString("F2") + "M";
        }
        else if (thousand > 0)
        {
            return (thousand + _value / 1000f).ToString("F2") + "K";
        }
        else
        {
            return _value.ToString();
        }
    }
}
