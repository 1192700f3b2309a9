/*
 * Runs a dialogue. Talk queues a talk's lines and answers, and each line is typed out with a
 * sound. When the lines run out, choice buttons are shown or the window closes. The flags
 * isTalking, isSaying, isAsking and isClosing gate one another. Update advances on a click, Enter
 * or gamepad A only when no line is typing, no choice is open and no close is running. Choosing an
 * answer starts that answer's own talk, and closing in the title scene hands control back to the
 * title manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.Events;

public class TalkManager : MonoBehaviour
{
    public AudioClip serifSound;

    [Range(0.1f, 5)]
    public float textSpeed = 1;
    [Range(0.1f, 5)]
    public float animationSpeed = 1;
    public Talking[] talkings;
    
    public Image characterImage;
    public RectTransform serifWindow;
    public Text serifText;
    public Image arrowIcon;
    public ScrollInput scrollInput;
    public RectTransform choicesWindow;
    public Button choiceButtonPref;
    public RectTransform choicesContents;

    private bool isSaying;
    private bool isTalking;
    private bool isAsking;
    private bool isClosing;
    List<Talking.Serif> serifList;
    List<Talking.Answer> answerList;

    TitleManager titleManager;
    GameManager gameManager;

    public bool IsTalking { get{ return isTalking; } }

    private void Start()
    {
        titleManager = TitleManager.FindTitleManager();
        gameManager = GameManager.FindGameManager();

        // The window starts flat on Y; SayCorutine plays the opening animation only from that
        // state.
        serifWindow.transform.localScale = new Vector3(1, 0, 1);
        choicesWindow.gameObject.SetActive(false);
    }
    private void Update()
    {
        if(isTalking)
        {
            if (!isAsking && !isSaying && !isClosing)
            {
                if (GetInput)
                {
                    NextSerif();
                }
            }
        }
    }

    public void TalkRandom()
    {
        int idx = Random.Range(0, talkings.Length);
        Debug.Log("Talk: " + idx);
        Talk(talkings[idx].talkData);
    }
    public void Talk(Talking.TalkData talkData)
    {
        // A talk that is already running is never replaced; Answer clears isTalking first so that
        // its follow-up talk can start.
        if (isTalking || isSaying || isAsking)
        {
            return;
        }

        isTalking = true;
        // The arrays are copied, so consuming lines and answers leaves the talk data unchanged.
        serifList = new List<Talking.Serif>(talkData.serifs);
        answerList = new List<Talking.Answer>(talkData.answers);

        NextSerif();
    }
    public void NextSerif()
    {
        if (!isTalking)
        {
            return;
        }

        // Lines are used first, front to back. Answers are offered once the lines run out, and
        // with neither left the talk closes.
        if (serifList.Count > 0)
        {
            characterImage.sprite = serifList[0].characterSprite;
            Say(serifList[0].serifText);
            serifList.RemoveAt(0);
        }
        else if (answerList.Count > 0)
        {
            Ask();
        }
        else
        {
            StartCoroutine(QuitTalkCorutine());
        }
    }
    public void Ask()
    {
        StartCoroutine(AskCorutine());
    }
    private IEnumerator AskCorutine()
    {
        if (answerList.Count <= 0)
        {
            yield break;
        }

        isAsking = true;

        foreach (Transform child in choicesContents.transform)
        {
            Destroy(child.gameObject);
        }

        choicesWindow.gameObject.SetActive(true);
        for(int i = 0; i < answerList.Count; i ++)
        {
            Button button = Instantiate(choiceButtonPref, choicesContents.transform);
            button.gameObject.GetComponentInChildren<Text>().text = answerList[i].answerText;
            button.transform.localScale = new Vector3(1, 0, 1);
            // Each iteration gets its own copy, because a lambda capturing i would see the loop's
            // final value.
            int idx = i;
            button.onClick.AddListener(() => { Answer(idx); });

            if (i == 0)
            {
                button.Select();
            }
        }

        scrollInput.SetChildButtons();

        // Buttons grow over 0.12 seconds of unscaled time, faster with a higher animationSpeed.
        // InverseLerp(0.12, 0, counter) gives 0 at the start and 0.5 when counter is 0.06. The
        // loop after this sets full size, because the last step can stop short of it.
        float counter = 0.12f;
        while (counter > 0)
        {
            foreach (Transform child in choicesContents.transform)
            {
                child.localScale = new Vector3(1, Mathf.InverseLerp(0.12f, 0, counter), 1);
            }
            yield return null;
            counter -= Time.unscaledDeltaTime * animationSpeed;
        }
        foreach (Transform child in choicesContents.transform)
        {
            child.localScale = new Vector3(1, 1, 1);
        }
    }
    public void Answer(int index)
    {
        Debug.Log("Answer: " + index);
        isAsking = false;

        // The chosen button stays on screen until the next line's SayCorutine clears the choices.
        GameObject number = choicesContents.GetChild(index).gameObject;
        
        foreach(Transform child in choicesContents.transform)
        {
            if(child.gameObject != number)
            {
                Destroy(child.gameObject);
            }
        }

        isTalking = false;
        Talk(answerList[index].talkData);
    }

    public void Say(string serif)
    {
        if (isSaying)
        {
            // StopAllCoroutines ends the line still being typed, along with every other coroutine
            // on this component, before the new line starts.
            StopAllCoroutines();
        }
        StartCoroutine(SayCorutine(serif));
    }
    private IEnumerator SayCorutine(string serif)
    {
        isSaying = true;
        serifText.text = "";

        arrowIcon.enabled = false;

        // The line sound plays on the system SE source while the text types and is stopped once
        // typing ends.
        audioManager.audioSource_SE_System.clip = serifSound;
        audioManager.audioSource_SE_System.Play();

        foreach (Transform child in choicesContents.transform)
        {
            Destroy(child.gameObject);
        }

        if (serifWindow.localScale.y <= 0)
        {
            StartCoroutine(UIAnimations.Scale_Open(serifWindow, UIAnimations.Axis.Y));
        }
        else
        {
            serifWindow.localScale = new Vector3(1, 1, 1);
        }

        serif = UIAnimations.ReplaceButtonText(serif);
        // When TextFeed calls this delegate and input is pressed, the whole line is shown at once.
        yield return StartCoroutine(UIAnimations.TextFeed(serifText, serif, textSpeed, delegate () 
        {
            if (GetInput)
            {
                serifText.text = serif;
            }
        }));

        arrowIcon.enabled = true;
        isSaying = false;

        audioManager.audioSource_SE_System.Stop();
    }
    private IEnumerator QuitTalkCorutine()
    {
        // Input is not read while the window closes, so the close runs once.
        isClosing = true;
        serifText.text = "";
        arrowIcon.enabled = false;

        // A fully open window animates closed; a window in any other state snaps shut.
        if (serifWindow.localScale.y >= 1)
        {
            yield return StartCoroutine(UIAnimations.Scale_Close(serifWindow, UIAnimations.Axis.Y));
        }
        else
        {
            serifWindow.localScale = new Vector3(1, 0, 1);
        }

        isTalking = false;
        isClosing = false;

        // In the game scene titleManager is null and nothing follows. In the title scene, the
        // intro leads to the tutorial, a story event to the story list, and anything else to the
        // main menu.
        if (titleManager != null)
        {
            if (titleManager.isIntroEvent)
            {   
                titleManager.PlayTutorial();
            }
            else if (titleManager.isStoryEvent)
            {
                titleManager.StoryList();
            }
            else
            {
                titleManager.MainMenu();
            }
        }
    }
    public bool GetInput
    {
        get
        {
            // True only on the frame that mouse button 0, Enter or gamepad A is pressed; the null
            // checks allow for a missing keyboard or gamepad.
            return (InputAssistant.GetMouseButtonDown(0) ||
                (Keyboard.current != null && Keyboard.current.enterKey.wasPressedThisFrame) ||
                (Gamepad.current != null && Gamepad.current.aButton.wasPressedThisFrame));
        }
    }

    private AudioManager audioManager
    {
        get
        {
            // Uses the game scene's audio manager when a GameManager exists, and the title scene's
            // otherwise.
            return (gameManager != null) ? gameManager.audioManager : titleManager.audioManager;
        }
    }
}
