// Stand-in for the old UnityEngine.Input (Unity is not here): reads the Input System's mouse.
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Input
    {
        public static bool GetMouseButtonDown(int button) => Mouse.current.buttons[button].wasPressedThisFrame;
    }
}
