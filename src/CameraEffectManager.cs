/*
 * Drives screen effects: a colour tint that drifts over time, a vignette and red overlay at low
 * health, colour flashes, a short horizontal camera shake, and transition wipes. Start caches the
 * post-processing settings and the camera's starting position, which Update and the shake rely on.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;

public class CameraEffectManager : MonoBehaviour
{
    public Gradient gradient;
    public Fade flashEffect;
    public Fade transitionEffect;
    Vector3 defPosition;
    bool isShaking;
    public Image redImage;
    public PostProcessVolume volume;
    ColorGrading colorGrading;
    Vignette vignette;
    FadeImage flashImage;
    Camera mainCamera;
    GameManager gameManager;

    void Start()
    {
        flashImage = flashEffect.gameObject.GetComponent<FadeImage>();
        mainCamera = Camera.main;
        gameManager = GameManager.FindGameManager();
        colorGrading = volume.profile.GetSetting<ColorGrading>();
        vignette = volume.profile.GetSetting<Vignette>();
        defPosition = mainCamera.transform.position;
    }

    void Update()
    {
        if (GameManager.isTutorial && SceneManager.GetActiveScene().name == "Main")
        {
            // In the tutorial on the "Main" scene the tint is fixed at the gradient's start.
            // Elsewhere PingPong starts at 0.55 and sweeps back and forth along the gradient,
            // taking 200 seconds per full pass.
            colorGrading.colorFilter.Override(gradient.Evaluate(0));
        }
        else
        {
            colorGrading.colorFilter.Override(gradient.Evaluate(Mathf.PingPong(Time.time * 0.005f + 1.45f, 1f)));
        }
        
        // Without a GameManager, only the tint is updated.
        if (gameManager == null) return;
        if (gameManager.player.GetAircraft().Alive)
        {
            //vignette
            float v = Mathf.InverseLerp(gameManager.player.GetAircraft().maxHP, 0, gameManager.player.GetAircraft().HP);
            // v is 0 at full HP and 1 at zero HP, and both effects begin only below a quarter of
            // max HP. At 10% HP, v is 0.9, giving vignette 0.21 and red alpha 0.09; at zero HP
            // they reach 0.35 and 0.15.
            vignette.intensity.Override(Mathf.Clamp((v - 0.75f) * 1.4f, 0, 1));
            redImage.color = new Color(1, 0, 0, Mathf.Clamp((v - 0.75f) * 0.6f, 0, 1));
            
        }
        else
        {
            vignette.intensity.Override(0);
            redImage.color = new Color(1, 0, 0, 0);
        }
    }

    public void Flash(float range, Color color)
    {
        // Sets the colour and refreshes the mask before the cutout range, then fades out over 0.1
        // seconds.
        flashImage.color = color;
        flashImage.UpdateMaskTexture(flashImage.GetMaskTexture);
        flashEffect.SetCutoutRange(range);
        flashEffect.FadeOut(0.1f);
    }

    public void Shake(float magnitude)
    {
        StartCoroutine(ShakeCameraCorutine(magnitude));
    }

    /// <summary>
    /// Moves the camera right, left, then half as far right and left, each step held 0.05 seconds,
    /// for 0.2 seconds in all. It then returns the camera to the position captured in Start. A call
    /// made while a shake is running is dropped.
    /// </summary>
    IEnumerator ShakeCameraCorutine(float magnitude)
    {
        if (isShaking) yield break;
        isShaking = true;
        mainCamera.transform.position = defPosition + new Vector3(0.2f, 0f) * magnitude;
        yield return new WaitForSeconds(0.05f);
        mainCamera.transform.position = defPosition - new Vector3(0.2f, 0f) * magnitude;
        yield return new WaitForSeconds(0.05f);
        mainCamera.transform.position = defPosition + new Vector3(0.1f, 0f) * magnitude;
        yield return new WaitForSeconds(0.05f);
        mainCamera.transform.position = defPosition - new Vector3(0.1f, 0f) * magnitude;
        yield return new WaitForSeconds(0.05f);
        mainCamera.transform.position = defPosition;

        isShaking = false;
    }

    public void TransitionIn(float time, Action action)
    {
        Vector3 buf = transitionEffect.transform.localScale;
        // The sign of the scale sets the wipe's direction: TransitionIn makes x and y negative and
        // TransitionOut makes them positive, so one Fade plays mirrored.
        transitionEffect.transform.localScale = new Vector3(-Mathf.Abs(buf.x), -Mathf.Abs(buf.y), buf.z);
        transitionEffect.FadeIn(time, action);
    }

    public void TransitionOut(float time, Action action = null)
    {
        Vector3 buf = transitionEffect.transform.localScale;
        transitionEffect.transform.localScale = new Vector3(Mathf.Abs(buf.x), Mathf.Abs(buf.y), buf.z);
        transitionEffect.FadeOut(time, action);
    }
}
