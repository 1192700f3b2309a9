// The Main scene's jobs M1, M3-M6, M9, M10, M12, M13 through the scene as host/ builds it; then the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Tests reach the running game through TestGame's static Game and Data members, imported by using
/// static. Each test boots its own game.
/// </summary>
public class MainTests
{
    /// <summary>From the title menu: Play (or Tutorial) with the armor selected, one second in.</summary>
    static TestGame Play(string button = "PlayButton", int armor = 0)
    {
        // Waits one second instead of TestGame.Play's default of three, so each test starts early
        // in the first wave.
        var game = TestGame.Play(button, armor, 1);
        // Unhurt, so the ship's death (the Ship issue) does not end a test's game.
        Game.player.GetAircraft().IsInvisible = true;
        return game;
    }

    /// <summary>Enter through the talk, as a player does, until the game plays.</summary>
    static void Talk(TestGame game)
    {
        // Each round presses Enter and waits half a second. Twenty rounds cap the wait at ten game
        // seconds, after which the assert reports the state the game is stuck in instead of
        // looping forever.
        for (int i = 0; i < 20 && Game.state == GameManager.State.Tutorial; i++) game.Run("key Enter", "wait 0.5");
        Assert.Equal(GameManager.State.Playing, Game.state);
    }

    /// <summary>
    /// Evaluated again on every read. Null and inactive enemies are dropped, so the array holds
    /// only enemies on screen at that moment.
    /// </summary>
    static Aircraft[] Enemies => Game.stageGenerator.GetAllEnemies().Where(e => e != null && e.gameObject.activeSelf).ToArray();

    /// <summary>Stops the waves and empties the screen, so a test places what it needs.</summary>
    static void Clear(TestGame game)
    {
        // The generator is disabled before the enemies go, because M3 shows that an emptied screen
        // brings the next wave.
        Game.stageGenerator.enabled = false;
        foreach (var e in Enemies) Object.Destroy(e.gameObject);
        // Clears the bullets whose target is the player, that is, enemy fire.
        Game.objectPool.DestroyAllBullets(TagNames.Player, false);
        // A short wait lets the Destroy calls take effect before the test places its own objects.
        game.Run("wait 0.1");
    }

    [Fact]
    public void M1_PlaySpawnsTheSelectedShipAndStartsTheStage()
    {
        // Armor 1 gives the ship under Player_Hornet with two Option children, as the last asserts
        // check.
        var game = Play(armor: 1);
        string shown = game.Run("wait 0.5", "show");
        Assert.Contains("scene Main, state Playing", shown);
        // The ship starts at (0, -4) with this armor's full HP of 15.
        Assert.Contains("ship 0.00, -4.00, HP 15/15", shown);
        Assert.Contains("music StageMusic", shown);
        Assert.Contains("text HomingLaserLevelText: 1", shown);
        Assert.Contains("background Sky", shown);
        Assert.Equal("Player_Hornet(Clone)", Game.player.transform.parent.name);
        Assert.Equal(2, Game.player.transform.parent.GetComponentsInChildren<Option>().Length);
    }

    [Fact]
    public void M3_TheNextWaveComesWhenTheLastOnesEnemiesAreGone()
    {
        var game = Play();
        Assert.Contains("wave 1, enemies", game.Run("show"));
        Assert.NotEmpty(Enemies);
        // Die on each enemy clears the wave without firing a shot.
        foreach (var e in Enemies) e.Die();
        string shown = game.Run("wait 0.1", "show");
        Assert.Contains("text WaveText: 2", shown);
        Assert.NotEmpty(Enemies);
        // Once the game is in wave 2, AddScore(10) raises the score by 20, so added points are
        // doubled at this stage.
        int score = Game.scoreManager.Score;
        Game.scoreManager.AddScore(10);
        Assert.Equal(score + 20, Game.scoreManager.Score);
    }

