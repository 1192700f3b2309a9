/*
 * Runs the title scene as a state machine. The state field decides which panels the title UI
 * shows, and Update sends the back key from submenus to the main menu or to settings. Start uses a
 * static flag that outlives scene loads to tell the first launch, which waits on the tap-to-start
 * screen, from a return from the Main scene, which shows the stored result or goes on to the menu
 * or the second intro. Menu buttons call the public methods, which change the state, open UI,
 * save, and fade the camera before loading Main.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class TitleManager : MonoBehaviour
{
    [Header("References")]
    public AudioManager audioManager;
    public TalkManager talkManager;
    public TitleUIManager titleUIManager;
    public CameraEffectManager cameraEffectManager;
    public SaveDataManager saveDataManager;
    public ArmorSelectManager armorSelectManager;
    public KeyConfigManager keyConfigManager;

    [Header("Talking")]
    public Talking introEvent;
    public Talking introEvent_2;
    public Talking[] stories;

    [Header("Sounds")]
    public AudioClip startSound;
    public AudioClip keySound;

    [HideInInspector]
    public State state;

    [Header("Hidden Stats")]
    [HideInInspector] public bool isShowingRanking;
    [HideInInspector] public bool isIntroEvent;
    [HideInInspector] public bool isStoryEvent;
    /// <summary>
    /// Static, so a result stored before the scene loads is still here afterwards; null means there
    /// is no result to show.
    /// </summary>
    public static Result gameResult;
    /// <summary>
    /// Static, so it is false only on the first load of the title in a run; later loads skip
    /// tap-to-start.
    /// </summary>
    private static bool init;
    private bool isStarting;

    public enum State
    {
        MainMenu,
        Talk,
        Result,
        Settings,
        TapToStart,
        StoryList,
        ArmorList,
        KeyConfig,
    }

    private void Awake()
    {
        Application.targetFrameRate = 60;

        Time.timeScale = 1;
    }

    private void Start()
    {
        if (init)
        {
            cameraEffectManager.transitionEffect.SetCutoutRange(1);
            cameraEffectManager.TransitionOut(0.4f, null);

            if (gameResult != null)
            {
                Result();
            }
            else
            {
                // Reached on a return with no result while the first-play flag is still set. The
                // flag is cleared before the first armor is added, so the Add runs once.
                if (SaveDataManager.saveData.isFirstPlay)
                {
                    SaveDataManager.saveData.isFirstPlay = false;

                    SaveDataManager.saveData.unlockedArmors.Add(armorSelectManager.armors[0].armorName);

                    saveDataManager.Save();

                    state = State.Talk;
                    talkManager.Talk(introEvent_2.talkData);
                }
                else
                {
                    MainMenu();
                }
            }
        }
        else
        {
            state = State.TapToStart;
        }

        init = true;
    }

    private void Update()
    {
        if (state == State.TapToStart)
        {
            // Mouse, keyboard or gamepad input all start the game.
            if (Input.GetMouseButtonDown(0) || InputAssistant.GetMouseButtonDown(0) || (Keyboard.current != null && Keyboard.current.anyKey.wasPressedThisFrame) || InputAssistant.GetAnyButtonDown())
            {
                StartGame();
            }
        }

        bool anyBackKey = (Keyboard.current != null && Keyboard.current.escapeKey.wasPressedThisFrame) || (Gamepad.current != null && Gamepad.current.bButton.wasPressedThisFrame);
        // While key config waits for a key, Escape and B do not count as back, so they can be
        // bound.
        anyBackKey = anyBackKey && !keyConfigManager.IsWaiting();

        switch (state)
        {
            case State.Result:
            case State.Settings:
            case State.StoryList:
            case State.ArmorList:
                if (anyBackKey)
                {
                    MainMenu();
                }
                break;
            case State.KeyConfig:
                if (anyBackKey)
                {
                    Settings();
                }
                break;
        }

        if (Keyboard.current != null && Keyboard.current.anyKey.wasPressedThisFrame && !Keyboard.current.enterKey.wasPressedThisFrame)
        {
            audioManager.PlaySE(keySound);
        }
    }

    public void StartGame()
    {
        // A second press during the transition does not start the game again.
        if (isStarting) return;
        isStarting = true;

        audioManager.PlaySE(startSound);

        saveDataManager.Save();

        cameraEffectManager.transitionEffect.SetCutoutRange(0);
        // The new state is chosen inside the callback, after the fade-in, and the fade-out then
        // reveals it.
        cameraEffectManager.TransitionIn(0.4f, () =>
        {
            // A first play goes to the intro talk and marks it with isIntroEvent; otherwise the
            // main menu opens.
            if (SaveDataManager.saveData.isFirstPlay)
            {
                isIntroEvent = true;
                state = State.Talk;
                talkManager.Talk(introEvent.talkData);
            }
            else
            {
                MainMenu();
            }
            cameraEffectManager.TransitionOut(0.4f, () => { });
        });
    }

    public void MainMenu()
    {
        state = State.MainMenu;

        // Returning to the menu always ends story playback mode.
        isStoryEvent = false;

        titleUIManager.OpenMenu();
    }

    public void Talk()
    {
        state = State.Talk;
        talkManager.TalkRandom();
    }

    public void StoryList()
    {
        state = State.StoryList;
        titleUIManager.ShowStoryList();
    }

    public void PlayStory(int index)
    {
        state = State.Talk;
        isStoryEvent = true;
        // index must lie within stories.
        talkManager.Talk(stories[index].talkData);
    }

    public void UnlockStory()
    {
        titleUIManager.storyListUI.UnlockStory(this);

        saveDataManager.Save();
    }

    public void OpenArmorList()
    {
        state = State.ArmorList;
        titleUIManager.OpenArmorList();
    }

    public void UnlockArmor()
    {
        titleUIManager.armorListUI.UnlockArmor(armorSelectManager);

        // The unlock fails when coins are short, so selecting and saving happen only when the
        // armor is now, or already was, in the unlocked list.
        if (SaveDataManager.saveData.unlockedArmors.Contains(armorSelectManager.armors[titleUIManager.armorListUI.armorIndex].armorName))
        {
            titleUIManager.SelectArmor();
            titleUIManager.armorListUI.selectButton.Select();

            saveDataManager.Save();
        }
    }

    public void OpenKeyConfig()
    {
        state = State.KeyConfig;
    }

    public void Result()
    {
        state = State.Result;

        // The high score is only raised, and the save runs only when it changes.
        if (gameResult.score > SaveDataManager.saveData.highScore)
        {
            SaveDataManager.saveData.highScore = gameResult.score;

            saveDataManager.Save();
        }

        titleUIManager.ShowResult();
    }

    public void Settings()
    {
        state = State.Settings;
    }

    public void ShowRanking()
    {
        isShowingRanking = true;
        // Sends the last result's score, or 0 when there is no result yet.
        naichilab.RankingLoader.Instance.SendScoreAndShowRanking(gameResult != null ? gameResult.score : 0, 0);
    }

    public void TweetResult()
    {
        string text = "";

        if (gameResult != null)
        {
            text += "SCORE " + (gameResult.score).ToString();
            text += "\nWAVE " + (gameResult.reachedWave).ToString();
            text += "\nGRADE " + ScoreManager.GetGrade(gameResult.reachedWave);
            text += "\n";
        }

        naichilab.UnityRoomTweet.Tweet("YOUR_UNITYROOM_GAME_ID", text, "unityroom", "MILVUS115");
    }

    /// <summary>
    /// Only the menu and result panels are hidden by the ranking flag, so only those two states are
    /// reopened here.
    /// </summary>
    public void CloseRanking()
    {
        isShowingRanking = false;

        switch (state)
        {
            case State.MainMenu:
                titleUIManager.OpenMenu();
                break;
            case State.Result:
                titleUIManager.ShowResult();
                break;
        }
    }

    public void LoadMain()
    {
        // Static, so the Main scene's managers can read it after the load.
        GameManager.isTutorial = false;
        // The Main scene loads the file again, so what was set on the title is saved first.
        saveDataManager.Save();

        cameraEffectManager.transitionEffect.SetCutoutRange(0);
        cameraEffectManager.TransitionIn(0.4f, () =>
        {
            SceneManager.LoadScene("Main");
        });
    }

    public void PlayTutorial()
    {
        GameManager.isTutorial = true;
        saveDataManager.Save();

        // Unlike LoadMain, this does not reset the cutout range first.
        cameraEffectManager.TransitionIn(0.4f, () =>
        {
            SceneManager.LoadScene("Main");
        });
    }

    public static TitleManager FindTitleManager()
    {
        // Returns null when no object has the tag, and also when the tagged object has no
        // TitleManager.
        GameObject taggedObject = GameObject.FindWithTag(TagNames.GameController);

        if (taggedObject != null)
        {
            return taggedObject.GetComponent<TitleManager>();
        }

        return null;
    }
}
