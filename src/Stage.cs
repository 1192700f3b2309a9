/*
 * Scrolls the stage downward at speed units per second and stops while the game manager's stopTime
 * is set.
 */
using UnityEngine;

public class Stage : MonoBehaviour
{
    public Transform enemiesParent;

    public float speed;

    GameManager gameManager;

    private void Start()
    {
        gameManager = GameManager.FindGameManager();
    }

    void Update()
    {
        if (gameManager.stopTime) return;

        transform.Translate(Vector2.down * speed * Time.deltaTime);
    }
}
