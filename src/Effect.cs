using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Effect
/// </summary>
public class Effect : MonoBehaviour
{
	/// <summary>
	/// エフェクトタイプ
	/// </summary>
	[HideInInspector]
	public ObjectPool.EffectType effectType;

	/// <summary>
	/// GameManager
	/// </summary>
	GameManager gameManager;

	/// <summary>
	/// アニメーション
	/// </summary>
	Animator animator;

	/// <summary>
	/// アニメーションChildren
	/// </summary>
	Animator[] childrenAnimators;

	void Awake()
	{
		animator = GetComponent<Animator>();
		// The search also finds components on the root object, so a root animator is in both lists
		// and has its speed set twice.
		childrenAnimators = GetComponentsInChildren<Animator>();
	}

		// Start is called before the first frame update
	void Start()
    {
		gameManager = GameManager.FindGameManager();
	}

	private void OnEnable()
	{
		//エフェクトのアニメーション
		if (animator != null)
		{
			// Animations restart from state 0 because pooled effects are re-enabled instead of
			// created again.
			animator.Play(0);
		}

		//子供オブジェクトのアニメーション
		foreach (var ani in childrenAnimators)
		{
			ani.Play(0);
		}

		//だいぶ時間が経てば削除
		StartCoroutine(DestroyEffectCorutine(2f));
	}

	private void OnDisable()
	{
	}

	// Update is called once per frame
	void Update()
    {
		//エフェクトの時間を止める
		if (animator != null)
		{
			//ゲームがストップされた場合
			//アニメーションを止める
			animator.speed = (gameManager.stopTime) ? 0 : 1;
		}

		//子供オブジェクトもアニメーションを止める
		foreach (var ani in childrenAnimators)
		{
			//ゲームがストップされた場合
			//アニメーションを止める
			ani.speed = (gameManager.stopTime) ? 0 : 1;
		}
	}

	IEnumerator DestroyEffectCorutine(float time)
	{
		float counter = 0f;
		// The effect returns to the pool after 2 seconds of unpaused time; the time does not
		// advance while the game is stopped.
		while (counter < time)
		{
			yield return null;
			if(!gameManager.stopTime)
			{
				counter += Time.deltaTime;
			}
		}

		DestroyEffect();
	}

	/// <summary>
	/// エフェクトの削除
	/// </summary>
	void DestroyEffect()
	{
		gameManager.objectPool.DestroyEffect(this, effectType);
	}
}
