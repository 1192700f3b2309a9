using UnityEngine;

/// <summary>
/// プレイヤーの方に少しずつ回転する
/// </summary>
public class LookAtPlayer : MonoBehaviour
{
    /// <summary>
    /// GameManager
    /// </summary>
    private GameManager gameManager;

    /// <summary>
    /// PlayerController
    /// </summary>
    private PlayerController player;

    /// <summary>
    /// 自身のTransform
    /// </summary>
    private Transform thisTransform;

    // Start is called before the first frame update
    void Start()
    {
        //ゲームマネージャー取得
		gameManager = GameManager.FindGameManager();

        //プレイヤーの取得
        player= gameManager.player;

        //自身のTransform取得
        thisTransform = transform;
    }

    /// <summary>
    /// プレイヤーの方を向く
    /// </summary>
    void FixedUpdate()
    {
        //プレイヤーがいない場合
        //プレイヤーを取得
        if (player == null) { player = gameManager.player; }

        //プレイヤーがいない場合ストップ
        if (player == null) { return; }

        // The rotation aims the local up axis at the player, turning instantly each physics step
        // rather than gradually.
        transform.rotation = Quaternion.FromToRotation(Vector2.up, player.transform.position - thisTransform.position);
    }
}
