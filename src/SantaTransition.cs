/*
 * Sets up the player object again after each scene load. OnLevelWasLoaded only records the scene
 * index. Update waits until the player singleton exists, applies the setup for that index once,
 * then clears the index. Scene 3 shows the sprites enlarged and masked with input off. Scene 2
 * restores normal size, input and camera. Any other scene keeps the player active but hides its
 * sprites and disables control.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SantaTransition : MonoBehaviour
{
    GameObject santa;
    GameObject spriteChanger;

    PlayerController playerController;
    SwipeController swipeController;
    /// <summary>
    /// -1 means no setup is pending; any index of 0 or above triggers one pass in Update.
    /// </summary>
    int loadedLevel = -1;
    [HideInInspector]
    public bool changedScene = false;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    private void OnLevelWasLoaded(int level)
    {
        // Resets the time scale so the new scene runs at normal speed, whatever the previous scene
        // set.
        Time.timeScale = 1;
        loadedLevel = level;
    }

    // Update is called once per frame
    void Update()
    {
        if (loadedLevel >= 0 && PlayerController.instance != null)
        {
            santa = PlayerController.instance.gameObject;
            // Child 0 holds the sprites whose visibility and mask mode the branches below change.
            spriteChanger = santa.transform.GetChild(0).gameObject;
            playerController = santa.GetComponent<PlayerController>();
            swipeController = santa.GetComponent<SwipeController>();

            if (loadedLevel == 3)
            {
                spriteChanger.SetActive(true);
                playerController.enabled = false;
                swipeController.enabled = false;
                santa.transform.localScale = new Vector3(4, 4, 1);
                santa.transform.position = new Vector3(0.26f, -0.78f, 0);

                for (int i = 0; i < spriteChanger.transform.childCount; i++)
                {
                    // Each child must have a SpriteRenderer; VisibleInsideMask makes it draw only
                    // inside a sprite mask.
                    spriteChanger.transform.GetChild(i).GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
                }
            }
            else if (loadedLevel == 2)
            {
                spriteChanger.SetActive(true);
                playerController.enabled = true;
                swipeController.enabled = true;
                santa.transform.localScale = new Vector3(1, 1, 1);
                santa.transform.position = new Vector3(3.3f, 19f, 0);
                for (int i = 0; i < spriteChanger.transform.childCount; i++)
                {
                    var child = spriteChanger.transform.GetChild(i).gameObject;
                    child.SetActive(true);
                    child.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                }
                Camera.main.transform.position = new Vector3(7.2f, 19.22f, -10);
                // The camera is moved first, so the position the player computes relative to it
                // matches the new view.
                PlayerController.instance.mainCamera = Camera.main;
                PlayerController.instance.CalcCameraRelativePosition();
            }
            else
            {
                playerController.gameObject.SetActive(true);
                playerController.enabled = false;
                swipeController.enabled = false;
                spriteChanger.gameObject.SetActive(false);
            }

            // Child 2 is switched off after the setup for every scene.
            santa.transform.GetChild(2).gameObject.SetActive(false);
            loadedLevel = -1;
        }
    }
}
