/*
 * Tracks the run's score, coins and power-ups, and maps a wave number to a letter grade. AddScore
 * scales each gain by the stage generator's RankFromStart, so it relies on the GameManager found
 * in Start.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    private GameManager gameManager;

    public int Score { get; set; }
    public int Coin { get; set; }
    public int PowerUp { get; set; }

    private void Start()
    {
        gameManager = GameManager.FindGameManager();
    }
    private void Update()
    {
        
    }
    public void AddScore(int value)
    {
        // Example: with startRank 1 and rank 12, a value of 100 adds 1200. In the tutorial
        // RankFromStart is 1, so the value is added unchanged.
        Score += value * gameManager.stageGenerator.RankFromStart;
    }
    public void AddCoin(int value)
    {
        Coin += value;
    }

    public static string GetGrade(int wave)
    {
        // Each test is strictly greater than. A wave of exactly 150 grades "S+", and any wave of
        // 10 or less, zero and negatives included, grades "C".
        if (wave > 150)
        {
            return "S++";
        }
        else if (wave > 135)
        {
            return "S+";
        }
        else if (wave > 120)
        {
            return "S";
        }
        else if (wave > 100)
        {
            return "A++";
        }
        else if (wave > 85)
        {
            return "A+";
        }
        else if (wave > 70)
        {
            return "A";
        }
        else if (wave > 60)
        {
            return "B++";
        }
        else if (wave > 45)
        {
            return "B+";
        }
        else if (wave > 30)
        {
            return "B";
        }
        else if (wave > 20)
        {
            return "C++";
        }
        else if (wave > 10)
        {
            return "C+";
        }
        else
        {
            return "C";
        }
    }
}