    [Fact]
    public void M4_EnemiesMoveShootTurnUpWhenSeenAndLeaveTheView()
    {
        var game = Play();
        var first = Enemies;
        // Start positions are stored by index. The check below finds each enemy's own start
        // through IndexOf.
        var start = first.Select(e => e.transform.position).ToArray();
        game.Run("wait 2");
        // Contains, not All: at least one enemy must have moved. Some may be destroyed by now,
        // hence the null check.
        Assert.Contains(first, e => e != null && e.transform.position != start[System.Array.IndexOf(first, e)]);
        Assert.Contains(first, e => e != null && e.CompareTag(TagNames.Enemy));
        Assert.NotEmpty(Game.objectPool.activeBulletsList);
        // Every live bullet targets the player, so all of them came from enemies.
        Assert.All(Game.objectPool.activeBulletsList, b => Assert.Equal(TagNames.Player, b.TargetTag));
        game.Run("wait 20");
        // Twenty seconds later every enemy of the first wave has left the view and been destroyed.
        Assert.All(first, e => Assert.True(e == null));
        // A RankFromStart above 1 shows that later waves came in the meantime.
        Assert.True(Game.stageGenerator.RankFromStart > 1);
    }

    [Fact]
    public void M5_HitsTakeHpLessResistance_DeathScoresAndShakes()
    {
        var game = Play();
        game.Run("wait 1");
        var enemy = Enemies.First(e => e.CompareTag(TagNames.Enemy));
        // A resistance of 0.5 halves the hit, so Damage(2) takes 1 HP.
        enemy.DamageResistance = 0.5f;
        float hp = enemy.HP;
        enemy.Damage(2);
        Assert.Equal(hp - 1, enemy.HP);
        // The last enemy hit becomes the game's target. One frame later the target HP slider shows
        // its HP.
        Assert.Same(enemy, Game.target);
        game.Run("wait 0.1");
        Assert.Equal(enemy.HP, Game.uiManager.targetHPSlider.value);
        int score = Game.scoreManager.Score, killed = TestGame.Data.playData.enemiesDefeated;
        Vector3 camera = Camera.main.transform.position;
        // 999 kills it: the score rises by the enemy's score, the kill count rises by one, and the
        // camera moves off its place in a shake.
        enemy.Damage(999);
        Assert.Equal(score + enemy.score, Game.scoreManager.Score);
        Assert.Equal(killed + 1, TestGame.Data.playData.enemiesDefeated);
        Assert.NotEqual(camera, Camera.main.transform.position);
        game.Run("wait 0.5");
        Assert.True(enemy == null);
        // Half a second later the enemy object is gone and the camera is back where it was, so the
        // shake has ended.
        Assert.Equal(camera, Camera.main.transform.position);
    }

    [Fact]
    public void PooledAircraft_FlashesAgainWhenBack_ADeadChildIsNotKilledTwice()
    {
        var game = Play();
        game.Run("wait 1");
        var enemies = Enemies.Where(e => e.CompareTag(TagNames.Enemy)).ToArray();
        // The first two tagged enemies of the wave serve as parent and child. The child is added
        // to the parent's list further down.
        Aircraft parent = enemies[0], child = enemies[1];
        Color color = child.spriteRenderer.color;
        // Keeps the child's object when it dies, as a pooled enemy would be kept.
        child.dontDestroyOnDied = true;
        // Killed mid-flash and enabled again from the pool: its own color back, and the next hit flashes.
        child.Damage(999);
        // Re-enabling it stands for the pool handing it out again.
        child.gameObject.SetActive(true);
        Assert.Equal(color, child.spriteRenderer.color);
        child.Damage(1);
        // One point of damage must change the color again, so the flash is not stuck off after the
        // mid-flash death.
        Assert.NotEqual(color, child.spriteRenderer.color);
        // A pooled child that has died already is skipped when its parent dies.
        child.Damage(999);
        parent.childAircrafts.Add(child);
        int score = Game.scoreManager.Score;
        parent.Damage(999);
        // The score rises by the parent's score alone, so the child, already dead, gave no second
        // score.
        Assert.Equal(score + parent.score, Game.scoreManager.Score);
    }

