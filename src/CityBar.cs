/*
 * Destroys the covering panel at start if the story entry named after this object is unlocked.
 */
using UnityEngine;

public class CityBar : MonoBehaviour {

    public GameObject panelHide;

    void Start() {
        if (DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(gameObject.name).unlock)
        {
            Destroy(panelHide);
        }
    }

    void Update() {
    }
 }
