using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The player's ship, beside its Aircraft: moves, fires its weapons by power-up level, strikes
/// with the blade, fires the hyper, and ends the game (or the tutorial step) when it dies.
/// </summary>
[RequireComponent(typeof(Aircraft))]
public class PlayerController : MonoBehaviour
{
    public float speed;
    public float itemCollectRange = 2f;
    public PlayerStatus playerStatus = new PlayerStatus();
    public SubWeapons subWeapons = new SubWeapons();
    /// <summary>
    /// One a power-up, in PlayerStatus order: shot, homing missile, homing laser, shotgun, shock wave.
    /// </summary>
    public Shooter[] weapons;
    public Option[] options;
    public float optionInterval;

    public float HyperGauge { get; set; }
    public float BladeGauge { get; private set; }

    private Aircraft aircraft;

    Transform thisTransform;
    GameManager gameManager;
    Camera mainCamera;

    public Aircraft GetAircraft()
    {
        if (aircraft == null) aircraft = GetComponent<Aircraft>();
        return aircraft;
    }

    void Start()
    {
        gameManager = GameManager.FindGameManager();
        mainCamera = Camera.main;
        thisTransform = transform;

        SetShotStatus(true);
    }

    void Update()
    {
        // Talks, pauses and the hyper's time stop hold the ship and its gauges.
        if (gameManager.state != GameManager.State.Playing || gameManager.stopTime) return;

        Vector2 dir = new Vector2(InputAssistant.GetAxisRaw(InputAssistant.Axis.Horizontal), InputAssistant.GetAxisRaw(InputAssistant.Axis.Vertical))
            + InputAssistant.GetJoystickVector();
        // Diagonals are no faster than straight moves.
        if (dir.magnitude > 1) dir = dir.normalized;

        // Moved by its transform and clamped, so it never leaves the camera's view.
        Vector3 pos = thisTransform.position + (Vector3)(dir * speed * Time.deltaTime);
        Vector3 max = mainCamera.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
        Vector3 min = mainCamera.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
        thisTransform.position = new Vector3(Mathf.Clamp(pos.x, min.x, max.x), Mathf.Clamp(pos.y, min.y, max.y), 0);

        KeyConfig keys = SaveDataManager.saveData.keyConfig;
        Gamepad pad = Gamepad.current;
        Keyboard keyboard = Keyboard.current;

        if ((keyboard != null && keyboard[keys.shotKey].isPressed) || (pad != null && pad[keys.shotButton].isPressed))
        {
            foreach (Shooter s in weapons)
            {
                // A weapon at level 0 stays silent.
                if (s.numOfShotsMultipliar > 0) s.Shot();
            }
            foreach (Option o in options)
            {
                o.Shot();
            }
        }

        BladeGauge = Mathf.Clamp(BladeGauge + subWeapons.bladeChargeSpeed * Time.deltaTime, 0, subWeapons.maxBladeGauge);
        if (BladeGauge >= subWeapons.maxBladeGauge &&
            ((keyboard != null && keyboard[keys.bladeKey].wasPressedThisFrame) || (pad != null && pad[keys.bladeButton].wasPressedThisFrame)))
        {
            Blade();
        }

        if (HyperGauge >= subWeapons.maxHyperGauge &&
            ((keyboard != null && keyboard[keys.hyperKey].wasPressedThisFrame) || (pad != null && pad[keys.hyperButton].wasPressedThisFrame)))
        {
            Hyper();
        }
    }

    /// <summary>
    /// Applies playerStatus to the weapons: each fires its base shots times its level. On init it
    /// also aims them at enemies and spaces the options.
    /// </summary>
    public void SetShotStatus(bool init)
    {
        int[] levels = { playerStatus.shotLevel, playerStatus.homingMissile, playerStatus.homingLaser, playerStatus.shotgun, playerStatus.shockWave };
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].numOfShotsMultipliar = levels[i];
            if (init) weapons[i].targetTag = TagNames.Enemy;
        }
        if (init)
        {
            for (int i = 0; i < options.Length; i++)
            {
                options[i].SetInterval(optionInterval * (i + 1));
            }
        }
    }

    /// <summary>
    /// Damages the enemies in reach and removes the enemy bullets there. Each enemy hit adds to
    /// the hyper gauge unless it disables the bonus; unlike coins, this can fill the gauge.
    /// </summary>
    void Blade()
    {
        BladeGauge = 0;
        foreach (Collider2D c in Physics2D.OverlapCircleAll(thisTransform.position, subWeapons.bladeRange))
        {
            if (c.CompareTag(TagNames.Enemy))
            {
                c.GetComponent<Aircraft>().Damage(subWeapons.bladeDamage);
                if (!c.GetComponent<NormalEnemy>().disableBladeBonus)
                {
                    HyperGauge = Mathf.Clamp(HyperGauge + subWeapons.bladeBonus, 0, subWeapons.maxHyperGauge);
                }
                continue;
            }
            Bullet bullet = c.GetComponent<Bullet>();
            if (bullet != null && bullet.TargetTag == TagNames.Player)
            {
                bullet.InstantiateEffect();
                bullet.DestroyBullet();
            }
        }
    }

    /// <summary>
    /// Turns every enemy bullet into a coin, draws all items in, flashes and stops time.
    /// </summary>
    void Hyper()
    {
        HyperGauge = 0;
        gameManager.objectPool.DestroyAllBullets(TagNames.Player, true);
        gameManager.objectPool.CollectAllItems();
        gameManager.cameraEffectManager.Flash(1f, Color.white);
        gameManager.StopTime(subWeapons.hyperStopTime);
    }

    void OnDied()
    {
        foreach (Option o in options)
        {
            o.Die();
        }

        // In the tutorial the current step is kept and comes again after the restart.
        if (GameManager.isTutorial)
        {
            gameManager.tutorialManager.SaveTutorialProgress();
            gameManager.Restart();
        }
        else
        {
            gameManager.GameOver();
        }
    }

    [Serializable]
    public class PlayerStatus
    {
        public int shotLevel;
        public int homingMissile;
        public int homingLaser;
        public int shotgun;
        public int shockWave;
    }

    [Serializable]
    public class SubWeapons
    {
        public float maxHyperGauge = 100f;
        public float maxBladeGauge = 100f;
        [Tooltip("Blade gauge filled per second.")]
        public float bladeChargeSpeed;
        public float bladeRange;
        public float bladeDamage;
        [Tooltip("Hyper gauge added per enemy the blade hits.")]
        public float bladeBonus;
        [Tooltip("Realtime seconds the hyper stops time.")]
        public float hyperStopTime;
    }
}
