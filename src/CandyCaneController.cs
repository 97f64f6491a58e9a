/*
 * Shows up to three filled candy canes, comparing a level's best score with its maximum, both read
 * from the story data in Start. In newspaper mode the level is the last one played, and reaching
 * the first cane also unlocks the next level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class CandyCaneController : MonoBehaviour 
{
    public string level = string.Empty;
    public Sprite emptyCane;
    public Sprite fullCane;
    public bool isNewspaper;

    private List<Image> canes;
    private float maxScore;
    private float bestScore;

    private void Awake()
    {
        canes = new List<Image>();
        // Child order sets cane order, and FillCanes indexes the first three.
        for (int i = 0; i < transform.childCount; i++)
        {
            canes.Add(transform.GetChild(i).gameObject.GetComponent<Image>());
        }
    }

    // Use this for initialization
    private void Start () 
    {
        if (isNewspaper)
        {
            level = DataWrapper.Instance.StoryContainer.lastLevel;
        }

        bestScore = DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(level).bestScore;
        maxScore = DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(level).maxScore;

        FillCanes();
	}
	
	// Update is called once per frame
	private void Update () 
    {
		
	}

    private void FillCanes() 
    {
        // If either score is zero or below, every cane keeps its empty look.
        if ((bestScore > 0) && (maxScore > 0))
        {
            // Thresholds are one third, two thirds and all of maxScore; with maxScore 90, a best
            // of 60 fills the first two canes.
            if (bestScore >= (maxScore/3))
            {
                canes[0].sprite = fullCane;
                canes[0].color = new Color(1, 1, 1, 1);

                if (isNewspaper)
                {
                    DataWrapper.Instance.StoryContainer.storyModeInfo.UnlockNextLevel(DataWrapper.Instance.StoryContainer.lastLevel);
                }
            }

            if (bestScore >= (2 * maxScore / 3))
            {
                canes[1].sprite = fullCane;
                canes[1].color = new Color(1, 1, 1, 1);
            }

            if (bestScore >= maxScore)
            {
                canes[2].sprite = fullCane;
                canes[2].color = new Color(1, 1, 1, 1);
            }
        }
    }
}
