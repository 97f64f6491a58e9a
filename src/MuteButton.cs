/*
 * Shows an on or off sprite for the sound button, taking the starting state from MusicManager in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteButton : MonoBehaviour
{

    public Sprite on;
    public Sprite off;
    Image image;
    bool isOn = true;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    void Update()
    {

    }

    void Start()
    {
        if (MusicManager.instance.isSoundOn)
        {
            isOn = true;
            image.sprite = on;
        }
        else
        {
            isOn = false;
            image.sprite = off;
        }
    }

    /// <summary>
    /// Flips only the local icon state and never reads MusicManager again, so the icon stays in
    /// step only if this runs once per ToggleSound.
    /// </summary>
    public void ChangeIcon()
    {
        if (isOn)
        {
            isOn = false;
            image.sprite = off;
        }
        else
        {
            isOn = true;
            image.sprite = on;
        }
    }

    public void ToggleSound()
    {
        MusicManager.instance.ToggleSound();
    }
}
