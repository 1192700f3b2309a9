// The ship's jobs M2, M7, M8, M11 through the Main scene as host/ builds it, with typed keys; then the rules under them.
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class ShipTests
{
    static PlayerController Ship => Game.player;

    /// <summary>
    /// Takes a Type1 bullet from the pool and aims it at the player, as enemy fire is.
    /// </summary>
    static Bullet EnemyBulletAt(Vector3 position)
    {
        Bullet b = Game.objectPool.InstantiateBullet(ObjectPool.BulletType.Type1);
        b.TargetTag = TagNames.Player;
        b.transform.position = position;
        return b;
    }

    /// <summary>
    /// A bullet counts as live while the pool lists it as active.
    /// </summary>
    static bool Live(Bullet b) => Game.objectPool.activeBulletsList.Contains(b);

    [Fact]
    public void M2_ShipMovesInsideTheView_WeaponsAndOptionsFire()
    {
        // This is TestGame.Play, three seconds in by default, and unlike in MainTests the ship is
        // not made unhurt.
        var game = Play(armor: 1);
        game.Run("hold UpArrow", "wait 0.5", "release UpArrow");
        // Half a second of UpArrow lands the ship between y -1.7 and -1.4.
        Assert.InRange(Ship.transform.position.y, -1.7f, -1.4f);
        game.Run("hold LeftArrow", "wait 3", "release LeftArrow");
        // Three seconds of LeftArrow leave the ship on the view's left edge, to two decimals.
        Assert.Equal(Camera.main.ViewportToWorldPoint(Vector3.zero).x, Ship.transform.position.x, 2);
        game.Run("hold Space", "wait 0.3");
        // The first three weapons fire at armor 1's starting levels, and so does each option's
        // first shooter.
        Assert.All(Ship.weapons.Take(3), s => Assert.True(s.IsShooting));
        Assert.All(Ship.options, o => Assert.True(o.shooters[0].IsShooting));
        Assert.Contains(Game.objectPool.activeBulletsList, b => b.TargetTag == TagNames.Enemy);
        // The options trail the ship along its path, in their spacing.
        Assert.InRange(Ship.options[0].transform.position.x - Ship.transform.position.x, 0.3f, 0.7f);
        Assert.InRange(Ship.options[1].transform.position.x - Ship.options[0].transform.position.x, 0.3f, 0.7f);
        // Two timed stops in a row: the weapon may shoot again once they are over.
        Ship.weapons[0].StopShooter(0.2f);
        Ship.weapons[0].StopShooter(0.2f);
        game.Run("wait 0.5");
        // After two 0.2-second stops in a row and half a second of waiting, CantShot must be
        // cleared.
        Assert.False(Ship.weapons[0].CantShot);
    }

    [Fact]
    public void M7_BladeDamagesEnemiesInReach_RemovesTheirBullets_Refills()
    {
        // Six seconds instead of three, because the gauge test below shows the blade does nothing
        // at three seconds in.
        var game = Play(wait: 6);
        Aircraft enemy = EnemyAboveShip();
        Bullet bullet = EnemyBulletAt(Ship.transform.position + new Vector3(-1, 0));
        float hp = enemy.HP;
        game.Run("key X");
        // One blade stroke takes bladeDamage from the enemy and removes the bullet one unit to the
        // ship's side.
        Assert.Equal(hp - Ship.subWeapons.bladeDamage, enemy.HP);
        Assert.False(Live(bullet));
        // The hyper gauge ends at least at bladeBonus, and the blade gauge drops below 1.
        Assert.InRange(Ship.HyperGauge, Ship.subWeapons.bladeBonus, Ship.subWeapons.maxHyperGauge);
        Assert.True(Ship.BladeGauge < 1);
        // Made unhurt so enemies cannot end the game during the 5.1-second wait, after which the
        // blade gauge is back at its maximum.
        Ship.GetAircraft().IsInvisible = true;
        game.Run("wait 5.1");
        Assert.Equal(Ship.subWeapons.maxBladeGauge, Ship.BladeGauge);
    }

    [Fact]
    public void M8_HyperTurnsEnemyBulletsIntoCoins_DrawsItemsIn()
    {
        var game = Play();
        Bullet bullet = EnemyBulletAt(new Vector3(1, 2));
        Ship.HyperGauge = Ship.subWeapons.maxHyperGauge;
        game.Run("key Z");
        Assert.False(Live(bullet));
        Assert.True(Game.stopTime);
        Assert.Equal(0, Ship.HyperGauge);
        Assert.NotEmpty(Game.objectPool.activeItemList);
        // A full hyper gauge and Z remove the enemy bullet, stop time and empty the gauge, and
        // every item on screen is marked collected.
        Assert.All(Game.objectPool.activeItemList, i => Assert.True(i.collected));
    }

    [Fact]
    public void M11_DeathBringsTheResultScreen()
    {
        var game = Play();
        Ship.GetAircraft().Damage(999);
        string shown = game.Run("wait 8", "show");
        Assert.Contains("scene Title, state Result", shown);
        Assert.Contains("text ResultNumbersText:", shown);
        // Eight seconds after death the game is on the Title scene in its Result state, with
        // result numbers shown and a stored game result.
        Assert.NotNull(TitleManager.gameResult);
    }

    [Fact]
    public void LevelZeroWeaponStaysSilent_UntilPoweredUp()
    {
        var game = Play();
        game.Run("hold Space", "wait 0.5");
        Assert.True(Ship.weapons[0].IsShooting);
        // Holding Space fires only weapon 0 at the start; the other weapons stay silent at level
        // zero.
        Assert.All(Ship.weapons.Skip(1), s => Assert.False(s.IsShooting));
        Ship.playerStatus.shotgun++;
        Ship.SetShotStatus(false);
        game.Run("wait 0.1");
        Assert.True(Ship.weapons[3].IsShooting);
        // One shotgun level and SetShotStatus start weapons[3] firing, with a shot multiplier of
        // 1.
        Assert.Equal(1, Ship.weapons[3].numOfShotsMultipliar);
    }

    static Aircraft EnemyAboveShip()
    {
        // Puts the ship one unit under the first tagged enemy of the stage, within blade reach.
        Aircraft enemy = Game.stageGenerator.GetAllEnemies().First(e => e.CompareTag(TagNames.Enemy));
        Ship.transform.position = enemy.transform.position + Vector3.down;
        return enemy;
    }

    [Fact]
    public void GaugesDoNotFireBeforeFull_BladeBonusSkippedWhenDisabled()
    {
        var game = Play();
        Ship.HyperGauge = 50;
        Bullet bullet = EnemyBulletAt(new Vector3(1, 2));
        Aircraft enemy = EnemyAboveShip();
        float hp = enemy.HP;
        game.Run("key X", "key Z");
        Assert.Equal(hp, enemy.HP);
        Assert.True(Live(bullet));
        Assert.Equal(50, Ship.HyperGauge);
        // At a gauge of 50 neither X nor Z does anything: no damage, the bullet stays live, and
        // the gauge and time are unchanged.
        Assert.False(Game.stopTime);
        Ship.transform.position = new Vector3(0, -4);
        // The ship goes back to its start for 3.5 seconds, so the blade can be used by the next
        // stroke.
        game.Run("wait 3.5");
        foreach (Aircraft e in Game.stageGenerator.GetAllEnemies()) e.GetComponent<NormalEnemy>().disableBladeBonus = true;
        enemy = EnemyAboveShip();
        hp = enemy.HP;
        game.Run("key X");
        Assert.True(enemy.HP < hp);
        // With disableBladeBonus on every enemy, the blade still does damage but the hyper gauge
        // stays at 50.
        Assert.Equal(50, Ship.HyperGauge);
    }

    [Fact]
    public void TutorialDeathBringsBackTheSameStep()
    {
        var game = Play("TutorialButton");
        Game.tutorialManager.NextTutorial();
        // NextTutorial moves on to the second step before the ship dies.
        Ship.GetAircraft().Damage(999);
        string shown = game.Run("wait 3", "show");
        Assert.Contains("state Playing", shown);
        Assert.Contains("text ObjectiveText: Clear two waves", shown);
        // Three seconds later play is back on that step's objective, with one step left in the
        // list.
        Assert.Single(Game.tutorialManager.tutorialMethods);
    }
}
