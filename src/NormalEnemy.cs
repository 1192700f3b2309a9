/*
 * Drives a single enemy through a timed pattern. Start picks the shooter and spawner sets for the
 * current difficulty, scales HP and may parent the enemy to the camera. Each Update, count splits
 * time into three phases for the pattern chosen by ai: a move phase below moveTime, a wait phase
 * up to moveTime + waitTime, and a final phase after that. Move and Wait only set the rigidbody
 * velocity. Shot fires the shooters, adds the berserk set below half HP and runs the rank's
 * spawners. Unity messages and OnDied handle contact damage, a volley when the camera trigger is
 * entered, death rewards and stats, and despawning off screen.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Aircraft))]

public class NormalEnemy : MonoBehaviour
{
    /// <summary>
    /// Selects the pattern run in Update; in Start, Homing also turns to face the player and Static
    /// makes the body static.
    /// </summary>
    public AI ai;
    public float speed;
    /// <summary>
    /// Speed factor used by Wait, so the wait phase of ReturnUp, ReturnDown and Straight drifts
    /// instead of stopping.
    /// </summary>
    public float speed_waiting;
    /// <summary>
    /// Phase bounds: moveTime 2 and waitTime 3 give the move phase until 2s, the wait phase until
    /// 5s, then the final phase.
    /// </summary>
    public float moveTime;
    public float waitTime;
    /// <summary>
    /// Degrees turned per Update call by LookAt, scaled by Time.timeScale rather than by frame
    /// time.
    /// </summary>
    public float rotationSpeed = 10f;
    /// <summary>
    /// Indexed by stage difficulty in Start and clamped to the last entry; Start reads it
    /// unconditionally.
    /// </summary>
    public Shooters[] shootersList_byRank;
    public EnemySpawners[] enemySpawners_byRank;
    /// <summary>
    /// Starts empty so the spawner loop in Shot does nothing unless Start picks a rank.
    /// </summary>
    private EnemySpawner[] enemySpawners = new EnemySpawner[0];
    public RotateManager rotateManager;
    public int dropCoins;
    public int dropRecovaryItems;
    /// <summary>
    /// Radius of the random circle around the enemy where coins and recovery items land.
    /// </summary>
    public float dropCoinRange;
    public bool dontShotOnInvisible = true;
    public bool disableBladeBonus;
    public bool lookMoveDir;
    public bool lookPlayer;
    public bool dontTouch;
    /// <summary>
    /// When set, the death volley is skipped if the player is closer than 5 units.
    /// </summary>
    public bool dontShotBackNearPlayer;
    public bool dontDestroyOnInvisible;
    public bool dontFollowCamera;
    public bool isBoss;
    public bool dropItemBox;
    public bool useBombOnDied;

    /// <summary>
    /// Viewport area spanning x -0.07 to 1.0 and y -0.05 to 1.0, so firing is allowed slightly past
    /// the left and bottom edges but not past the top or right.
    /// </summary>
    Rect rect = new Rect(-0.07f, -0.05f, 1.07f, 1.05f);//p1が(0,0)p2が(1,1)な長方形

    Rigidbody2D rb2d;
    Aircraft aircraft;
    
    Transform thisTransform;
    GameManager gameManager;
    Camera mainCamera;
    PlayerController player;

    Shooters shooters;

    Vector2 moveDir;

    /// <summary>
    /// Seconds since spawn, compared against moveTime and waitTime; it does not advance while time
    /// is stopped, because Update returns early.
    /// </summary>
    float count;
    /// <summary>
    /// Same elapsed time, used only by OnBecameInvisible to keep enemies that leave the view within
    /// their first 0.5 seconds.
    /// </summary>
    float counter2;

    void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
        aircraft = GetComponent<Aircraft>();
        // Stays untagged until OnBecameVisible sets the Enemy tag.
        tag = TagNames.Untagged;
    }
    void Start()
    {
        gameManager = GameManager.FindGameManager();
        mainCamera = Camera.main;
        player = gameManager.player;

        thisTransform = transform;
        if (!dontFollowCamera)
        {
            // Parenting to the camera makes the enemy move with it.
            thisTransform.parent = mainCamera.transform;
        }

        switch (ai)
        {
            case AI.Homing:
                moveDir = player.transform.position - thisTransform.position;
                // A step of 180 makes LookAt snap straight to any direction whose angle is at most
                // 180 degrees.
                LookAt(moveDir, 180);
                break;
            case AI.Static:
                // A static body does not move; the Static branch in Update only fires.
                rb2d.bodyType = RigidbodyType2D.Static;
                break;
        }

        {
            // Difficulty is clamped to the last index: with 3 ranks, difficulty 5 uses index 2 and
            // difficulty 1 uses index 1.
            int i = gameManager.stageGenerator.Difficulty < shootersList_byRank.Length - 1 ?
                gameManager.stageGenerator.Difficulty : shootersList_byRank.Length - 1;
            shooters = shootersList_byRank[i];
        }

        if (enemySpawners_byRank.Length != 0)
        {
            int i = gameManager.stageGenerator.Difficulty < enemySpawners_byRank.Length - 1 ?
                gameManager.stageGenerator.Difficulty : enemySpawners_byRank.Length - 1;
            enemySpawners = enemySpawners_byRank[i].enemySpawners;
        }

        // Aims every shooter group of the chosen rank at the player.
        shooters.SetTargetTag();
        // maxHP 10 with multiplier 1.5 becomes 15, and HP starts full at that value.
        aircraft.maxHP *= gameManager.stageGenerator.HPMultipliar;
        aircraft.HP = aircraft.maxHP;
    }

    void Update()
    {
        // While time is stopped, the enemy is held in place and the pattern resumes where it
        // paused.
        if (gameManager.stopTime)
        {
            Move(Vector2.zero);
            return;
        }

        // Facing the velocity takes precedence over facing the player; the threshold skips turning
        // when nearly stopped.
        if (lookMoveDir && rb2d.velocity.magnitude > 0.001f)
        {
            LookAt(rb2d.velocity, rotationSpeed);
        }
        else if (lookPlayer)
        {
            LookAt(player.transform.position - thisTransform.position, rotationSpeed);
        }

        switch (ai)
        {
            // Homing flies along its own up axis, set toward the player in Start, pauses for
            // waitTime, then continues the same way.
            case AI.Homing:
                if (count < moveTime)
                {
                    Move(transform.up);
                }
                else if (count < moveTime + waitTime)
                {
                    Move(Vector2.zero);
                }
                else Move(transform.up);
                break;


            case AI.MoveDown:
                if (count < moveTime)
                {
                    Move(Vector2.down);
                }
                else if (count < moveTime + waitTime)
                {
                    Move(Vector2.zero);
                }
                else Move(Vector2.down);
                // MoveDown fires in every phase, while the Return patterns fire only during the
                // wait phase.
                Shot();
                break;

            // Descends, drifts down while firing, then leaves upward.
            case AI.ReturnUp:
                if (count < moveTime)
                {
                    Move(Vector2.down);
                }
                else if (count < moveTime + waitTime)
                {
                    Wait(Vector2.down);
                    Shot();
                }
                else Move(Vector2.up);
                break;
            case AI.ReturnDown:
                if (count < moveTime)
                {
                    Move(Vector2.down);
                }
                else if (count < moveTime + waitTime)
                {
                    Wait(Vector2.down);
                    Shot();
                }
                else Move(Vector2.down);
                break;
            // Descends, stops fully while firing, then exits sideways.
            case AI.ReturnLeft:
                if (count < moveTime)
                {
                    Move(Vector2.down);
                }
                else if (count < moveTime + waitTime)
                {
                    Move(Vector2.zero);
                    Shot();
                }
                else Move(Vector2.left);
                break;
            case AI.ReturnRight:
                if (count < moveTime)
                {
                    Move(Vector2.down);
                }
                else if (count < moveTime + waitTime)
                {
                    Move(Vector2.zero);
                    Shot();
                }
                else Move(Vector2.right);
                break;

            case AI.Static:
                // Fires only inside the window from moveTime to moveTime + waitTime.
                if (count >= moveTime && count < moveTime + waitTime)
                {
                    Shot();
                }
                break;

            // Keeps heading along up, at speed_waiting during the wait phase, and fires
            // throughout.
            case AI.Straight:
                if (count < moveTime)
                {
                    Move(transform.up);
                }
                else if (count < moveTime + waitTime)
                {
                    Wait(transform.up);
                }
                else Move(transform.up);
                Shot();
                break;
        }

        count += Time.deltaTime;
        counter2 += Time.deltaTime;
    }

    public void Move(Vector2 moveVector)
    {
        // Overwrites the velocity on every call; Vector2.zero stops the body.
        rb2d.velocity = moveVector * speed;
    }
    public void Wait(Vector2 moveVector)
    {
        rb2d.velocity = moveVector * speed_waiting;
    }


    /// <summary>
    /// Fires the regular shooters and the rank's spawners; the berserk set joins when HP drops
    /// below half (HP 4.9 of 10 qualifies, 5 does not).
    /// </summary>
    public void Shot()
    {
        if (dontShotOnInvisible)
        {
            //カメラに写っていないなら弾を発射しない
            Vector2 pos = mainCamera.WorldToViewportPoint(transform.position);
            if (!rect.Contains(pos))
            {
                return;
            }
        }

        for (int i = 0; i < shooters.shooters.Length; i++)
        {
            shooters.shooters[i].Shot();
        }

        if (aircraft.HP < aircraft.maxHP / 2)
        {
            for (int i = 0; i < shooters.shooters_berserk.Length; i++)
            {
                shooters.shooters_berserk[i].Shot();
            }
        }

        for (int i = 0; i < enemySpawners.Length; i++)
        {
            enemySpawners[i].Spawn();
        }
    }

    ///<summary>
    /// 指定した方向へ回転
    ///</summary>
    /// <param name="speed">回転速度</param>
    public void LookAt(Vector2 dir, float speed)
    {
        // Turns by speed * timeScale degrees toward dir; once the remaining signed angle is within
        // speed, it snaps exactly. A negative angle lowers z.
        float angle = MathAssistant.AngleWithSign(thisTransform.up, dir);
        if (Mathf.Abs(angle) <= speed)
        {
            thisTransform.rotation = Quaternion.FromToRotation(Vector2.up, dir);
        }
        else if(angle <= 0)
        {
            thisTransform.rotation = Quaternion.Euler(0, 0, thisTransform.eulerAngles.z - speed * Time.timeScale);
        }
        else 
        {
            thisTransform.rotation = Quaternion.Euler(0, 0, thisTransform.eulerAngles.z + speed * Time.timeScale);
        }
    }

    /// <summary>
    /// Coins and recovery items land at random points within dropCoinRange, while the item box
    /// lands exactly at the enemy.
    /// </summary>
    public void DropItems()
    {
        for (int i = 0; i < dropCoins; i++)
        {
            gameManager.objectPool.InstantiateItem(ObjectPool.ItemType.Coins_S).transform.position =
                thisTransform.position + (Vector3)Random.insideUnitCircle * dropCoinRange;
        }
        for (int i = 0; i < dropRecovaryItems; i++)
        {
            gameManager.objectPool.InstantiateItem(ObjectPool.ItemType.Recovary_S).transform.position =
                thisTransform.position + (Vector3)Random.insideUnitCircle * dropCoinRange;
        }
        if (dropItemBox)
        {
            gameManager.objectPool.InstantiateItem(ObjectPool.ItemType.ShotPowerUp).transform.position =
                thisTransform.position;
        }
    }

    public void SetUp()
    {

    }

    /// <summary>
    /// Contact damages the player by 1 unless dontTouch is set; entering the camera's trigger fires
    /// the on-visible shooters once per entry.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(TagNames.Player) && !dontTouch)
        {
            collision.gameObject.GetComponent<Aircraft>().Damage(1, false);
        }
        if(collision.CompareTag(TagNames.MainCamera))
        {
            foreach(Shooter s in shooters.shooters_onVisible)
            {
                s.Shot();
            }
        }
    }

    void OnDied()
    {
        // With the flag off, the volley always fires; with it on, it fires only at 5 or more units
        // from the player (at 3 units, it is skipped).
        if (!dontShotBackNearPlayer || Vector2.Distance(thisTransform.position, player.transform.position) >= 5)
        {
            foreach (Shooter s in shooters.shooters_shootBack)
            {
                s.Shot();
            }
        }
        if (useBombOnDied)
        {
            gameManager.objectPool.DestroyAllBullets(TagNames.Player, true);
        }

        DropItems();


        if (isBoss)
        {
            SaveDataManager.saveData.playData.bossesDefeated++;
        }
        else
        {
            SaveDataManager.saveData.playData.enemiesDefeated++;
        }
    }

    void OnDamaged()
    {
        // Records this aircraft as the game manager's target whenever it takes damage.
        gameManager.target = aircraft;
    }

    void OnBecameVisible()
    {
        tag = TagNames.Enemy;
    }

    void OnBecameInvisible()
    {
        if (dontDestroyOnInvisible)
        {
            return;
        }
        // Leaving the view destroys the enemy, except within its first 0.5 seconds or when
        // dontDestroyOnInvisible is set.
        if (counter2 >= 0.5f)
        {
            Destroy(gameObject);
        }
    }

    public Rigidbody2D GetRigidbody2D()
    {
        return rb2d;
    }

    /// <summary>
    /// One difficulty rank's shooter groups: regular fire, extra fire below half HP, a volley on
    /// entering the camera trigger, and a volley on death.
    /// </summary>
    [System.Serializable]
    public class Shooters
    {
        public Shooter[] shooters;
        public Shooter[] shooters_berserk;
        public Shooter[] shooters_onVisible;//カメラに写ったら出す
        public Shooter[] shooters_shootBack;
        /// <summary>
        /// Points all four groups at the Player tag; each array must be non-null.
        /// </summary>
        public void SetTargetTag()
        {
            for (int i = 0; i < shooters.Length; i++)
            {
                shooters[i].targetTag = TagNames.Player;
            }
            for (int i = 0; i < shooters_berserk.Length; i++)
            {
                shooters_berserk[i].targetTag = TagNames.Player;
            }
            for (int i = 0; i < shooters_onVisible.Length; i++)
            {
                shooters_onVisible[i].targetTag = TagNames.Player;
            }
            for (int i = 0; i < shooters_shootBack.Length; i++)
            {
                shooters_shootBack[i].targetTag = TagNames.Player;
            }
        }
    }

    [System.Serializable]
    public class EnemySpawners
    {
        public EnemySpawner[] enemySpawners;
    }

    public enum AI
    {
        Homing,
        MoveDown,
        ReturnUp,
        ReturnDown,
        ReturnRight,
        ReturnLeft,
        Static,
        Straight
    }
}
