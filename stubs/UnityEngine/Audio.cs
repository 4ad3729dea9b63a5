// Stand-in for UnityEngine's audio: a clip has a length, a source plays it for that long; nothing is heard.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

	public class AudioClip : Object
	{
		public float length;
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = (float)lengthSamples / frequency;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		AudioClip current;
		// A newly set clip plays from its start.
		public AudioClip clip { get { return current; } set { if (value != current) time = 0f; current = value; } }
		public float volume = 1f, pitch = 1f, dopplerLevel = 1f, maxDistance = 500f;
		public bool loop, playOnAwake = true, mute;
		public AudioRolloffMode rolloffMode;
		public AudioVelocityUpdateMode velocityUpdateMode;
		// Nothing is heard: the one-shot sounds played are counted.
		public int oneShots;
		bool playing;
		float startedAt, offset;

		internal override void EngineAwake () { if (playOnAwake && clip != null) Play(); }
		public bool isPlaying
		{
			get
			{
				if (playing && !loop && (clip == null || time >= clip.length)) { playing = false; offset = 0f; }
				return playing;
			}
		}
		public float time
		{
			get { return playing ? offset + (Time.unscaledTime - startedAt) * Mathf.Abs(pitch) : offset; }
			set { offset = value; startedAt = Time.unscaledTime; }
		}
		// Plays from the time set (0 after a stop or the clip's end).
		public void Play () { playing = true; time = offset; }
		public void Stop () { playing = false; offset = 0f; }
		public void Pause () { offset = time; playing = false; }
		public void PlayOneShot (AudioClip clip) { oneShots++; }
		public void PlayOneShot (AudioClip clip, float volumeScale) { oneShots++; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
