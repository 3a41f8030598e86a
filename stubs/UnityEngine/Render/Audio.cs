// Stands in for UnityEngine.AudioSource and AudioClip: silent; every sound started is recorded in AudioSource.Played (a one-shot with
// the source's pitch).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public static readonly List<string> Played = new List<string>();
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool loop;
		static void Record(AudioClip c, string how) { Played.Add(how + " " + (c ? c.name : "(none)")); }
		public void Play() { Record(clip, loop ? "loop" : "play"); }
		/// <summary>
		/// volumeScale is ignored here, whereas Unity scales the one-shot's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { Record(c, "once (pitch " + pitch + ")"); }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { Record(c, "at " + position); }
	}
}
