// Builds the Main scene in code (the game and its tutorial) and prints its play for `show`.
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class MainScene
{
    /// <summary>
    /// Set by Backgrounds during Build and read by Show, which reports "Sky" while the stage
    /// background is active and "Grid" otherwise.
    /// </summary>
    static BackgroundManager backgrounds;

    public static void Build()
    {
        Camera camera = Make.MainCamera();
        // Bullets leaving this trigger are removed; enemies entering it fire their on-visible shooters.
        BoxCollider2D view = camera.gameObject.AddComponent<BoxCollider2D>();
        view.isTrigger = true;
        // The trigger spans the whole orthographic view: its height is twice orthographicSize and
        // its width is that height times the aspect. For example, a size of 5 at an aspect of
        // 0.5625 gives a box 5.625 wide and 10 tall.
        view.size = new Vector2(2 * camera.orthographicSize * camera.aspect, 2 * camera.orthographicSize);
        Make.EventSystem();
        RectTransform canvas = Make.Canvas("MainCanvas");
        AudioManager audio = Make.AudioManager();
        TalkManager talk = Make.TalkManager(canvas);

        // Every game manager lives as a component on this one tagged object, and each is handed to
        // GameManager through its fields.
        GameObject go = new GameObject("GameManager");
        go.tag = TagNames.GameController;
        GameManager game = go.AddComponent<GameManager>();
        game.debugSettings = new GameManager.DebugSettings();
        game.audioManager = audio;
        game.scoreManager = go.AddComponent<ScoreManager>();
        game.saveDataManager = go.AddComponent<SaveDataManager>();
        game.armorSelectManager = go.AddComponent<ArmorSelectManager>();
        game.armorSelectManager.armors = Armors.All;
        game.tutorialManager = go.AddComponent<TutorialManager>();
        game.tutorialManager.talkManager = talk;
        game.tutorialManager.tutorialMethods = MainContent.Tutorial();
        // The pool gets its bullet, effect and item lists from MainContent, while the single
        // damage-text prefab is wrapped in a TextPrefabs.
        ObjectPool pool = game.objectPool = go.AddComponent<ObjectPool>();
        pool.bulletPrefabs = MainContent.bullets;
        pool.effectPrefabs = MainContent.effects;
        pool.itemPrefabs = MainContent.items;
        pool.textPrefabs = new ObjectPool.TextPrefabs { textPrefab = MainContent.damageText };
        // Three separate lists hold the normal, item and boss stages.
        StageGenerator stages = game.stageGenerator = go.AddComponent<StageGenerator>();
        stages.stagePrefabs = MainContent.stages;
        stages.itemStagePrefabs = MainContent.itemStages;
        stages.bossStagePrefabs = MainContent.bossStages;

        game.uiManager = Hud(canvas, game);
        Backgrounds();
        // Last, so the fades cover the screens.
        game.cameraEffectManager = Make.CameraEffects(canvas);
    }

    /// <summary>UIManager with the playing, paused and tutorial panels.</summary>
    static UIManager Hud(RectTransform canvas, GameManager game)
    {
        // The UIManager sits on a panel under the canvas, and the playing, tutorial and paused
        // panels are all made as its children.
        UIManager ui = Make.Panel("UIManager", canvas).gameObject.AddComponent<UIManager>();
        RectTransform playing = Make.Panel("PlayingPanel", ui.transform);
        ui.playingPanel = playing.gameObject;
        ui.scoreText = Make.Text("ScoreText", playing, "0");
        ui.highScoreText = Make.Text("HighScoreText", playing, "0");
        ui.waveText = Make.Text("WaveText", playing, "0");
        ui.hpSlider = Make.Slider("HPSlider", playing);
        ui.targetHPSlider = Make.Slider("TargetHPSlider", playing);
        ui.hyperGaugeSlider = Make.Slider("HyperGaugeSlider", playing);
        ui.bladeGaugeSlider = Make.Slider("BladeGaugeSlider", playing);
        // Both power-up panels are built, but only the first is active at start; the mobile one
        // starts hidden.
        ui.powerUpPanelUI = PowerUps("PowerUpsPanel", playing, true);
        ui.powerUpPanelUIMobile = PowerUps("PowerUpsPanelMobile", playing, false);
        ui.objectivePanel = Make.Panel("ObjectivePanel", playing, false).gameObject;
        ui.objectiveText = Make.Text("ObjectiveText", ui.objectivePanel.transform, "");

        ui.tutorialPanel = Make.Panel("TutorialPanel", ui.transform, false).gameObject;
        Make.Text("TutorialText", ui.tutorialPanel.transform, "TUTORIAL");

        RectTransform paused = Make.Panel("PausedPanel", ui.transform, false);
        ui.pausedPanel = paused.gameObject;
        RectTransform menu = ui.pausedMenuPanel = Make.Panel("PausedMenuPanel", paused);
        Make.Text("PausedText", menu, "PAUSED");
        ui.resumeButton = Make.Button("ResumeButton", menu, "RESUME", game.Resume);
        Make.Button("RestartButton", menu, "RESTART", game.Restart);
        // This is still null when the settings button below is made. The lambda captures the
        // variable rather than its value, so a click reads the SettingsManager assigned a few
        // lines later.
        SettingsManager settings = null;
        Make.Button("PauseSettingsButton", menu, "SETTINGS", () => settings.gameObject.SetActive(true));
        Make.Button("QuitButton", menu, "QUIT", game.Quit);
        // Key config and data deletion belong to the title's settings.
        settings = Make.Settings(paused, null, null, () =>
        {
            settings.gameObject.SetActive(false);
            // Closing settings hands selection back to the resume button, so keyboard and pad
            // focus returns to the pause menu.
            ui.resumeButton.Select();
        });
        return ui;
    }

    static UIManager.PowerUpPanelUI PowerUps(string name, Transform parent, bool active)
    {
        UIManager.PowerUpPanelUI p = new UIManager.PowerUpPanelUI { powerUpsPanel = Make.Panel(name, parent, active) };
        // The names follow the power-up order the ship's weapons use (shot, homing missile, homing
        // laser, shotgun, shock wave), so text i shows level i. The loop's fixed count of 5 must
        // match this array.
        string[] kinds = { "Shot", "HomingMissile", "HomingLaser", "Shotgun", "ShockWave" };
        for (int i = 0; i < 5; i++) p.powerUpLevelTexts[i] = Make.Text(kinds[i] + "LevelText", p.powerUpsPanel, "0");
        return p;
    }

    /// <summary>The sky (game) and grid (tutorial) backgrounds, each two tiles scrolled down and wrapped.</summary>
    static void Backgrounds()
    {
        BackgroundManager manager = backgrounds = new GameObject("BackgroundManager").AddComponent<BackgroundManager>();
        // The sky scrolls at speed 2 and the tutorial grid at speed 1.
        manager.background_stage1 = Background(manager.gameObject, "Sky", 2);
        manager.background_tutorial = Background(manager.gameObject, "Grid", 1);
    }

    static GameObject Background(GameObject parent, string name, float speed)
    {
        GameObject bg = MainMake.Child(parent, name + "Background");
        for (int i = 0; i < 2; i++)
        {
            // The second tile sits 10 above the first, the same as the tiles' y scale, and the
            // scroll runs from 10 down to -10, which is two such spacings.
            GameObject tile = MainMake.Child(bg, name + i, 0, 10 * i);
            tile.transform.localScale = new Vector3(6, 10, 1);
            MainMake.Sprite(tile);
            BackgroundObject scroll = tile.AddComponent<BackgroundObject>();
            scroll.speed = speed;
            scroll.startPosition = 10;
            scroll.endPosition = -10;
        }
        return bg;
    }

    /// <summary>The ship's position and HP, and how many enemies, bullets and items are live.</summary>
    public static void Show(TextWriter output)
    {
        GameManager game = GameManager.FindGameManager();
        // With no game or no player, Show writes nothing at all.
        if (game == null || game.player == null) return;
        Vector3 p = game.player.transform.position;
        Aircraft ship = game.player.GetAircraft();
        // The invariant culture keeps the decimal point a dot. HP shows at most one decimal, so HP
        // 7.5 of 10 prints as "HP 7.5/10", and " (dead)" is added only when the aircraft is not
        // alive.
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "ship {0:0.00}, {1:0.00}, HP {2:0.#}/{3:0.#}{4}, blade {5:0}/{6:0}, hyper {7:0}/{8:0}", p.x, p.y, ship.HP, ship.maxHP, ship.Alive ? "" : " (dead)",
            game.player.BladeGauge, game.player.subWeapons.maxBladeGauge, game.player.HyperGauge, game.player.subWeapons.maxHyperGauge));
        // The wave shown is the stage generator's RankFromStart, and the counts come from the
        // enemies found now and the pool's active bullet and item lists.
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "wave {0}, enemies {1}, bullets {2}, items {3}, time scale {4:0.00}, background {5}",
            game.stageGenerator.RankFromStart, game.stageGenerator.GetAllEnemies().Length,
            game.objectPool.activeBulletsList.Count, game.objectPool.activeItemList.Count, Time.timeScale, backgrounds.background_stage1.activeSelf ? "Sky" : "Grid"));
    }
}
