using UnityEngine;

public class ButtonAudio : MonoBehaviour
{
    [Header("Audio Clips")]
    public AudioClip click;

    private AudioSource source;
    private float originalVolume;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
        // Captured once here so Update can restore it after the sound setting toggles back on.
        originalVolume = source.volume;
        // Can be null because of playing a scene without music manager (testing).
        if (MusicManager.instance != null && MusicManager.instance.isSoundOn == false)
        {
            source.volume = 0;
        }
    }

    private void Update()
    {
        // Constantly checking for possible changes in sound settings.
        // Not a best practice...
        if (MusicManager.instance == null || MusicManager.instance.isSoundOn)
        {
            source.volume = originalVolume;
        }
        else { source.volume = 0; }
    }

    public void PlayClip(string name)
    {
        // This method is a mess, at least at this point, but will do.
        // Since a method needs to have only 1 argument
        // to be able to be used by an OnClick event, we pass down the name
        // of the clip to avoid duplicating the same code twice.
        if (name.Contains("Click") || name.Contains("click"))
        {
            source.PlayOneShot(click);
        }
    }
}
