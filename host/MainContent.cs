// The Main scene's prefabs: bullets, effects, items, damage text, enemies, stages and tutorial steps.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MainMake;
using BT = ObjectPool.BulletType;
using ET = ObjectPool.EffectType;

public static class MainContent
{
    /// <summary>
    /// These four are filled by Create and stay null until it runs.
    /// </summary>
    public static ObjectPool.BulletPrefabs bullets;
    public static ObjectPool.EffectPrefabs effects;
    public static ObjectPool.ItemPrefabs items;
    public static DamageText damageText;
    /// <summary>
    /// Stage lists: the regular waves, the item stage and the boss stage, one list each.
    /// </summary>
    public static List<Stage> stages, itemStages, bossStages;
    /// <summary>
    /// The tutorial's first stage is its own, and its second is the same object as stages[1].
    /// </summary>
    static Stage[] tutorialStages;
    /// <summary>
    /// A Lancer with no parent, kept as a prefab for the Carrier's spawner.
    /// </summary>
    static Aircraft lancerPrefab;

    public static void Create()
    {
        bullets = new ObjectPool.BulletPrefabs
        {
            type1Bullet = Bullet("Small", 0.08f),
            type2Bullet = Bullet("Large", 0.16f),
            type3Bullet = Bullet("PlayerShot", 0.1f),
            type4Bullet = Bullet("Missile", 0.1f),
            type5Bullet = Bullet("Laser", 0.08f),
            type6Bullet = Bullet("ShockWave", 0.3f),
            type7Bullet = Bullet("Spinning", 0.12f, true),
            type8Bullet = Bullet("Bomb", 0.15f),
        };
        effects = new ObjectPool.EffectPrefabs { effect1Prefab = Effect("Hit"), effect2Prefab = Effect("Explosion") };
        items = new ObjectPool.ItemPrefabs { coin_S = Coin(), recovaryItem_S = Recovery(), shotPowerUp = PowerUpBox() };
        damageText = Text();

        // This must come before the stages, because Carrier reads lancerPrefab while its stage is
        // being filled.
        lancerPrefab = Lancer(null, 0, 0);
        stages = new List<Stage>
        {
            Stage("Drones", 0, s => { for (int i = 0; i < 4; i++) Drone(s, -2.4f + 1.6f * i, 6 + i % 2); }),
            Stage("Gunners", 0, s => { Gunner(s, -2, 6); Gunner(s, 2, 6.5f); Lancer(s, -2.3f, 7); Lancer(s, 2.3f, 7); }),
            Stage("Fort", 1.5f, s => { Turret(s, -2, 6.5f); Turret(s, 2, 8); Wall(s); }),
            Stage("Carrier", 0, s => { Carrier(s, 0, 6.5f); Bomber(s, -2.5f, 6, 30); Bomber(s, 2.5f, 6, -30); }),
        };
        itemStages = new List<Stage> { Stage("Cargo", 0, s => { Cargo(s, -2, 6); Cargo(s, 2, 6.5f); }) };
        bossStages = new List<Stage> { Stage("Boss", 0, s => Boss(s, 0, 7)) };
        // Reusing stages[1] means the tutorial's second step plays the same Gunners stage object
        // as the main list.
        tutorialStages = new[] { Stage("TutorialDrones", 0, s => { Drone(s, -2, 6); Drone(s, 2, 6); }), stages[1] };
    }

    /// <summary>The tutorial's steps: the first ends by its time, the second by its waves.</summary>
    public static List<TutorialManager.TutorialMethod> Tutorial()
    {
        // Each call builds a new list with new talks. Both steps use a null face for every line.
        return new List<TutorialManager.TutorialMethod>
        {
            new TutorialManager.TutorialMethod { talkData = Make.Talk(null, "Welcome, pilot. Move with the arrows or WASD.", "Hold {Shot} to fire. Press {Pause} to pause."),
                stageList = new List<Stage> { tutorialStages[0] }, time = 20, objective = "Shoot the drones with {Shot} for 20 seconds" },
            new TutorialManager.TutorialMethod { talkData = Make.Talk(null, "Close in and strike with {Blade}.", "When the hyper gauge is full, press {Hyper}."),
                stageList = new List<Stage> { tutorialStages[0], tutorialStages[1] }, wave = 2, objective = "Clear two waves: {Blade} strikes, {Hyper} clears bullets" },
        };
    }

