/*
 * Gives a sprite object hit points that damage lowers and healing raises, and runs a death
 * sequence when they reach zero. Damage scales the hit by the resistance, plays the hit sound if
 * one is set, flashes the sprite and sends a message to the object's other components. A fatal hit
 * kills every living child first, then the aircraft itself. Die uses the game manager found in
 * Start for sound, effect, camera shake and score, then disables or destroys the object. OnEnable
 * refills HP, so a disabled aircraft comes back at full health.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Aircraft : MonoBehaviour
{
    [Header("Settings")]
    public bool dontDestroyOnDied;
    public float HP { get; set; }
    public float maxHP;
    public int score;
    public ShakeEffect shakeEffect;
    public enum ShakeEffect { None, Low, Medium }
    public ObjectPool.EffectType effectType;
    public bool Alive { get; set; }
    public bool IsInvisible { get; set; }
    /// <summary>
    /// Used as 1 minus this value, clamped to 0..1: 0.25 lets 75% of a hit through, 1 or more
    /// blocks it all, and a negative value still gives full damage.
    /// </summary>
    public float DamageResistance { get; set; }

    [Header("References")]
    public SpriteRenderer spriteRenderer;
    public AudioClip damageSound;
    public AudioClip dieSound;
    [Range(0, 1)]
    public float soundVolume = 1;
    /// <summary>
    /// Null entries are pruned every Update.
    /// </summary>
    public List<Aircraft> childAircrafts = new List<Aircraft>();

    private GameManager gameManager;

    private bool isFlashing;
    /// <summary>
    /// The sprite color from before the flash, put back when the flash ends or the object is
    /// re-enabled.
    /// </summary>
    private Color defColor;

    private void OnEnable()
    {
        HP = maxHP;
        Alive = true;

        // A flash cut short by a deactivation gives back its color here, so the next hit flashes.
        if (isFlashing)
        {
            spriteRenderer.color = defColor;
            isFlashing = false;
        }
    }

    private void Start()
    {
        gameManager = GameManager.FindGameManager();
    }

    #region Update

    private void Update()
    {
        // Unity's == treats destroyed objects as null, so destroyed children drop out here.
        childAircrafts.RemoveAll(a => a == null);
    }

    #endregion Update

    #region Methods

    public void Recovary(float value)
    {
        // For example, HP 90 with maxHP 100 and value 30 gives 100. A negative value stops at 0
        // but never calls Die.
        HP = Mathf.Clamp(HP + value, 0, maxHP);
    }

    public void Damage(float dam, bool noPoint = false)
    {
        // An invisible or dead aircraft takes no damage, but the message and the death check below
        // still run.
        if (!IsInvisible && Alive)
        {
            HP -= dam * Mathf.Clamp(1 - DamageResistance, 0, 1);
            if (damageSound != null) gameManager.audioManager.PlaySE(damageSound, AudioManager.SEType.Explosion, soundVolume);
            Flash();
        }

        SendMessage("OnDamaged", SendMessageOptions.DontRequireReceiver);

        // This check runs even for an invisible aircraft, so one left at 0 HP dies on its next
        // Damage call.
        if (HP <= 0 && Alive)
        {
            KillAllChildren();
            Die();
        }
    }

    public void Die()
    {
        // Cleared first, so repeated Damage calls and child kills skip this aircraft.
        Alive = false;

        gameManager.audioManager.PlaySE(dieSound, AudioManager.SEType.Explosion, soundVolume);

        SendMessage("OnDied", SendMessageOptions.DontRequireReceiver);

        if (effectType != ObjectPool.EffectType.None)
        {
            gameManager.objectPool.InstantiateEffect(effectType).transform.position = transform.position;
        }

        switch (shakeEffect)
        {
            case ShakeEffect.Low:
                gameManager.cameraEffectManager.Shake(0.25f);
                break;
            case ShakeEffect.Medium:
                gameManager.cameraEffectManager.Shake(0.5f);
                break;
        }

        if (dontDestroyOnDied)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }

        // Destroy only takes effect at the end of the frame, so this line still runs after it.
        gameManager.scoreManager.AddScore(score);
    }

    public void KillAllChildren()
    {
        foreach (Aircraft child in childAircrafts)
        {
            // Entries destroyed since the last Update cleanup, and pooled ones already dead, are skipped.
            if (child == null || !child.Alive) continue;

            child.Die();
        }
    }

    public void Flash()
    {
        StartCoroutine(FlashEffectCorutine());
    }

    private IEnumerator FlashEffectCorutine()
    {
        // An overlapping flash is dropped, so defColor is never overwritten with the flash tint.
        if (isFlashing)
        {
            yield break;
        }

        isFlashing = true;

        defColor = spriteRenderer.color;

        spriteRenderer.color = new Color(1, 0.65f, 0.65f);

        yield return new WaitForSeconds(0.02f);

        spriteRenderer.color = defColor;

        isFlashing = false;
    }

    #endregion Methods
}
