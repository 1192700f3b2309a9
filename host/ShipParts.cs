// The ship's play values on an armor's player prefab: speed, gauges, blade, hyper, its weapons and options.
using UnityEngine;

public static class ShipParts
{
    /// <summary>Sets the body's values and hands it its weapons (the body's Shooters, made in power-up order)
    /// and the frame's options.</summary>
    public static void Equip(PlayerFrame frame)
    {
        PlayerController ship = frame.body;
        ship.speed = 5;
        ship.weapons = ship.GetComponentsInChildren<Shooter>();
        ship.options = frame.GetComponentsInChildren<Option>();
        ship.optionInterval = 0.6f;
        PlayerController.SubWeapons sub = ship.subWeapons;
        sub.bladeChargeSpeed = 25;
        sub.bladeRange = 2;
        sub.bladeDamage = 5;
        sub.bladeBonus = 25;
        sub.hyperStopTime = 1;
    }
}
