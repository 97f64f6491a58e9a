/*
 * Keeps one looping music player alive across scenes and picks its clip by the loaded scene's
 * build index. Index 2 plays game music, index 7 plays one of four comic clips chosen by the
 * story's last level, and any other index plays menu music. HyperchaseOn fades the game music down
 * and switches to the hyperchase clip after a delay. HyperchaseOff plays the patch clip, then
 * returns to game music once it ends.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour 
{
    public static MusicManager instance;

    [Header("Links")]

    public AudioClip menu;
    public AudioClip game;
    public AudioClip hyperchase;
    public AudioClip patch;
    public AudioClip comic1;
    public AudioClip comic2;
    public AudioClip comic3;
    public AudioClip comic4;

    private AudioSource source;

    /// <summary>
    /// These flags stop a scene change from restarting a clip that is already playing. The menu
    /// flag starts true, so the first non-game scene does not call PlayClip(menu).
    /// </summary>
    private bool isMenuPlaying = true;
    private bool isGamePlaying;
    private bool fadeOutGame;
    private float originalVolume;

	[Header("Variables")]
	public float volumePerFrame = 0.05f;
	public float lowerVolumeBound = 0.2f;
	public bool isSoundOn = true;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (instance == null) 
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A later copy removes itself, leaving the first one in charge.
            Destroy(gameObject);
        }

        source = GetComponent<AudioSource>();
        originalVolume = source.volume;
    }

    // Use this for initialization
    private void Start() 
    {
		
	}
	
	// Update is called once per frame
	private void Update () 
    {
		if (fadeOutGame) 
		{
			// The fade is per frame, not per second: at the default 0.05 starting from volume 1,
			// it reaches 0.2 in about 16 frames, so fade speed follows the frame rate.
			source.volume -= volumePerFrame;
			if (source.volume <= lowerVolumeBound)
				fadeOutGame = false;
		}
	}

    private void PlayClip(AudioClip clip) 
    {
        if (!source.loop)
            source.loop = true;
        
        if (source.volume != originalVolume)
            source.volume = originalVolume;

        // Reapplies the mute setting, so a clip started while sound is off stays silent.
        if (!isSoundOn)
            source.volume = 0f;
        else 
            source.volume = originalVolume;
        
        source.Stop();
        source.clip = clip;
        source.Play();
    }

    private void OnLevelWasLoaded(int level) 
    {
        if (level == 2) 
        {
            isMenuPlaying = false;
            if (!isGamePlaying) 
            {
                isGamePlaying = true;
                PlayClip(game);
            }
        }
        else if (level == 7)
        {
            isMenuPlaying = false;
            isGamePlaying = false;
            // A last level not in this list leaves the current clip playing.
            switch (DataWrapper.Instance.StoryContainer.lastLevel) 
            {
                case "Boston":
                    PlayClip(comic1);
                    break;
                case "San Bernardino":
                    PlayClip(comic2);
                    break;
                case "Orlando":
                    PlayClip(comic3);
                    break;
                case "New York":
                    PlayClip(comic4);
                    break;
            }
        }
        else 
        {
            isGamePlaying = false;

            if (!isMenuPlaying) 
            {
                isMenuPlaying = true;
                PlayClip(menu);
            }
        }
    }

    private void PlayHyperchase() 
    {
        source.volume = originalVolume;
        // Clearing the flag makes the next load of scene 2 restart the game music.
        isGamePlaying = false;
        PlayClip(hyperchase);
    }

    private void PlayPatch() 
    {
        PlayClip(patch);
        // Invoke runs on scaled time, so the game clip waits for patch.length seconds of game
        // time.
        Invoke("PlayClipGame", patch.length);
    }

    private void PlayClipGame()
    {
        PlayClip(game);
    }

    public void HyperchaseOn(float time) 
    {
        fadeOutGame = true;
        Invoke("PlayHyperchase", time);
    }

    public void HyperchaseOff() 
    {
        PlayPatch();
    }

    public void ToggleSound() {
        if (isSoundOn)
        {
            isSoundOn = false;
            source.volume = 0f;
        }
        else
        {
            isSoundOn = true;
            source.volume = originalVolume;
        }
    }

}
