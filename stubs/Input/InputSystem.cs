// Stand-in for UnityEngine.InputSystem.InputSystem (Unity is not here): host/ and tests make input through it.
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        static Gamepad pad = new Gamepad(); // the one gamepad, connected or not

        public static void Press(Key key) { if (Keyboard.current != null) Keyboard.current[key].pending = true; }
        public static void Release(Key key) { if (Keyboard.current != null) Keyboard.current[key].pending = false; }
        public static void Press(GamepadButton button) => pad[button].pending = true;
        public static void Release(GamepadButton button) => pad[button].pending = false;
        public static void PressMouse(int button) => Mouse.current.buttons[button].pending = true;
        public static void ReleaseMouse(int button) => Mouse.current.buttons[button].pending = false;
        public static void SetStick(Vector2 value) => pad.leftStick.pending = value;
        public static void AddGamepad() => Gamepad.current = pad;
        public static void RemoveGamepad() => Gamepad.current = null;
        public static void RemoveKeyboard() => Keyboard.current = null;

        // Called by the engine loop at the start of each frame: the presses made since the last frame take effect.
        internal static void Update()
        {
            Keyboard.current?.Latch();
            Mouse.current.Latch();
            pad.Latch();
        }

        // Fresh devices, a keyboard and no gamepad (EngineLoop.Reset).
        internal static void Reset()
        {
            Keyboard.current = new Keyboard();
            Mouse.current = new Mouse();
            pad = new Gamepad();
            Gamepad.current = null;
        }
    }
}
