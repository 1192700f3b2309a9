// The title's jobs T1-T14 through the Title scene as host/ builds it, with typed commands; then the rules they rest on.
using System;
using System.IO;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using Xunit;
using static TestGame;

/// <summary>
/// Each test builds a fresh TestGame, then drives it with a queue of typed commands such as key,
/// pad, stick, click, slide, wait and show. The test checks the text that show returns, along with
/// static state read through Data, Title, Game, GameManager and the file that SavedFile reads back.
/// Data fields are set before Menu or Run so the screens pick them up. Menu takes a coin amount and
/// reaches the main menu, and BackToTitle hands over a Result, or null, as if a run had just ended.
/// A new TestGame given an existing dataDir reloads the same save folder.
/// </summary>
public class TitleTests
{
    [Fact]
    public void T1_AnyKeyStarts_FirstPlayOpensTheIntroTalk()
    {
        var game = new TestGame();
        string shown = game.Run("show");
        Assert.Contains("state TapToStart", shown);
        Assert.Contains("text PressAnyKeyText: PRESS ANY KEY", shown);
        Assert.Contains("text VersionText: VER 1.0.0", shown);
        // The waits let the transition and the line typing finish before show; the save file
        // already exists after this first key, so a first start writes it.
        shown = game.Run("key Space", "wait 3", "show");
        Assert.Contains("state Talk", shown);
        Assert.Contains("text SerifText: Welcome aboard, pilot. I am your operator.", shown);
        Assert.True(File.Exists(Path.Combine(game.dataDir, "Save Data.json")));
        // Three Enter presses, each followed by a wait, step through the intro lines; after the
        // last one Main is loaded with isTutorial set.
        shown = game.Run("key Enter", "wait 3", "key Enter", "wait 4", "key Enter", "wait 2", "show");
        Assert.Contains("scene Main", shown);
        Assert.True(GameManager.isTutorial);
    }

    [Theory]
    [InlineData("click TapToStartButton")]
    [InlineData("pad South")]
    public void T1_AClickOrPadOpensTheMenuAfterAFirstPlay(string start)
    {
        var game = new TestGame();
        // Clearing isFirstPlay after construction but before any command sends the start to the
        // main menu instead of the intro talk.
        Data.isFirstPlay = false;
        // A second press during the 0.4 s transition does not start it again.
        string shown = game.Run(start, "wait 0.1", start, "wait 0.3", "show");
        Assert.Contains("state MainMenu", shown);
        Assert.Contains("sound StartSound", shown);
    }

    [Fact]
    public void T2_MenuShowsScoreAndCoins_ScreensOpenAndGoBack_AnyKeyButEnterSounds()
    {
        var game = new TestGame();
        // highScore is set before Menu so the menu reads it; 1234567 coins are expected as 1.23M,
        // two decimals and a suffix.
        Data.highScore = 4321;
        string shown = game.Menu(1234567).Run("show");
        Assert.Contains("state MainMenu", shown);
        Assert.Contains("text HighScoreText: 4321", shown);
        Assert.Contains("text CoinText: 1.23M", shown);
        Assert.Contains("selected PlayButton", shown);
        // Each tuple is a button, the state it opens and the command that leads back, so both
        // Escape and pad B count as back.
        foreach (var (button, state, back) in new[] { ("SettingsButton", "Settings", "key Escape"),
            ("StoriesButton", "StoryList", "pad B"), ("ArmorsButton", "ArmorList", "key Escape") })
        {
            Assert.Contains("state " + state, game.Run("click " + button, "wait 1", "show"));
            Assert.Contains("state MainMenu", game.Run(back, "show"));
        }
        game.Run("click TalkButton", "wait 0.1");
        // Clearing lastOneShot before Enter makes "sound -" prove that Enter played nothing,
        // rather than matching a sound left over from the click.
        Title.audioManager.audioSource_SE_System.lastOneShot = null;
        Assert.Contains("sound -", game.Run("key Enter", "show"));
        Assert.Contains("sound KeySound", game.Run("key X", "show"));
    }