    [Fact]
    public void M6_DropsFallAndCome_CoinsHealingAndPowerUpsWork()
    {
        var game = Play();
        // Cleared first, so no enemy drops or new waves add to the item count.
        Clear(game);
        var pool = Game.objectPool;
        var player = Game.player;
        int coins = Game.scoreManager.Coin;
        var coin = pool.InstantiateItem(ObjectPool.ItemType.Coins_S);
        // The coin starts at y 2, above the ship. The heal and the power-up box start at y -2,
        // near the ship's start at (0, -4).
        coin.transform.position = new Vector3(0, 2);
        var heal = pool.InstantiateItem(ObjectPool.ItemType.Recovary_S);
        heal.transform.position = new Vector3(1, -2);
        var box = (PowerUpItem)pool.InstantiateItem(ObjectPool.ItemType.ShotPowerUp);
        box.transform.position = new Vector3(-1, -2);
        // HP is set below full, so the heal's effect shows.
        player.GetAircraft().HP = 5;
        var levels = player.playerStatus;
        // Summing all five weapon levels lets the test check that the box raised one of them,
        // whichever it picked.
        int sum = levels.shotLevel + levels.homingMissile + levels.homingLaser + levels.shotgun + levels.shockWave;
        string shown = game.Run("wait 0.5", "show");
        Assert.Contains("items 3", shown);
        // Half a second in, the coin has left y 2, so drops move on their own.
        Assert.NotEqual(2, coin.transform.position.y);
        shown = game.Run("wait 5", "show");
        Assert.Contains("items 0", shown);
        // After five seconds all three items are gone: one coin added, some hyper gauge, HP above
        // 5, one level gained, and a POWER UP text from the pool.
        Assert.Equal(coins + 1, Game.scoreManager.Coin);
        Assert.True(player.HyperGauge > 0);
        Assert.True(player.GetAircraft().HP > 5);
        Assert.Equal(sum + 1, levels.shotLevel + levels.homingMissile + levels.homingLaser + levels.shotgun + levels.shockWave);
        Assert.Contains(pool.objectList_text, t => t.text.text == "POWER UP");
        // A collect range of 0 keeps the ship from picking up the next drops before they are
        // counted.
        player.itemCollectRange = 0;
        Game.stageGenerator.rank = 9;
        // Rank 9 followed by NextStageArea makes the next wave the tenth, which brings an item
        // stage, as the Rank test checks.
        Game.stageGenerator.NextStageArea();
        game.Run("wait 0.1");
        foreach (var e in Enemies) e.Die();
        // Killing that stage must leave at least 2 * 12 + 2 = 26 items, with a power-up and a heal
        // among them.
        Assert.True(pool.activeItemList.Count >= 2 * 12 + 2);
        Assert.Contains(pool.activeItemList, i => i is PowerUpItem);
        Assert.Contains(pool.activeItemList, i => i is RecovaryItem);
    }

    [Fact]
    public void M9_HudFollowsScoreWaveHpGaugesAndLowHp()
    {
        var game = Play();
        // The score is set above the stored high score, so the high score text must follow the
        // score. HP 2 is low enough to bring the effects checked last.
        Game.scoreManager.Score = 1234;
        TestGame.Data.highScore = 1000;
        Game.player.GetAircraft().HP = 2;
        Game.player.HyperGauge = 100;
        string shown = game.Run("wait 1", "show");
        Assert.Contains("text ScoreText: 1234", shown);
        Assert.Contains("text HighScoreText: 1234", shown);
        Assert.Contains("text WaveText: 1", shown);
        var ui = Game.uiManager;
        // After one second the HP slider is expected between 2 and 2.5, and the gauge slider
        // between 99 and 100.
        Assert.InRange(ui.hpSlider.value, 2, 2.5f);
        Assert.InRange(ui.hyperGaugeSlider.value, 99, 100);
        // A full gauge gives its fill this yellow at 0.75 alpha.
        Assert.Equal(new Color(1, 0.96f, 0, 0.75f), ui.hyperGaugeSlider.fillRect.GetComponent<UnityEngine.UI.Image>().color);
        var effects = Game.cameraEffectManager;
        // The red overlay's alpha and the vignette's intensity both above zero are the low-HP
        // effects.
        Assert.True(effects.redImage.color.a > 0);
        Assert.True(effects.volume.profile.GetSetting<UnityEngine.Rendering.PostProcessing.Vignette>().intensity.value > 0);
    }

