// Stand-in for the Unity engine, written for this project: audio sources and clips with a play log instead of
// sound, holding only the members the game calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; a played clip stops counting as playing after this long unless looping.
		public float length { get; set; }
	}

	// One recorded audio action: "Play", "Stop" or "PlayOneShot".
	public struct AudioEvent
	{
		public string kind;
		public AudioSource source;
		public AudioClip clip;
		public float time;

		public override string ToString() => $"{time:F2} {kind} {(clip is null ? "null" : clip.name)} on {(source is null ? "?" : source.name)}";
	}

	public class AudioSource : Behaviour
	{
		// Log of audio actions (cleared by Engine.Reset); the host reads and may clear it.
		public static readonly List<AudioEvent> events = new List<AudioEvent>();

		bool playing;
		float startTime;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;

		public bool isPlaying => playing && !IsNull(clip) && (loop || Time.time - startTime < clip.length);

		public void Play()
		{
			playing = !IsNull(clip);
			startTime = Time.time;
			events.Add(new AudioEvent { kind = "Play", source = this, clip = clip, time = Time.time });
		}

		public void Stop()
		{
			playing = false;
			events.Add(new AudioEvent { kind = "Stop", source = this, clip = clip, time = Time.time });
		}

		public void PlayOneShot(AudioClip clip)
		{
			events.Add(new AudioEvent { kind = "PlayOneShot", source = this, clip = clip, time = Time.time });
		}
	}
}