    [Fact]
    public void T3_TalkTypesLines_EnterShowsThemWhole_AnswerPlaysItsFollowUp()
    {
        var game = new TestGame().Menu();
        // Keeping only the first talking fixes which talk TalkButton opens, so the question and
        // its two choices are what the test walks through.
        Title.talkManager.talkings = new[] { Title.talkManager.talkings[0] }; // the question
        string shown = game.Run("click TalkButton", "wait 0.5", "show");
        Assert.Contains("state Talk", shown);
        Assert.Contains("playing TalkSound", shown);
        Assert.Contains("text SerifText: May I ask", shown);
        // After 0.5 s only part of the line is typed, so the whole text must be absent until Enter
        // shows it.
        Assert.DoesNotContain("text SerifText: May I ask you something?", shown);
        Assert.Contains("text SerifText: May I ask you something?", game.Run("key Enter", "show"));
        shown = game.Run("key Enter", "wait 3", "key Enter", "wait 1", "show");
        Assert.Contains("button Choice0: TEA", shown);
        Assert.Contains("button Choice1: COFFEE", shown);
        // Picking Choice1 records Answer: 1 and plays that answer's follow-up line, and the choice
        // buttons are gone afterwards.
        shown = game.Run("click Choice1", "wait 3", "show");
        Assert.Contains("Answer: 1", shown);
        Assert.Contains("text SerifText: Strong and black, then. Good choice.", shown);
        Assert.DoesNotContain("Choice0", shown);
        Assert.Contains("state MainMenu", game.Run("key Enter", "wait 2", "show"));
    }

    [Fact]
    public void T4_StoryUnlocksForCoins_PlaysAndReturnsToTheList()
    {
        // 600 coins cover the 500 price of the first story and leave 100, which the check on
        // Data.coin confirms.
        var game = new TestGame().Menu(600);
        string shown = game.Run("click StoriesButton", "wait 1", "show");
        Assert.Contains("button UnlockStoryButton: 500", shown);
        Assert.Contains("selected UnlockStoryButton", shown);
        Assert.DoesNotContain("StoryButton0", shown);
        shown = game.Run("click UnlockStoryButton", "show");
        Assert.Contains("button StoryButton0: STORY 1", shown);
        // The next price, 1000, is expected to read 1.00K.
        Assert.Contains("button UnlockStoryButton: 1.00K", shown);
        Assert.Equal(100, Data.coin);
        Assert.Equal(1, game.SavedFile().unlockedStories);
        shown = game.Run("click StoryButton0", "wait 3", "show");
        Assert.Contains("text SerifText: Story one: the base was built on an old quarry.", shown);
        // Finishing a story's talk returns to StoryList, not to the main menu.
        Assert.Contains("state StoryList", game.Run("key Enter", "wait 3", "key Enter", "wait 2", "show"));
    }

    [Fact]
    public void T5_ArmorListWraps_ShowsTheArmor_UnlocksAndSelects()
    {
        var game = new TestGame();
        // The first armor is unlocked before Menu, so it opens as the selected one.
        Data.unlockedArmors.Add(Armors.All[0].armorName);
        string shown = game.Menu(2500).Run("click ArmorsButton", "wait 1", "show");
        Assert.Contains("text ArmorNameText: " + Armors.All[0].armorName, shown);
        Assert.Contains("button SelectArmorButton: SELECTED", shown);
        // Previous from index 0 wraps to the last armor, and the two Next clicks then go last, 0,
        // 1.
        Assert.Contains("text ArmorNameText: " + Armors.All[^1].armorName, game.Run("click PreviousArmorButton", "show"));
        shown = game.Run("click NextArmorButton", "click NextArmorButton", "show");
        Armor armor = Armors.All[1];
        Assert.Contains("text ArmorNameText: " + armor.armorName, shown);
        Assert.Contains("text ArmorInfoText: " + armor.info, shown);
        Assert.Contains("button UnlockArmorButton: " + MathAssistant.IntToString(armor.cost), shown);
        Assert.Contains("text HomingMissileText: " + armor.playerPrefab.body.playerStatus.homingMissile, shown);
        shown = game.Run("click UnlockArmorButton", "show");
        Assert.Contains("button SelectArmorButton: SELECTED", shown);
        Assert.Equal(1, ArmorSelectManager.selectedArmor);
        // Unlocking also selects the armor and saves, so with 2500 coins the file holds 2500 minus
        // the cost.
        Assert.Equal(2500 - armor.cost, game.SavedFile().coin);
        game.Run("key Escape", "click PlayButton", "wait 1");
        // Once Play loads Main, the name of the player's parent is expected to begin with the
        // chosen armor's prefab name.
        Assert.StartsWith(armor.playerPrefab.name, GameManager.FindGameManager().player.transform.parent.name);
    }