    #region Pooled objects

    static Bullet Bullet(string name, float r, bool spin = false)
    {
        var go = Prefab("Bullet_" + name, TagNames.Bullet);
        Body(go, r);
        var b = go.AddComponent<Bullet>();
        var sprite = Child(go, "Sprite");
        b.spriteRenderer = Sprite(sprite);
        b.destroyedEffect = ET.Effect1;
        // The RotateManager goes on the Sprite child, so only the picture turns, not the bullet's
        // body.
        if (spin) b.rotateManager = sprite.AddComponent<RotateManager>();
        return b;
    }

    static Effect Effect(string name)
    {
        var go = Prefab("Effect_" + name);
        Sprite(go);
        go.AddComponent<Animator>();
        return go.AddComponent<Effect>();
    }

    static T Item<T>(string name, float speed) where T : Item
    {
        var go = Prefab(name);
        Sprite(go);
        var item = go.AddComponent<T>();
        // Every item shares the same wait and fall randomizing; only the speed differs: coin 3,
        // recovery 2, box 1.5.
        item.waitTime = 0.5f;
        item.speed = speed;
        item.fallSpeedRandomize = 0.5f;
        return item;
    }

    static Coin Coin()
    {
        var c = Item<Coin>("Coin", 3);
        c.value = 1;
        return c;
    }

    static RecovaryItem Recovery()
    {
        var r = Item<RecovaryItem>("RecoveryItem", 2);
        r.value = 5;
        return r;
    }

    static PowerUpItem PowerUpBox()
    {
        var p = Item<PowerUpItem>("PowerUpBox", 1.5f);
        p.icon = Sprite(Child(p.gameObject, "Icon"));
        // One PowerUp for every value of PowerUpType, each with only its type set.
        p.powerUps = System.Array.ConvertAll((PowerUpType[])System.Enum.GetValues(typeof(PowerUpType)), t => new PowerUp { type = t });
        return p;
    }

    static DamageText Text()
    {
        var go = Prefab("DamageText");
        var d = go.AddComponent<DamageText>();
        d.text = go.AddComponent<Text>();
        // The damage text gets a fall speed of 0.2.
        d.fallSpeed = 0.2f;
        return d;
    }

    #endregion

    #region Enemies

    /// <summary>An enemy under parent (a stage's enemies), or a prefab when parent is null.</summary>
    static NormalEnemy Enemy(GameObject parent, string name, float x, float y, NormalEnemy.AI ai, float hp, float speed, float moveTime, float waitTime)
    {
        // A null parent makes a standalone prefab, ignoring x and y. Otherwise the enemy is placed
        // under the stage's Enemies object at (x, y).
        var go = parent == null ? Prefab(name, null, Layers.Enemy) : Child(parent, name, x, y, null, Layers.Enemy);
        // Only the Static AI gets a static body; every other AI moves on a kinematic one.
        Body(go, 0.4f, ai == NormalEnemy.AI.Static ? RigidbodyType2D.Static : RigidbodyType2D.Kinematic);
        var a = go.AddComponent<Aircraft>();
        a.maxHP = hp;
        // HP is cast to int before the multiply: HP 8 gives a score of 80, and the boss's 300
        // gives 3000.
        a.score = (int)hp * 10;
        a.effectType = ET.Effect2;
        a.shakeEffect = Aircraft.ShakeEffect.Low;
        a.spriteRenderer = Sprite(go);
        var e = go.AddComponent<NormalEnemy>();
        e.ai = ai;
        e.speed = speed;
        // The speed while waiting is a tenth of the moving speed; a speed of 2 gives 0.2.
        e.speed_waiting = speed / 10;
        e.moveTime = moveTime;
        e.waitTime = waitTime;
        e.dropCoins = 2;
        e.dropCoinRange = 0.5f;
        // The defaults are no spawners and a single rank whose shooter arrays are all empty;
        // callers replace what they need.
        e.enemySpawners_byRank = new NormalEnemy.EnemySpawners[0];
        e.shootersList_byRank = new[] { Shooters() };
        return e;
    }

