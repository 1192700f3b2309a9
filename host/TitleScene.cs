// Builds the Title scene in code with every reference the title's scripts read.
using UnityEngine;
using UnityEngine.UI;

public static class TitleScene
{
    public static void Build()
    {
        Make.MainCamera();
        Make.EventSystem();
        RectTransform canvas = Make.Canvas("TitleCanvas");
        AudioManager audio = Make.AudioManager();
        TalkManager talk = Make.TalkManager(canvas);
        // The title's random talks are handed to the TalkManager here, before any talk can start.
        talk.talkings = TitleContent.RandomTalks();

        // Made after the TalkManager, so TalkManager.Start finds the TitleManager before TitleManager.Start
        // may start a talk.
        GameObject controller = new GameObject("GameController");
        controller.tag = TagNames.GameController;
        // The title's managers all share this one tagged object, and each is wired into
        // TitleManager's fields below.
        TitleManager title = controller.AddComponent<TitleManager>();
        SaveDataManager save = controller.AddComponent<SaveDataManager>();
        ArmorSelectManager armors = controller.AddComponent<ArmorSelectManager>();
        armors.armors = Armors.All;
        title.audioManager = audio;
        title.talkManager = talk;
        title.saveDataManager = save;
        title.armorSelectManager = armors;
        title.introEvent = TitleContent.Intro();
        title.introEvent_2 = TitleContent.Intro2();
        // The stories must be set before the story list below, because that list reads
        // title.stories.Length to make its buttons.
        title.stories = TitleContent.Stories();
        title.startSound = Make.Clip("StartSound");
        title.keySound = Make.Clip("KeySound");

        TitleUIManager ui = title.titleUIManager = canvas.gameObject.AddComponent<TitleUIManager>();
        ui.characterImage = Make.Image("CharacterImage", canvas);

        // Tap to start.
        ui.tapToStartPanel = Make.Panel("TapToStartPanel", canvas, false);
        // This button has no label and no action.
        Make.Button("TapToStartButton", ui.tapToStartPanel, null, null);
        RectTransform pressAnyKey = Make.Panel("PressAnyKeyPanel", ui.tapToStartPanel);
        // A CanvasGroup on the press-any-key panel, rather than the panel itself, is what the UI
        // manager receives.
        ui.pressAnyKeyPanel = pressAnyKey.gameObject.AddComponent<CanvasGroup>();
        Make.Text("PressAnyKeyText", pressAnyKey, "PRESS ANY KEY");
        ui.versionText = Make.Text("VersionText", ui.tapToStartPanel, "");

        // Main menu.
        RectTransform menu = ui.manuPanel = Make.Panel("MenuPanel", canvas, false);
        ui.highScoreText = Make.Text("HighScoreText", menu, "");
        // PLAY is the menu's first selected button.
        ui.menuFirstButton = Make.Button("PlayButton", menu, "PLAY", title.LoadMain);
        Make.Button("TutorialButton", menu, "TUTORIAL", title.PlayTutorial);
        Make.Button("TalkButton", menu, "TALK", title.Talk);
        Make.Button("StoriesButton", menu, "STORIES", title.StoryList);
        Make.Button("ArmorsButton", menu, "ARMORS", title.OpenArmorList);
        Make.Button("SettingsButton", menu, "SETTINGS", title.Settings);
        Make.Button("RankingButton", menu, "RANKING", title.ShowRanking);

        ui.coinPanel = Make.Panel("CoinPanel", canvas, false);
        ui.coinText = Make.Text("CoinText", ui.coinPanel, "");

        // Result.
        ui.resultPanel = Make.Panel("ResultPanel", canvas, false);
        ui.resultTextPanel = Make.Panel("ResultTextPanel", ui.resultPanel);
        // The labels are fixed text; the numbers text beside them starts empty.
        Make.Text("ResultLabelsText", ui.resultTextPanel, "SCORE\nCOINS\nWAVE\n\nGRADE");
        ui.resultNumbersText = Make.Text("ResultNumbersText", ui.resultTextPanel, "");
        Make.Button("ShareButton", ui.resultPanel, "SHARE", title.TweetResult);
        Make.Button("ResultRankingButton", ui.resultPanel, "RANKING", title.ShowRanking);
        // BACK is the result screen's first selected button and returns to the main menu.
        ui.resultFirstButton = Make.Button("ResultBackButton", ui.resultPanel, "BACK", title.MainMenu);

        // Settings and key config.
        ui.settingsPanel = (RectTransform)Make.Settings(canvas, title.OpenKeyConfig, save.DeleteData, title.MainMenu).transform;
        // Unlike the pause menu's settings, these settings get the key config opener and save
        // deletion.
        title.keyConfigManager = Make.KeyConfig(canvas);
        ui.keyConfigPanel = (RectTransform)title.keyConfigManager.transform;

        // Story list: a button per story and the unlock button (labelled with its cost) last in the list.
        ui.storyListPanel = Make.Panel("StoryListPanel", canvas, false);
        TitleUIManager.StoryListUI stories = ui.storyListUI = new TitleUIManager.StoryListUI();
        stories.storyMiddlePanel = Make.Panel("StoryWindow", ui.storyListPanel);
        RectTransform scroll = Make.Panel("StoryScroll", stories.storyMiddlePanel);
        RectTransform content = Make.Panel("StoryContent", scroll);
        stories.scrollInput = Make.ScrollInput(scroll.gameObject, content, 6);
        stories.storyButtonList = new Button[title.stories.Length];
        for (int i = 0; i < title.stories.Length; i++)
        {
            // A copy of the loop variable is taken so each lambda keeps its own story index.
            // Capturing i itself would give every button the value i has after the loop ends.
            int index = i;
            // Labels count from one, so index 0 reads "STORY 1".
            stories.storyButtonList[i] = Make.Button("StoryButton" + i, content, "STORY " + (i + 1), () => title.PlayStory(index));
        }
        // The first story button is the list's first selection, which needs at least one story.
        ui.storyFirstButton = stories.storyButtonList[0];
        // Made after the loop, the unlock button ends up last in the scroll content, and its label
        // shows the cost.
        stories.unlockButton = Make.Button("UnlockStoryButton", content, "", title.UnlockStory);
        stories.unlockCostText = Make.Label(stories.unlockButton);

        // Armor list.
        ui.armorListPanel = Make.Panel("ArmorListPanel", canvas, false);
        TitleUIManager.ArmorListUI list = ui.armorListUI = new TitleUIManager.ArmorListUI();
        RectTransform window = list.middlePanel = Make.Panel("ArmorWindow", ui.armorListPanel);
        list.nameText = Make.Text("ArmorNameText", window, "");
        list.infoText = Make.Text("ArmorInfoText", window, "");
        list.armorImage = Make.Image("ArmorImage", window);
        list.shotLevelText = Make.Text("ShotLevelText", window, "");
        list.homingMissileText = Make.Text("HomingMissileText", window, "");
        list.homingLaserText = Make.Text("HomingLaserText", window, "");
        list.shotgunText = Make.Text("ShotgunText", window, "");
        list.shockWaveText = Make.Text("ShockWaveText", window, "");
        Make.Button("PreviousArmorButton", window, "<", ui.PreviousArmor);
        // ">" (next armor) is the armor list's first selected button.
        ui.armorFirstButton = Make.Button("NextArmorButton", window, ">", ui.NextArmor);
        list.selectButton = Make.Button("SelectArmorButton", window, "", ui.SelectArmor);
        list.selectText = Make.Label(list.selectButton);
        // The select and unlock buttons each expose their label text, for the select text and the
        // cost.
        list.unlockButton = Make.Button("UnlockArmorButton", window, "", title.UnlockArmor);
        list.costText = Make.Label(list.unlockButton);

        // The ranking stand-in prints its board; this panel holds its close button while it is shown.
        RankingPanel ranking = canvas.gameObject.AddComponent<RankingPanel>();
        ranking.panel = Make.Panel("RankingPanel", canvas, false).gameObject;
        ranking.buttons = ranking.panel.AddComponent<ButtonSelectManager>();
        // The close button is the only entry the select manager holds, so SelectButton(0) picks
        // it.
        ranking.buttons.buttons = new[] { Make.Button("CloseRankingButton", ranking.panel.transform, "CLOSE", title.CloseRanking) };

        // Last, so the fades cover the screens.
        title.cameraEffectManager = Make.CameraEffects(canvas);
    }
}

/// <summary>Shows the ranking's close button while the title shows the ranking, selecting it on opening.</summary>
public class RankingPanel : MonoBehaviour
{
    public GameObject panel;
    public ButtonSelectManager buttons;

    void Update()
    {
        // The panel polls the title's ranking flag every frame instead of being told when it
        // changes.
        bool showing = TitleManager.FindTitleManager().isShowingRanking;
        // Selection happens only on the frame the panel opens, so it is not reset every frame
        // while the ranking is shown.
        if (showing && !panel.activeSelf)
        {
            panel.SetActive(true);
            buttons.SelectButton(0);
        }
        else if (!showing) panel.SetActive(false);
    }
}