    [Fact]
    public void T6_SlidersSetTheVolumes_ResetGivesHalf_DeleteLeavesANewSave()
    {
        var game = new TestGame().Menu(300);
        string shown = game.Run("click SettingsButton", "wait 1", "show");
        Assert.Contains("text BgmSliderText: 50%", shown);
        // 50% gives 0.30 and 100% gives 0.60, so the music volume follows the slider value times
        // 0.6.
        Assert.Contains("music MenuMusic, volume 0.30", shown);
        shown = game.Run("slide BgmSlider 1", "slide SeSlider 0.2", "wait 0.1", "show");
        Assert.Contains("text BgmSliderText: 100%", shown);
        Assert.Contains("music MenuMusic, volume 0.60", shown);
        Assert.Contains("volume 0.20", shown);
        shown = game.Run("click ResetSettingsButton", "wait 0.1", "show");
        Assert.Contains("text SeSliderText: 50%", shown);
        // The file is only read after leaving settings and pressing Play, which is where the test
        // expects the volume to have been saved.
        game.Run("slide BgmSlider 0.8", "wait 0.1", "key Escape", "click PlayButton");
        Assert.Equal(0.8f, game.SavedFile().gameSettings.bgmVolume);
        // The first new TestGame on the same dataDir deletes the data, and the second reloads it
        // and must find a fresh save with isFirstPlay true and no coins.
        new TestGame(game.dataDir).Menu(300).Run("click SettingsButton", "wait 1", "click DeleteDataButton");
        new TestGame(game.dataDir);
        Assert.True(Data.isFirstPlay);
        Assert.Equal(0, Data.coin);
    }

    [Fact]
    public void T7_KeysAreRebound_PadViewOnlyWithAPad_InForceNextGame()
    {
        var game = new TestGame().Menu();
        string shown = game.Run("click SettingsButton", "wait 1", "click KeyConfigButton", "wait 1", "show");
        Assert.Contains("button ShotKeyButton: Space", shown);
        Assert.Contains("selected ShotKeyButton", shown);
        // With no pad, InputTypeButton is not shown.
        Assert.DoesNotContain("InputTypeButton", shown);
        Assert.Contains("button ShotKeyButton: ...", game.Run("key Enter", "wait 0.1", "show"));
        Assert.Contains("button ShotKeyButton: Q", game.Run("key Q", "show"));
        // "stick 0 0" brings in a pad without moving it, so InputTypeButton appears and the pad
        // bindings can be shown.
        shown = game.Run("stick 0 0", "wait 0.1", "click InputTypeButton", "show");
        Assert.Contains("button ShotKeyButton: South", shown);
        Assert.Contains("button ShotKeyButton: North", game.Run("click ShotKeyButton", "pad South", "pad North", "show"));
        // Unplugging the pad returns to the keyboard view and hides InputTypeButton again.
        shown = game.Run("unplug", "wait 0.1", "show");
        Assert.Contains("button ShotKeyButton: Q", shown);
        Assert.DoesNotContain("InputTypeButton", shown);
        Assert.Contains("state Settings", game.Run("key Escape", "show"));
        game.Run("key Escape", "click PlayButton");
        // Both the keyboard and pad rebinds are expected in the file once Play is pressed.
        Assert.Equal(Key.Q, game.SavedFile().keyConfig.shotKey);
        Assert.Equal(GamepadButton.North, game.SavedFile().keyConfig.shotButton);
    }

