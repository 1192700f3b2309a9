// Stand-in for UnityEngine.EventSystems.EventSystem with its UI input module (Unity is not here).
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        [System.NonSerialized] GameObject selected;
        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        void OnEnable() { current = this; }

        void OnDisable() { if (current == this) current = null; }

        // Submit: Enter or gamepad South presses the selected button, as the UI input module does.
        void Update()
        {
            if (current != this) return;
            if (!Keyboard.current.enterKey.wasPressedThisFrame &&
                !(Gamepad.current != null && Gamepad.current.buttonSouth.wasPressedThisFrame)) return;
            var button = selected ? selected.GetComponent<Button>() : null;
            if (button && button.isActiveAndEnabled) button.onClick.Invoke();
        }
    }
}