    static NormalEnemy.Shooters Shooters(Shooter[] normal = null, Shooter[] berserk = null, Shooter[] onVisible = null, Shooter[] back = null)
    {
        var none = new Shooter[0];
        // Each null argument becomes the same empty array made in this call, never null.
        return new NormalEnemy.Shooters { shooters = normal ?? none, shooters_berserk = berserk ?? none, shooters_onVisible = onVisible ?? none, shooters_shootBack = back ?? none };
    }

    static Shooter Spread(Shooter s, int shots, float angle)
    {
        s.numOfShots = shots;
        s.spreadAngle = angle;
        // It returns the shooter it was given, so the call can wrap a Shooter creation inline.
        return s;
    }

    /// <summary>Moves down, stops and fires a regular fan; harder ranks fire wider.</summary>
    static void Drone(GameObject parent, float x, float y)
    {
        var e = Enemy(parent, "Drone", x, y, NormalEnemy.AI.MoveDown, 3, 2, 1, 2.5f);
        // Two ranks. Rank 0 fires 3 shots over 20 degrees, and rank 1 fires 5 shots over 30, more
        // often.
        e.shootersList_byRank = new[]
        {
            Shooters(new[] { Spread(Shooter(e.gameObject, "Fan", BT.Type1, 3, 1, 1.5f, 180), 3, 20) }),
            Shooters(new[] { Spread(Shooter(e.gameObject, "Fan2", BT.Type1, 4, 1, 1f, 180), 5, 30) }),
        };
    }

    /// <summary>Turns to the ship and fires random bursts; goes berserk under half HP; drops a recovery item.</summary>
    static void Gunner(GameObject parent, float x, float y)
    {
        var e = Enemy(parent, "Gunner", x, y, NormalEnemy.AI.ReturnUp, 8, 3, 0.8f, 4);
        // The Gunner turns to face the ship, and drops one recovery item on top of the default two
        // coins.
        e.lookPlayer = true;
        e.dropRecovaryItems = 1;
        var burst = Spread(Shooter(e.gameObject, "Burst", BT.Type1, 4, 1, 1.2f), 3, 15);
        burst.spreadType = global::Shooter.SpreadType.Random;
        burst.burstTimes = 3;
        burst.burstCycle = 0.1f;
        // Each burst is three volleys 0.1 apart, and the aim is kept fixed while the burst runs.
        burst.fixedRotationWhileBurst = true;
        var ring = Spread(Shooter(e.gameObject, "Berserk", BT.Type2, 3, 1, 1f), 8, 180);
        ring.lessWayOnceEveryTwice = true;
        // The burst goes in the normal shooters and the 8-way ring in the berserk ones, all in a
        // single rank.
        e.shootersList_byRank = new[] { Shooters(new[] { burst }, new[] { ring }) };
    }

    /// <summary>Dives at the ship and shoots back when it dies.</summary>
    static Aircraft Lancer(GameObject parent, float x, float y)
    {
        // A Lancer has 2 HP, so its score is 20.
        var e = Enemy(parent, "Lancer", x, y, NormalEnemy.AI.Homing, 2, 4, 0.6f, 0.4f);
        e.lookMoveDir = true;
        e.dontShotBackNearPlayer = true;
        // The Lancer's only shooter is the shoot-back one: 6 shots over 150 degrees, pointing
        // backwards.
        e.shootersList_byRank = new[] { Shooters(back: new[] { Spread(Shooter(e.gameObject, "Back", BT.Type1, 3, 1, 0, 180), 6, 150) }) };
        // The Aircraft is returned so Create can keep it as lancerPrefab; stage calls ignore it.
        return e.GetComponent<Aircraft>();
    }

