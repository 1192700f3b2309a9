/*
 * Static Unity tag names and integer layer indices, used in place of literals elsewhere; for
 * example, Shooter uses them to choose the PlayerBullet or EnemyBullet layer.
 */
using UnityEngine;

public static class TagNames
{
    public static string Player = "Player";
    public static string Enemy = "Enemy";
    public static string Wall = "Wall";
    public static string Bullet = "Bullet";
    public static string MainCamera = "MainCamera";
    public static string GameController = "GameController";
    public static string Default = "Default";
    public static string Untagged = "Untagged";
}

public static class Layers
{
    public static int Player = 10;
    public static int Enemy = 11;
    public static int PlayerBullet = 12;
    public static int EnemyBullet = 13;
}
