// Stand-in for UnityEngine.InputSystem.Gamepad (Unity is not here); current is null until one is connected.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem
{
    public class Gamepad
    {
        public static Gamepad current { get; internal set; }

        readonly Dictionary<GamepadButton, ButtonControl> buttons = new Dictionary<GamepadButton, ButtonControl>();
        /// <summary>
        /// Only a left stick; Unity's Gamepad also has rightStick and dpad controls.
        /// </summary>
        public StickControl leftStick { get; } = new StickControl();

        public ButtonControl this[GamepadButton button] => buttons[button];
        public ButtonControl buttonNorth => this[GamepadButton.North];
        public ButtonControl buttonEast => this[GamepadButton.East];
        public ButtonControl buttonSouth => this[GamepadButton.South];
        public ButtonControl buttonWest => this[GamepadButton.West];
        public ButtonControl yButton => buttonNorth;
        public ButtonControl bButton => buttonEast;
        public ButtonControl aButton => buttonSouth;
        public ButtonControl xButton => buttonWest;

        internal Gamepad()
        {
            foreach (GamepadButton b in Enum.GetValues(typeof(GamepadButton))) buttons.TryAdd(b, new ButtonControl());
        }

        internal void Latch()
        {
            foreach (var b in buttons.Values) b.Latch();
            leftStick.value = leftStick.pending;
        }
    }
}
