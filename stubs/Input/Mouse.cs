// Stand-in for UnityEngine.InputSystem.Mouse (Unity is not here); always present.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        public static Mouse current { get; internal set; } = new Mouse();

        /// <summary>
        /// Three buttons, no position or scroll, unlike Unity's Mouse.
        /// </summary>
        internal readonly ButtonControl[] buttons = { new ButtonControl(), new ButtonControl(), new ButtonControl() };
        public ButtonControl leftButton => buttons[0];
        public ButtonControl rightButton => buttons[1];
        public ButtonControl middleButton => buttons[2];

        internal void Latch() { foreach (var b in buttons) b.Latch(); }
    }
}
