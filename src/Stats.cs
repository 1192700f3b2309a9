/*
 * Serializable containers for saved progress, settings, play statistics and a run's result, plus a
 * small hours-minutes-seconds counter. SaveData's field initializers give a newly created save an
 * allocated instance of each section.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region 簡易ゲーム状態保存

[Serializable]
public class SaveData
{
    public PlayData playData = new PlayData();
    public long highScore;
    public int coin;
    public int unlockedStories;
    public GameSettings gameSettings = new GameSettings();
    public KeyConfig keyConfig = new KeyConfig();
    public List<string> unlockedArmors = new List<string>();
    public bool isFirstPlay = true;
    public bool isRequestedReview;
}

[Serializable]
public class StageStats
{
    public int highScore;
    public int maxLevel;
}

[Serializable]
public class GameSettings
{
    [Range(0, 1)] public float bgmVolume = 0.5f;
    [Range(0, 1)] public float seVolume = 0.5f;
    [Range(0.5f, 2)] public float touchSensivity = 1f;
    public Language language;

    public void SetDefault()
    {
        // Resets volumes and sensitivity but leaves the language unchanged.
        bgmVolume = 0.5f;
        seVolume = 0.5f;
        touchSensivity = 1f;
    }
}

#endregion

#region プレイデータ

[Serializable]
public class PlayData
{
    //プレイ時間
    public SimpleTimeSpan playTime;
    //プレイ回数
    public int gamePlayedTimes;
    //被ダメージ回数
    public int damagedTimes;
    //倒した敵の数
    public int enemiesDefeated;
    //倒したボスの数
    public int bossesDefeated;

}

[Serializable]
public struct SimpleTimeSpan
{
    public int hours;
    public int minutes;
    public int seconds;

    public void Add(int h, int m, int s)
    {
        // Converts everything to seconds and adds them one at a time, carrying into minutes and
        // hours: 125 seconds added to 0h 59m 0s gives 1h 1m 5s. A negative total adds nothing.
        int sum = h * 3600 + m * 60 + s;

        for (int i = 0; i < sum; i++)
        {
            seconds++;

            if (seconds >= 60)
            {
                seconds -= 60;
                minutes++;

                if (minutes >= 60)
                {
                    minutes -= 60;
                    hours++;
                }
            }
        }
    }

    public SimpleTimeSpan(int h, int m, int s)
    {
        // A struct constructor must assign every field before calling Add. Going through Add also
        // normalizes the input, so (0, 90, 0) becomes 1h 30m 0s.
        hours = 0;
        minutes = 0;
        seconds = 0;

        Add(h, m, s);
    }

    public override string ToString()
    {
        // Minutes and seconds are padded to two digits but hours are not, so 1h 5m 3s prints as
        // 1h05m03s.
        string m = (minutes >= 10) ? minutes.ToString() : "0" + minutes.ToString();
        string s = (seconds >= 10) ? seconds.ToString() : "0" + seconds.ToString();

        return hours + "h" + m + "m" + s + "s";
    }
}
#endregion

public class Result
{
    public long score;
    public int coins;
    public int recovaryItems;
    public int reachedWave;
}
