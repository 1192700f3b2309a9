/*
 * Spawns a fan of enemy copies at the spawner's position. Each copy's rotation is spread evenly
 * across ±spreadAngle around the spawner's own z rotation, and each is registered with the stage
 * generator. Further Spawn calls are ignored until cycle seconds have passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///登場するオブジェクトの数と角度
/// </summary>
public class EnemySpawner : MonoBehaviour
{
    public Aircraft enemyPrefab;
    public int numOfEnemies = 1;
    public float spreadAngle;
    public float cycle;
    bool isSpawning;

    /// <summary>
    /// ゲームマネージャー
    /// </summary>
    GameManager gameManager;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameManager.FindGameManager();
	}

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 敵の出現
    /// </summary>
    public void Spawn()
    {
        StartCoroutine(SpawnCorutine());
    }

    /// <summary>
    /// Spawnの非同期処理
    /// </summary>
    /// <returns>非同期処理のメッセージ</returns>
    IEnumerator SpawnCorutine()
    {
        // The flag rejects calls made while a wave or its cooldown is still running.
        if (isSpawning) { yield break; }
        isSpawning = true;

        for (int i = 0; i < numOfEnemies; i++)
        {
            //敵の生成
            var e = Instantiate(enemyPrefab);
            e.transform.position = transform.position;

            // Example: 3 enemies, spread 30, z 0 give -30, 0 and 30. With one enemy InverseLerp(0,
            // 0, 0) returns 0, so it faces -spreadAngle.
            float angle =
                transform.eulerAngles.z +
                Mathf.Lerp(-spreadAngle, spreadAngle, Mathf.InverseLerp(0, numOfEnemies - 1, i));

            e.transform.eulerAngles =
                new Vector3(
                    0f,
                    0f,
                    angle
                    );

            // Registration lets the stage generator track the new enemy.
            gameManager.stageGenerator.AddEnemy(e);
        }

        //サイクル感覚を置く
        yield return new WaitForSeconds(cycle);

        // The cooldown uses scaled time and ignores the game manager's stopTime.
        isSpawning = false;
    }
}
