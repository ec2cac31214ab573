// Stand-in for the game engine's audio (UnityEngine 4.x): nothing is heard, but sources keep their
// state; a placeholder clip lasts 1 s.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float pVolume = 1;
		public bool loop;
		public bool mute;
		bool pPlaying;
		float pStartedAt;
		public float volume { get { return pVolume; } set { pVolume = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return pPlaying && clip != null && (loop || Time.realtimeSinceStartup - pStartedAt < clip.length); } }
		public void Play() { pPlaying = true; pStartedAt = Time.realtimeSinceStartup; }
		public void Stop() { pPlaying = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}
}