    [Fact]
    public void T8_ResultCountsUpThenGrades_ABeatenHighScoreIsSaved()
    {
        var game = new TestGame().Menu();
        // BackToTitle returns text of its own, which is joined with show so that both can be
        // searched.
        string shown = game.BackToTitle(new Result { score = 1000, coins = 40, reachedWave = 25 }) + game.Run("show");
        Assert.Contains("state Result", shown);
        Assert.Contains("selected ResultBackButton", shown);
        // Right after the return the numbers are still counting, so the coin and wave values may
        // be any digits and the grade is "-".
        Assert.Matches("text ResultNumbersText: 1000 \\| \\d+ \\| \\d+ \\|  \\| -", shown);
        // After a second the count settles at 40 and 25, and the grade C++ appears.
        Assert.Contains("text ResultNumbersText: 1000 | 40 | 25 |  | C++", game.Run("wait 1", "show"));
        Assert.Equal(1000, game.SavedFile().highScore);
        Assert.Contains("state MainMenu", game.Run("key Escape", "show"));
    }

    [Fact]
    public void T9_RankingGetsTheScore_ClosingRestoresTheScreen()
    {
        var game = new TestGame().Menu();
        string shown = game.Run("click RankingButton", "show");
        Assert.Contains("Ranking 0:", shown);
        Assert.Contains("button CloseRankingButton: CLOSE", shown);
        Assert.Contains("selected CloseRankingButton", shown);
        // While the ranking is open the menu buttons are hidden, and closing it selects PlayButton
        // again.
        Assert.DoesNotContain("PlayButton", shown);
        Assert.Contains("selected PlayButton", game.Run("click CloseRankingButton", "show"));
        game.BackToTitle(new Result { score = 777, coins = 1, reachedWave = 3 });
        shown = game.Run("wait 1", "click ResultRankingButton", "click CloseRankingButton", "show");
        // ". 777" is this run's score as it appears in the ranking list.
        Assert.Contains(". 777", shown);
        Assert.Contains("button ResultBackButton: BACK", shown);
    }

    [Fact]
    public void T10_ShareHandsScoreWaveAndGradeToTheService()
    {
        var game = new TestGame().Menu();
        game.BackToTitle(new Result { score = 1234, coins = 5, reachedWave = 42 });
        // The share text is compared in its URL-escaped form, with newlines between the lines; a
        // score of 1234 at wave 42 is expected to grade B.
        Assert.Contains(Uri.EscapeDataString("SCORE 1234\nWAVE 42\nGRADE B\n"), game.Run("wait 1", "click ShareButton"));
    }

    [Fact]
    public void T11_FirstReturnGrantsTheFirstArmor_PlaysTheSecondIntroOnce()
    {
        var game = new TestGame();
        // A first play is started and then returned from with null, which grants the first armor,
        // clears isFirstPlay and opens the second intro; a second return goes straight to the
        // menu.
        game.Run("key Space", "wait 1");
        string shown = game.BackToTitle(null) + game.Run("wait 3", "show");
        Assert.Contains("state Talk", shown);
        Assert.Contains("text SerifText: Training complete. Well flown.", shown);
        Assert.Contains(Armors.All[0].armorName, game.SavedFile().unlockedArmors);
        Assert.False(game.SavedFile().isFirstPlay);
        Assert.Contains("state MainMenu", game.BackToTitle(null) + game.Run("show"));
    }

