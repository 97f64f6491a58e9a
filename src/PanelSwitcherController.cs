/*
 * Slides a row of UI panels one step left or right and scales each panel down by its distance from
 * the centre index. RightButton and LeftButton change centerIndex and then start one coroutine per
 * panel. Each coroutine shifts its panel by 270 units and damps its position and scale toward
 * their targets. runningCoroutines counts the moves still running, and both buttons do nothing
 * until that count is back to zero, so a new slide cannot start during a move. SetLevel stores a
 * chosen level name in the shared data store when one exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelSwitcherController : MonoBehaviour
{
    #region other variables
    [Header("Variables")]
    public Vector2 leftPos = new Vector2(-250f, 0f);
    public Vector2 centerPos = new Vector2(0f, 0f);
    public Vector2 rightPos = new Vector2(250f, 0f);

    public Vector2 leftHidePos = new Vector2(-700f, 0f);
    public Vector2 rightHidePos = new Vector2(700f, 0f);

    public float panelScale = 0.8f;
    public float time = 0.05f;

    public List<RectTransform> panels;
    /// <summary>
    /// Index of the centred panel. The bounds checks in both buttons keep it between 0 and
    /// panels.Count - 1.
    /// </summary>
    private int centerIndex = 0;

    /// <summary>
    /// Each move coroutine raises this count when it starts and lowers it when it finishes.
    /// </summary>
    private int runningCoroutines = 0;
    #endregion
    #region monobehaviour methods
    private void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion
    #region methods

    public void RightButton()
    {
        if (runningCoroutines <= 0 && centerIndex + 1 < panels.Count)
        {
            // centerIndex changes before the coroutines start, so they compute their target scales
            // from the new centre.
            centerIndex++;
            for (int i = 0; i < panels.Count; i++)
                StartCoroutine(MoveLeft(i));
        }
    }

    public void LeftButton()
    {
        if (runningCoroutines <= 0 && centerIndex - 1 >= 0)
        {
            centerIndex--;
            for (int i = 0; i < panels.Count; i++)
                StartCoroutine(MoveRight(i));
        }
    }

    private IEnumerator MoveRight(int index)
    {
        runningCoroutines++;

        RectTransform panel = panels[index];

        float currentVelocity = 0f;
        float scaleVelocity = 0f;

        // The target is relative to the current position, so it relies on the previous slide
        // having finished, which the running-count check ensures.
        Vector2 targetPos = new Vector2(panel.anchoredPosition.x + 270f, 0f);
        // Each step away from the centre takes 0.2 off the scale. Example: with centerIndex 1,
        // panel 1 gets 1.0, panels 0 and 2 get 0.8, and panel 3 gets 0.6.
        Vector2 targetScale = new Vector2(1f - Mathf.Abs(centerIndex - index) * 0.2f, 1f - Mathf.Abs(centerIndex - index) * 0.2f);

        // Loops until both position and scale are within 0.05 of their targets. The lines after
        // the loop then snap them to the exact values.
        while (Mathf.Abs(panel.anchoredPosition.x - targetPos.x) > 0.05f || Mathf.Abs(panel.transform.localScale.x - targetScale.x) > 0.05f)
        {
            // The velocity locals carry SmoothDamp's state from one frame to the next through ref.
            panel.anchoredPosition = new Vector2(Mathf.SmoothDamp(panel.anchoredPosition.x, targetPos.x, ref currentVelocity, time), 0f);
            
            float xy = Mathf.SmoothDamp(panel.transform.localScale.x, targetScale.x, ref scaleVelocity, time);
            panel.transform.localScale = new Vector3(xy, xy, 1f);

            yield return null;
        }

        panel.anchoredPosition = targetPos;
        panel.transform.localScale = new Vector3(targetScale.x, targetScale.y, 1f);

        runningCoroutines--;
    }

    private IEnumerator MoveLeft(int index)
    {
        runningCoroutines++;

        RectTransform panel = panels[index];

        float currentVelocity = 0f;
        float scaleVelocity = 0f;

        // Same as MoveRight, but with a negative offset.
        Vector2 targetPos = new Vector2(panel.anchoredPosition.x - 270f, 0f);
        Vector2 targetScale = new Vector2(1f - Mathf.Abs(centerIndex - index) * 0.2f, 1f - Mathf.Abs(centerIndex - index) * 0.2f);

        while (Mathf.Abs(panel.anchoredPosition.x - targetPos.x) > 0.05f || Mathf.Abs(panel.transform.localScale.x - targetScale.x) > 0.05f)
        {
            panel.anchoredPosition = new Vector2(Mathf.SmoothDamp(panel.anchoredPosition.x, targetPos.x, ref currentVelocity, time), 0f);

            float xy = Mathf.SmoothDamp(panel.transform.localScale.x, targetScale.x, ref scaleVelocity, time);
            panel.transform.localScale = new Vector3(xy, xy, 1f);

            yield return null;
        }

        panel.anchoredPosition = targetPos;
        panel.transform.localScale = new Vector3(targetScale.x, targetScale.y, 1f);

        runningCoroutines--;
    }

    private void Hide(int index)
    {
        // Indices outside the list are ignored.
        if (index >= 0 && index < panels.Count)
        {
            panels[index].anchoredPosition = leftHidePos;
        }
    }

    public void SetLevel(string name)
    {
        if (DataWrapper.Instance != null)
            DataWrapper.Instance.StoryContainer.lastLevel = name;
    }
    #endregion
}
