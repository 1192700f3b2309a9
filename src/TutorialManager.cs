/*
 * Runs the tutorial in the Main scene as a queue of steps; the step at the head supplies the talk,
 * the objective and the limits. Update plays the first talk once, resumes play when a talk ends,
 * and advances when the step's time is used up, or when the stage rank reaches its wave and three
 * more seconds pass. Advancing resets the counters and the rank, then either plays the next talk
 * or ends the game after the last step. The queue can be copied to a static array and restored by
 * a later instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public TalkManager talkManager;
    public List<TutorialMethod> tutorialMethods = new List<TutorialMethod>();
    /// <summary>
    /// Static, so the saved steps outlive a scene reload.
    /// </summary>
    public static TutorialMethod[] tutorialMethods_backup;

    private GameManager gameManager;

    private float counter_1;
    private float counter_2;

    private bool isFirstFrame = true;

    private void Start()
    {
        gameManager = GameManager.FindGameManager();
    }

    private void Update()
    {
        if (!GameManager.isTutorial)
        {
            return;
        }

        if (isFirstFrame)
        {
            // A saved queue is restored once and then cleared, so it is used a single time.
            if (tutorialMethods_backup != null)
            {
                LoadTutorialProgress();

                DeleteTutorialProgress();
            }
            else
            {
                talkManager.Talk(tutorialMethods[0].talkData.talkData);
            }

            isFirstFrame = false;
        }

        if (gameManager.state == GameManager.State.Tutorial && !talkManager.IsTalking)
        {
            gameManager.Resume();
        }

        if (tutorialMethods.Count > 0)
        {
            // For example, with wave 3 the step ends 3 s after rank first reaches 3, unless its
            // time runs out first.
            if (counter_1 >= tutorialMethods[0].time || (gameManager.stageGenerator.rank >= tutorialMethods[0].wave && counter_2 > 3))
            {
                NextTutorial();
            }
        }

        // Rank goes back to 0 when it reaches 30.
        if (gameManager.stageGenerator.rank == 30)
        {
            gameManager.stageGenerator.rank = 0;
        }

        if (gameManager.state == GameManager.State.Playing)
        {
            // Counts only during play, so talks and pauses do not use up the step's time.
            counter_1 += Time.deltaTime;
        }

        if (tutorialMethods.Count > 0 && gameManager.stageGenerator.rank >= tutorialMethods[0].wave)
        {
            counter_2 += Time.deltaTime;
        }
    }

    public void NextTutorial()
    {
        //次のチュートリアルに移る

        counter_1 = 0;
        counter_2 = 0;
        gameManager.stageGenerator.rank = 0;

        tutorialMethods.RemoveAt(0);

        //最後のチュートリアルだったならゲームオーバーへ
        if (tutorialMethods.Count <= 0)
        {
            gameManager.GameOver();
        }
        else
        {
            gameManager.Tutorial();

            talkManager.Talk(tutorialMethods[0].talkData.talkData);
        }
    }

    public void SaveTutorialProgress()
    {
        //チュートリアル進行度を保存

        tutorialMethods_backup = tutorialMethods.ToArray();
    }

    public void LoadTutorialProgress()
    {
        //チュートリアル進行度を読み込み

        tutorialMethods = new List<TutorialMethod>(tutorialMethods_backup);
    }

    public void DeleteTutorialProgress()
    {
        //チュートリアル進行度を削除

        tutorialMethods_backup = null;
    }

    [System.Serializable]
    public class TutorialMethod
    {
        public Talking talkData;
        public List<Stage> stageList = new List<Stage>();
        public float time = 99;
        public int wave = 99;
        public string objective;

        public Stage GetStage()
        {
            Stage stage = stageList[0];
            // Rotates the list: [A,B,C] returns A and leaves [B,C,A]. An empty list throws.
            stageList.RemoveAt(0);
            stageList.Add(stage);
            return stage;
        }
    }
}