    [Fact]
    public void T12_SaveIsEncryptedJsonLoadedAtStart()
    {
        var game = new TestGame().Menu(4321);
        // The plain key "coin" must not appear in the file, yet SavedFile still reads 4321, so the
        // save is stored encrypted.
        Assert.DoesNotContain("\"coin\"", File.ReadAllText(Path.Combine(game.dataDir, "Save Data.json")));
        Assert.Equal(4321, game.SavedFile().coin);
        var again = new TestGame(game.dataDir);
        Assert.False(Data.isFirstPlay);
        // On reload, 4321 coins are expected to read 4.32K.
        Assert.Contains("text CoinText: 4.32K", again.Menu().Run("show"));
    }

    [Fact]
    public void T13_MenuMusicOnTheTitle_GameMusicInMain()
    {
        var game = new TestGame();
        Assert.Contains("music MenuMusic, volume 0.30", game.Run("wait 0.1", "show"));
        Assert.Contains("music StageMusic", game.Menu().Run("click PlayButton", "wait 1", "show"));
    }

    [Fact]
    public void T14_KeysAndPadMoveTheSelection_SlidersTakeLeftAndRight()
    {
        var game = new TestGame().Menu();
        Assert.Contains("selected TutorialButton", game.Run("key DownArrow", "show"));
        // Both the d-pad and the stick move the selection on, ending at StoriesButton.
        Assert.Contains("selected StoriesButton", game.Run("pad DpadDown", "stick 0 -1", "wait 0.1", "show"));
        Assert.Contains("selected BgmSlider", game.Run("stick 0 0", "key S", "key S", "key Enter", "wait 1",
            "key UpArrow", "key UpArrow", "key UpArrow", "key UpArrow", "key UpArrow", "key UpArrow", "show"));
        // RightArrow steps the slider by a tenth, from 50% to 60%, and keeps it selected.
        string shown = game.Run("key RightArrow", "wait 0.1", "show");
        Assert.Contains("text BgmSliderText: 60%", shown);
        Assert.Contains("selected BgmSlider", shown);
        Assert.Contains("Shot: Space", game.Run("key Escape", "key Enter", "wait 3", "hold UpArrow", "wait 0.5", "release UpArrow"));
        shown = game.Run("key Escape", "wait 0.5", "key DownArrow", "key Enter", "wait 0.5", "show");
        Assert.Contains("state Playing", shown);
        // The ship is expected to start at y -4 with full HP, 20 of 20.
        Assert.Contains("ship 0.00, -4.00, HP 20/20", shown);
    }

    [Fact]
    public void WithoutAKeyboard_ThePadStartsTalksRebindsGoesBackAndPlays()
    {
        var game = new TestGame();
        Data.isFirstPlay = false;
        Assert.Contains("state MainMenu", game.Run("unplug keyboard", "pad South", "wait 1", "show"));
        game.Run("click TalkButton");
        // The loop presses South up to 20 times while the talk lasts, so any talk short enough to
        // finish within that many presses ends in MainMenu.
        for (int i = 0; i < 20 && Title.state == TitleManager.State.Talk; i++) game.Run("pad South", "wait 1");
        Assert.Equal(TitleManager.State.MainMenu, Title.state);
        string shown = game.Run("click SettingsButton", "wait 1", "click KeyConfigButton", "wait 1", "click ShotKeyButton", "pad South", "pad North", "show");
        Assert.Contains("button ShotKeyButton: North", shown);
        // pad East acts as back, leaving KeyConfig for Settings.
        Assert.Contains("state Settings", game.Run("pad East", "show"));
        game.Run("pad East", "click PlayButton", "wait 1.5", "stick 0 1", "wait 0.5", "pad Start");
        Assert.Equal(GameManager.State.Paused, Game.state);
        // The stick moved the ship up, so its y must be above the start of -4, and pad Start
        // paused the game.
        Assert.True(Game.player.transform.position.y > -4);
    }

