// Stand-in for Unity: audio (AudioClip, AudioSource). Nothing is heard; the source keeps what would be.
namespace UnityEngine
{
	/// <summary>An asset: `new AudioClip { name = "x", length = 2f }` (length settable in the stand-in).</summary>
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying { get; private set; }

		/// <summary>Stand-in's own: the clip last started by Play or PlayOneShot.</summary>
		public AudioClip lastPlayed { get; private set; }

		public void Play()
		{
			isPlaying = true;
			lastPlayed = clip;
		}

		public void PlayOneShot(AudioClip clip)
		{
			isPlaying = true;
			lastPlayed = clip;
		}

		public void Stop() { isPlaying = false; }

		public void Pause() { isPlaying = false; }
	}
}
