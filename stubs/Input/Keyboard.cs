// Stand-in for UnityEngine.InputSystem.Keyboard (Unity is not here); present until InputSystem.RemoveKeyboard.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Keyboard
    {
        public static Keyboard current { get; internal set; } = new Keyboard();

        readonly KeyControl[] keys; // indexed by Key, None included
        public IReadOnlyList<KeyControl> allKeys { get; }
        /// <summary>
        /// A plain ButtonControl that Latch presses while any key is pending, where Unity's anyKey
        /// is an AnyKeyControl.
        /// </summary>
        public ButtonControl anyKey { get; } = new ButtonControl();

        public KeyControl this[Key key] => keys[(int)key];
        public KeyControl aKey => this[Key.A];
        public KeyControl dKey => this[Key.D];
        public KeyControl sKey => this[Key.S];
        public KeyControl wKey => this[Key.W];
        public KeyControl leftArrowKey => this[Key.LeftArrow];
        public KeyControl rightArrowKey => this[Key.RightArrow];
        public KeyControl upArrowKey => this[Key.UpArrow];
        public KeyControl downArrowKey => this[Key.DownArrow];
        public KeyControl enterKey => this[Key.Enter];
        public KeyControl escapeKey => this[Key.Escape];

        internal Keyboard()
        {
            keys = Array.ConvertAll((Key[])Enum.GetValues(typeof(Key)), k => new KeyControl(k));
            allKeys = keys[1..];
        }

        internal void Latch()
        {
            anyKey.pending = false;
            foreach (var key in allKeys) { key.Latch(); anyKey.pending |= key.pending; }
            anyKey.Latch();
        }
    }
}
