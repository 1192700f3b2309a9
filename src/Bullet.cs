/*
 * Drives one pooled projectile from its reuse until it goes back to the object pool. OnEnable
 * resets per-use counters through SetUp, Start caches the game manager, camera and player, and may
 * prepare a homing laser. Update steers the bullet and FixedUpdate moves it through its
 * Rigidbody2D; both skip work while the game manager's stopTime is set. Trigger contacts and the
 * homing laser's raycasts both go through HitBullet, which deals direct or splash damage and can
 * end in DestroyBullet. The isDestroyed flag makes sure the bullet is handed back to the pool once
 * per use.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 弾
/// </summary>
public class Bullet : MonoBehaviour
{
	/// <summary>
	/// 弾のターゲットタグ(Enemy/Player)
	/// </summary>
	public string TargetTag { get; set; }

	/// <summary>
	/// 弾の離脱時の効果
	/// </summary>
	public ObjectPool.EffectType destroyedEffect;

	/// <summary>
	/// 弾の色を変える
	/// </summary>
	public SpriteRenderer spriteRenderer;

	/// <summary>
	/// 弾の軌跡
	/// </summary>
	public TrailRenderer trailRenderer;

	/// <summary>
	/// 弾の回転機能のクラス
	/// </summary>
	public RotateManager rotateManager;

	/// <summary>
	/// 弾を射出した砲台
	/// </summary>
	public Shooter shooter;
	#region[弾が当たった時の音]
	public AudioClip hitSound;
	#endregion

	/// <summary>
	/// 弾の種類
	/// </summary>
	[HideInInspector]
	public Shooter.ShotType shotType;

	/// <summary>
	/// 弾のダメージ
	/// </summary>
	public float Damage { get; set; }

	/// <summary>
	/// 爆弾の爆発範囲
	/// </summary>
	public float SplashRange { get; set; }

	/// <summary>
	/// 弾の速度
	/// </summary>
	public float Speed { get; set; }

	/// <summary>
	/// 弾の回転する速度
	/// </summary>
	public float RotateSpeed { get; set; }
	/// <summary>
	/// 弾を回転させるか。
	/// </summary>
	[HideInInspector]
	public bool isRotating;

	/// <summary>
	/// 弾が画面外になっても削除しない
	/// </summary>
	[HideInInspector]
	public bool dontDestroyOnInvisible;

	/// <summary>
	/// 弾の色
	/// </summary>
	[HideInInspector]
	public Color bulletColor;

	/// <summary>
	/// 弾の追尾機能
	/// </summary>
	[HideInInspector]
	public bool guided;

	/// <summary>
	/// 追尾弾の回転する速度
	/// </summary>
	[HideInInspector]
	public float guidedSpeed = 20f;

	/// <summary>
	/// ホーミングレーザーの移動期間
	/// </summary>
	private float period = 0.4f;

	/// <summary>
	/// 画面範囲
	/// </summary>
	private Rect rect = new Rect(-0.07f, -0.05f, 1.07f, +1.05f);

	/// <summary>
	/// 弾の追尾範囲
	/// </summary>
	[HideInInspector]
	public float guidedRange;

	/// <summary>
	/// 壁に当たった時の弾の処理
	/// </summary>
	[HideInInspector]
	public bool penetrateWall;

	/// <summary>
	/// 弾の貫通力
	/// </summary>
	public int Penetration { get; set; }

	/// <summary>
	/// 弾の種類
	/// </summary>
	[HideInInspector]
	public ObjectPool.BulletType bulletType;

	/// <summary>
	/// 弾が当たった後の効果
	/// </summary>
	[HideInInspector]
	public ObjectPool.EffectType overrideEffect;

	/// <summary>
	/// ホーミングレーザーターゲット
	/// </summary>
	[HideInInspector]
	public GameObject homingTarget;

	/// <summary>
	/// 弾が有効か
	/// </summary>
	private bool bulletEnabled = true;

	/// <summary>
	/// 弾のRigidbody
	/// </summary>
	private Rigidbody2D rb2d;

	/// <summary>
	/// 弾のTransform
	/// </summary>
	private Transform thisTransform;

	/// <summary>
	/// GameManager
	/// </summary>
	private GameManager gameManager;

	/// <summary>
	/// player
	/// </summary>
	private PlayerController player;

	/// <summary>
	/// ターゲット追尾標的先
	/// </summary>
	private GameObject guidedTarget;

	/// <summary>
	/// ホーミングレーザーのスピード
	/// </summary>
	private Vector3 homingVelocity;

	/// <summary>
	/// ホーミングレーザーの加速度
	/// </summary>
	private Vector3 homingAcceleration;

	/// <summary>
	/// ホーミングレーザーの移動位置
	/// </summary>
	private Vector3 homingPosition;

	/// <summary>
	/// ホーミングレーザーの移動目的位置
	/// </summary>
	private Vector2 homingTargetPosition;

	/// <summary>
	/// ホーミングレーザーがターゲットに当たったか
	/// </summary>
	private bool wasHitten;

	/// <summary>
	/// 打った後に弾を追尾する時間を測る数
	/// </summary>
	private float guidedCounter;

	/// <summary>
	/// 弾の画面外で削除する時間を測る数
	/// </summary>
	private float destroyDelay;

	/// <summary>
	/// 弾が当たった時のフレーム数を数える用
	/// </summary>
	private int hitFrameCounter;

	/// <summary>
	/// Camera
	/// </summary>
	private Camera mainCamera;

	/// <summary>
	/// 弾が破壊されている
	/// </summary>
	[HideInInspector]
	public bool isDestroyed;

	/// <summary>
	/// Pooled bullets are re-enabled rather than created, so each reuse goes through SetUp here.
	/// </summary>
	private void OnEnable()
	{
		SetUp();
	}

	private void OnDisable()
	{
		// Clearing the target and the effect override stops a reused bullet from inheriting them
		// from its previous life.
		homingTarget = null;
		overrideEffect = ObjectPool.EffectType.None;
	}

	// Start is called before the first frame update
	void Start()
    {
		gameManager = GameManager.FindGameManager();
		mainCamera = Camera.main;
		player = gameManager.player;

		thisTransform = transform;

		//スキルショット弾ホーミングレーザー
		if (shotType == Shooter.ShotType.HomingLaser)
		{
			// Start runs once per component lifetime, so a pooled bullet reused as a homing laser
			// relies on InitHomingLaser being called again from outside.
			InitHomingLaser();
		}
	}

    // Update is called once per frame
    void Update()
    {
		// A zero time scale or stopTime freezes steering, and also the guided timer further down.
		if (Time.timeScale <= 0) { return ; }
		if (gameManager.stopTime)
		{
			return;
		}

		//弾の色を変更
		spriteRenderer.color = bulletColor;

		//回転対応時、弾の回転ButtonがONか。
		if (rotateManager)
		{
			rotateManager.enabled = isRotating;
		}

		//弾の回転対応がOFFの時
		if (!isRotating)
		{
			// Without spin the sprite is kept pointing along the bullet's travel direction.
			spriteRenderer.transform.rotation = Quaternion.FromToRotation(Vector2.up, thisTransform.up);
		}

		switch (shotType)
		{
			case Shooter.ShotType.Normal:
				// Homing is limited to the first 1.2 seconds after SetUp, measured by
				// guidedCounter.
				if (guided && guidedCounter < 1.2f)
				{
					// The shift turns the chosen layer index into a one-layer mask, so only
					// colliders on the target's layer are found.
					int layer = 1 << ((TargetTag == TagNames.Enemy) ? Layers.Enemy : Layers.Player);
					var obj = Physics2D.OverlapCircleAll(thisTransform.position, guidedRange, layer);

					// Sorting by squared distance puts the nearest candidate first, which avoids
					// square roots.
					Collider2D[] results2 =
						(from d in obj
						orderby (d.transform.position - thisTransform.position).sqrMagnitude
						select d).ToArray();

					foreach (var d in results2)
					{
						if (d.CompareTag(TargetTag))
						{
							// Once a target is locked it is kept; a new nearest one is picked only
							// after the old one is gone.
							if (guidedTarget == null)
							{
								guidedTarget = d.gameObject;
								break;
							}
						}
					}

					if (guidedTarget != null)
					{
						Vector2 direction = guidedTarget.transform.position - thisTransform.position;

						float x = MathAssistant.AngleWithSign(thisTransform.up, direction);
						// Turns are in degrees per frame. Example with guidedSpeed 20: an angle of
						// 12 snaps straight at the target, while 50 turns the bullet by 20 this
						// frame.
						if (Mathf.Abs(x) <= guidedSpeed)
						{
							thisTransform.rotation = Quaternion.FromToRotation(Vector2.up, direction);
						}
						else
						{
							if (x <= 0f)
							{
								thisTransform.rotation = Quaternion.Euler(
									0f, 0f,
									thisTransform.eulerAngles.z - guidedSpeed
									);
							}
							else
							{
								thisTransform.rotation = Quaternion.Euler(
									0f, 0f,
									thisTransform.eulerAngles.z + guidedSpeed
									);
							}
						}
					}
				}

				break;

			case Shooter.ShotType.HomingLaser:
				// Returning here also skips the guidedCounter increment for this frame.
				if (homingTarget == null) { return; }
					//ミサイルの初期位置
					homingAcceleration = Vector3.zero;

					Vector3 diff = homingTarget.transform.position - homingPosition;
					// Solves diff = v·T + a·T²/2 for a, so the laser reaches the target just as
					// the period T runs out. Example: diff 4, v 0, T 0.4 gives a = 8 / 0.16 = 50.
					homingAcceleration += (diff - homingVelocity * period) * 2 / (period * period);

					//プレイヤーがどの角度を移動してもホーミングレーザーが自動ホーミングするように移動を減らす
					if (TargetTag == TagNames.Player && homingAcceleration.magnitude > 80f)
					{
						homingAcceleration = homingAcceleration.normalized * 80f;
					}

					// As the period shrinks the needed acceleration grows; once it reaches zero
					// FixedUpdate resolves the hit.
					period -= Time.deltaTime;

					homingVelocity += homingAcceleration * Time.deltaTime;
					transform.rotation = Quaternion.FromToRotation(Vector2.up, homingVelocity);

					// The position is only integrated here; FixedUpdate applies it with
					// MovePosition.
					homingPosition += homingVelocity * Time.deltaTime;
				break;
		
				default:
					break;
			
		}

		//ターゲット追尾時間
		guidedCounter += Time.deltaTime;
	}

	private void FixedUpdate()
	{
		if (gameManager.stopTime)
		{
			// Zeroing velocity holds the bullet in place while stopped, since the physics engine
			// would otherwise keep moving it.
			rb2d.velocity = Vector2.zero;
			return;
		}

		switch(shotType)
		{
			//通常弾
			case Shooter.ShotType.Normal:
				//弾の回転速度が0以上かチェック
				//回転速度が0より大会ければ回転
				//毎Updateメソッドで回転速度を加える
				if ((RotateSpeed > 0 ? RotateSpeed : -RotateSpeed) > 0)
				{
					// The condition is an absolute-value test, so negative RotateSpeed also spins,
					// at that many degrees per second.
					thisTransform.Rotate(0f, 0f, RotateSpeed * Time.fixedDeltaTime);
				}

				//弾の移動
				rb2d.velocity = (Vector2)(thisTransform.up * Speed);

				break;

			//スキルショット弾ホーミングレーザー
			case Shooter.ShotType.HomingLaser:
				// Homing lasers stay alive off screen while they have a target, and player-aimed
				// ones always do.
				dontDestroyOnInvisible = homingTarget != null || TargetTag == TagNames.Player;

				if(homingTarget == null)
				{
					// Without a target, a radius-2 circle is cast 99 units along the velocity on
					// the enemy layer. The first hit becomes the target, and the game manager's
					// object is used as an aim point otherwise. No movement happens this step.
					RaycastHit2D[] t = Physics2D.CircleCastAll(
						 transform.position, 2f, homingVelocity, 99f, 1 << Layers.Enemy
						);

					homingTarget = (t.Length == 0) ? gameManager.gameObject : t[0].collider.gameObject;
					return;
				}

				// Hit resolution runs once, after the period has elapsed, guarded by wasHitten.
				if (period <= 0 && !wasHitten)
				{
					RaycastHit2D[] source;
					// Enemy-aimed lasers cast 999 units straight at the target. Player-aimed ones
					// cast only 1 unit along their velocity, so the player can dodge them.
					if (TargetTag == TagNames.Enemy)
					{
						source = Physics2D.RaycastAll(
							transform.position, homingTarget.transform.position - transform.position, 999f, 1 << Layers.Enemy
							);
					}
					else
					{
						source = Physics2D.RaycastAll(
							transform.position, homingVelocity, 1f, 1 << Layers.Player
							);
					}

					foreach (var d in source)
					{
						if (d.collider.gameObject == homingTarget)
						{
							// The laser is snapped to the contact point before damage so the
							// effect appears there.
							transform.position = d.point;

							var target = homingTarget.GetComponent<Collider2D>();
							HitBullet(target);

							wasHitten = true;
						}
					}

					//ターゲットがキャッチできない場合
					if (!wasHitten)
					{
						// A missed enemy-aimed laser is removed at once. A missed player-aimed one
						// is only marked, and from then on the else branch keeps moving it.
						if (TargetTag == TagNames.Enemy)
						{
							InstantiateEffect();
							DestroyBullet();
						}
						wasHitten = true;
					}
				}
				else
				{
					rb2d.MovePosition(homingPosition);
				}

				break;
			
		}
	}

	/// <summary>
	/// 弾の配置
	/// </summary>
	public void SetUp()
	{
		isDestroyed = false;
		destroyDelay = 0f;
		hitFrameCounter = 0;
		guidedCounter = 0f;
		guidedTarget = null;

		// The rigidbody is fetched lazily because OnEnable, and so SetUp, can run before Start.
		if (rb2d == null)
		{
			rb2d = GetComponent<Rigidbody2D>();
		}

		//弾の色を変更
		spriteRenderer.color = bulletColor;
		//弾の方向を回転させる
		spriteRenderer.transform.eulerAngles = Vector3.zero;
	}

	/// <summary>
	/// スキルショットの弾ホーミングレーザー配置
	/// </summary>
	public void InitHomingLaser()
	{
		// The laser starts along its facing at Speed. Player-aimed lasers get 0.8 seconds to
		// arrive and others get 0.4.
		homingVelocity = transform.up * Speed;
		homingAcceleration = Vector2.zero;
		homingPosition = transform.position;

		//プレイヤーがターゲットの場合
		if (TargetTag == TagNames.Player)
		{
			//プレイヤーの位置
			homingTargetPosition = GameManager.FindGameManager().player.transform.position;

			//弾の期間を0.8秒間にするのはホーミングレーザー（プレイヤー）
			period = 0.8f;
		}
		else
		{
			//弾の期間を0.4秒間にするのはホーミングレーザー（エネミー）
			period = 0.4f;
		}

		wasHitten = false;
	}

	/// <summary>
	/// ※高速弾対応の為
	/// Invokeの代わりに使用。Invokeは0.02秒間のfixedupdateで実施した為、#deltatimeの為
	/// </summary>
	public void InvokeDestroyBullet(float delay)
    {
		//弾の削除時間
		if (destroyDelay > 0)
		{
			// A pending timer wins, so repeated requests can't shorten or extend it.
			return;
		}
		destroyDelay = delay;
		StartCoroutine(InvokeDestroyBullet());
    }

	/// <summary>
	/// ※高速弾対応の為
	/// Invokeの代わりに使用。Invokeは0.02秒間のfixedupdateで実施した為、#deltatimeの為
	/// </summary>
	IEnumerator InvokeDestroyBullet()
	{
		float counter = 0.0f;
		// Waiting a frame before adding deltaTime makes stopped frames add nothing, so the delay
		// counts only running time.
		while (counter < destroyDelay)
		{
			if (gameManager != null && gameManager.stopTime)
			{
				yield return null;
			}
			else
			{
				yield return null;
				counter += Time.deltaTime;
			}
		}

		destroyDelay = 0f;

		//弾を射出したオブジェクトがShooterの場合
		//BombやHomingLaserは弾を射出したオブジェクトがNullになっている為
		if(shooter != null)
		{
			// On expiry the bullet fires its shooter from where it is, explodes if it has a splash
			// range, then returns to the pool.
			ShotShooter(transform.position);
		}

		//爆弾の場合爆発
		if (SplashRange > 0)
		{
			Explosion();
		}

		DestroyBullet();
	}

	/// <summary>
	/// 敵か味方の攻撃用の可能判定
	/// </summary>
	public void HitBullet(Collider2D collision)
	{
		// Disabled bullets ignore all contacts.
		if (!bulletEnabled) { return; }

		// The camera trigger only marks the screen edge for OnTriggerExit2D and is not a hit.
		if(collision.CompareTag(TagNames.MainCamera)) { return; }

		if (collision.CompareTag(TargetTag))
		{
			//弾がヒットした対象がTargetなら
			//ダメージ計算
			var aircraft = collision.gameObject.GetComponent<Aircraft>();

			//ホーミングレーザーはターゲット以外には当たらない
			if (homingTarget != null && aircraft.gameObject != homingTarget)
			{
				// A homing laser damages only the object it was homing on.
				return;
			}

			if (aircraft.IsInvisible)
			{
				// Invisible aircraft let the bullet pass without using it up.
				return;
			}

			//弾を射出したオブジェクトがShooterの場合
			//BombやHomingLaserは弾を射出したオブジェクトがNullになっている為
			if (shooter != null)
			{
				ShotShooter(transform.position);
            }

			//爆弾の場合爆発
			if (SplashRange > 0)
			{
				// Splash replaces direct damage; Explosion also reaches the aircraft that was hit.
				Explosion();
            } else
			{
				aircraft.Damage(Damage, false);
			}
			
			//弾のエフェクト
			InstantiateEffect();

			//弾の貫通力が0なら破壊
			if (Penetration == 0)
			{
				// Penetration counts extra hits. Example: 2 lets the bullet hit three targets,
				// going 2→1→0 and then being destroyed.
				DestroyBullet();
			}
			else
			{
				//追尾弾の場合、追尾を1回だけ使える
				if (guided)
				{
					// Homing is switched off after the first penetrating hit.
					guided = false;
				}

				Penetration--;
			}

		}
		else if (collision.CompareTag(TagNames.Wall) && !penetrateWall)
		{
			//壁にぶつかったら消える
			InstantiateEffect();
			// Walls destroy the bullet unless penetrateWall is set.
			DestroyBullet();
		}
	}

	/// <summary>
	/// 弾のイフェクトを実体化
	/// </summary>
	public void InstantiateEffect()
	{
		// An override effect set for this use takes priority over the prefab's own effect.
		var type = (overrideEffect != ObjectPool.EffectType.None) ? overrideEffect : destroyedEffect;
		if(type == ObjectPool.EffectType.None) { return ; }

		var effect = gameManager.objectPool.InstantiateEffect(type);
		effect.transform.position = transform.position;
    }

	/// <summary>
	/// 弾を削除
	/// </summary>
	public void DestroyBullet()
	{
		// The flag blocks a second return to the pool when several paths end the bullet in one
		// frame; SetUp clears it.
		if (isDestroyed){ return; }
		isDestroyed = true;

		if(gameManager == null)
        {
			// The manager is looked up here in case the bullet is destroyed before its Start has
			// run.
			gameManager = GameManager.FindGameManager();
		}

		// Stopping coroutines cancels a pending delayed destroy so it can't fire after reuse.
		StopAllCoroutines();
		gameManager.objectPool.DestroyBullet(this, bulletType);
	}

	/// <summary>
    /// 弾が離脱する時も弾を射出出来る
    /// </summary>
    /// <param name="position">射出タイプのターゲットポジション位置</param>
    public void ShotShooter(Vector2 position)
	{
		shooter.ShotMultithredAt(position);
	}

	public void EnableBullet()
	{
		bulletEnabled = true;
	}
	public void DisableBullet()
	{
		bulletEnabled = false;
	}

	/// <summary>
	/// 爆弾の爆発
	/// </summary>
	public void Explosion()
	{
		// The overlap uses no layer mask; targets are filtered by tag instead.
		Collider2D[] array = Physics2D.OverlapCircleAll(thisTransform.position, SplashRange);

		foreach (var item in array)
		{
			//爆発がターゲットタグに当たった時、ダメージ
			if (item.CompareTag(TargetTag))
			{
				var aircraft = item.gameObject.GetComponent<Aircraft>();

				if (aircraft.IsInvisible)
				{
					continue;
				}

				aircraft.Damage(Damage, false);
			}
		}
	}

	/// <summary>
	/// 弾がヒットする時
	/// </summary>
	/// <param name="collision"></param>
	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Homing lasers ignore triggers because their hits are resolved by raycast in FixedUpdate.
		if (shotType == Shooter.ShotType.HomingLaser) { return; }

		HitBullet(collision);
	}

	/// <summary>
	/// 弾が画面外になった時
	/// </summary>
	private void OnTriggerExit2D(Collider2D collision)
	{
		//MainCameraの当たり判定から離れた時
		if (collision.CompareTag(TagNames.MainCamera))
		{
			//消さない弾

			if (!dontDestroyOnInvisible)
			{
				// Leaving the camera's trigger means leaving the screen, which ends ordinary
				// bullets.
				DestroyBullet();
			}
		}
	}

	/// <summary>
	/// 弾のRigidbodyを出力
	/// </summary>
	/// <returns>弾のRigidBody</returns>
	public Rigidbody2D GetRigidbody()
	{
		// This can be null if SetUp has not run yet.
		return rb2d;
	}

}
