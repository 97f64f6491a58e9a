/*
 * Holds named float statistics in an asset as a list of key and value pairs that can be set, read,
 * raised or lowered by key.
 */
using UnityEngine;

[System.Serializable]
public class StatKeyValueFloat
{
    public string key;

    public float value;
}

[System.Serializable]
public class StatInfo
{
    /// <summary>
    /// DataWrapper saves and restores this list by position, not by key.
    /// </summary>
    public System.Collections.Generic.List<StatKeyValueFloat> stats;

    public StatInfo()
    {
        stats = new System.Collections.Generic.List<StatKeyValueFloat>();
    }

    /// <summary>
    /// Each accessor finds the first entry with the key by linear search, so with duplicate keys
    /// only the first is touched; an unknown key throws rather than adding an entry.
    /// </summary>
    public void SetValue(string key, float value)
    {
        int index = stats.FindIndex(x => x.key == key);

        if(index >= 0 && index < stats.Count)
        {
            stats[index].value = value;
        }
        else
        {
            throw new UnityException("Key not found. Key: " + key);
        }
    }

    public float GetValue(string key)
    {
        int index = stats.FindIndex(x => x.key == key);

        if(index >= 0 && index < stats.Count)
        {
            return stats[index].value;
        }
        else
        {
            throw new UnityException("Key not found. Key: " + key);
        }
    }

    public void AddValue(string key, float amount)
    {
        int index = stats.FindIndex(x => x.key == key);

        if(index >= 0 && index < stats.Count)
        {
            stats[index].value += amount;
        }
        else
        {
            throw new UnityException("Key not found. Key: " + key);
        }
    }

    public void ReduceValue(string key, float amount)
    {
        int index = stats.FindIndex(x => x.key == key);

        if(index >= 0 && index < stats.Count)
        {
            // The subtraction isn't clamped, so a value can drop below zero.
            stats[index].value -= amount;
        }
        else
        {
            throw new UnityException("Key not found. Key: " + key);
        }
    }
}

[CreateAssetMenu]
public class StatContainer : ScriptableObject
{
    public StatInfo statInfo;
}
