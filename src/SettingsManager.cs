/*
 * Drives the settings panel. Each time it is enabled, it plays an opening animation and selects
 * the back button. Start loads the saved BGM and SE volumes into the sliders, and every frame the
 * slider values are copied into the shared save data. This class never calls Save itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    public RectTransform settingPanel;
    public Slider bgmVolumeSlider;
    public Slider seVolumeSlider;
    public Button backButton;

    private bool selectButton;
    GameManager gameManager;
    TitleManager titleManager;
    private void OnEnable()
    {
        selectButton = true;
        // The panel starts flat on Y so that Scale_Open can grow it open.
        settingPanel.localScale = new Vector3(1, 0, 1);
        StartCoroutine(UIAnimations.Scale_Open(settingPanel, UIAnimations.Axis.Y, 2f, null));
    }
    private void Start()
    {
        gameManager = GameManager.FindGameManager();
        titleManager = TitleManager.FindTitleManager();

        bgmVolumeSlider.value = SaveDataManager.saveData.gameSettings.bgmVolume;
        seVolumeSlider.value = SaveDataManager.saveData.gameSettings.seVolume;
    }
    private void Update()
    {
        SaveDataManager.saveData.gameSettings.bgmVolume = bgmVolumeSlider.value;
        SaveDataManager.saveData.gameSettings.seVolume = seVolumeSlider.value;

        if (selectButton)
        {
            // Selection waits for the first Update after enabling, and the flag limits it to once
            // per enable.
            backButton.Select();
            selectButton = false;
        }
    }

    public void ResetSettings()
    {
        // SetDefault changes the data, the sliders are then set to match it, and Update keeps
        // copying them back.
        SaveDataManager.saveData.gameSettings.SetDefault();
        bgmVolumeSlider.value = SaveDataManager.saveData.gameSettings.bgmVolume;
        seVolumeSlider.value = SaveDataManager.saveData.gameSettings.seVolume;
    }

    public void PlaySE(AudioClip clip)
    {
        // In the game scene the GameManager's audio manager plays the clip; otherwise the title
        // scene's audio manager is used.
        if (gameManager != null)
        {
            gameManager.audioManager.PlaySE(clip);
        }
        else
        {
            titleManager.audioManager.PlaySE(clip);
        }
    }
}
