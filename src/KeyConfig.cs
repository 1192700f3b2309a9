/*
 * Holds the player's keyboard and gamepad bindings for shot, blade, hyper and pause, with defaults
 * as field initializers. It is serializable, so it is stored inside the save data. IsUsed is the
 * conflict check the rebinding screen runs before assigning, where id 0 to 3 selects shot, blade,
 * hyper or pause.
 */
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;

[System.Serializable]
public class KeyConfig
{
    public Key     shotKey   = Key.Space;
    public Key     bladeKey  = Key.X;
    public Key     hyperKey  = Key.Z;
    public Key     pauseKey  = Key.Escape;
    
    public GamepadButton shotButton = GamepadButton.South;
    public GamepadButton bladeButton = GamepadButton.RightShoulder;
    public GamepadButton hyperButton = GamepadButton.West;
    public GamepadButton pauseButton = GamepadButton.Start;

    // Overview: Confirm Key-Input is accessible
    // Argument: TargetIndex / TargetObject
    public bool IsUsed(int id, Key key) {
        // Enter, WASD and the arrow keys are always taken. The slot's own current key is exempt,
        // so picking it again passes. Example: id 1 with X is free while blade is X, but Z returns
        // true because hyper holds it.
        if (key == Key.Enter)      return true;
        if (key == Key.W)          return true;
        if (key == Key.A)          return true;
        if (key == Key.S)          return true;
        if (key == Key.D)          return true;
        if (key == Key.UpArrow)    return true;
        if (key == Key.LeftArrow)  return true;
        if (key == Key.DownArrow)  return true;
        if (key == Key.RightArrow) return true;
        if (id != 0 && key == shotKey)  return true;
        if (id != 1 && key == bladeKey) return true;
        if (id != 2 && key == hyperKey) return true;
        if (id != 3 && key == pauseKey) return true;
        return false;
    }

    // Overview: Confirm Gamepad-Input is accessible
    // Argument: TargetIndex / TargetObject
    public bool IsUsed(int id, GamepadButton button) {
        // Only the four d-pad directions are reserved on the gamepad; the slot checks work as in
        // the keyboard overload.
        if (button == GamepadButton.DpadUp)    return true;
        if (button == GamepadButton.DpadDown)  return true;
        if (button == GamepadButton.DpadRight) return true;
        if (button == GamepadButton.DpadLeft)  return true;
        if (id != 0 && button == shotButton)  return true;
        if (id != 1 && button == bladeButton) return true;
        if (id != 2 && button == hyperButton) return true;
        if (id != 3 && button == pauseButton) return true;
        return false;
    }

    // Overview: Initialize Key-Assign
    public void ResetKeyConfig() {
        // Only keyboard bindings are reset; gamepad buttons keep their values.
        shotKey  = Key.Space;
        bladeKey = Key.X;
        hyperKey = Key.Z;
        pauseKey = Key.Escape;
    }

    // Overview: Initialize Gamepad-Button ID
    public void ResetButtonConfig() {
        shotButton = GamepadButton.South;
        bladeButton = GamepadButton.RightShoulder;
        hyperButton = GamepadButton.West;
        pauseButton = GamepadButton.Start;
    }

    // Overview: Get KeyConfig information
    // Return: Show information
    public string GetInfo() {
        // Lists the keyboard bindings only, one per line.
        return 
            $"Shot: {shotKey}\n" +
            $"Blade: {bladeKey}\n" +
            $"Hyper: {hyperKey}\n" +
            $"Pause: {pauseKey}";
    }
}