    [Fact]
    public void Unlocks_AreRefusedWithoutTheCoins()
    {
        var game = new TestGame().Menu(499);
        game.Run("click StoriesButton", "wait 1", "click UnlockStoryButton");
        // 499 coins are one short of the 500 price, so no story is unlocked.
        Assert.Equal(0, Data.unlockedStories);
        // Coins one below the second armor's cost leave the coins unchanged and the selection at
        // 0.
        Data.coin = Armors.All[1].cost - 1;
        string shown = game.Run("key Escape", "click ArmorsButton", "wait 1", "click NextArmorButton", "click UnlockArmorButton", "show");
        Assert.Contains("button UnlockArmorButton", shown);
        Assert.Equal(Armors.All[1].cost - 1, Data.coin);
        Assert.Equal(0, ArmorSelectManager.selectedArmor);
    }

    [Fact]
    public void StoryPrice_RisesBy500_AndTheLastStoryCannotBeBought()
    {
        // 5000 coins pay 500, 1000 and 1500 in turn, leaving 4500, 3500 and then 2000.
        var game = new TestGame().Menu(500 + 1000 + 1500 + 2000);
        string shown = game.Run("click StoriesButton", "wait 1", "click UnlockStoryButton", "click UnlockStoryButton", "show");
        Assert.Contains("button UnlockStoryButton: 1.50K", shown);
        shown = game.Run("click UnlockStoryButton", "show");
        Assert.Equal(Title.stories.Length - 1, Data.unlockedStories);
        Assert.Equal(2000, Data.coin);
        // After the third purchase only the last story stays locked, and the unlock button is
        // gone.
        Assert.DoesNotContain("UnlockStoryButton", shown);
        Assert.Contains("selected StoryButton2", shown);
    }

    [Fact]
    public void Binding_AClashIsRefusedWithTheWarning_BackKeyIsBoundNotBack_ResetRestores()
    {
        var game = new TestGame().Menu();
        game.Run("click SettingsButton", "wait 1", "click KeyConfigButton", "wait 1");
        // Space is already the shot key, so binding it to blade is refused, X stays bound, and the
        // warning shows at alpha 0.9 and is gone after 2 s.
        string shown = game.Run("click BladeKeyButton", "key Enter", "key Space", "show");
        Assert.Contains("button BladeKeyButton: X", shown);
        Assert.Matches("text WarningText: ALREADY IN USE \\(alpha 0\\.9", shown);
        Assert.DoesNotContain("WarningText", game.Run("wait 2", "show"));
        // Escape is taken as a key to bind, not as back, so the screen stays KeyConfig; since
        // Escape is the pause key, blade stays X.
        shown = game.Run("click BladeKeyButton", "key Enter", "key Escape", "show");
        Assert.Contains("state KeyConfig", shown);
        Assert.Contains("button BladeKeyButton: X", shown);
        // After pause is rebound to P, reset restores the defaults X and Escape.
        game.Run("click PauseKeyButton", "key Enter", "key P", "click ResetKeysButton");
        Assert.Equal(Key.X, Data.keyConfig.bladeKey);
        Assert.Equal(Key.Escape, Data.keyConfig.pauseKey);
        game.Run("pad Start", "click InputTypeButton", "click HyperKeyButton", "key Enter", "pad Start");
        Assert.Equal(GamepadButton.West, Data.keyConfig.hyperButton);
    }

    [Fact]
    public void HighScore_IsKeptOnlyWhenBeaten()
    {
        var game = new TestGame().Menu();
        game.BackToTitle(new Result { score = 1000, reachedWave = 1 });
        string file = Path.Combine(game.dataDir, "Save Data.json");
        DateTime old = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // The write time is set back, so an unchanged time afterwards shows that an equal 1000 and
        // a lower 999 wrote nothing.
        File.SetLastWriteTimeUtc(file, old);
        game.BackToTitle(new Result { score = 1000, reachedWave = 1 });
        game.BackToTitle(new Result { score = 999, reachedWave = 1 });
        Assert.Equal(old, File.GetLastWriteTimeUtc(file));
        game.BackToTitle(new Result { score = 1001, reachedWave = 1 });
        Assert.Equal(1001, game.SavedFile().highScore);
        Assert.Contains("text HighScoreText: 1001", game.Run("key Escape", "show"));
    }
}
