/*
 * Loading overlay that survives scene changes. Its fill bar width follows a progress value set by
 * the scene loader, and the overlay hides and resets itself once a level has loaded.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen instance;

    public GameObject screen;

    public RectTransform barRect;
    public RectTransform fillRect;

    private float progress;

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);

        fillRect.sizeDelta = new Vector2(0f, fillRect.sizeDelta.y);

    }

    private void Update()
    {
        // Dividing by 0.9 makes a progress of 0.9 fill the whole bar. Example: progress 0.45 on a
        // bar 400 wide gives a fill 200 wide.
        fillRect.sizeDelta = new Vector2(barRect.sizeDelta.x * progress / 0.9f, fillRect.sizeDelta.y);
    }

    public void SetProgress(float _progress)
    {
        progress = _progress;
    }

    public void On()
    {
        screen.SetActive(true);
    }

    public void ResetAll()
    {
        screen.SetActive(false);
        progress = 0f;
        fillRect.sizeDelta = new Vector2(0f, fillRect.sizeDelta.y);
    }

    /// <summary>
    /// Unity calls this after a scene has loaded, so the screen clears itself once the new scene
    /// appears.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        ResetAll();
    }
}
