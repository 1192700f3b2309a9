// Stand-in for the controls of UnityEngine.InputSystem.Controls (Unity is not here).
namespace UnityEngine.InputSystem.Controls
{
    // A button whose state is latched once a frame by InputSystem.Update.
    public class ButtonControl
    {
        internal bool pending;
        bool down, wasDown;

        public bool isPressed => down;
        public bool wasPressedThisFrame => down && !wasDown;
        public bool wasReleasedThisFrame => wasDown && !down;

        internal void Latch() { wasDown = down; down = pending; }
    }

    public class KeyControl : ButtonControl
    {
        public Key keyCode { get; }
        internal KeyControl(Key key) { keyCode = key; }
    }

    public class StickControl
    {
        internal Vector2 pending, value;
        public Vector2 ReadValue() => value;
    }
}
