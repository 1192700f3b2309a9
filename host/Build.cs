// Shared scene-building helpers (class Make, as each scene class has its own Build): UI objects, audio,
// camera effects, camera, EventSystem, the talk window and the settings and key config panels. Art and
// sounds are blank placeholders with names.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public static class Make
{
    /// <summary>The UI roots made so far; `show` and `click` look through the live ones.</summary>
    public static readonly List<RectTransform> canvases = new List<RectTransform>();

    public static Sprite Sprite(string name) { return new Sprite { name = name }; }

    public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>A UI root; give every screen object of a scene one of these as ancestor.</summary>
    public static RectTransform Canvas(string name)
    {
        RectTransform canvas = Panel(name, null);
        canvases.RemoveAll(c => c == null); // those of scenes gone
        canvases.Add(canvas);
        return canvas;
    }

    /// <summary>An empty UI object (RectTransform) under parent.</summary>
    public static RectTransform Panel(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        RectTransform rect = go.AddComponent<RectTransform>();
        if (parent != null) rect.SetParent(parent, false);
        go.SetActive(active);
        return rect;
    }

    public static Text Text(string name, Transform parent, string text)
    {
        Text t = Panel(name, parent).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, Sprite sprite = null)
    {
        Image image = Panel(name, parent).gameObject.AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>A button with its label as first child (name + "Text"), unless label is null.</summary>
    public static Button Button(string name, Transform parent, string label, UnityAction onClick)
    {
        Button button = Panel(name, parent).gameObject.AddComponent<Button>();
        if (label != null) Text(name + "Text", button.transform, label);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>The label a Button made its first child.</summary>
    public static Text Label(Button button) { return button.transform.GetChild(0).GetComponent<Text>(); }

    /// <summary>A 0..1 slider with a fill image.</summary>
    public static Slider Slider(string name, Transform parent)
    {
        Slider slider = Panel(name, parent).gameObject.AddComponent<Slider>();
        slider.fillRect = Panel(name + "Fill", slider.transform);
        slider.fillRect.gameObject.AddComponent<Image>();
        return slider;
    }

    /// <summary>The camera tagged MainCamera, portrait, with the CameraEffect pass.</summary>
    public static Camera MainCamera()
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = TagNames.MainCamera;
        go.transform.position = new Vector3(0, 0, -10);
        Camera camera = go.AddComponent<Camera>();
        camera.orthographicSize = 5;
        camera.aspect = 9f / 16f;
        go.AddComponent<CameraEffect>()._material = new Material { name = "CameraEffect" };
        return camera;
    }

    public static EventSystem EventSystem() { return new GameObject("EventSystem").AddComponent<EventSystem>(); }

    /// <summary>AudioManager with its five sources and the menu, tutorial and stage music.</summary>
    public static AudioManager AudioManager()
    {
        GameObject go = new GameObject("AudioManager");
        AudioManager audio = go.AddComponent<AudioManager>();
        audio.audioSource_SE_Explosion = go.AddComponent<AudioSource>();
        audio.audioSource_SE_Shot = go.AddComponent<AudioSource>();
        audio.audioSource_SE_Coin = go.AddComponent<AudioSource>();
        audio.audioSource_SE_System = go.AddComponent<AudioSource>();
        audio.audioSource_BGM = go.AddComponent<AudioSource>();
        audio.bgms = new AudioManager.BGMs { menuBGM = Clip("MenuMusic"), tutorialBGM = Clip("TutorialMusic"), stageBGM_1 = Clip("StageMusic") };
        return audio;
    }

    /// <summary>CameraEffectManager with flash and transition fades, the red image and a post-process
    /// profile holding ColorGrading and Vignette. Make it after the screens, so the fades cover them.</summary>
    public static CameraEffectManager CameraEffects(Transform canvas)
    {
        CameraEffectManager effects = new GameObject("CameraEffectManager").AddComponent<CameraEffectManager>();
        effects.gradient = new Gradient();
        effects.gradient.SetKeys(
            new[] { new GradientColorKey(new Color(1, 0.85f, 0.8f), 0), new GradientColorKey(Color.white, 0.5f), new GradientColorKey(new Color(0.8f, 0.85f, 1), 1) },
            new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
        effects.redImage = Image("RedImage", canvas);
        effects.redImage.color = new Color(1, 0, 0, 0);
        effects.flashEffect = FadeObject("FlashEffect", canvas);
        effects.transitionEffect = FadeObject("TransitionEffect", canvas);
        PostProcessVolume volume = new GameObject("PostProcessVolume").AddComponent<PostProcessVolume>();
        volume.profile = ScriptableObject.CreateInstance<PostProcessProfile>();
        volume.profile.AddSettings<ColorGrading>();
        volume.profile.AddSettings<Vignette>();
        effects.volume = volume;
        return effects;
    }

    static Fade FadeObject(string name, Transform parent)
    {
        GameObject go = Panel(name, parent).gameObject;
        go.AddComponent<FadeImage>();
        return go.AddComponent<Fade>();
    }

    /// <summary>TalkManager with its window, arrow, choice window (inactive, with its ScrollInput) and the
    /// choice button prefab. Make it before the scene's manager, so its Start runs first.</summary>
    public static TalkManager TalkManager(Transform canvas)
    {
        TalkManager talk = new GameObject("TalkManager").AddComponent<TalkManager>();
        talk.serifSound = Clip("TalkSound");
        talk.serifWindow = Panel("TalkWindow", canvas);
        talk.characterImage = Image("TalkCharacterImage", talk.serifWindow);
        talk.serifText = Text("SerifText", talk.serifWindow, "");
        talk.arrowIcon = Image("ArrowIcon", talk.serifWindow, Sprite("Arrow"));
        talk.choicesWindow = Panel("ChoicesWindow", canvas, false);
        talk.choicesContents = Panel("ChoicesContents", talk.choicesWindow);
        talk.scrollInput = ScrollInput(talk.choicesWindow.gameObject, talk.choicesContents, 4);
        talk.choiceButtonPref = ChoiceButtonPrefab();
        return talk;
    }

    /// <summary>A ScrollRect and ScrollInput on go, scrolling content.</summary>
    public static ScrollInput ScrollInput(GameObject go, RectTransform content, int maxButtonCount)
    {
        ScrollInput scroll = go.AddComponent<ScrollInput>();
        scroll.scrollRect = go.AddComponent<ScrollRect>();
        scroll.content = content;
        scroll.maxButtonCount = maxButtonCount;
        return scroll;
    }

    static Button choicePrefab;

    static Button ChoiceButtonPrefab()
    {
        if (choicePrefab == null)
        {
            GameObject go = EngineLoop.CreatePrefab("ChoiceButton");
            go.AddComponent<RectTransform>();
            go.AddComponent<ChoiceName>();
            Text("ChoiceText", go.transform, "");
            choicePrefab = go.AddComponent<Button>();
        }
        return choicePrefab;
    }

    /// <summary>The settings panel (inactive) with SettingsManager, the BGM and SE sliders with their
    /// SliderTexts in %, and the key config (if given), reset, delete data (if given) and back buttons.</summary>
    public static SettingsManager Settings(Transform parent, UnityAction openKeyConfig, UnityAction deleteData, UnityAction back)
    {
        RectTransform panel = Panel("SettingsPanel", parent, false);
        SettingsManager settings = panel.gameObject.AddComponent<SettingsManager>();
        RectTransform window = settings.settingPanel = Panel("SettingsWindow", panel);
        settings.bgmVolumeSlider = VolumeSlider("BgmSlider", window);
        settings.seVolumeSlider = VolumeSlider("SeSlider", window);
        if (openKeyConfig != null) Button("KeyConfigButton", window, "KEY CONFIG", openKeyConfig);
        Button("ResetSettingsButton", window, "RESET", settings.ResetSettings);
        if (deleteData != null) Button("DeleteDataButton", window, "DELETE DATA", deleteData);
        settings.backButton = Button("SettingsBackButton", window, "BACK", back);
        return settings;
    }

    static Slider VolumeSlider(string name, Transform parent)
    {
        Slider slider = Slider(name, parent);
        SliderText sliderText = slider.gameObject.AddComponent<SliderText>();
        sliderText.text = Text(name + "Text", parent, "");
        sliderText.multipliar = 100;
        return slider;
    }

    /// <summary>The key config panel (inactive) with KeyConfigManager: the shot, blade, hyper and pause
    /// slots (buttons labelled with their bindings), the warning, reset and input type buttons.</summary>
    public static KeyConfigManager KeyConfig(Transform parent)
    {
        RectTransform panel = Panel("KeyConfigPanel", parent, false);
        KeyConfigManager keys = panel.gameObject.AddComponent<KeyConfigManager>();
        RectTransform window = keys.configPanel = Panel("KeyConfigWindow", panel);
        keys.keyConfigUI = new KeyConfigManager.KeyConfigUI { keyConfigButtons = new Button[4], keyTexts = new Text[4] };
        string[] slots = { "Shot", "Blade", "Hyper", "Pause" };
        for (int i = 0; i < 4; i++)
        {
            int id = i;
            keys.keyConfigUI.keyConfigButtons[i] = Button(slots[i] + "KeyButton", window, "", () => keys.WaitForInput(id));
            keys.keyConfigUI.keyTexts[i] = Label(keys.keyConfigUI.keyConfigButtons[i]);
        }
        keys.warningText = Text("WarningText", window, "ALREADY IN USE");
        Button("ResetKeysButton", window, "RESET", keys.ResetConfig);
        keys.changeTypeButton = Button("InputTypeButton", window, "KEYBOARD / GAMEPAD", keys.ChangeInputType);
        keys.typeImage = Image("InputTypeImage", window);
        keys.icon_keyboard = Sprite("KeyboardIcon");
        keys.icon_gamepad = Sprite("GamepadIcon");
        return keys;
    }

    /// <summary>A talk of plain lines, each said by face.</summary>
    public static Talking Talk(Sprite face, params string[] lines)
    {
        Talking talking = ScriptableObject.CreateInstance<Talking>();
        foreach (string line in lines) talking.talkData.serifs.Add(new Talking.Serif { characterSprite = face, serifText = line });
        return talking;
    }

    /// <summary>Adds an answer to talking's question, leading to the follow-up talk.</summary>
    public static void Answer(Talking talking, string answer, Talking followUp)
    {
        talking.talkData.answers.Add(new Talking.Answer { answerText = answer, talkData = followUp.talkData });
    }
}

/// <summary>Names a choice button "Choice" + its index, so `click` can tell the answers apart.</summary>
public class ChoiceName : MonoBehaviour
{
    void Start()
    {
        int index = 0;
        foreach (Transform child in transform.parent)
        {
            if (child == transform) break;
            index++;
        }
        gameObject.name = "Choice" + index;
    }
}
