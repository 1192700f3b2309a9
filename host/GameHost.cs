// Boots the game at the Title scene and runs typed commands: input, waiting, clicks and `show`.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameHost
{
    /// <summary>Starts the game as a first launch does, saving in dataDir.</summary>
    public static void Boot(string dataDir)
    {
        // The loop is reset first, so nothing from an earlier run carries into this boot.
        EngineLoop.Reset();
        Directory.CreateDirectory(dataDir);
        // The folder is created before it is set as the save path, so the first save finds it
        // there.
        Application.persistentDataPath = dataDir;
        // Armors and Main content are built before the Title scene loads, so they already exist
        // when its build runs.
        Armors.Create();
        MainContent.Create();
        // Both scenes are registered before the first load, so a later switch to Main can find its
        // build.
        EngineLoop.RegisterScene("Title", TitleScene.Build);
        EngineLoop.RegisterScene("Main", MainScene.Build);
        EngineLoop.LoadSceneNow("Title");
        // One frame, so the scene has started as the player first sees it.
        EngineLoop.Step();
    }

    /// <summary>Runs one command; what it and the game print goes to output.</summary>
    public static void Execute(string line, TextWriter output)
    {
        // Words are split on single spaces with the empty ones dropped, so "wait   2" reads as
        // "wait" and "2". A blank line does nothing.
        string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        TextWriter console = Console.Out;
        // While the command runs, Console output from the game goes to output; the finally block
        // puts the old writer back even when the command throws.
        Console.SetOut(output);
        try
        {
            switch (a[0])
            {
                // Seconds become frames at 60 per second: "wait 0.5" runs 30 frames, and "wait
                // 0.01" rounds 0.6 up to 1 frame.
                case "wait": Frames((int)Math.Round(Number(a[1]) * 60)); break;
                case "key": Tap(() => InputSystem.Press(KeyOf(a[1])), () => InputSystem.Release(KeyOf(a[1]))); break;
                case "hold": InputSystem.Press(KeyOf(a[1])); break;
                case "release": InputSystem.Release(KeyOf(a[1])); break;
                case "pad":
                    // The button name is matched without regard to case. A gamepad is connected
                    // before the tap if none is current.
                    GamepadButton button = Enum.Parse<GamepadButton>(a[1], true);
                    Connect();
                    Tap(() => InputSystem.Press(button), () => InputSystem.Release(button));
                    break;
                case "stick": Connect(); InputSystem.SetStick(new Vector2(Number(a[1]), Number(a[2]))); break;
                case "unplug":
                    // Any other word, or no word at all, removes the gamepad instead.
                    if (a.Length > 1 && a[1] == "keyboard") InputSystem.RemoveKeyboard();
                    else InputSystem.RemoveGamepad();
                    break;
                case "click": Click(a[1], output); break;
                case "slide":
                    Slider slider = Find<Slider>(a[1]);
                    if (slider == null) output.WriteLine("no active slider " + a[1]);
                    else slider.value = Number(a[2]);
                    break;
                case "show": Show(output); break;
                default: output.WriteLine("unknown command: " + line); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            // A missing word (IndexOutOfRangeException), an unknown key or button name
            // (ArgumentException from Enum.Parse) and a bad number (FormatException) all end here.
            // Other exceptions still propagate.
            output.WriteLine("bad command: " + line);
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same whatever the machine's locale is.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static Key KeyOf(string name) { return Enum.Parse<Key>(name, true); }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) EngineLoop.Step();
    }

    /// <summary>Down for one frame, up the next.</summary>
    static void Tap(Action press, Action release)
    {
        press();
        // The press lasts one whole frame and the release gets one frame too, so a tap costs two
        // frames in all.
        Frames(1);
        release();
        Frames(1);
    }

    static void Connect()
    {
        if (Gamepad.current == null) InputSystem.AddGamepad();
    }

    /// <summary>As the mouse does: selects the button, presses the left button for a frame (the game's own
    /// mouse checks see it), runs onClick, releases.</summary>
    static void Click(string name, TextWriter output)
    {
        // If the button is not found, nothing else happens: no selection, no mouse press and no
        // frames.
        Button button = Find<Button>(name);
        if (button == null)
        {
            output.WriteLine("no active button " + name);
            return;
        }
        EventSystem.current.SetSelectedGameObject(button.gameObject);
        InputSystem.PressMouse(0);
        // The mouse stays down through this frame, and onClick runs after it while the button is
        // still held.
        Frames(1);
        // As Unity's event system does, an exception in a listener is printed and the click goes on.
        try { button.onClick.Invoke(); }
        catch (Exception e) { Debug.LogException(e); }
        // Release and one more frame run even when a listener threw.
        InputSystem.ReleaseMouse(0);
        Frames(1);
    }

    static T Find<T>(string name) where T : Behaviour
    {
        // Canvases are searched in the order they were made, and the first active, enabled match
        // wins. Destroyed canvases compare equal to null and are skipped.
        foreach (RectTransform canvas in Make.canvases)
        {
            if (canvas == null) continue;
            foreach (T t in canvas.GetComponentsInChildren<T>())
                if (t.name == name && t.isActiveAndEnabled) return t;
        }
        return null;
    }

    /// <summary>Prints the scene, its manager's state, the visible texts, buttons and pictures, the
    /// selected button, the music and the system sounds (the last one-shot, the one playing).</summary>
    static void Show(TextWriter o)
    {
        string scene = SceneManager.GetActiveScene().name;
        TitleManager title = TitleManager.FindTitleManager();
        GameManager game = GameManager.FindGameManager();
        // Audio comes from whichever manager exists, the Title manager first; with neither, the
        // audio lines are left out.
        AudioManager audio = title != null ? title.audioManager : game != null ? game.audioManager : null;
        o.WriteLine("scene " + scene + ", state " + (title != null ? title.state.ToString() : game != null ? game.state.ToString() : "-"));
        foreach (RectTransform canvas in Make.canvases)
        {
            if (canvas == null || !canvas.gameObject.activeInHierarchy) continue;
            foreach (RectTransform r in canvas.GetComponentsInChildren<RectTransform>())
            {
                // Anything under a zero-scaled ancestor is left out with all its children.
                if (!Visible(r)) continue;
                Button button = r.GetComponent<Button>();
                Text text = r.GetComponent<Text>();
                Image image = r.GetComponent<Image>();
                // Each object prints as one kind only, in this order of priority: button, then
                // text, then image. A button prints its first Text below it as its label.
                if (button != null)
                {
                    Text label = r.GetComponentInChildren<Text>();
                    o.WriteLine("button " + r.name + ": " + (label != null ? Flat(label.text) : ""));
                }
                else if (text != null && text.text != "" && text.color.a > 0 && r.parent.GetComponent<Button>() == null)
                    o.WriteLine("text " + r.name + ": " + Flat(text.text) + (text.color.a < 1 ? " (alpha " + F(text.color.a) + ")" : ""));
                else if (image != null && image.enabled && image.sprite != null)
                    o.WriteLine("image " + r.name + ": " + image.sprite.name);
            }
        }
        GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        o.WriteLine("selected " + (selected != null ? selected.name : "-"));
        if (audio != null)
        {
            AudioSource bgm = audio.audioSource_BGM;
            o.WriteLine("music " + (bgm.clip != null && bgm.isPlaying ? bgm.clip.name : "-") + ", volume " + F(bgm.volume));
            AudioSource se = audio.audioSource_SE_System;
            // The system source reports both the last clip played as a one-shot and the clip it is
            // currently playing, if any.
            o.WriteLine("sound " + (se.lastOneShot != null ? se.lastOneShot.name : "-") + (se.isPlaying ? ", playing " + se.clip.name : "") + ", volume " + F(se.volume));
        }
        // In the Main scene, MainScene.Show adds more lines after these.
        if (scene == "Main") MainScene.Show(o);
    }

    /// <summary>Not in a window scaled to nothing (closed).</summary>
    static bool Visible(Transform t)
    {
        // The walk goes all the way to the root, so a window scaled to (0, 1, 1) hides everything
        // inside it.
        for (; t != null; t = t.parent)
            if (t.localScale.x == 0 || t.localScale.y == 0) return false;
        return true;
    }

    /// <summary>
    /// Multi-line texts print on one line, with " | " between the lines.
    /// </summary>
    static string Flat(string s) { return s.Replace("\n", " | "); }

    /// <summary>
    /// Always two decimals with a point, so 1 prints as "1.00".
    /// </summary>
    static string F(float x) { return x.ToString("0.00", CultureInfo.InvariantCulture); }
}
