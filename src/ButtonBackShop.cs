/*
 * Returns from the shop to the main menu scene, first calling RestoreAll on the sub-menu
 * controller if one exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonBackShop : MonoBehaviour
{
    public static ButtonBackShop instance;
    [HideInInspector]
    public bool canLoadNextScene = false;

    void Awake()
    {
        // Only the first copy to awake becomes instance, and later copies leave it unchanged.
        if (instance == null)
        {
            instance = this;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void QuickFix()
    {
        if (SubMenuController.instance != null)
        {
            SubMenuController.instance.RestoreAll();
        }
        // LoadScene by name needs this exact scene name in the build settings.
        SceneManager.LoadScene("1. Main Menu");
    }
}
