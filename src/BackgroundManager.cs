/*
 * Each frame shows the grid background during the tutorial and the sky background otherwise, by
 * switching two scene objects on or off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackgroundManager : MonoBehaviour
{
    public enum BackgroundType
    {
        Grid,
        Sky,
    }

    public GameObject background_stage1;
    public GameObject background_tutorial;

    GameManager gameManager;

    void Start()
    {
        gameManager = GameManager.FindGameManager();   
    }

    void Update()
    {
        if (GameManager.isTutorial)
        {
            SetBackgroundsActive(BackgroundType.Grid);
        }
        else
        {
            SetBackgroundsActive(BackgroundType.Sky);
        }
    }

    public void SetBackgroundsActive(BackgroundType backgroundType)
    {
        // Exactly one of the two objects stays active for either value. Update calls this every
        // frame, so a call from elsewhere lasts only until the next frame.
        background_tutorial.SetActive(backgroundType == BackgroundType.Grid);
        background_stage1.SetActive(backgroundType == BackgroundType.Sky);
    }
}
