// Test helper: boots the game as a fresh launch does, in its own data folder, and runs typed commands.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public class TestGame
{
    public readonly string dataDir;

    /// <summary>Resets the game's static state as Unity's domain reload would, then boots at the Title
    /// scene in dataDir (a new temp folder when null).</summary>
    public TestGame(string dataDir = null)
    {
        typeof(TitleManager).GetField("init", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        TitleManager.gameResult = null;
        GameManager.isTutorial = false;
        ArmorSelectManager.selectedArmor = 0;
        TutorialManager.tutorialMethods_backup = null;
        this.dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { GameHost.Boot(this.dataDir); }
        finally { Console.SetOut(console); }
        Check(output);
    }

    /// <summary>Runs the commands; returns what they and the game printed. Fails if the game threw.</summary>
    public string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string command in commands) GameHost.Execute(command, output);
        return Check(output);
    }

    static string Check(StringWriter output)
    {
        string text = output.ToString();
        if (text.Contains("Exception: ")) throw new Exception("The game threw:\n" + text);
        return text;
    }

    public static SaveData Data => SaveDataManager.saveData;

    public static TitleManager Title => TitleManager.FindTitleManager();

    public static GameManager Game => GameManager.FindGameManager();

    /// <summary>Past tap-to-start to the main menu, as a player who has played before.</summary>
    public TestGame Menu(int? coins = null)
    {
        Data.isFirstPlay = false;
        Data.coin = coins ?? Data.coin;
        Run("key Space", "wait 1");
        return this;
    }

    /// <summary>From the title menu into Main by button (PlayButton or TutorialButton) with the armor
    /// selected, wait seconds in.</summary>
    public static TestGame Play(string button = "PlayButton", int armor = 0, int wait = 3)
    {
        var game = new TestGame().Menu();
        ArmorSelectManager.selectedArmor = armor;
        game.Run("click " + button, "wait " + wait);
        return game;
    }

    /// <summary>The save file as it loads: decrypted and parsed.</summary>
    public SaveData SavedFile()
    {
        string text = File.ReadAllText(Path.Combine(dataDir, "Save Data.json"));
        return JsonUtility.FromJson<SaveData>(AESCryption.Decrypt(text, "0000000000000000", "0000000000000000"));
    }

    /// <summary>Comes back to the title from a game, as GameManager does.</summary>
    public string BackToTitle(Result result)
    {
        TitleManager.gameResult = result;
        EngineLoop.LoadSceneNow("Title");
        return Run("wait 1");
    }
}
