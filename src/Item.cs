/*
 * Base class for pooled pickups. Each item falls along a speed curve, is pulled toward the player
 * once inside the collect range, and calls GetItem when close enough. OnEnable resets the state
 * and restarts the Fall coroutine each time the item comes out of the pool. Fall only sets the
 * fall speed and may mark the item collected, while FixedUpdate does all the movement. Subclasses
 * supply GetItem and DestroyItem.
 */
using System.Collections;
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    [HideInInspector] public ObjectPool.ItemType itemType;
    public float waitTime;
    public float speed;
    [Range(0, 1)] public float fallSpeedRandomize;
    public bool autoCollect;
    Transform thisTransform;
    Transform playerTransform;
    protected GameManager gameManager;
    protected PlayerController player;
    public PlayerController GetPlayer { get { return player; } }
    protected Camera mainCamera;
    readonly string fallCorutineName = "Fall";
    Vector3 defLocalScale;
    Vector2 collectedPos;
    float fallSpeed;
    float counter1;
    bool isInPlayerCircle;
    bool isDestroyed;
    [HideInInspector] public bool collected;
    float waitTimeOffset;

    #region Methods

    public abstract void GetItem();
    public abstract void DestroyItem();

    private void Awake()
    {
        thisTransform = transform;
        defLocalScale = transform.localScale;
    }

    private void Start()
    {
        gameManager = GameManager.FindGameManager();
        player = gameManager.player;
        playerTransform = player.transform;
        mainCamera = Camera.main;
        // Rolled once in Start and not again on reuse: it adds 1 to 1 + fallSpeedRandomize seconds
        // to the fall curve.
        waitTimeOffset = 1 + Random.Range(0f, fallSpeedRandomize);
    }

    protected virtual void OnEnable()
    {
        Setup();
        // On the first activation OnEnable runs before Start, so the manager is also fetched here.
        if (gameManager == null) gameManager = GameManager.FindGameManager();
    }

    private void FixedUpdate()
    {
        // While stopTime is set, items neither move nor get collected.
        if (gameManager.stopTime) return;

        // An item that drops more than 5% of the view height below the bottom edge is removed.
        if (thisTransform.position.y < mainCamera.ViewportToWorldPoint(new Vector3(0, -0.05f)).y)
        {
            DestroyItem();
            return;
        }

        float sqrDistance = (thisTransform.position - playerTransform.position).sqrMagnitude;

        if (collected)
        {
            counter1 += Time.fixedDeltaTime;
            if (isInPlayerCircle)
            {
                // The entry point is stored in the player's local space, so it follows the player.
                // The item moves from that point to the player's centre over 0.15 seconds, and
                // shrinks toward 0.2 of its size as it nears.
                thisTransform.position = Vector2.Lerp(playerTransform.TransformPoint(collectedPos), playerTransform.position, Mathf.InverseLerp(0, 0.15f, counter1));
                thisTransform.localScale = defLocalScale * (0.2f + Mathf.InverseLerp(0, player.itemCollectRange * player.itemCollectRange, sqrDistance) * 0.8f);
                // 0.09 is 0.3 squared, and isDestroyed makes sure GetItem runs only once per
                // activation.
                if (sqrDistance < 0.09f && !isDestroyed)
                {
                    isDestroyed = true;
                    GetItem();
                }
            }
            else
            {
                // A collected item outside the circle, such as an auto-collected one, closes in on
                // the player by a fraction that rises to 1 over 5 seconds.
                thisTransform.position = Vector2.Lerp(thisTransform.position, playerTransform.position, Mathf.InverseLerp(0, 5f, counter1));
                thisTransform.localScale = defLocalScale;
            }
        }
        else
        {
            counter1 = 0;
            transform.position += Vector3.down * fallSpeed * Time.fixedDeltaTime;
            thisTransform.localScale = defLocalScale;
        }

        if (!player.gameObject.activeSelf)
        {
            // When the player is inactive, a collected item is released and Fall restarts, so the
            // item drops again.
            if (collected && gameObject.activeSelf) StartCoroutine(fallCorutineName);
            collected = false;
            return;
        }
        if (sqrDistance < player.itemCollectRange * player.itemCollectRange)
        {
            if (!isInPlayerCircle)
            {
                // The entry point is recorded once per activation, because isInPlayerCircle is
                // reset only by Setup.
                collectedPos = playerTransform.InverseTransformPoint(thisTransform.position);
                counter1 = 0;
                isInPlayerCircle = true;
            }
            if (!collected) CollectedItem();
        }
    }

    /// <summary>
    /// fallSpeed goes from -speed/3, which moves the item upward, to speed over waitTime +
    /// waitTimeOffset seconds, then holds. With speed 3 and 2 seconds in total, it starts at -1 and
    /// turns downward after 0.5 seconds. Auto-collection starts at that moment.
    /// </summary>
    IEnumerator Fall()
    {
        fallSpeed = speed * 0.5f;
        float counter = 0;
        while (counter < waitTime + waitTimeOffset)
        {
            // With no player the loop waits without advancing counter.
            if (player == null)
            {
                yield return null;
            }
            else
            {
                fallSpeed = Mathf.Lerp(-speed / 3f, speed, Mathf.InverseLerp(0, waitTime + waitTimeOffset, counter));
                if (fallSpeed > 0 && autoCollect && player.gameObject.activeSelf)
                {
                    CollectedItem();
                }
                counter += Time.deltaTime;
                yield return null;
            }
        }
    }

    public void CollectedItem()
    {
        collected = true;
        // Fall is started by its string name, so stopping it by name works here.
        StopCoroutine(fallCorutineName);
    }

    public void Setup()
    {
        isDestroyed = false;
        isInPlayerCircle = false;
        collected = false;
        counter1 = 0;
        StartCoroutine(fallCorutineName);
    }
    #endregion
}
