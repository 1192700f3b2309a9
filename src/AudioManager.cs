/*
 * Plays background music and sound effects, picking the opening track from the active scene name
 * and the tutorial flag, and re-applies the saved volume settings to every source each frame. Each
 * sound effect goes to one of four sources chosen by SEType. The fade-out coroutine and Update
 * share isStoppingBGM: while it is set, Update leaves the music volume to the fade. PlayBGM clears
 * the flag and stops all coroutines, which cancels any fade in progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    [Range(0, 1)] public float bgmVolume = 0.5f;
    [Range(0, 1)] public float seVolume = 0.5f;

    [System.Serializable]
    public class BGMs
    {
        public AudioClip menuBGM;
        public AudioClip tutorialBGM;
        public AudioClip stageBGM_1;
    }
    public BGMs bgms;

    public enum SEType
    {
        Explosion,//爆発
        Shot,//ショット音
        Coin,//コイン
        System,//システム音
    }

    public AudioSource audioSource_SE_Explosion;//爆発SE
    public AudioSource audioSource_SE_Shot;//ショットSE
    public AudioSource audioSource_SE_Coin;//コインSE
    public AudioSource audioSource_SE_System;//システムSE

    public AudioSource audioSource_BGM;//バックグラウンドミュージック

    bool isStoppingBGM;
    GameManager gameManager;

    private void Start()
    {
        gameManager = GameManager.FindGameManager();
        // Only the scene named "Main" gets the tutorial or stage track, and both start 0.4 seconds
        // late; every other scene plays the menu track at once.
        if (SceneManager.GetActiveScene().name == "Main")
        {
            if (GameManager.isTutorial)
            {
                PlayBGM(bgms.tutorialBGM, 0.4f);//チュートリアルのBGM再生
            }
            else
            {
                PlayBGM(bgms.stageBGM_1, 0.4f);//ステージのBGM再生
            }
        }
        else
        {
            PlayBGM(bgms.menuBGM);//メインメニューのBGM再生
        }
    }

    private void Update()
    {
        // Saved volumes are doubled, so a saved 0.5 leaves the inspector level unchanged:
        // bgmVolume 0.5 with a saved 0.5 gives the music 0.5 * 0.6 * 1 = 0.3, and seVolume 0.5
        // gives the effects 0.5.
        float bv = SaveDataManager.saveData.gameSettings.bgmVolume * 2;
        float sv = SaveDataManager.saveData.gameSettings.seVolume * 2;
        // Skipped during a fade so the coroutine's falling volume is not overwritten.
        if (!isStoppingBGM) audioSource_BGM.volume = bgmVolume * 0.6f * bv;
        audioSource_SE_Explosion.volume = seVolume * sv;
        audioSource_SE_Shot.volume = seVolume * sv;
        audioSource_SE_Coin.volume = seVolume * sv;
        audioSource_SE_System.volume = seVolume * sv;
    }

    /// <summary>
    /// Fades the music linearly from its normal level to zero over time seconds, then stops it. A
    /// call made while a fade is running returns at once. The saved volume is read once, so a
    /// settings change during the fade only takes effect afterwards.
    /// </summary>
    IEnumerator StopBGMCorutine(float time)
    {
        if (isStoppingBGM) yield break;
        isStoppingBGM = true;
        float counter = time;
        float bv = SaveDataManager.saveData.gameSettings.bgmVolume * 2;
        while (counter > 0)
        {
            // InverseLerp(0, time, counter) runs from 1 down to 0; with time 2, after 0.5 seconds
            // counter is 1.5 and the music is at 0.75 of its normal level.
            audioSource_BGM.volume = bgmVolume * Mathf.InverseLerp(0, time, counter) * 0.6f * bv;
            yield return null;
            counter -= Time.deltaTime;
            // If the flag is cleared elsewhere, the fade ends here without muting or stopping the
            // source.
            if (!isStoppingBGM) yield break;
        }
        audioSource_BGM.volume = 0;
        audioSource_BGM.Stop();
        isStoppingBGM = false;
    }

    public void StopBGM()
    {
        audioSource_BGM.Stop();
    }

    public void StopBGM(float time)
    {
        // A zero or negative time stops the music at once, without a fade.
        if (time <= 0)
        {
            audioSource_BGM.Stop();
            return;
        }
        StartCoroutine(StopBGMCorutine(time));
    }

    public void PlaySE(AudioClip clip)
    {
        PlaySE(clip, SEType.System, 1f);
    }

    public void PlaySE(AudioClip clip, SEType type, float volumeScale = 1)
    {
        // A null clip is ignored, and volumeScale multiplies the source volume that Update sets.
        if (clip == null) return;
        switch (type)
        {
            case SEType.Explosion:
                audioSource_SE_Explosion.PlayOneShot(clip, volumeScale);
                break;
            case SEType.Shot:
                audioSource_SE_Shot.PlayOneShot(clip, volumeScale);
                break;
            case SEType.Coin:
                audioSource_SE_Coin.PlayOneShot(clip, volumeScale);
                break;
            case SEType.System:
                audioSource_SE_System.PlayOneShot(clip, volumeScale);
                break;
        }
    }

    public void PlayBGM(AudioClip clip, float delay = 0)
    {
        // Stopping every coroutine on this component also cancels a running fade; clearing the
        // flag afterwards lets Update control the volume again on the next frame.
        StopAllCoroutines();
        audioSource_BGM.Stop();
        isStoppingBGM = false;
        audioSource_BGM.clip = clip;
        // This raw value lasts only until the next Update, which replaces it with the
        // settings-scaled level.
        audioSource_BGM.volume = bgmVolume;
        if (delay <= 0)
        {
            audioSource_BGM.Play();
        }
        else
        {
            audioSource_BGM.PlayDelayed(delay);
        }
    }

    public void PauseBGM()
    {
        audioSource_BGM.volume = bgmVolume;
        audioSource_BGM.Pause();
    }

    public void ResumeBGM()
    {
        audioSource_BGM.volume = bgmVolume;
        audioSource_BGM.UnPause();
    }

}