    /// <summary>A static turret on the scrolling stage; its gun turns to the ship and fires lines of guided bullets.</summary>
    static void Turret(GameObject parent, float x, float y)
    {
        // With speed 0 and a wait of 99, the turret stays put on its static body.
        var e = Enemy(parent, "Turret", x, y, NormalEnemy.AI.Static, 6, 0, 0, 99);
        // The turret does not follow the camera, so it scrolls with the Fort stage.
        e.dontFollowCamera = true;
        var gun = Child(e.gameObject, "Gun");
        gun.AddComponent<LookAtPlayer>();
        // The shooter sits on the Gun child, so its aim follows the gun as LookAtPlayer turns it.
        var s = Shooter(gun, "Lines", BT.Type1, 3, 1, 1.5f);
        // Three parallel lines, 0.3 apart, each guided toward the ship.
        s.line = 3;
        s.lineSpace = 0.3f;
        s.bulletColorType = global::Shooter.BulletColorType.Line;
        s.guided = true;
        s.guidedRange = 4;
        s.guidedSpeed = 1;
        e.shootersList_byRank = new[] { Shooters(new[] { s }) };
    }

    /// <summary>Spawns lancers, fires a homing laser, rings when it comes into view, drops a power-up box.</summary>
    static void Carrier(GameObject parent, float x, float y)
    {
        var e = Enemy(parent, "Carrier", x, y, NormalEnemy.AI.ReturnDown, 20, 2, 1, 6);
        // The Carrier drops a power-up box on top of the default two coins.
        e.dropItemBox = true;
        var laser = Shooter(e.gameObject, "Laser", BT.Type5, 4, 2, 2f, 180);
        laser.shotType = global::Shooter.ShotType.HomingLaser;
        laser.range = 3;
        var ring = Spread(Shooter(e.gameObject, "Ring", BT.Type2, 2.5f, 1, 0), 12, 180);
        // The laser fires normally, and the 12-way ring is set to fire when the Carrier comes into
        // view.
        e.shootersList_byRank = new[] { Shooters(new[] { laser }, onVisible: new[] { ring }) };
        var spawner = Child(e.gameObject, "Spawner", 0, -0.5f);
        // The spawner sits 0.5 below the Carrier's centre, turned 180 degrees.
        spawner.transform.localRotation = Quaternion.Euler(0, 0, 180);
        var sp = spawner.AddComponent<EnemySpawner>();
        // The spawner takes the shared Lancer prefab, so Create must set lancerPrefab before any
        // Carrier is built. It releases two at a time, 40 degrees apart.
        sp.enemyPrefab = lancerPrefab;
        sp.numOfEnemies = 2;
        sp.spreadAngle = 40;
        sp.cycle = 3;
        e.enemySpawners_byRank = new[] { new NormalEnemy.EnemySpawners { enemySpawners = new[] { sp } } };
    }

    /// <summary>Flies straight across, dropping bombs that splash, piercing needles and spinning bullets.</summary>
    static void Bomber(GameObject parent, float x, float y, float angle)
    {
        var e = Enemy(parent, "Bomber", x, y, NormalEnemy.AI.Straight, 6, 1.5f, 2, 1);
        // The angle tilts a downward heading: 30 gives 210 degrees and -30 gives 150, so the two
        // bombers in the Carrier stage mirror each other.
        e.transform.localRotation = Quaternion.Euler(0, 0, 180 + angle);
        var bomb = Shooter(e.gameObject, "Bomb", BT.Type8, 2, 2, 2f);
        bomb.splashDamageRange = 1;
        bomb.range = 1.2f;
        var needle = Shooter(e.gameObject, "Needle", BT.Type1, 6, 1, 1.5f);
        // Needles pass through 2 targets and come in two lines along the vertical axis.
        needle.penetration = 2;
        needle.line = 2;
        needle.lineAxis = global::Shooter.LineAxis.Vertical;
        var spin = Spread(Shooter(e.gameObject, "Spin", BT.Type7, 2.5f, 1, 2f), 4, 45);
        spin.rotateBullet = true;
        // The spinning shots turn as they fly, at a rotation speed of 30.
        spin.rotationSpeed = 30;
        e.shootersList_byRank = new[] { Shooters(new[] { bomb, needle, spin }) };
    }

