using System;
using UnityEngine;

/// <summary>
/// A selectable ship: shown in the armor list, unlocked for its cost, spawned from its prefab.
/// </summary>
[Serializable]
public class Armor
{
    public string armorName;
    public string info;
    public Sprite sprite_character;
    public int cost;
    public PlayerFrame playerPrefab;
}
