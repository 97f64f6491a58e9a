/*
 * Fills a results screen for the last story level played with the level's name, its best and last
 * scores and a matching picture. It then turns taps into progression: taps are counted and acted
 * on once timeBetweenTaps has passed since the last action. The first action skips the animation,
 * and any later one loads nextlevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewspaperController : MonoBehaviour
{
    [Header("Variables")]
    public string headerText = "Santa visited ";

    [Header("Links")]
    public Text header;
    public Image miniature;
    public Text bestScore;
    public Text lastScore;

    public SceneController sceneController;
    public string nextlevel;

    public Sprite[] miniatures = new Sprite[4];

    public float timeBetweenTaps = 1.0f;

    string lastLevel;

    int numberOfTaps;
    float timer;

    bool animEnded;
    Animator anim;

    void Start()
    {
        // Starting the timer at the full interval lets the first tap act on the very next frame.
        timer = timeBetweenTaps;

        lastLevel = DataWrapper.Instance.StoryContainer.lastLevel;
        header.text = headerText + lastLevel;

        // Scores are cast to int, which truncates any fraction.
        bestScore.text = "Best score: " + (int)(DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(lastLevel).bestScore);
        lastScore.text = "Your score: " + (int)(DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(lastLevel).lastScore);
        // A level name not listed here leaves the miniature sprite as it was set in the scene.
        switch (lastLevel)
        {
            case "Boston":
                miniature.sprite = miniatures[0];
                break;

            case "San Bernardino":
                miniature.sprite = miniatures[1];
                break;

            case "Orlando":
                miniature.sprite = miniatures[2];
                break;

            case "New York":
                miniature.sprite = miniatures[3];
                break;
        }
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (numberOfTaps > 0)
        {
            if (timer >= timeBetweenTaps)
            {
                timer = 0;
                numberOfTaps = 0;

                if (!animEnded)
                {
                    animEnded = true;
                    this.GetComponent<Animator>().SetTrigger("Skip");
                }
                else
                {
                    sceneController.Load(nextlevel);
                }
            }
        }
    }

    public void Tap()
    {
        numberOfTaps++;
    }

    /// <summary>
    /// Marks the animation as done, so the next tap action loads nextlevel instead of skipping.
    /// </summary>
    void AnimEnded()
    {
        animEnded = true;
    }
}
