/*
 * Configurable bullet emitter. Fire produces one volley: it takes bullets from the game manager's
 * object pool, spreads them over numOfShots directions within spreadAngle (random or evenly
 * spaced) and over line rows, and copies damage, speed, range, guidance, color and collision layer
 * onto each bullet. Shot runs a coroutine that fires burstTimes volleys burstCycle apart and then
 * waits cycle. IsShooting prevents overlapping runs, CantShot blocks new ones, and every wait
 * pauses while stopTime is set. ShotMultithred repeats volleys without those flags, and Update's
 * jam check and StopShooter end a run early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class Shooter : MonoBehaviour
{
    [Header("Shot Setting")]
    public ShotType shotType = ShotType.Normal;

    public ObjectPool.EffectType shotEffect;

    [Tooltip("Prefabs from ObjectPool")]
    public ObjectPool.BulletType bulletType;

    public BulletColorType bulletColorType;
    public Gradient bulletColor;

    [Tooltip("Rotate bullet gameobject or not.")] public bool rotateBullet;


    [Tooltip("For auto aim")] public bool fixedRotationWhileBurst;

    [Tooltip("Bullet will be a child of this object")]
    public bool moveWithShooter;


    [Header("Power")] public float shotPower;
    [Min(0)] public float rotationSpeed;
    public float damage;
    public float splashDamageRange;
    public Vector3 bulletScale = Vector3.one;
    public bool moveWithCamera = true;

    [Header("Rate")]
    [Tooltip("Cycle time between one action and the next.")][SerializeField] public int numOfShots = 1;

    [Tooltip("Cycle time.(s)")]
    public float cycle;

    public SpreadType spreadType;

    [Tooltip("Only works when SpreadType is regular.")]
    public bool lessWayOnceEveryTwice;

    [Tooltip("Spral angle.")]
    public float spreadAngle;

    [Tooltip("Angle offset.")]
    public float angleOffSet;

    [Tooltip("Range of bullets.")]
    public float range = 10;


    [Header("Burst Setting")]
    [Range(1, 99)] public int burstTimes = 1;
    /// <summary>
    /// Seconds between volleys within one Shot run, and also part of the jam timeout in Update.
    /// </summary>
    public float burstCycle;


    [Header("Line Setting")]
    public LineAxis lineAxis;

    [Min(1), Range(1, 10)] public int line = 1;

    public float lineSpace = 0.5f;


    [Header("Guide Setting")]
    public int penetration;

    public bool guided;
    public float guidedRange;
    public float guidedSpeed;
    public bool penetrateWall;

    [Header("Other")]
    public bool nagoyaAttack;

    public bool autoJamFixer;

    public AudioClip shotSound;

    /// <summary>
    /// Set this if object has multiple shooters.
    /// </summary>
    [HideInInspector] [TagSelector] public string targetTag;

    private Vector3 beforePosition;
    /// <summary>
    /// Flipped at the end of each Fire call; when it is set and lessWayOnceEveryTwice is on, that
    /// volley has one shot fewer.
    /// </summary>
    private bool isTwice;
    private bool isDelayed;
    /// <summary>
    /// Current bullet color, starting at the gradient's start. It is replaced per volley in
    /// BurstShot mode and per bullet in NumOfShots and Line modes.
    /// </summary>
    Color bColor;

    /// <summary>
    /// For fix jams
    /// </summary>
    float nonShotCounter;

    GameManager gameManager;

    //Use this for status
    public bool IsShooting { get; set; } = false;
    public bool CantShot { get; set; } = false;

    /// <summary>
    /// Multiplies the per-volley shot count after the alternate-volley reduction.
    /// </summary>
    [SerializeField][HideInInspector] public int numOfShotsMultipliar = 1;

    void OnEnable()
    {
        IsShooting = false;
    }

    void Start()
    {
        beforePosition = transform.position;
        gameManager = GameManager.FindGameManager();
        bColor = bulletColor.Evaluate(0);
    }

    void Update()
    {
        beforePosition = transform.position;

        if (IsShooting)
        {
            nonShotCounter += Time.deltaTime;
        }
        else
        {
            nonShotCounter = 0f;
        }

        if (autoJamFixer)
        {
            // Jam timeout is 1.5 times a full run: with burstCycle 0.1, burstTimes 3 and cycle 1,
            // the shooter is force-stopped after 1.95 seconds of continuous IsShooting.
            if (nonShotCounter > (burstCycle * burstTimes + cycle) * 1.5f)
            {
                StopShooter();
            }
        }
    }

    public void Shot()
    {
        StartCoroutine(Shot(transform.position, true));
    }

    public void ShotMultithredAt(Vector2 position)
    {
        StartCoroutine(ShotMultithred(position));
    }

    public void Fire()
    {
        Fire(transform.position, true);
    }

    /// <summary>
    /// When useTransformPosition is set, every bullet re-reads transform.position and the position
    /// argument is ignored.
    /// </summary>
    public void Fire(Vector2 position, bool useTransformPosition)
    {
        if (gameManager == null) gameManager = GameManager.FindGameManager();

        int nearEnemyID = 0;
        List<Aircraft> enemies = new List<Aircraft>();
        if (shotType == ShotType.HomingLaser)
        {
            // Homing targets come from all live enemies, nearest to this shooter first.
            enemies.AddRange(gameManager.stageGenerator.GetAllEnemies());
            enemies.RemoveAll((d) => d == null);
            enemies = enemies.OrderBy(d => Vector2.Distance(d.transform.position, transform.position)).ToList();
        }

        // With numOfShots 5 and lessWayOnceEveryTwice on, successive calls fire 5, 4, 5, 4; a
        // multiplier of 2 makes those 10 and 8.
        int numOfShots = this.numOfShots - ((lessWayOnceEveryTwice && isTwice) ? 1 : 0);
        // numOfShotsMultipliar
        numOfShots *= numOfShotsMultipliar;
        // Regular spread scales with the fired count: a spreadAngle of 30 with 5 configured and 4
        // fired becomes 24.
        float spreadAngle = (numOfShots == this.numOfShots || spreadType != SpreadType.Regular)
            ? this.spreadAngle
            : this.spreadAngle / this.numOfShots * numOfShots;
        // For a single Regular shot, InverseLerp(0, 0, 0) returns 0, which would aim it at
        // -spreadAngle; zeroing the spread keeps it on the shooter's facing.
        spreadAngle = ((numOfShots == 1) && (spreadType == SpreadType.Regular)) ? 0f : spreadAngle;

        for (int cu_line = 1; cu_line <= line; ++cu_line)
        {
            for (int cu_shots = 0; cu_shots < numOfShots; ++cu_shots)
            {
                if (useTransformPosition)
                {
                    position = transform.position;
                }

                var bullet = gameManager.objectPool.InstantiateBullet(bulletType);

                var pos = (Vector3)position;
                var rot = Quaternion.FromToRotation(Vector3.up, transform.up).eulerAngles;
                switch (spreadType)
                {
                    case SpreadType.Random:
                        rot.z += Random.Range(-spreadAngle, spreadAngle);
                        break;
                    case SpreadType.Regular:
                        float z = transform.eulerAngles.z;
                        // Evenly spaced: 3 shots with spread 30 get offsets of -30, 0 and +30 from
                        // the shooter's z angle.
                        rot.z = z + Mathf.Lerp(-spreadAngle, spreadAngle, Mathf.InverseLerp(0, numOfShots - 1, cu_shots));
                        break;
                }

                // The offset rotates the whole pattern, including the row offsets applied through
                // amo below.
                rot.z += angleOffSet;
                var amo = Quaternion.Euler(rot);


                // Horizontal rows are centered on the shot position: 3 lines at 0.5 spacing sit at
                // -0.5, 0 and 0.5, and 4 lines sit at -0.75, -0.25, 0.25 and 0.75.
                float posUterusu = lineSpace * (cu_line - Mathf.Ceil(line / 2f));
                posUterusu -= lineSpace * ((line % 2 == 0) ? 0.5f : 0);
                switch (lineAxis)
                {
                    case LineAxis.Horizontal:

                        pos += amo * (Vector3.right * posUterusu);
                        break;
                    case LineAxis.Vertical:
                        // Vertical rows are not centered: row n sits n times lineSpace ahead, so
                        // even a single row starts one lineSpace forward.
                        pos += amo * (Vector3.up * lineSpace * cu_line);
                        break;
                }

                bullet.transform.SetPositionAndRotation(pos, amo);

                //* Set Parent.
                if (moveWithShooter)
                {
                    // Parenting makes the bullet follow this shooter's later movement.
                    bullet.transform.parent = transform;
                }

                //* others.
                bullet.transform.localScale = bulletScale;
                bullet.shotType = shotType;


                switch (shotType)
                {
                    //Normal
                    case ShotType.Normal:

                        break;

                    //Homing(Find nearest
                    case ShotType.HomingLaser:
                        // A shooter targeting the Player homes on the player object rather than on
                        // enemies.
                        if (targetTag == TagNames.Player)
                        {
                            if (gameManager.player != null)
                            {
                                bullet.homingTarget = gameManager.player.gameObject;
                            }
                        }
                        else
                        {
                            if (enemies.Count > 0)
                            {
                                bullet.homingTarget = enemies[0].gameObject;
                                {
                                    // Bullets are shared out across enemies. Each bullet sent to
                                    // the nearest enemy adds damage to a tally, and once the tally
                                    // reaches that enemy's HP the next nearest becomes the target.
                                    // With damage 10 and HP 25, three bullets go to it. The last
                                    // enemy is never removed, and the tally restarts with each
                                    // call.
                                    nearEnemyID++;
                                    if (enemies[0].HP <= nearEnemyID * damage && enemies.Count > 1)
                                    {
                                        nearEnemyID = 0;
                                        enemies.RemoveAt(0);
                                    }
                                }
                            }
                        }

                        break;
                }

                switch (bulletColorType)
                {
                    case BulletColorType.NumOfShots:
                        // The first shot in the fan takes gradient value 0 and the last takes 1; a
                        // lone shot takes 0.
                        bColor = bulletColor.Evaluate(Mathf.InverseLerp(0, numOfShots - 1, cu_shots));
                        break;
                    case BulletColorType.Line:
                        bColor = bulletColor.Evaluate(Mathf.InverseLerp(1, line, cu_line));
                        break;
                    default:
                        break;
                }
                // In BurstShot mode bColor keeps the value Shot set for this volley.
                bullet.bulletColor = bColor;
                bullet.spriteRenderer.color = bColor;

                bullet.isRotating = rotateBullet;

                bullet.TargetTag = targetTag;
                // The layer depends only on targetTag: bullets aimed at Enemy use PlayerBullet,
                // and all others use EnemyBullet.
                bullet.gameObject.layer = (targetTag == TagNames.Enemy) ? Layers.PlayerBullet : Layers.EnemyBullet;

                bullet.Speed = shotPower;
                bullet.RotateSpeed = rotationSpeed;
                bullet.Damage = damage;
                bullet.SplashRange = splashDamageRange;
                bullet.Penetration = penetration;
                bullet.InvokeDestroyBullet(range);
                bullet.penetrateWall = penetrateWall;
                // Guidance fields are written only when guided is on; otherwise the bullet's
                // fields are left untouched.
                if (guided)
                {
                    bullet.guided = true;
                    bullet.guidedRange = guidedRange;
                    bullet.guidedSpeed = guidedSpeed;
                }

                if (nagoyaAttack)
                {
                    bullet.DisableBullet();
                    // The bullet starts disabled and is re-enabled after 1 / (shotPower × 2.66)
                    // seconds; shotPower 5 gives about 0.075 seconds.
                    bullet.Invoke("EnableBullet", 1f / (shotPower * 2.66f));
                }

                if (shotType == ShotType.HomingLaser) bullet.InitHomingLaser();
            }
        }

        // Toggled once per call rather than per bullet, so the alternation counts volleys.
        isTwice = !isTwice;

        if (shotSound != null)
        {
            gameManager.audioManager.PlaySE(shotSound, AudioManager.SEType.Shot, 1f);
        }
    }

    /// <summary>
    /// Shot Coroutine
    /// </summary>
    /// <param name="position">position to shot from.</param>
    /// <param name="thisPosition">shot from this transform position or fixed position.</param>
    /// <returns></returns>
    public IEnumerator Shot(Vector2 position, bool thisPosition = true)
    {
        // A run already in progress, or a timed block from StopShooter(time), makes the call
        // return without firing.
        if (IsShooting || CantShot) yield break;

        IsShooting = true;

        float counter = 0;
        var waitFixed = new WaitForFixedUpdate();
        var defRotation = transform.rotation;
        // Copied so that a change to burstTimes mid-run does not alter this run's count.
        int burst = burstTimes;

        for (int i = 0; i < burst; i++)
        {
            //Stop shot
            if (!IsShooting) yield break;

            if (bulletColorType == BulletColorType.BurstShot)
            {
                // The burst color runs from 0 up to but not reaching 1: with 4 volleys it samples
                // 0, 0.25, 0.5 and 0.75.
                bColor = bulletColor.Evaluate(Mathf.InverseLerp(0, burst, i));
            }

            if (fixedRotationWhileBurst)
            {
                // Restores the rotation saved at the start of the run before each volley.
                transform.rotation = defRotation;
            }

            Fire(thisPosition ? transform.position : position, thisPosition);

            if (shotEffect != ObjectPool.EffectType.None)
            {
                gameManager.objectPool.InstantiateEffect(shotEffect).transform.position =
                    thisPosition ? transform.position : position;
            }

            //Wait
            for (counter = 0; counter < burstCycle;)
            {
                // Time counts only in unpaused fixed steps. This wait also follows the last
                // volley, so a run lasts burstTimes × burstCycle + cycle of unpaused time.
                yield return waitFixed;
                if (!gameManager.stopTime) counter += Time.fixedDeltaTime;
            }
        }

        //Wait
        for (counter = 0; counter < cycle;)
        {
            yield return waitFixed;
            if (!gameManager.stopTime) counter += Time.fixedDeltaTime;
        }
        // Clearing IsShooting lets the next Shot start, and resetting the counter keeps Update's
        // jam check from firing right after a normal run.
        IsShooting = false;
        nonShotCounter = 0f;
    }


    /// <summary>
    /// Fires at a fixed position without checking or setting IsShooting or CantShot, so several
    /// runs can overlap; its waits use scaled time and ignore stopTime.
    /// </summary>
    public IEnumerator ShotMultithred(Vector2 position)
    {
        for (int i = 0; i < burstTimes; i++)
        {
            Fire(position, false);

            if (burstCycle > 0)
            {
                yield return new WaitForSeconds(burstCycle);
            }
        }
        yield return new WaitForSeconds(cycle);
    }

    /// <summary>
    /// Instantly shotting stop.
    /// </summary>
    public void StopShooter()
    {
        // Also stops ShotMultithred and any running StopShooterCourutine on this component, so the
        // block that coroutine would lift is lifted here.
        StopAllCoroutines();
        IsShooting = false;
        CantShot = false;
        nonShotCounter = 0f;
    }

    public void StopShooter(float time)
    {
        StopShooter();
        // Order matters: StopShooter stops all coroutines, so calling it after this one starts
        // would cancel the block.
        StartCoroutine(StopShooterCourutine(time));
    }
    IEnumerator StopShooterCourutine(float time)
    {
        if (CantShot) yield break;

        CantShot = true;
        // A scaled-time wait; stopTime does not extend it.
        yield return new WaitForSeconds(time);
        CantShot = false;
    }

    public enum ShotType
    {
        Normal,
        HomingLaser,
    }

    public enum LineAxis
    {
        Horizontal,
        Vertical,
    }

    public enum SpreadType
    {
        Random,
        Regular,
    }

    /// <summary>
    /// BurstShot is applied per volley in Shot, while NumOfShots and Line are applied per bullet in
    /// Fire.
    /// </summary>
    public enum BulletColorType
    {
        NumOfShots,
        BurstShot,
        Line,
    }
}