    [Fact]
    public void M10_PauseStopsTimeAndMusic_ResumeRestartAndQuit()
    {
        var game = Play();
        // Escape pauses the game: the resume button shows, no music plays, and the time scale is
        // 0.
        string shown = game.Run("key Escape", "wait 0.5", "show");
        Assert.Contains("state Paused", shown);
        Assert.Contains("button ResumeButton: RESUME", shown);
        Assert.Contains("music -", shown);
        Assert.Equal(0, Time.timeScale);
        // A second Escape resumes, and the stage music is back.
        shown = game.Run("key Escape", "wait 0.1", "show");
        Assert.Contains("state Playing", shown);
        Assert.Contains("music StageMusic", shown);
        // Settings opened from the pause menu show the BGM slider at 50%. Back and then Resume
        // return to play.
        shown = game.Run("key Escape", "wait 0.5", "click PauseSettingsButton", "wait 1", "show");
        Assert.Contains("text BgmSliderText: 50%", shown);
        Assert.Contains("state Playing", game.Run("click SettingsBackButton", "click ResumeButton", "show"));
        var before = Game;
        game.Run("key Escape", "wait 0.5", "click RestartButton", "wait 1");
        // Restart reloads Main, so Game finds a new GameManager, checked with NotSame against the
        // old one.
        Assert.NotSame(before, Game);
        Assert.Contains("scene Main, state Playing", game.Run("show"));
        // Quit from the pause menu goes to the Title scene.
        Assert.Contains("scene Title", game.Run("key Escape", "wait 0.5", "click QuitButton", "wait 1", "show"));
    }

    [Fact]
    public void M12_TutorialTalksOnTheGrid_ThenShowsItsObjectiveAndStages()
    {
        // Armor 1 is selected, yet the tutorial's ship sits under Player_Vanguard, while M1 with
        // the same armor gets Player_Hornet.
        var game = Play("TutorialButton", 1);
        string shown = game.Run("wait 3", "show");
        Assert.Contains("state Tutorial", shown);
        Assert.Contains("music TutorialMusic", shown);
        Assert.Contains("text SerifText: Welcome, pilot.", shown);
        Assert.Contains("background Grid", shown);
        Assert.Equal("Player_Vanguard(Clone)", Game.player.transform.parent.name);
        // Talk presses Enter until play starts. Then the objective text and the first enemies are
        // up.
        Talk(game);
        shown = game.Run("show");
        Assert.Contains("text ObjectiveText: Shoot the drones with Space", shown);
        Assert.NotEmpty(Enemies);
    }

