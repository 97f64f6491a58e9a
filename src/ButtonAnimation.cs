/*
 * Loads levelName through the SceneController: names containing "Game" load asynchronously, other
 * names load directly, and an empty name loads nothing. ChangeLastLevel marks the story's last
 * level as Endless.
 */
using UnityEngine;

public class ButtonAnimation : MonoBehaviour
{
    public string levelName = string.Empty;
    public SceneController sceneController;

    private void MyLoad()
    {
        if (levelName != string.Empty) 
        {
            if (levelName.Contains("Game")) 
            {
                sceneController.LoadAsync(levelName);
            }
            else 
            {
                sceneController.Load(levelName);
            }
        }
    }

    public void ChangeLastLevel() 
    {
        DataWrapper.Instance.StoryContainer.lastLevel = "Endless";
    }
}
