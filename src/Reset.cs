/*
 * Wipes every PlayerPrefs key, then resets the data wrapper to its defaults.
 */
using UnityEngine;

public class Reset : MonoBehaviour 
{
    public Reset() 
    {

	}

    public void ResetButton()
    {
        PlayerPrefs.DeleteAll();
        DataWrapper.Instance.RestoreToDefaults();
    }
}