    [Fact]
    public void M13_ManyBulletsOrItemsSlowTimeDownAndBackUp()
    {
        var game = Play();
        Clear(game);
        var pool = Game.objectPool;
        // Each pair is an item count and the time scale it must bring: just over 200, 400 and 1000
        // items give 0.8, 0.55 and 0.4, each within 0.01.
        foreach (var (count, scale) in new[] { (201, 0.8f), (401, 0.55f), (1001, 0.4f) })
        {
            while (pool.activeItemList.Count < count) pool.InstantiateItem(ObjectPool.ItemType.Coins_S).transform.position = new Vector3(0, 4);
            // One second lets the scale settle after each batch.
            game.Run("wait 1");
            Assert.InRange(Time.timeScale, scale - 0.01f, scale + 0.01f);
        }
        // After the 1001-item step the target frame rate is 30.
        Assert.Equal(30, Application.targetFrameRate);
        // ToArray loops over a copy, so the loop holds even if DestroyItem changes the list.
        foreach (var item in pool.activeItemList.ToArray()) item.DestroyItem();
        // 201 bullets alone bring the same 0.8 as 201 items, so bullets count toward the slowdown
        // too.
        for (int i = 0; i < 201; i++) pool.InstantiateBullet(ObjectPool.BulletType.Type1).transform.position = Vector3.zero;
        game.Run("wait 1");
        Assert.InRange(Time.timeScale, 0.79f, 0.81f);
        Game.objectPool.DestroyAllBullets(null, false);
        game.Run("wait 1");
        // With every bullet gone, time returns to full speed and the frame rate target to 60.
        Assert.InRange(Time.timeScale, 0.99f, 1f);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void Pools_BulletsAndItemsGoBackAndAreReused_ExceptType5()
    {
        var game = Play();
        Clear(game);
        var pool = Game.objectPool;
        var bullet = pool.InstantiateBullet(ObjectPool.BulletType.Type3);
        bullet.transform.position = Vector3.zero;
        bullet.DestroyBullet();
        Assert.DoesNotContain(bullet, pool.activeBulletsList);
        // A Type3 bullet sent back with DestroyBullet leaves the active list, and the next Type3
        // request hands back that same object.
        Assert.Same(bullet, pool.InstantiateBullet(ObjectPool.BulletType.Type3));
        var laser = pool.InstantiateBullet(ObjectPool.BulletType.Type5);
        laser.DestroyBullet();
        // Type5 is not reused: after DestroyBullet the next Type5 is a different object.
        Assert.NotSame(laser, pool.InstantiateBullet(ObjectPool.BulletType.Type5));
        // A bullet leaving the camera's trigger goes back to the pool.
        var leaving = pool.InstantiateBullet(ObjectPool.BulletType.Type1);
        leaving.transform.position = new Vector3(0, 4.8f);
        leaving.Speed = 5;
        game.Run("wait 0.5");
        // isDestroyed marks the bullet as sent back.
        Assert.True(leaving.isDestroyed);
        var coin = pool.InstantiateItem(ObjectPool.ItemType.Coins_S);
        // At y -6 the coin lies below the view. One frame later it is inactive and comes back on
        // the next request.
        coin.transform.position = new Vector3(0, -6);
        game.Run("wait 0.1");
        Assert.False(coin.gameObject.activeSelf);
        Assert.Same(coin, pool.InstantiateItem(ObjectPool.ItemType.Coins_S));
    }

    [Fact]
    public void Rank_EveryTenthWaveAddsAnItemStage_EveryFiftiethIsABoss_HpGrowsWithDifficulty()
    {
        var game = Play();
        var stages = Game.stageGenerator;
        // Rank 9 followed by NextStageArea makes the tenth wave: Cargo enemies come along with the
        // usual ones.
        stages.rank = 9;
        stages.NextStageArea();
        Assert.Contains(Enemies, e => e.name.StartsWith("Cargo"));
        Assert.Contains(Enemies, e => !e.name.StartsWith("Cargo"));
        // Rank 49 makes the fiftieth wave, which has exactly one boss with max HP 300 * 0.7 = 210.
        stages.rank = 49;
        stages.NextStageArea();
        game.Run("wait 0.1");
        var boss = Enemies.Where(e => e.GetComponent<NormalEnemy>().isBoss).ToArray();
        Assert.Single(boss);
        Assert.Equal(300 * 0.7f, boss[0].maxHP, 3);
        stages.rank = 100;
        stages.NextStageArea();
        game.Run("wait 0.1");
        Assert.Equal(2, stages.Difficulty);
        // At rank 100 Difficulty is 2, and at least one enemy has its base HP times 1.16: Drone 3,
        // Gunner 8, Turret 6 or Carrier 20, giving 3.48, 9.28, 6.96 or 23.2.
        Assert.Contains(Enemies, e => e.name.StartsWith("Drone") && System.Math.Abs(e.maxHP - 3 * 1.16f) < 0.01f
            || e.name.StartsWith("Gunner") && System.Math.Abs(e.maxHP - 8 * 1.16f) < 0.01f
            || e.name.StartsWith("Turret") && System.Math.Abs(e.maxHP - 6 * 1.16f) < 0.01f
            || e.name.StartsWith("Carrier") && System.Math.Abs(e.maxHP - 20 * 1.16f) < 0.01f);
    }

    /// <summary>Two enemies of the given HP at (0, 2) and (0.5, 2), seen.</summary>
    static Aircraft[] Targets(TestGame game, float hp)
    {
        Clear(game);
        // Instantiates the first stage prefab directly, outside the generator, and keeps two of
        // its aircraft.
        var stage = Object.Instantiate(MainContent.stages[0]);
        var two = stage.enemiesParent.GetComponentsInChildren<Aircraft>().Take(2).ToArray();
        // The AI is set to Static before the aircraft are placed, so the test sets their positions
        // itself.
        foreach (var a in two) a.GetComponent<NormalEnemy>().ai = NormalEnemy.AI.Static;
        // One frame passes before they are placed and another after, so both count as seen before
        // their HP is set.
        game.Run("wait 0.05");
        for (int i = 0; i < 2; i++) two[i].transform.position = new Vector3(0.5f * i, 2);
        game.Run("wait 0.1");
        // HP and max HP are set last, after both frames.
        foreach (var a in two) a.maxHP = a.HP = hp;
        return two;
    }

    [Fact]
    public void Bullets_PierceAsManyExtraHitsAsTheirPenetration_SplashHitsAllAround()
    {
        var game = Play();
        var two = Targets(game, 10);
        var bullet = Game.objectPool.InstantiateBullet(ObjectPool.BulletType.Type3);
        var bomb = Game.objectPool.InstantiateBullet(ObjectPool.BulletType.Type8);
        bullet.transform.position = bomb.transform.position = new Vector3(0, -1);
        game.Run("wait 0.05");
        bullet.TargetTag = TagNames.Enemy;
        bullet.Damage = 2;
        // Damage 2 and penetration 1 are set by hand after a frame, so they replace whatever the
        // pool gave the bullet at spawn.
        bullet.Penetration = 1;
        bullet.HitBullet(two[0].GetComponent<Collider2D>());
        Assert.False(bullet.isDestroyed);
        bullet.HitBullet(two[1].GetComponent<Collider2D>());
        // Penetration 1 lets the first hit pass through and the second destroys the bullet. Each
        // target loses 2, from 10 to 8.
        Assert.True(bullet.isDestroyed);
        Assert.All(two, a => Assert.Equal(8, a.HP));
        bomb.transform.position = two[0].transform.position;
        bomb.TargetTag = TagNames.Enemy;
        bomb.Damage = 3;
        bomb.SplashRange = 1;
        bomb.HitBullet(two[0].GetComponent<Collider2D>());
        // The bomb hits the first target with splash range 1. The second, 0.5 away, lies inside
        // that range, so both drop by 3, from 8 to 5.
        Assert.All(two, a => Assert.Equal(5, a.HP));
    }

    [Fact]
    public void Berserk_ShootersFireOnlyUnderHalfHp()
    {
        var game = Play();
        var enemy = Targets(game, 10)[0].GetComponent<NormalEnemy>();
        var berserk = enemy.GetComponentInChildren<Shooter>();
        enemy.shootersList_byRank = new[] { new NormalEnemy.Shooters { shooters = new Shooter[0], shooters_berserk = new[] { berserk },
            shooters_onVisible = new Shooter[0], shooters_shootBack = new Shooter[0] } };
        // The enemy gets one rank entry holding only a berserk shooter, and its private shooters
        // field is set to that entry by reflection.
        typeof(NormalEnemy).GetField("shooters", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(enemy, enemy.shootersList_byRank[0]);
        // Stopped first, so IsShooting starts false.
        berserk.StopShooter();
        enemy.GetComponent<Aircraft>().HP = 5;
        enemy.Shot();
        Assert.False(berserk.IsShooting);
        enemy.GetComponent<Aircraft>().HP = 4.9f;
        enemy.Shot();
        // At HP 5 of 10, exactly half, Shot leaves the shooter stopped. At 4.9 it starts, so the
        // line is strictly below half.
        Assert.True(berserk.IsShooting);
    }

    [Fact]
    public void Tutorial_AStepEndsByItsTimeOrThreeSecondsAfterItsWaves_TheLastEndsTheGame()
    {
        var game = Play("TutorialButton");
        var tutorial = Game.tutorialManager;
        Talk(game);
        // The first step's time is set to 2. One second in, two steps remain; 2.5 seconds later
        // only one does.
        tutorial.tutorialMethods[0].time = 2;
        game.Run("wait 1");
        Assert.Equal(2, tutorial.tutorialMethods.Count);
        game.Run("wait 1.5");
        Assert.Single(tutorial.tutorialMethods);
        // Rank stays 0, so the first step ended by its time, with no wave.
        Assert.Equal(0, Game.stageGenerator.rank);
        Talk(game);
        Game.stageGenerator.rank = 2;
        game.Run("wait 2.5");
        Assert.Single(tutorial.tutorialMethods);
        game.Run("wait 1");
        // Rank 2 stands for the last step's waves being done. 2.5 seconds later the step is still
        // on; one second more ends it, three seconds after the waves, and the game returns to
        // Title.
        Assert.Contains("scene Title", game.Run("wait 1", "show"));
    }
}
