/*
 * Shows and fills the title screen's UI from the title manager's state and the saved data. Each
 * frame, Update refreshes the high score, the coin count, the armor page and the character image.
 * It then turns each panel on or off, so only the panel for the current state is active; while a
 * ranking is shown, the menu, result and coin panels are hidden too. The open methods set the
 * panels, choose the focused button and start scale animations, and the result view counts its
 * numbers up one after another. Two nested classes run the armor browser and the story list, and
 * they spend saved coins to unlock entries.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TitleUIManager : MonoBehaviour
{
    [Header("Title_Panels")]
    public RectTransform manuPanel;
    public RectTransform resultPanel;
    public RectTransform settingsPanel;
    public RectTransform tapToStartPanel;
    public RectTransform storyListPanel;
    public RectTransform armorListPanel;
    public RectTransform keyConfigPanel;
    public RectTransform coinPanel;

    [Header("Others_Panels")]
    public RectTransform resultTextPanel;

    [Header("Texts")]
    public Text highScoreText;
    public Text coinText;

    [Header("Buttons")]
    public Button menuFirstButton;
    public Button resultFirstButton;
    public Button storyFirstButton;
    public Button armorFirstButton;

    [Header("Results")]
    public Text resultNumbersText;

    [Header("Armors")]
    public ArmorListUI armorListUI;
    public Image characterImage;

    [Header("Stories")]
    public StoryListUI storyListUI;

    [Header("Etc.")]
    public CanvasGroup pressAnyKeyPanel;
    public Text versionText;

    private TitleManager titleManager;

    private void Start()
    {
        titleManager = TitleManager.FindTitleManager();
        // Blinks the press-any-key panel in a 1.66 s cycle.
        StartCoroutine(UIAnimations.BlinkingUI(pressAnyKeyPanel, 1.66f, true, null));

        versionText.text = "VER " + Application.version;
    }

    private void Update()
    {
        // Refreshed each frame, so coins spent on unlocks show at once.
        highScoreText.text = SaveDataManager.saveData.highScore.ToString();
        coinText.text = MathAssistant.IntToString(SaveDataManager.saveData.coin);

        // The nested class is not a component, so its Update runs only through this call.
        armorListUI.Update(titleManager.armorSelectManager);
        characterImage.sprite = titleManager.armorSelectManager.SelectedArmor.sprite_character;

        SetPanelsActive();
    }

    #region Panel

    public void SetPanelsActive()
    {
        // OpenMenu can be called by the title manager before this object's Start has set the
        // reference, so it is looked up here as well.
        if (titleManager == null)
        {
            titleManager = TitleManager.FindTitleManager();
        }

        //タイトルのパネル
        manuPanel.gameObject.SetActive(titleManager.state == TitleManager.State.MainMenu && !titleManager.isShowingRanking);
        resultPanel.gameObject.SetActive(titleManager.state == TitleManager.State.Result && !titleManager.isShowingRanking);
        settingsPanel.gameObject.SetActive(titleManager.state == TitleManager.State.Settings);
        tapToStartPanel.gameObject.SetActive(titleManager.state == TitleManager.State.TapToStart);
        storyListPanel.gameObject.SetActive(titleManager.state == TitleManager.State.StoryList);
        armorListPanel.gameObject.SetActive(titleManager.state == TitleManager.State.ArmorList);
        keyConfigPanel.gameObject.SetActive(titleManager.state == TitleManager.State.KeyConfig);
        // Coins are hidden during talks and while a ranking is shown.
        coinPanel.gameObject.SetActive(!titleManager.isShowingRanking && titleManager.state != TitleManager.State.Talk);
    }

    #endregion Panel

    public void OpenMenu()
    {
        SetPanelsActive();
        // The panels are activated first, so the button can take focus.
        menuFirstButton.Select();
    }

    public void ShowResult()
    {
        SetPanelsActive();
        resultFirstButton.Select();

        StartCoroutine(ShowResultCorutine());
    }

    public void ShowStoryList()
    {
        SetPanelsActive();
        storyListUI.Init(titleManager);

        // With no stories unlocked every story button is hidden, so focus goes to the unlock
        // button.
        if (SaveDataManager.saveData.unlockedStories == 0)
        {
            storyListUI.unlockButton.Select();
        }
        else
        {
            storyFirstButton.Select();
        }

        // Y scale starts at 0 so the panel can grow open vertically.
        storyListUI.storyMiddlePanel.localScale = new Vector3(1, 0, 1);
        StartCoroutine(UIAnimations.Scale_Open(storyListUI.storyMiddlePanel, UIAnimations.Axis.Y, 2, null));
    }

    public void OpenArmorList()
    {
        SetPanelsActive();

        // Browsing starts at the armor that is currently selected.
        armorListUI.armorIndex = ArmorSelectManager.selectedArmor;
        armorFirstButton.Select();

        armorListUI.middlePanel.localScale = new Vector3(1, 0, 1);
        StartCoroutine(UIAnimations.Scale_Open(armorListUI.middlePanel, UIAnimations.Axis.Y, 2, null));
    }

    private IEnumerator ShowResultCorutine()
    {
        // One instruction object is reused. Each count step waits one physics step, so at Unity's
        // default 0.02 s a 20-step count takes about 0.4 s.
        WaitForFixedUpdate waitFixed = new WaitForFixedUpdate();

        // The lines are score, coins and wave, then a blank line, then the grade, which shows "-"
        // until the count ends.
        resultNumbersText.text = "0\n0\n0\n\n-";

        resultTextPanel.localScale = new Vector3(1, 0, 1);
        yield return new WaitForSeconds(0.15f);
        yield return StartCoroutine(UIAnimations.Scale_Open(resultTextPanel, UIAnimations.Axis.Y, 2.5f, null));

        for (int i = 0; i < 20; i++)
        {
            // i runs from 0 to 19, so the last frame shows 95%. For example, a score of 1000 at
            // i=10 shows 500, and the exact value appears in the next loop.
            resultNumbersText.text = ((int)Mathf.Lerp(0, TitleManager.gameResult.score, i / 20f)).ToString() + "\n0\n0\n\n-";

            yield return waitFixed;
        }

        for (int i = 0; i < 20; i++)
        {
            resultNumbersText.text = TitleManager.gameResult.score.ToString() + "\n" + ((int)Mathf.Lerp(0, TitleManager.gameResult.coins, i / 20f)).ToString() + "\n0\n\n-";

            yield return waitFixed;
        }

        for (int i = 0; i < 20; i++)
        {
            resultNumbersText.text = TitleManager.gameResult.score.ToString() + "\n" + TitleManager.gameResult.coins.ToString() +
                "\n" + ((int)Mathf.Lerp(0, TitleManager.gameResult.reachedWave, i / 20f)).ToString() + "\n\n-";

            yield return waitFixed;
        }

        // The grade comes from the wave reached, not from the score.
        resultNumbersText.text = TitleManager.gameResult.score.ToString() + "\n" + TitleManager.gameResult.coins.ToString() + "\n" + TitleManager.gameResult.reachedWave.ToString() + "\n\n" + ScoreManager.GetGrade(TitleManager.gameResult.reachedWave);
    }

    public void NextArmor()
    {
        armorListUI.NextArmor(titleManager.armorSelectManager);
    }

    public void PreviousArmor()
    {
        armorListUI.PreviousArmor(titleManager.armorSelectManager);
    }

    public void SelectArmor()
    {
        // Stores the browsed index as the armor that is used.
        ArmorSelectManager.selectedArmor = armorListUI.armorIndex;
    }

    #region Classes

    [Serializable]
    public class ArmorListUI
    {
        public RectTransform middlePanel;
        public Text nameText;
        public Text infoText;
        public Image armorImage;

        public Button selectButton;
        public Button unlockButton;

        public Text selectText;
        public Text costText;

        [Header("Power-ups")]
        public Text shotLevelText;
        public Text homingMissileText;
        public Text homingLaserText;
        public Text shotgunText;
        public Text shockWaveText;

        [HideInInspector] public int armorIndex;

        public void Update(ArmorSelectManager armorSelectManager)
        {
            // armorIndex must be a valid index into armors. OpenArmorList sets it and Next and
            // Previous wrap it.
            nameText.text = armorSelectManager.armors[armorIndex].armorName;
            infoText.text = armorSelectManager.armors[armorIndex].info;
            armorImage.sprite = armorSelectManager.armors[armorIndex].sprite_character;

            // Unlocks are matched by name, and exactly one of the two buttons is visible.
            selectButton.gameObject.SetActive(SaveDataManager.saveData.unlockedArmors.Contains(armorSelectManager.armors[armorIndex].armorName));
            unlockButton.gameObject.SetActive(!SaveDataManager.saveData.unlockedArmors.Contains(armorSelectManager.armors[armorIndex].armorName));

            selectText.text = armorIndex == ArmorSelectManager.selectedArmor ? "SELECTED" : "SELECT";

            costText.text = MathAssistant.IntToString(armorSelectManager.armors[armorIndex].cost);

            // The levels are read from the armor's player prefab, so they are its starting
            // power-ups.
            shotLevelText.text = armorSelectManager.armors[armorIndex].playerPrefab.body.playerStatus.shotLevel.ToString();
            homingMissileText.text = armorSelectManager.armors[armorIndex].playerPrefab.body.playerStatus.homingMissile.ToString();
            homingLaserText.text = armorSelectManager.armors[armorIndex].playerPrefab.body.playerStatus.homingLaser.ToString();
            shotgunText.text = armorSelectManager.armors[armorIndex].playerPrefab.body.playerStatus.shotgun.ToString();
            shockWaveText.text = armorSelectManager.armors[armorIndex].playerPrefab.body.playerStatus.shockWave.ToString();
        }

        public void NextArmor(ArmorSelectManager armorSelectManager)
        {
            // Wraps around: with 4 armors, index 3 goes to 0, and PreviousArmor takes 0 to 3.
            armorIndex = armorIndex == armorSelectManager.armors.Length - 1 ? 0 : armorIndex + 1;
        }

        public void PreviousArmor(ArmorSelectManager armorSelectManager)
        {
            armorIndex = armorIndex == 0 ? armorSelectManager.armors.Length - 1 : armorIndex - 1;
        }

        public void UnlockArmor(ArmorSelectManager armorSelectManager)
        {
            // A cost equal to the coins is enough. The name is added without a duplicate check,
            // and the unlock button is hidden for armors that are already unlocked.
            if (SaveDataManager.saveData.coin >= armorSelectManager.armors[armorIndex].cost)
            {
                SaveDataManager.saveData.coin -= armorSelectManager.armors[armorIndex].cost;

                SaveDataManager.saveData.unlockedArmors.Add(armorSelectManager.armors[armorIndex].armorName);
            }
        }
    }

    [Serializable]
    public class StoryListUI
    {
        public RectTransform storyMiddlePanel;
        public ScrollInput scrollInput;
        public Button[] storyButtonList;
        public Button unlockButton;
        public Text unlockCostText;

        public void Init(TitleManager titleManager)
        {
            //解放されているとき有効
            for (int i = 0; i < storyButtonList.Length; i++)
            {
                // With 2 stories unlocked, buttons 0 and 1 are shown.
                storyButtonList[i].gameObject.SetActive(i < SaveDataManager.saveData.unlockedStories);
            }

            // The unlock button hides once unlockedStories reaches stories.Length - 1. For
            // example, 5 stories allow 4 purchases.
            unlockButton.gameObject.SetActive(SaveDataManager.saveData.unlockedStories < titleManager.stories.Length - 1);

            // Each unlock costs 500 more than the last: 500 with none unlocked and 1500 with two.
            unlockCostText.text = MathAssistant.IntToString(500 * (SaveDataManager.saveData.unlockedStories + 1)).ToString();

            scrollInput.SetChildButtons();

            // Once the unlocked count fills the visible rows, the list snaps so the newest row is
            // in view. For example, 6 unlocked with 5 visible passes 2.
            if (SaveDataManager.saveData.unlockedStories >= scrollInput.maxButtonCount)
            {
                scrollInput.SnapTo(SaveDataManager.saveData.unlockedStories - scrollInput.maxButtonCount + 1);
            }
        }

        public void UnlockStory(TitleManager titleManager)
        {
            //コインあり
            if (SaveDataManager.saveData.unlockedStories < titleManager.stories.Length - 1 &&
                500 * (SaveDataManager.saveData.unlockedStories + 1) <= SaveDataManager.saveData.coin)
            {
                SaveDataManager.saveData.coin -= 500 * (SaveDataManager.saveData.unlockedStories + 1);

                SaveDataManager.saveData.unlockedStories++;

                // Init runs again to show the new button and the next cost.
                Init(titleManager);

                if (SaveDataManager.saveData.unlockedStories < titleManager.stories.Length - 1)
                {
                    unlockButton.Select();
                }
                else
                {
                    // After the final unlock the unlock button is hidden, so focus goes to the
                    // newest story button.
                    storyButtonList[SaveDataManager.saveData.unlockedStories - 1].Select();
                }
            }
        }
    }

    #endregion Classes
}
