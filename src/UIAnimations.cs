using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

/// <summary>
/// UI coroutines and text helpers. They run on unscaled time, so they also play while paused.
/// </summary>
public static class UIAnimations
{
    public enum Axis { X, Y, Z }

    /// <summary>
    /// Grows the axis of the scale from 0 to 1 in 1 / speed seconds, then calls onEnd.
    /// </summary>
    public static IEnumerator Scale_Open(RectTransform target, Axis axis, float speed = 1, Action onEnd = null)
    {
        return Scale(target, axis, 0, 1, speed, onEnd);
    }

    /// <summary>
    /// Shrinks the axis of the scale from 1 to 0 in 1 / speed seconds, then calls onEnd.
    /// </summary>
    public static IEnumerator Scale_Close(RectTransform target, Axis axis, float speed = 1, Action onEnd = null)
    {
        return Scale(target, axis, 1, 0, speed, onEnd);
    }

    private static IEnumerator Scale(RectTransform target, Axis axis, float from, float to, float speed, Action onEnd)
    {
        for (float t = 0; t < 1; t += Time.unscaledDeltaTime * speed)
        {
            SetScale(target, axis, Mathf.Lerp(from, to, t));
            yield return null;
        }
        SetScale(target, axis, to);
        if (onEnd != null) onEnd();
    }

    private static void SetScale(RectTransform target, Axis axis, float value)
    {
        Vector3 scale = target.localScale;
        if (axis == Axis.X) scale.x = value;
        else if (axis == Axis.Y) scale.y = value;
        else scale.z = value;
        target.localScale = scale;
    }

    /// <summary>
    /// Types str into text at 20 × speed letters a second, calling eachFrame after each step.
    /// Ends as soon as the text is whole, also when eachFrame sets it whole.
    /// </summary>
    public static IEnumerator TextFeed(Text text, string str, float speed, Action eachFrame)
    {
        float count = 0;
        text.text = "";
        while (text.text != str)
        {
            // The first step waits a frame, so the press that started the line does not skip it.
            yield return null;
            count += Time.unscaledDeltaTime * speed * 20;
            text.text = str.Substring(0, Math.Min((int)count, str.Length));
            if (eachFrame != null) eachFrame();
        }
    }

    /// <summary>
    /// Takes the alpha from 1 down to 0 and back up over period seconds, repeating while loop.
    /// </summary>
    public static IEnumerator BlinkingUI(CanvasGroup group, float period, bool loop, Action onEnd)
    {
        do
        {
            for (float t = 0; t < period; t += Time.unscaledDeltaTime)
            {
                group.alpha = Mathf.Abs(1 - 2 * t / period);
                yield return null;
            }
            group.alpha = 1;
        } while (loop);
        if (onEnd != null) onEnd();
    }

    /// <summary>
    /// Replaces {Shot}, {Blade}, {Hyper} and {Pause} with the bound gamepad buttons while a
    /// gamepad is connected, else with the bound keys.
    /// </summary>
    public static string ReplaceButtonText(string text)
    {
        KeyConfig k = SaveDataManager.saveData.keyConfig;
        bool pad = Gamepad.current != null;
        return text
            .Replace("{Shot}", pad ? k.shotButton.ToString() : k.shotKey.ToString())
            .Replace("{Blade}", pad ? k.bladeButton.ToString() : k.bladeKey.ToString())
            .Replace("{Hyper}", pad ? k.hyperButton.ToString() : k.hyperKey.ToString())
            .Replace("{Pause}", pad ? k.pauseButton.ToString() : k.pauseKey.ToString());
    }
}
