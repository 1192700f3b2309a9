/*
 * Keeps a ScrollRect's content scrolled to the selected button whenever a button is selected while
 * the left mouse button is not held. SetChildButtons collects the active buttons under content and
 * sets each pivot to top-center. SnapTo then shifts content so the target's position lines up with
 * the scroll view's origin. Update does nothing while the list has no more than maxButtonCount
 * buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollInput : MonoBehaviour
{

    public ScrollRect scrollRect;
    public RectTransform content;
    public int maxButtonCount = 6;
    List<RectTransform> childButtonList = new List<RectTransform>();

    void Start()
    {
        SetChildButtons();
        // Start needs at least one active button under content, because the list is indexed
        // directly.
        SnapTo(childButtonList[0]);
    }

    void Update()
    {
        if (childButtonList.Count <= maxButtonCount) return;

        for (int i = 0; i < childButtonList.Count; i++)
        {
            if (childButtonList[i] == null) continue;

            if (!InputAssistant.GetMouseButton(0))
            {
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == childButtonList[i].gameObject)
                {
                    if (InputAssistant.GetMouseButtonUp(0))
                    {
                        // Releasing a mouse click clears the selection, so the clicked button does
                        // not go on triggering snaps.
                        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
                    }
                    else if (i < childButtonList.Count - maxButtonCount + 1)
                    {
                        SnapTo(childButtonList[i]);
                    }
                }
            }
        }
    }

    public void SetChildButtons()
    {
        childButtonList.Clear();

        foreach (var childButton in content.GetComponentsInChildren<Button>())
        {
            if (childButton.gameObject.activeSelf)
            {
                childButtonList.Add(childButton.gameObject.GetComponent<RectTransform>());
            }
        }

        foreach (var child in childButtonList)
        {
            child.pivot = new Vector2(0.5f, 1);
        }
    }

    public void SnapTo(RectTransform target)
    {
        // Forces a layout pass so the positions read below are current.
        Canvas.ForceUpdateCanvases();

        content.anchoredPosition =
            (Vector2)scrollRect.transform.InverseTransformPoint(content.position)
            - (Vector2)scrollRect.transform.InverseTransformPoint(target.position);
    }

    public void SnapTo(int index)
    {
        SnapTo(childButtonList[index]);
    }
}
