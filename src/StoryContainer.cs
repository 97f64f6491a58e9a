/*
 * Stores story-mode levels with their scores and unlock state, finds them by name, and lets a
 * finished level unlock the one after it in list order.
 */
using UnityEngine;

[System.Serializable]
public class StoryLevel
{
    public string name;

    /// <summary>
    /// maxScore and buildingSwitcher are not part of DataWrapper's saved data, so they keep
    /// whatever the asset holds.
    /// </summary>
    public float maxScore;
    public float bestScore;
    public float lastScore;

    public bool unlock;

    public float endLevelCondition;

    public GameDirector.BuildingSwitcher buildingSwitcher;
}

[System.Serializable]
public class StoryModeInfo
{
    public System.Collections.Generic.List<StoryLevel> info;

    public StoryLevel GetInfo(string name)
    {
        int index = info.FindIndex(x => x.name == name);

        if(index >= 0)
        {
            return info[index];
        }
        else
        {
            throw new UnityException("Key not found. Key: " + name);
        }
    }

    public int GetIndexOf(string name)
    {
        int index = info.FindIndex(x => x.name == name);

        if(index >= 0)
        {
            return index;
        }
        else
        {
            throw new UnityException("Key not found. Key: " + name);
        }
    }

    public void UnlockNextLevel(string name)
    {
        int index = info.FindIndex(x => x.name == name);

        if(index >= 0)
        {
            // List order defines the progression; the last level has no next one, and the call
            // then does nothing.
            index++;
            if(index < info.Count)
            {
                info[index].unlock = true;
            }
        }
        else
        {
            throw new UnityException("Key not found. Key: " + name);
        }
    }
}

[CreateAssetMenu(menuName ="Story Container")]
public class StoryContainer : ScriptableObject
{
    public StoryModeInfo storyModeInfo;
    public string lastLevel;
}
