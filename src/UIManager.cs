/*
 * Updates the in-game HUD each frame from the game manager: score, high score, wave, power-up
 * levels, player HP, the two gauges, target HP and the tutorial objective. Panel visibility
 * follows the game state, and Pause and End animate the pause menu and the power-up panel. The HP
 * and hyper gauge sliders ease toward their values, while the blade gauge and target HP jump
 * straight to theirs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIManager : MonoBehaviour
{
    [Header("Panels")]
    public GameObject playingPanel;
    public GameObject pausedPanel;
    public GameObject tutorialPanel;

    [Header("Texts")]
    public Text scoreText;
    public Text highScoreText;
    public Text waveText;

    [Header("PowerUps")]
    public PowerUpPanelUI powerUpPanelUI;
    public PowerUpPanelUI powerUpPanelUIMobile;

    [Header("Health Bars")]
    public Slider targetHPSlider;
    public Slider hpSlider;

    [Header("Gauges")]
    public Slider hyperGaugeSlider;
    public Slider bladeGaugeSlider;

    [Header("Tutorial UI")]
    public GameObject objectivePanel;
    public Text objectiveText;

    [Header("Paused Menu")]
    public RectTransform pausedMenuPanel;
    public Button resumeButton;

    private Image hyperGaugeFill;
    private Image bladeGaugeFill;

    /// <summary>
    /// Dim while a gauge fills and bright yellow once it is full.
    /// </summary>
    Color color_Gauge = new Color(0.5f, 0.5f, 0, 0.75f);
    Color color_GaugeMax = new Color(1, 0.96f, 0, 0.75f);

    private GameManager gameManager;

    private void Start()
    {
        gameManager = GameManager.FindGameManager();

        // The fill images are cached once so their colors can change each frame.
        hyperGaugeFill = hyperGaugeSlider.fillRect.gameObject.GetComponent<Image>();
        bladeGaugeFill = bladeGaugeSlider.fillRect.gameObject.GetComponent<Image>();

        StartCoroutine(UIAnimations.Scale_Open(powerUpPanelUI.powerUpsPanel, UIAnimations.Axis.X, 1, null));
    }

    private void Update()
    {
        SetPanelsActive();

        //パワーアップ
        powerUpPanelUI.Update(gameManager.player.playerStatus);
        // Both the desktop and the mobile panel get the same status.
        powerUpPanelUIMobile.Update(gameManager.player.playerStatus);

        //スコア
        scoreText.text = gameManager.scoreManager.Score.ToString();

        //チュートリアルでは0表示
        if (GameManager.isTutorial)
        {
            // The tutorial shows 0 for both the high score and the wave.
            highScoreText.text = "0";
        }
        else
        {
            //現在のスコアがハイスコアを上回れば現在のスコア表示
            highScoreText.text = gameManager.scoreManager.Score > SaveDataManager.saveData.highScore ? gameManager.scoreManager.Score.ToString() : SaveDataManager.saveData.highScore.ToString();
        }

        waveText.text = GameManager.isTutorial ? "0" : gameManager.stageGenerator.RankFromStart.ToString();

        //プレイヤーのHP
        hpSlider.maxValue = gameManager.player.GetAircraft().maxHP;
        // t is deltaTime×15, about 0.25 at 60 fps, so each frame closes a quarter of the gap: 100
        // toward 60 shows 90, then 82.5.
        hpSlider.value = Mathf.Lerp(hpSlider.value, gameManager.player.GetAircraft().HP, Time.deltaTime * 15);

        //HYPERゲージ
        hyperGaugeSlider.maxValue = gameManager.player.subWeapons.maxHyperGauge;
        hyperGaugeSlider.value = Mathf.Lerp(hyperGaugeSlider.value, gameManager.player.HyperGauge, Time.deltaTime * 15);
        hyperGaugeFill.color = gameManager.player.HyperGauge >= gameManager.player.subWeapons.maxHyperGauge ? color_GaugeMax : color_Gauge;

        //ブレードゲージ
        bladeGaugeSlider.maxValue = gameManager.player.subWeapons.maxBladeGauge;
        bladeGaugeSlider.value = gameManager.player.BladeGauge;
        bladeGaugeFill.color = gameManager.player.BladeGauge >= gameManager.player.subWeapons.maxBladeGauge ? color_GaugeMax : color_Gauge;

        //ターゲットのHP
        if (gameManager.target != null)
        {
            targetHPSlider.maxValue = gameManager.target.maxHP;
            targetHPSlider.value = gameManager.target.HP;
        }
        else
        {
            // With no target the bar is empty and its max stays as it was.
            targetHPSlider.value = 0;
        }

        //チュートリアルの目標
        if (GameManager.isTutorial && (gameManager.state == GameManager.State.Playing) &&
            gameManager.tutorialManager.tutorialMethods.Count > 0 && gameManager.tutorialManager.tutorialMethods[0].objective.Length > 0)
        {
            objectivePanel.SetActive(true);
            // Shown only while playing and when the head step has a non-empty objective.
            objectiveText.text = UIAnimations.ReplaceButtonText(gameManager.tutorialManager.tutorialMethods[0].objective);
        }
        else
        {
            objectivePanel.SetActive(false);
        }
    }

    #region Panel

    public void SetPanelsActive()
    {
        // The playing HUD stays up under tutorial talks and under pause.
        playingPanel.SetActive(gameManager.state == GameManager.State.Playing || gameManager.state == GameManager.State.Tutorial || gameManager.state == GameManager.State.Paused);
        pausedPanel.SetActive(gameManager.state == GameManager.State.Paused);
        tutorialPanel.SetActive(gameManager.state == GameManager.State.Tutorial);
    }

    #endregion Panel

    public void Pause()
    {
        SetPanelsActive();
        // Focus moves to Resume only after the menu has finished opening.
        StartCoroutine(UIAnimations.Scale_Open(pausedMenuPanel, UIAnimations.Axis.Y, 3, () =>
        {
            resumeButton.Select();
        }));
    }

    public void End()
    {
        StartCoroutine(UIAnimations.Scale_Close(powerUpPanelUI.powerUpsPanel, UIAnimations.Axis.X, 1, null));
    }

    [Serializable]
    public class PowerUpPanelUI
    {
        public RectTransform powerUpsPanel;
        /// <summary>
        /// The order must be shot, missile, laser, shotgun, shock wave; an array with fewer than 5
        /// texts throws in Update.
        /// </summary>
        public Text[] powerUpLevelTexts = new Text[5];

        public void Update(PlayerController.PlayerStatus playerStatus)
        {
            powerUpLevelTexts[0].text = playerStatus.shotLevel.ToString();
            powerUpLevelTexts[1].text = playerStatus.homingMissile.ToString();
            powerUpLevelTexts[2].text = playerStatus.homingLaser.ToString();
            powerUpLevelTexts[3].text = playerStatus.shotgun.ToString();
            powerUpLevelTexts[4].text = playerStatus.shockWave.ToString();
        }
    }
}
