using UnityEngine;

/// <summary>
/// Asset that holds story-mode data; create instances from the asset menu entry "Story Container".
/// </summary>
[CreateAssetMenu(menuName ="Story Container")]
public class StoryContainer : ScriptableObject
{
    public StoryModeInfo storyModeInfo;
    public string lastLevel;
}
