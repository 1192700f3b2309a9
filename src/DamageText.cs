/*
 * Floating damage label: each time it is enabled it gets a random upward speed that drops by
 * fallSpeed every frame, so it rises and then falls. It keeps moving until fallTime seconds have
 * passed, counted only while that speed is at or below zero. It then disables its own Update and
 * runs a coroutine that squashes it flat and returns it to the object pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DamageText : MonoBehaviour
{
    public float fallTime = 1f;
    public float fallSpeed = 1f;
    public float animationSpeed = 1f;
    public float waitTime = 0;
    public Text text;

    Vector3 defScale;
    float yVelocoty = 0f;
    float fallCounter;

    GameManager gameManager;

    void Awake()
    {
        // Captured once in Awake so every reuse from the pool starts from the unsquashed size.
        defScale = transform.localScale;
    }

    private void Start()
    {
        gameManager = GameManager.FindGameManager();
    }

    void OnEnable()
    {
        yVelocoty = Random.Range(2.0f, 5.0f);
        fallCounter = 0;
        transform.localScale = defScale;

        // A non-positive fallTime skips the movement and goes straight to the squash.
        if (fallTime <= 0)
        {
            enabled = false;
            StartCoroutine(Animation());
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (fallCounter <= fallTime)
        {
            transform.position += new Vector3(0, yVelocoty) * Time.deltaTime;
            yVelocoty -= fallSpeed;

            if (yVelocoty <= 0)
            {
                fallCounter += Time.deltaTime;
            }
        }
        else
        {
            enabled = false;
            StartCoroutine(Animation());
        }
    }

    IEnumerator Animation()
    {
        if (gameManager == null) gameManager = GameManager.FindGameManager();

        yield return new WaitForSeconds(waitTime);

        float counter = 1f;
        while (counter > 0)
        {
            if (gameManager.stopTime)
            {
                yield return null;
            }
            else
            {
                // Width grows as height shrinks: at counter 0.5 the label is 1.5 times as wide and
                // half as tall.
                transform.localScale = new Vector3((1f + (1f - counter)) * defScale.x, counter * defScale.y, defScale.z);
                yield return null;
                counter -= Time.deltaTime * animationSpeed;
            }
        }

        gameManager.objectPool.DestroyText(this);
    }

}
