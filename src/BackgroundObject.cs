/*
 * Scrolls the object along one chosen world axis toward lower coordinates at speed units per
 * second, freezing while the game manager reports stopped time, and wraps it back by the distance
 * between the start and end positions whenever it passes endPosition, so a background tile loops
 * endlessly.
 */
using UnityEngine;

/// <summary>
/// 背景のAnimationScript
/// </summary>
public class BackgroundObject : MonoBehaviour
{
    /// <summary>
    /// 移動方向
    /// </summary>
    public UIAnimations.Axis axis = UIAnimations.Axis.Y;

    /// <summary>
    /// スピード
    /// </summary>
    public float speed;

    /// <summary>
    /// 空開始位置
    /// </summary>
    public float startPosition;

    /// <summary>
    /// 空終了位置
    /// </summary>
    public float endPosition;

    /// <summary>
    /// ゲームマネージャー
    /// </summary>
    private GameManager gameManager;

    // Start is called before the first frame update
    private void Start()
    {
        //ゲームマネージャー取得
        gameManager = GameManager.FindGameManager();
    }

    // Update is called once per frame
    private void Update()
    {
        // With no game manager found the scroll never pauses; it only stops when one exists and
        // has stopTime set.
        if (gameManager != null && gameManager.stopTime)
        {
            return;
        }

        switch(axis)
        {
            case UIAnimations.Axis.X:
                transform.Translate(-speed * Time.deltaTime, 0f, 0f);

                // The check reads the world position, while the shift is applied with Translate's
                // default local space.
                if (transform.position.x <= endPosition)
                {
                    // Shifting by the span rather than setting the position keeps the overshoot.
                    // Example: start 10, end -10, y reaches -10.3, the shift is +20, giving 9.7.
                    transform.Translate(-(endPosition - startPosition), 0f, 0f);
                }
                break;
            case UIAnimations.Axis.Y:
                transform.Translate(0f, -speed * Time.deltaTime, 0f);

                if (transform.position.y <= endPosition)
                {
                    transform.Translate(0f, -(endPosition - startPosition), 0f);
                }
                break;
            case UIAnimations.Axis.Z:
                transform.Translate(0f, 0f, -speed * Time.deltaTime);

                if (transform.position.z <= endPosition)
                {
                    transform.Translate(0f, 0f, -(endPosition - startPosition));
                }
                break;
        }
    }
}
