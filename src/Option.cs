/*
 * Controls a player option. In ShotWithPlayer mode it trails the player along the player's past
 * path; in MoveInParallel mode it holds a horizontal offset from the player. FixedUpdate records
 * player positions in roughly 0.1-unit steps and consumes them from the front once the recorded
 * distance exceeds interval, so interval sets how far behind the option follows. ResetPosition,
 * SetPositions and the getters let other code clear, restore or read this trail.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]

public class Option : MonoBehaviour
{
    public OptionType optionType;
    public Shooter[] shooters;

    public ObjectPool.EffectType deadEffect;

    public AudioClip sparkSound;

    Rigidbody2D rb2d;

    GameManager gameManager;
    Camera mainCamera;
    PlayerController player;


    /// <summary>
    /// Path distance the option lags behind in ShotWithPlayer; MoveInParallel reuses it as the x
    /// offset from the player.
    /// </summary>
    float interval;
    /// <summary>
    /// Path length recorded but not yet consumed.
    /// </summary>
    float intervalCounter;
    Vector2 beforePlayerPosition;
    /// <summary>
    /// Last trail point moved to, reused as the hold position when nothing is consumed.
    /// </summary>
    Vector2 beforePosition;

    /// <summary>
    /// Recorded player positions, oldest first.
    /// </summary>
    private List<Vector2> playerPositions = new List<Vector2>();

    void Start()
    {
        gameManager = GameManager.FindGameManager();
        mainCamera = Camera.main;
        player = gameManager.player;
        rb2d = GetComponent<Rigidbody2D>();

        foreach (Shooter s in shooters)
        {
            s.targetTag = TagNames.Enemy;
        }

        // Must run after player is assigned, since ResetPosition reads its position.
        ResetPosition();
    }

    void Update()
    {
        
    }

    void FixedUpdate()
    {
        switch (optionType)
        {
            case OptionType.ShotWithPlayer:
                Vector2 position = player.transform.position;
                float playerMoveDistance = Vector2.Distance(position, beforePlayerPosition);
                // Moves of 0.01 or less are ignored, so standing still neither grows the trail nor
                // advances the counter.
                if (playerMoveDistance > 0.01f)
                {
                    //まだ補間が必要なほど最大射程まで移動していない場合
                    if (playerMoveDistance < 0.1f)
                    {
                        playerPositions.Add(position);
                    }
                    else
                    {
                        // Larger moves are split: a move of 0.33 gives n = 3, adding points at
                        // 1/3, 2/3 and the full way to the new position.
                        int n = Mathf.RoundToInt(playerMoveDistance / 0.1f);
                        for(int i = 1; i <= n; i++)
                        {
                            playerPositions.Add(Vector2.Lerp(beforePlayerPosition, position, Mathf.InverseLerp(0, n ,i)));
                        }
                    }

                    intervalCounter += playerMoveDistance;
                }
                
                // At least three points are always kept, so the option stays behind the player's
                // latest point.
                if (intervalCounter > interval && playerPositions.Count > 2)
                {
                    
                    //２つのポジションの差の距離を記録
                    //上記の差をカウンタから引く
                    while (intervalCounter > interval && playerPositions.Count > 2)
                    {
                        // Each pass moves to the oldest point, subtracts the segment length to the
                        // next point and drops the oldest point.
                        rb2d.MovePosition(playerPositions[0]);

                        intervalCounter -= Vector2.Distance(playerPositions[0], playerPositions[1]);
                        beforePosition = playerPositions[0];
                        playerPositions.RemoveAt(0);
                    }
                }
                else
                {
                    // Otherwise the option holds at the last consumed point.
                    rb2d.MovePosition(beforePosition);
                }



                beforePlayerPosition = position;

                // World positions of the top-right and bottom-left viewport corners.
                Vector3 cameraPos = mainCamera.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
                Vector3 cameraPos2 = mainCamera.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
                if(transform.position.y < cameraPos2.y)
                {
                    // Below the screen, the option is pushed up 0.4 units along its local y before
                    // being clamped inside the view.
                    transform.Translate(0, 0.4f, 0);
                }
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, cameraPos2.x, cameraPos.x),
                    Mathf.Clamp(transform.position.y, cameraPos2.y, cameraPos.y), 0);
                break;

            case OptionType.MoveInParallel:
                rb2d.MovePosition(player.transform.position + new Vector3(interval, 0, 0));
                break;
        }
    }

    public void Shot()
    {
        foreach(Shooter s in shooters)
        {
            s.Shot();
        }
    }

    public void Die()
    {
        gameManager.objectPool.InstantiateEffect(deadEffect).transform.position = transform.position;
        gameManager.audioManager.PlaySE(sparkSound, AudioManager.SEType.Explosion, 0.5f);
        gameObject.SetActive(false);
    }

    public void ResetPosition()
    {
        playerPositions.Clear();
        intervalCounter = 0;
        beforePlayerPosition = player.transform.position;
        beforePosition = beforePlayerPosition;
    }

    public void SetInterval(float value)
    {
        interval = value;
    }

    /// <summary>
    /// Restores a trail saved with GetPositionData and GetPDDistance; the counter is set directly,
    /// not recomputed.
    /// </summary>
    public void SetPositions(Vector2[] positions, float distance)
    {
        playerPositions.Clear();
        playerPositions.AddRange(positions);
        intervalCounter = distance;
    }

    public Vector2[] GetPositionData()
    {
        return playerPositions.ToArray();
    }

    public float GetPDDistance()
    {
        return intervalCounter;
    }

    /// <summary>
    /// Sum of the segment lengths between consecutive points; 0 with fewer than two points.
    /// </summary>
    public float GetTrailLength()
    {
        float trailLength = 0;

        for (int i = 0; i < playerPositions.Count; i++)
        {
            if(i > 0)
            {
                trailLength += Vector2.Distance(playerPositions[i-1], playerPositions[i]);
            }
        }

        return trailLength;
    }

    public enum OptionType
    {
        ShotWithPlayer,
        MoveInParallel
    }
}
