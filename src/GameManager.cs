/*
 * Runs one play session: it spawns the player, moves between the Playing, Paused and Tutorial
 * states, and hands off to the Title or Main scene. Start picks the player prefab from the static
 * isTutorial flag, then enters Tutorial or Playing. Update toggles pause with the bound key or
 * button. Pause state lives in Time.timeScale, which outlives scene loads, so Restart, Quit and
 * GameOver set it back to 1 before the transition. Each of those loads its scene from the
 * transition-in callback.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Order -10 runs this component's Awake, Start and Update ahead of scripts left at the default
/// order 0.
/// </summary>
[DefaultExecutionOrder(-10)]
public class GameManager : MonoBehaviour
{
    [System.Serializable]
    public class DebugSettings
    {
        public bool tutorial;
    }

    public bool debugMode;
    public DebugSettings debugSettings;

    public AudioManager audioManager;
    public ScoreManager scoreManager;
    public CameraEffectManager cameraEffectManager;
    public SaveDataManager saveDataManager;
    public UIManager uiManager;
    public ArmorSelectManager armorSelectManager;
    public TutorialManager tutorialManager;
    public ObjectPool objectPool;
    
    public StageGenerator stageGenerator;

    /// <summary>
    /// Static, so it keeps its value across scene loads; Start reads it to choose both the player
    /// prefab and the starting state.
    /// </summary>
    public static bool isTutorial = false;

    [HideInInspector] public Aircraft target;
    [HideInInspector] public PlayerController player;

    [HideInInspector] public bool stopTime = false;

    [HideInInspector] public State state;
    public enum State
    {
        InTransition,
        Playing,
        Paused,
        Tutorial
    }


    private void Awake() {
        Application.targetFrameRate = 60;
    }

    private void Start() {
        Debug.Log(SaveDataManager.saveData.keyConfig.GetInfo());

        // The tutorial always uses the first armor's prefab, whatever is selected; the stored
        // controller is the body of the spawned PlayerFrame, not the root object.
        player = Instantiate((isTutorial) ? armorSelectManager.armors[0].playerPrefab : armorSelectManager.SelectedArmor.playerPrefab).GetComponent<PlayerFrame>().body;
        player.transform.position = new Vector3(0f, -4f, 0f);

        cameraEffectManager.transitionEffect.SetCutoutRange(1.0f);
        cameraEffectManager.TransitionOut(0.4f);
        
        if (isTutorial) Tutorial();
        else Resume();
    }

    private float timer;
    private void Update() {
        switch (state)
        {
            // The same binding resumes in Paused; in the Tutorial and InTransition states it is
            // ignored.
            case State.Playing:
                if (Keyboard.current != null && Keyboard.current[SaveDataManager.saveData.keyConfig.pauseKey].wasPressedThisFrame) Pause();
                if (Gamepad.current != null && Gamepad.current[SaveDataManager.saveData.keyConfig.pauseButton].wasPressedThisFrame) Pause();
                break;
            case State.Paused:
                if (Keyboard.current != null && Keyboard.current[SaveDataManager.saveData.keyConfig.pauseKey].wasPressedThisFrame) Resume();
                if (Gamepad.current != null && Gamepad.current[SaveDataManager.saveData.keyConfig.pauseButton].wasPressedThisFrame) Resume();
                break;
        }
    }

    public void Tutorial() {
        Time.timeScale = 1.0f;
        state = State.Tutorial;
    }

    public void Resume() {
        Time.timeScale = 1.0f;
        state = State.Playing;
        audioManager.ResumeBGM();
    }

    public void Pause() {
        Time.timeScale = 0f;
        state = State.Paused;
        uiManager.Pause();
        audioManager.PauseBGM();
    }

    public void Restart() {
        audioManager.StopBGM();
        // Resume restores time scale 1; Time.timeScale is global and would otherwise stay 0 into
        // the loaded scene when restarting from pause.
        Resume();
        uiManager.End();
        cameraEffectManager.TransitionIn(0.4f, () => LoadMain());
    }

    public void Quit() {
        audioManager.StopBGM();
        Resume();
        uiManager.End();
        cameraEffectManager.TransitionIn(0.4f, () => LoadTitle());
    }

    public void GameOver() {
        Time.timeScale = 1.0f;

        // TitleManager.gameResult is static, so the result survives the load of the Title scene.
        TitleManager.gameResult = new Result()
        {
            score = scoreManager.Score,
            coins = scoreManager.Coin,
            recovaryItems = 0,
            reachedWave = stageGenerator.RankFromStart,
        };
        tutorialManager.DeleteTutorialProgress();
        saveDataManager.Save();
        uiManager.End();
        cameraEffectManager.TransitionIn(0.4f, () => LoadTitle());
    }

    public void LoadTitle() {
        SceneManager.LoadScene("Title");
    }

    public void LoadMain() {
        SceneManager.LoadScene("Main");
    }

    public void StopTime(float time) {
        StartCoroutine(StopTimeCorutine(time));
    }

    private System.Collections.IEnumerator StopTimeCorutine(float time) {
        // Calls made while a stop is running return at once, so they never extend it:
        // StopTime(0.2) followed by StopTime(1.0) 0.1 s later lowers the flag at 0.2 s, counted in
        // real seconds even at time scale 0.
        if (stopTime) yield break;

        stopTime = true;
        yield return new WaitForSecondsRealtime(time);
        stopTime = false;
    }


    public static GameManager FindGameManager() {
        // Returns null when no object carries the GameController tag.
        GameObject gameManager = GameObject.FindWithTag("GameController");

        if (gameManager == null) return null;

        return gameManager.GetComponent<GameManager>();
    }
}