    /// <summary>The item stage's cargo: harmless, rich in coins, a recovery item and a power-up box.</summary>
    static void Cargo(GameObject parent, float x, float y)
    {
        // No shooters are set, so the Cargo keeps Enemy's empty rank and never fires.
        var e = Enemy(parent, "Cargo", x, y, NormalEnemy.AI.ReturnUp, 5, 2, 1.2f, 3);
        e.dropCoins = 10;
        e.dropRecovaryItems = 1;
        e.dropItemBox = true;
        // Ten coins spread over range 1, plus a recovery item and a power-up box.
        e.dropCoinRange = 1;
    }

    /// <summary>The boss: a spinning spiral, berserk rings under half HP, clears the ship's bullets at death.</summary>
    static void Boss(GameObject parent, float x, float y)
    {
        // A wait of 9999 leaves the boss in place once it has moved down.
        var e = Enemy(parent, "Boss", x, y, NormalEnemy.AI.MoveDown, 300, 2, 1.5f, 9999);
        e.isBoss = true;
        // The boss stays when it is out of view, gives no blade bonus, and uses a bomb when it
        // dies.
        e.dontDestroyOnInvisible = true;
        e.disableBladeBonus = true;
        e.useBombOnDied = true;
        e.dropCoins = 30;
        e.dropItemBox = true;
        e.dropCoinRange = 2;
        var a = e.GetComponent<Aircraft>();
        a.shakeEffect = Aircraft.ShakeEffect.Medium;
        var spinner = Child(e.gameObject, "Spinner");
        // The Spinner child turns at speed 60. The spiral shooter sits on it, so its aim turns
        // with it.
        e.rotateManager = spinner.AddComponent<RotateManager>();
        e.rotateManager.speed = 60;
        var spiral = Spread(Shooter(spinner, "Spiral", BT.Type1, 3, 1, 0.2f), 4, 135);
        var ring = Spread(Shooter(e.gameObject, "Rage", BT.Type2, 2.5f, 2, 1f), 16, 180);
        // The spiral is the boss's normal fire and the 16-way ring its berserk fire.
        e.shootersList_byRank = new[] { Shooters(new[] { spiral }, new[] { ring }) };
    }

    #endregion

    #region Stages

    static Stage Stage(string name, float speed, System.Action<GameObject> fill)
    {
        // The stage root holds the Stage; its enemies go under an Enemies child.
        var go = Prefab("Stage_" + name);
        var s = go.AddComponent<Stage>();
        s.speed = speed;
        var enemies = Child(go, "Enemies");
        s.enemiesParent = enemies.transform;
        // The fill runs after enemiesParent is set, and gets the Enemies object as the parent for
        // every enemy it makes.
        fill(enemies);
        return s;
    }

    /// <summary>A wall (tag Wall) that slides between two points of the stage; bullets stop at it.</summary>
    static void Wall(GameObject enemies)
    {
        // Wall is given the Enemies object but climbs to the stage root, so the wall and its two
        // points sit beside the enemies, not among them.
        var stage = enemies.transform.parent.gameObject;
        var wall = Child(stage, "Wall", 0, 7, TagNames.Wall);
        var box = wall.AddComponent<BoxCollider2D>();
        box.size = new Vector2(2, 0.4f);
        // The wall's collider is a 2 by 0.4 trigger.
        box.isTrigger = true;
        Sprite(wall);
        var m = wall.AddComponent<MovingObject>();
        m.moveType = MovingObject.MoveType.Sleap;
        m.moveSpeed = 1;
        // Both end points are children of the stage, at (-3, 7) and (3, 7), so the wall's path
        // moves with the stage.
        m.startPosition = Child(stage, "WallStart", -3, 7).transform;
        m.endPosition = Child(stage, "WallEnd", 3, 7).transform;
    }

    #endregion
}
