/*
 * Static helpers that read the Input System's current keyboard, gamepad and mouse devices on each
 * call, with no actions or bindings, so each result reflects that device's state in the current
 * frame. Keyboard axes combine WASD and the arrow keys into -1, 0 or 1. The any-button check
 * merges gamepad face buttons with any keyboard key. The joystick helper applies a radial dead
 * zone, and the mouse helpers map ids 0, 1 and 2 to the left, right and middle buttons.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Mouse.current is used without a null check, so the mouse helpers need the device present.
/// The keyboard and gamepad helpers handle a missing device.
/// </summary>
public static class InputAssistant
{
    public enum Axis
    {
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// 方向キー入力
    /// </summary>
    /// <param name="axis"></param>
    /// <returns></returns>
    public static float GetAxisRaw(Axis axis)
    {
        // No keyboard, no key direction.
        if (Keyboard.current == null) return 0;

        switch (axis)
        {
            //新インプットシステムのキー入力で、いつでも判定可能なもの
            case Axis.Horizontal:
                // Holding both opposite keys cancels out: left -1 plus right +1 gives 0.
                var left = Keyboard.current.aKey.isPressed || Keyboard.current.leftArrowKey.isPressed;
                var right = Keyboard.current.dKey.isPressed || Keyboard.current.rightArrowKey.isPressed;

                return (left ? -1 : 0) + (right ? 1 : 0);


            case Axis.Vertical:
                var up = Keyboard.current.wKey.isPressed || Keyboard.current.upArrowKey.isPressed;
                var down = Keyboard.current.sKey.isPressed || Keyboard.current.downArrowKey.isPressed;

                // Up yields +1 and down -1, and both together give 0.
                return (down ? -1 : 0) + (up ? 1 : 0);
        }

        // Reached only for an Axis value outside the two declared members.
        return 0;
    }


    /// <summary>
    /// いずれかのボタンがコントローラー・キーボード関係なく押されたかどうか
    /// </summary>
    /// <returns></returns>
    public static bool GetAnyButtonDown()
    {
        if (Gamepad.current != null)
        {
            var g = Gamepad.current;
            // Named and positional face buttons are both checked, and keyboard keys still count
            // while a gamepad is connected.
            return g.aButton.wasPressedThisFrame ||
                    g.bButton.wasPressedThisFrame ||
                    g.xButton.wasPressedThisFrame ||
                    g.yButton.wasPressedThisFrame ||
                    g.buttonNorth.wasPressedThisFrame ||
                    g.buttonSouth.wasPressedThisFrame ||
                    g.buttonWest.wasPressedThisFrame ||
                    g.buttonEast.wasPressedThisFrame ||
                    (Keyboard.current != null && Keyboard.current.anyKey.wasPressedThisFrame);
        }
        else
        {
            return Keyboard.current != null && Keyboard.current.anyKey.wasPressedThisFrame;
        }
    }

    public static Vector2 GetJoystickVector(float dead = 0.1f)
    {
        // Without a gamepad the result is zero, so callers need no device check.
        if (Gamepad.current == null) return Vector2.zero;

        float x = Gamepad.current.leftStick.ReadValue().x;
        float y = Gamepad.current.leftStick.ReadValue().y;

        Vector2 dir = new Vector2(x, y);

        // The dead zone applies to the stick vector's length. With dead 0.1, (0.06, 0.06) has a
        // length of about 0.085 and becomes zero, while (0.1, 0) passes through unchanged.
        if (dir.magnitude < dead) dir = Vector2.zero;

        return dir;
    }

    public static bool GetMouseButtonDown(int id)
    {
        switch(id)
        {
            case 0:
                return Mouse.current.leftButton.wasPressedThisFrame;
            case 1:
                return Mouse.current.rightButton.wasPressedThisFrame;
            case 2:
                return Mouse.current.middleButton.wasPressedThisFrame;
        }

        // Any id other than 0, 1 or 2 returns false, as in the two helpers below.
        return false;
    }

    public static bool GetMouseButton(int id)
    {
        switch (id)
        {
            case 0:
                return Mouse.current.leftButton.isPressed;
            case 1:
                return Mouse.current.rightButton.isPressed;
            case 2:
                return Mouse.current.middleButton.isPressed;
        }

        return false;
    }

    public static bool GetMouseButtonUp(int id)
    {
        switch (id)
        {
            case 0:
                return Mouse.current.leftButton.wasReleasedThisFrame;
            case 1:
                return Mouse.current.rightButton.wasReleasedThisFrame;
            case 2:
                return Mouse.current.middleButton.wasReleasedThisFrame;
        }

        return false;
    }

}
