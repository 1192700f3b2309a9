// Stand-in for UnityEngine.EventSystems.EventSystem with its UI input module (Unity is not here).
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        [System.NonSerialized] GameObject selected;
        public GameObject currentSelectedGameObject => selected;

        [System.NonSerialized] int stickX, stickY; // the stick's push last frame, -1, 0 or 1

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        void OnEnable() { current = this; }

        void OnDisable() { if (current == this) current = null; }

        void Update()
        {
            if (current != this) return;
            Move();
            // Submit: Enter or gamepad South presses the selected button, as the UI input module does.
            if (!(Keyboard.current != null && Keyboard.current.enterKey.wasPressedThisFrame) &&
                !(Gamepad.current != null && Gamepad.current.buttonSouth.wasPressedThisFrame)) return;
            var button = selected ? selected.GetComponent<Button>() : null;
            if (button && button.isActiveAndEnabled) button.onClick.Invoke();
        }

        // Move: the arrows, WASD, the d-pad or a push of the left stick past half way select the previous
        // (Up, Left) or next (Down, Right) selectable of the window, in the order they stand in it; a
        // selected slider takes Left and Right itself, a tenth of its range a press.
        void Move()
        {
            Vector2 stick = Gamepad.current != null ? Gamepad.current.leftStick.ReadValue() : Vector2.zero;
            int x = Pressed(Key.RightArrow, Key.D, GamepadButton.DpadRight) - Pressed(Key.LeftArrow, Key.A, GamepadButton.DpadLeft);
            int y = Pressed(Key.DownArrow, Key.S, GamepadButton.DpadDown) - Pressed(Key.UpArrow, Key.W, GamepadButton.DpadUp);
            int pushX = stick.x > 0.5f ? 1 : stick.x < -0.5f ? -1 : 0;
            int pushY = stick.y < -0.5f ? 1 : stick.y > 0.5f ? -1 : 0;
            if (pushX != stickX) x += pushX;
            if (pushY != stickY) y += pushY;
            stickX = pushX;
            stickY = pushY;
            var from = selected ? selected.GetComponent<Selectable>() : null;
            if ((x == 0 && y == 0) || !from || !from.isActiveAndEnabled) return;
            if (y == 0 && from is Slider slider)
            {
                slider.value += System.Math.Sign(x) * slider.maxValue / 10;
                return;
            }
            int step = System.Math.Sign(y != 0 ? y : x);
            var window = from.transform.parent.children;
            for (int i = window.IndexOf(from.transform) + step; i >= 0 && i < window.Count; i += step)
            {
                var next = window[i].GetComponent<Selectable>();
                if (next && next.isActiveAndEnabled)
                {
                    next.Select();
                    return;
                }
            }
        }

        static int Pressed(Key arrow, Key letter, GamepadButton dpad)
        {
            bool pad = Gamepad.current != null && Gamepad.current[dpad].wasPressedThisFrame;
            var keys = Keyboard.current;
            return pad || (keys != null && (keys[arrow].wasPressedThisFrame || keys[letter].wasPressedThisFrame)) ? 1 : 0;
        }
    }
}
