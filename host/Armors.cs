// The armors both scenes offer: each a PlayerFrame prefab with its power-up levels, and a cost.
using UnityEngine;
using static MainMake;

public static class Armors
{
    /// <summary>
    /// Stays null until Create runs; after that it holds three armors, in the order Vanguard,
    /// Hornet, Bastion.
    /// </summary>
    public static Armor[] All;

    public static void Create()
    {
        // Each call builds a new array, with a fresh frame for every armor. Costs run 0, 2000,
        // 5000, so the first armor costs nothing.
        All = new[]
        {
            new Armor { armorName = "Vanguard", sprite_character = Make.Sprite("Vanguard"), info = "A plain ship: a straight shot.", cost = 0,
                playerPrefab = Ship("Vanguard", 20, new PlayerController.PlayerStatus { shotLevel = 1 }, 0) },
            new Armor { armorName = "Hornet", sprite_character = Make.Sprite("Hornet"), info = "Missiles, a laser and two options.", cost = 2000,
                playerPrefab = Ship("Hornet", 15, new PlayerController.PlayerStatus { shotLevel = 1, homingMissile = 1, homingLaser = 1 }, 2) },
            new Armor { armorName = "Bastion", sprite_character = Make.Sprite("Bastion"), info = "Heavy: shotgun and shock wave.", cost = 5000,
                playerPrefab = Ship("Bastion", 30, new PlayerController.PlayerStatus { shotLevel = 2, shotgun = 1, shockWave = 1 }, 0) },
        };
    }

    /// <summary>
    /// The frame holds the body (the ship) and the options beside it. The body's weapons are
    /// Shooters on children, one a power-up: Shot, HomingMissile, HomingLaser, Shotgun, ShockWave.
    /// </summary>
    static PlayerFrame Ship(string name, float hp, PlayerController.PlayerStatus status, int options)
    {
        // The ship's parts are built under this root; the PlayerFrame sits on the root itself.
        var root = Prefab("Player_" + name);
        var frame = root.AddComponent<PlayerFrame>();
        var body = Child(root, "Body", 0, 0, TagNames.Player, Layers.Player);
        Body(body, 0.15f);
        var aircraft = body.AddComponent<Aircraft>();
        // The body's Aircraft is told to stay when it dies.
        aircraft.dontDestroyOnDied = true;
        aircraft.maxHP = hp;
        aircraft.effectType = ObjectPool.EffectType.Effect2;
        aircraft.shakeEffect = Aircraft.ShakeEffect.Medium;
        aircraft.spriteRenderer = Sprite(body);
        // The starting power-up levels go on the body's PlayerController. Across the three armors
        // only this status, the HP, the sprite and the option count differ.
        frame.body = body.AddComponent<PlayerController>();
        frame.body.playerStatus = status;

        // Every armor gets the same five weapon children on its body, whatever its starting
        // status.
        Weapons(body);

        // Options line up below the body, 0.6 apart. For Hornet, with 2 options, Option0 sits at y
        // -0.6 and Option1 at y -1.2. With 0 options the loop does not run.
        for (int i = 0; i < options; i++)
        {
            var o = Child(root, "Option" + i, 0, -0.6f * (i + 1), null, Layers.Player);
            o.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Sprite(o);
            var option = o.AddComponent<Option>();
            option.deadEffect = ObjectPool.EffectType.Effect1;
            var s = Shooter(o, "Shot", ObjectPool.BulletType.Type3, 20, 1, 0.15f);
            // Each option fires only through this one shooter.
            option.shooters = new[] { s };
        }
        // Runs last, once the body, its weapons and every option are on the frame.
        ShipParts.Equip(frame);
        return frame;
    }

    static void Weapons(GameObject body)
    {
        var shot = Shooter(body, "Shot", ObjectPool.BulletType.Type3, 20, 1, 0.08f);
        shot.spreadAngle = 6;

        var missile = Shooter(body, "HomingMissile", ObjectPool.BulletType.Type4, 10, 2, 0.5f);
        missile.spreadAngle = 30;
        missile.guided = true;
        missile.guidedRange = 6;
        missile.guidedSpeed = 6;

        var laser = Shooter(body, "HomingLaser", ObjectPool.BulletType.Type5, 8, 3, 0.6f);
        laser.shotType = global::Shooter.ShotType.HomingLaser;
        laser.spreadAngle = 60;

        var shotgun = Shooter(body, "Shotgun", ObjectPool.BulletType.Type3, 15, 1, 0.4f);
        shotgun.spreadType = global::Shooter.SpreadType.Random;
        shotgun.numOfShots = 3;
        shotgun.spreadAngle = 20;
        // The shotgun fires 3 shots at random inside a 20-degree spread.
        shotgun.range = 0.4f;

        var wave = Shooter(body, "ShockWave", ObjectPool.BulletType.Type6, 8, 2, 1f);
        wave.penetration = 5;
        wave.penetrateWall = true;
        // The shock wave passes through up to 5 targets and through walls, and its bullet is
        // stretched three times along x.
        wave.bulletScale = new Vector3(3, 1, 1);
    }
}
