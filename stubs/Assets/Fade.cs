// Replaces the third-party UI fade asset's Fade: takes the cutout range of the FadeImage on its object to 1 or 0.
using System;
using System.Collections;
using UnityEngine;

public class Fade : MonoBehaviour
{
    public void SetCutoutRange(float range) { GetComponent<FadeImage>().Range = range; }

    public void FadeIn(float time, Action action) { Run(1, time, action); }

    public void FadeOut(float time, Action action = null) { Run(0, time, action); }

    void Run(float to, float time, Action action)
    {
        StopAllCoroutines();
        StartCoroutine(Fading(to, time, action));
    }

    // Unscaled time, so a transition also runs while the game is paused.
    IEnumerator Fading(float to, float time, Action action)
    {
        var image = GetComponent<FadeImage>();
        float from = image.Range;
        for (float t = 0; t < time; t += Time.unscaledDeltaTime)
        {
            image.Range = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        image.Range = to;
        action?.Invoke();
    }
}
