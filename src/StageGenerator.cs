/*
 * Spawns stage areas one after another. Whenever all tracked enemies are gone, it raises rank and
 * instantiates a stage chosen from that rank: boss stages every stageLength ranks and item stages
 * every 10. In the tutorial, stages come from the tutorial manager's current method instead. It
 * runs before default-order scripts, and rank also drives difficulty, the HP scale and the score
 * multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

[DefaultExecutionOrder(-7)]
public class StageGenerator : MonoBehaviour
{
    [HideInInspector] public int rank;
    [Range(1, 300)]
    public int startRank = 1;

    public int stageLength = 50;

    public List<Stage> stagePrefabs = new List<Stage>();
    public List<Stage> itemStagePrefabs = new List<Stage>();
    public List<Stage> bossStagePrefabs = new List<Stage>();
    
    private List<Aircraft> enemiesList = new List<Aircraft>();

    private float counter;
    private Stage instantiatedStage;
    GameManager gameManager;

    /// <summary>
    /// This is integer division. With stageLength 50, ranks 1 to 50 give 0 and rank 51 gives 1;
    /// rank 0 also gives 0, because C# truncates toward zero.
    /// </summary>
    public int Difficulty { get => (rank - 1) / stageLength; }
    public float HPMultipliar
    {
        get
        {
            if (gameManager == null)
            {
                gameManager = GameManager.FindGameManager();
            }
            // This reads the generator registered on the GameManager, which is not necessarily
            // this one. Difficulty 2 gives 0.7 + 0.46 = 1.16.
            return 0.7f + gameManager.stageGenerator.Difficulty * 0.23f;
        }
    }

    public int RankFromStart
    {
        get
        {
            if (!GameManager.isTutorial)
            {
                // Counts ranks from the chosen start: startRank 10 with rank 10 gives 1.
                return rank - startRank + 1;
            }
            else
            {
                return 1;
            }
        }
    }
    
    private void OnEnable()
    {
        if (gameManager == null)
        {
            gameManager = GameManager.FindGameManager();
        }
    }
    private void Start()
    {
        if (GameManager.isTutorial)
        {
            rank = 0;
        }
        else
        {
            // Rank starts one below startRank, so the first NextStageArea raises it to exactly
            // startRank.
            rank = startRank - 1;
        }
        
        // The first stage waits 0.4 seconds of scaled time. The counter is never reset, so later
        // stages follow as soon as the enemies are cleared.
        counter = 0.4f;
    }
    private void Update()
    {
        // An enemy counts as gone once it is destroyed or deactivated.
        enemiesList.RemoveAll(item => item == null || !item.gameObject.activeSelf);
        
        if (enemiesList.Count <= 0 && counter <= 0)
        {
            if (GameManager.isTutorial)
            {
                if (gameManager.state == GameManager.State.Playing)
                {
                    if (gameManager.tutorialManager.tutorialMethods.Count > 0)
                    {
                        if (gameManager.tutorialManager.tutorialMethods[0].stageList.Count > 0)
                        {
                            // A tutorial stage spawns only while the current method's wave is
                            // above rank, so rank climbs by one per cleared area up to that wave.
                            if (gameManager.tutorialManager.tutorialMethods[0].wave > rank)
                            {
                                rank ++;
                                InstantiateStageArea(gameManager.tutorialManager.tutorialMethods[0].GetStage());
                            }
                        }
                    }
                }
            }
            else
            {
                NextStageArea();
            }
        }

        counter -= Time.deltaTime;
    }

    public void NextStageArea()
    {
        rank ++;
        InstantiateStageArea();
    }
    public void InstantiateStageArea()
    {
        if (instantiatedStage != null)
        {
            Destroy(instantiatedStage.gameObject);
        }

        Stage pref;
        // Example with stageLength 50: ranks 50 and 100 give a boss stage, while ranks 10, 20, 30
        // and 40 add an item stage before the normal one. Random.Range with ints excludes its
        // upper bound, so whichever list is needed must not be empty.
        if (rank > 0 && rank % stageLength == 0)
        {
            pref = Instantiate(bossStagePrefabs[ Random.Range(0, bossStagePrefabs.Count) ]);
        }
        else
        {
            if (rank > 0 && rank % 10 == 0)
            {
                pref = Instantiate(itemStagePrefabs[ Random.Range(0, itemStagePrefabs.Count) ]);
                enemiesList.AddRange(pref.enemiesParent.gameObject.GetComponentsInChildren<Aircraft>());
            }
            // From here pref holds the normal stage, whose enemies are added below.
            pref = Instantiate(stagePrefabs[ Random.Range(0, stagePrefabs.Count) ]);
        }
        enemiesList.AddRange(pref.enemiesParent.gameObject.GetComponentsInChildren<Aircraft>());

        instantiatedStage = pref;
    }
    public void InstantiateStageArea(Stage stagePref)
    {
        if (instantiatedStage != null)
        {
            Destroy(instantiatedStage.gameObject);
        }

        Stage pref = InstantiateStage(stagePref);
        enemiesList.AddRange(pref.enemiesParent.gameObject.GetComponentsInChildren<Aircraft>());

        instantiatedStage = pref;
    }
    public void AddEnemy(Aircraft enemy)
    {
        enemiesList.Add(enemy);
    }

    public Stage InstantiateStage(Stage stagePref)
    {
        return Instantiate(stagePref);
    }

    public Aircraft[] GetAllEnemies()
    {
        return enemiesList.ToArray();
    }
}
