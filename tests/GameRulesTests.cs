/*
 * Checks the game's static rules and its save manager without booting a game through TestGame,
 * comparing each result with fixed expected values. Each test stands alone. The save test points
 * the data path at a fresh temp folder, saves, clears the in-memory data, loads it back and then
 * deletes the folder.
 */
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using Xunit;

// The game's own rules, called directly: grades, number text, key bindings, play time, the save file.
public class GameRulesTests
{
    [Fact]
    public void GradeRisesJustAboveEachBoundary()
    {
        // Bounds run from high to low, and grades has one entry more than bounds: grade i is for a
        // score above bounds[i] and grade i+1 for a score exactly on it. For i = 0, 151 gives S++
        // and 150 gives S+. For the last bound, 11 gives C+ and 10 gives C.
        int[] bounds = { 150, 135, 120, 100, 85, 70, 60, 45, 30, 20, 10 };
        string[] grades = { "S++", "S+", "S", "A++", "A+", "A", "B++", "B+", "B", "C++", "C+", "C" };
        for (int i = 0; i < bounds.Length; i++)
        {
            Assert.Equal(grades[i], ScoreManager.GetGrade(bounds[i] + 1));
            Assert.Equal(grades[i + 1], ScoreManager.GetGrade(bounds[i]));
        }
        // Zero lies below every bound, so it must give the last grade.
        Assert.Equal("C", ScoreManager.GetGrade(0));
    }

    [Fact]
    public void IntToStringUsesKAndM()
    {
        // The expected text switches form at 1000: below it the plain number, from 1000 two
        // decimals with K, and from a million two decimals with M. So 1234567 gives 1.234567 M,
        // shown as 1.23M.
        Assert.Equal("999", MathAssistant.IntToString(999));
        Assert.Equal("1.00K", MathAssistant.IntToString(1000));
        Assert.Equal("12.34K", MathAssistant.IntToString(12340));
        Assert.Equal("1.23M", MathAssistant.IntToString(1234567));
    }

    [Fact]
    public void AngleWithSignIsPositiveCounterclockwise()
    {
        // The third argument is the decimal precision. Turning from right to up is a quarter turn
        // counterclockwise, +90, and the reverse turn is -90.
        Assert.Equal(90f, MathAssistant.AngleWithSign(Vector2.right, Vector2.up), 3);
        Assert.Equal(-90f, MathAssistant.AngleWithSign(Vector2.up, Vector2.right), 3);
        // Opposite vectors are expected to give +180, not -180.
        Assert.Equal(180f, MathAssistant.AngleWithSign(Vector2.right, Vector2.left), 3);
        // Only direction counts, not length: right against a doubled right gives 0.
        Assert.Equal(0f, MathAssistant.AngleWithSign(Vector2.right, Vector2.right * 2), 3);
    }

    [Fact]
    public void KeyConfigRefusesReservedAndOtherSlotsKeys()
    {
        // A new KeyConfig holds its default bindings. IsUsed takes a slot index and is expected to
        // be true for keys held for menus or movement (Enter, W, DownArrow, d-pad up) and for keys
        // bound to another slot.
        KeyConfig config = new KeyConfig();
        Assert.True(config.IsUsed(0, Key.Enter));
        Assert.True(config.IsUsed(0, Key.W));
        Assert.True(config.IsUsed(3, Key.DownArrow));
        Assert.False(config.IsUsed(0, Key.Space)); // the shot slot's own key
        Assert.True(config.IsUsed(1, Key.Space));  // taken by the shot slot
        Assert.False(config.IsUsed(2, Key.Q));
        Assert.True(config.IsUsed(0, GamepadButton.DpadUp));
        // South is free for slot 0 yet used for slot 3, the same pattern that Space shows above
        // for slots 0 and 1.
        Assert.False(config.IsUsed(0, GamepadButton.South));
        Assert.True(config.IsUsed(3, GamepadButton.South));
    }

    [Fact]
    public void SimpleTimeSpanCarriesIntoMinutesAndHours()
    {
        // 75 seconds carry into 1 minute 15 seconds, and minutes and seconds show as two digits.
        Assert.Equal("0h01m15s", new SimpleTimeSpan(0, 0, 75).ToString());
        SimpleTimeSpan span = new SimpleTimeSpan(0, 59, 59);
        // One second added to 0:59:59 carries twice, seconds into minutes and minutes into hours.
        span.Add(0, 0, 1);
        Assert.Equal("1h00m00s", span.ToString());
        // A negative add is expected to leave the span unchanged.
        span.Add(0, 0, -5);
        Assert.Equal("1h00m00s", span.ToString());
    }

    [Fact]
    public void SaveThenLoadGivesBackTheDataFromAnEncryptedFile()
    {
        // Each test run gets a new temp folder, so it neither reads nor overwrites another run's
        // save.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        SaveDataManager manager = new GameObject("Save").AddComponent<SaveDataManager>();
        SaveDataManager.saveData = new SaveData { coin = 1234, highScore = 98765 };
        SaveDataManager.saveData.unlockedArmors.Add("First");
        SaveDataManager.saveData.keyConfig.shotKey = Key.Q;
        manager.Save();

        // The raw file must not contain the field name coin, which plain JSON of SaveData would
        // show.
        string file = File.ReadAllText(SaveDataManager.GetSaveDataPath());
        Assert.DoesNotContain("coin", file);

        // Set to null first, so the asserts below can pass only on data that Load rebuilt from the
        // file.
        SaveDataManager.saveData = null;
        manager.Load();
        Assert.Equal(1234, SaveDataManager.saveData.coin);
        Assert.Equal(98765, SaveDataManager.saveData.highScore);
        Assert.Equal("First", Assert.Single(SaveDataManager.saveData.unlockedArmors));
        Assert.Equal(Key.Q, SaveDataManager.saveData.keyConfig.shotKey);
        // Deletes the temp folder. This line is reached only when every assert above has passed.
        Directory.Delete(Application.persistentDataPath, true);
    }
}
