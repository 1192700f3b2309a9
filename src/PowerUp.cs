using System;
using UnityEngine;

/// <summary>
/// One kind of power-up box content: its icon and which level it raises.
/// </summary>
[Serializable]
public class PowerUp
{
    public Sprite icon;
    public PowerUpType type;
}

public enum PowerUpType { Shot, HomingMissile, HomingLaser, Shotgun, ShockWave }
