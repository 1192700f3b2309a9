/*
 * Drives the rebinding panel. A slot button calls WaitForInput with a slot id, a coroutine waits
 * for Enter or the gamepad A button to be released, and Update then captures the next pressed key
 * or button. The candidate is checked with KeyConfig.IsUsed: a conflict flashes the warning text,
 * and otherwise it is written straight into SaveDataManager.saveData.keyConfig. Either way focus
 * returns to the slot's button and capture ends. Update also keeps the input type valid for the
 * connected devices and rewrites the four labels every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;

public class KeyConfigManager : MonoBehaviour
{
    [System.Serializable]
    public class KeyConfigUI
    {
        /// <summary>
        /// Both arrays are indexed by slot id 0 to 3 (shot, blade, hyper, pause), the same ids
        /// IsUsed and the assignment switches use.
        /// </summary>
        public Button[]  keyConfigButtons;
        public Text[]    keyTexts;
    }

    public RectTransform configPanel;
    public KeyConfigUI   keyConfigUI;
    public Text warningText;
    public Button changeTypeButton;
    public Image typeImage;
    public Sprite icon_keyboard;
    public Sprite icon_gamepad;

    public enum InputType
    {
        Keyboard,
        Gamepad
    }

    /// <summary>
    /// Chooses which binding set is captured, displayed and reset; OnEnable prefers Gamepad when
    /// one is connected.
    /// </summary>
    [HideInInspector] public InputType inputType;

    /// <summary>
    /// Slot being rebound, set by WaitForInput; it also picks which label shows the placeholder and
    /// which button gets focus back.
    /// </summary>
    private int  inputID;
    /// <summary>
    /// True from the release that arms capture until the first pressed input.
    /// </summary>
    private bool waitingForInput;

    public bool IsWaiting() { return waitingForInput; }

    // Overview: on activated, open config-panel with scale animations. first of all, select first-Button
    private void OnEnable() {
        // Y scale starts at 0 so the opening animation grows the panel vertically from nothing.
        configPanel.localScale = new(1, 0, 1);
        StartCoroutine(UIAnimations.Scale_Open(configPanel, UIAnimations.Axis.Y));
        if (Gamepad.current != null) inputType = InputType.Gamepad;
        else inputType = InputType.Keyboard;
        keyConfigUI.keyConfigButtons[0].Select();
        // Warning starts fully transparent; FadeText raises it only on a conflict.
        warningText.color = new(warningText.color.r, warningText.color.g, warningText.color.b, 0);
    }

    private void Start() {
    }

    private void Update() {
        // Falls back to Keyboard when the gamepad disconnects, and the type toggle is shown only
        // while a gamepad is present.
        if (Gamepad.current == null && inputType == InputType.Gamepad) {
            inputType = InputType.Keyboard;
        }

        changeTypeButton.gameObject.SetActive(Gamepad.current != null);
        switch (inputType) {
            case InputType.Keyboard:
                typeImage.sprite = icon_keyboard;
                break;
            case InputType.Gamepad:
                typeImage.sprite = icon_gamepad;
                break;
        }

        // Overview: After pressed config-button, get Input
        if (waitingForInput) {
            // Overview: Set the selected-object to none
            // cast: If didn't do this, should update() continues on the loop !
            EventSystem.current.SetSelectedGameObject(null);

            // Only the current input type is polled, so a gamepad press is ignored during keyboard
            // capture and the reverse.
            switch (inputType) {
                case InputType.Keyboard:
                    if (Keyboard.current != null) {
                        foreach (var keyControl in Keyboard.current.allKeys) {
                            if (Keyboard.current[keyControl.keyCode].wasPressedThisFrame) {
                                // Overview: Assign new-input while input isn`t used
                                if (SaveDataManager.saveData.keyConfig.IsUsed(inputID, keyControl.keyCode)) {
                                    // Started by name so StopCoroutine can find it by that name;
                                    // stopping first restarts the fade at full opacity on repeated
                                    // conflicts.
                                    StopCoroutine("FadeText");
                                    StartCoroutine("FadeText");
                                }

                                else {
                                    switch (inputID) {
                                        // The new key goes directly into the shared save data
                                        // object.
                                        case 0: SaveDataManager.saveData.keyConfig.shotKey  = keyControl.keyCode; break;
                                        case 1: SaveDataManager.saveData.keyConfig.bladeKey = keyControl.keyCode; break;
                                        case 2: SaveDataManager.saveData.keyConfig.hyperKey = keyControl.keyCode; break;
                                        case 3: SaveDataManager.saveData.keyConfig.pauseKey = keyControl.keyCode; break;
                                    }
                                }

                                // Overview: Set first-selectable-button to case: unselected button
                                EventSystem.current.SetSelectedGameObject(keyConfigUI.keyConfigButtons[inputID].gameObject);
                                // Capture also ends on a rejected key, so the player must press
                                // the slot button again to retry.
                                waitingForInput = false;
                            }
                        }
                    }
                    break;

                case InputType.Gamepad:
                    if (Gamepad.current != null) {
                        // Every GamepadButton enum value is tested, so any button the device
                        // reports can be bound unless IsUsed rejects it.
                        foreach (GamepadButton button in System.Enum.GetValues(typeof(GamepadButton))) {
                            if (Gamepad.current[button].wasPressedThisFrame) {
                                if (SaveDataManager.saveData.keyConfig.IsUsed(inputID, button)) {
                                    StopCoroutine("FadeText");
                                    StartCoroutine("FadeText");
                                }
                                else {
                                    switch (inputID) {
                                        case 0: SaveDataManager.saveData.keyConfig.shotButton  = button; break;
                                        case 1: SaveDataManager.saveData.keyConfig.bladeButton = button; break;
                                        case 2: SaveDataManager.saveData.keyConfig.hyperButton = button; break;
                                        case 3: SaveDataManager.saveData.keyConfig.pauseButton = button; break;
                                    }
                                }
                                EventSystem.current.SetSelectedGameObject(keyConfigUI.keyConfigButtons[inputID].gameObject);
                                waitingForInput = false;
                            }
                        }
                    }
                    break;
            }

        }

        switch (inputType) {
            case InputType.Keyboard:
                // Labels are rewritten every frame, so a changed or reset binding shows up at
                // once, and the slot awaiting input shows "...".
                keyConfigUI.keyTexts[0].text = (waitingForInput && inputID == 0) ? "..." : SaveDataManager.saveData.keyConfig.shotKey.ToString();
                keyConfigUI.keyTexts[1].text = (waitingForInput && inputID == 1) ? "..." : SaveDataManager.saveData.keyConfig.bladeKey.ToString();
                keyConfigUI.keyTexts[2].text = (waitingForInput && inputID == 2) ? "..." : SaveDataManager.saveData.keyConfig.hyperKey.ToString();
                keyConfigUI.keyTexts[3].text = (waitingForInput && inputID == 3) ? "..." : SaveDataManager.saveData.keyConfig.pauseKey.ToString();
                break;
            case InputType.Gamepad:
                keyConfigUI.keyTexts[0].text = (waitingForInput && inputID == 0) ? "..." : SaveDataManager.saveData.keyConfig.shotButton.ToString();
                keyConfigUI.keyTexts[1].text = (waitingForInput && inputID == 1) ? "..." : SaveDataManager.saveData.keyConfig.bladeButton.ToString();
                keyConfigUI.keyTexts[2].text = (waitingForInput && inputID == 2) ? "..." : SaveDataManager.saveData.keyConfig.hyperButton.ToString();
                keyConfigUI.keyTexts[3].text = (waitingForInput && inputID == 3) ? "..." : SaveDataManager.saveData.keyConfig.pauseButton.ToString();
                break;
        }
    }

    // Overview: BT/Method
    public void WaitForInput(int id) {
        // Stores the slot and leaves arming capture to DelayWaitForInput.
        inputID = id;
        StartCoroutine(DelayWaitForInput());
    }

    public void ResetConfig() {
        // Only the set for the current input type returns to its defaults.
        switch (inputType) {
            case InputType.Keyboard:
                SaveDataManager.saveData.keyConfig.ResetKeyConfig();
                break;
            case InputType.Gamepad:
                SaveDataManager.saveData.keyConfig.ResetButtonConfig();
                break;
        }
    }

    /// <summary>
    /// Toggles between the two sets; Update switches back to Keyboard on the next frame if no
    /// gamepad is connected.
    /// </summary>
    public void ChangeInputType() {
        switch (inputType) {
            case InputType.Keyboard:
                inputType = InputType.Gamepad;
                break;
            case InputType.Gamepad:
                inputType = InputType.Keyboard;
                break;
        }
    }

    private System.Collections.IEnumerator DelayWaitForInput() {
        // Arming on release means the Enter or A press that clicked the slot is already held, so
        // it cannot register as wasPressedThisFrame and be taken as the new binding.
        yield return new WaitUntil(() => 
            (Keyboard.current != null && Keyboard.current.enterKey.wasReleasedThisFrame) ||
            (Gamepad.current != null && Gamepad.current.aButton.wasReleasedThisFrame)
        );
        waitingForInput = true;
    }

    private System.Collections.IEnumerator FadeText() {
        warningText.color = new(warningText.color.r, warningText.color.g, warningText.color.b, 1);
        // The counter advances by scaled deltaTime, and alpha is InverseLerp(1.3, 0, counter): 1
        // at 0 s, 0.5 at 0.65 s and 0 from 1.3 s, where it stays until the loop ends at 1.8 s.
        for (float counter = 0; counter < 1.8f; counter += Time.deltaTime) {
            warningText.color = new(warningText.color.r, warningText.color.g, warningText.color.b, Mathf.InverseLerp(1.3f, 0, counter));
            yield return null;
        }
        warningText.color = new(warningText.color.r, warningText.color.g, warningText.color.b, 0);
    }
}
