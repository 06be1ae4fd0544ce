// Stand-in for Unity's audio, animation, particle, camera, renderer and canvas components (the engine is not
// rebuilt): plain state that stays true to what was done, for the scripts to read back; sounds that start to be heard
// are recorded for the host's show.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		float until = -1f;
		bool playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		/// <summary>
		/// Worked out from time, not real playback: a non-looping clip counts as playing for
		/// clip.length seconds of unscaled time after Play, 1 s for a clip from Resources.Load.
		/// </summary>
		public bool isPlaying { get { return playing && clip != null && (loop || Time.unscaledTime < until); } }
		public void Play()
		{
			// A clip that was already sounding here goes on: only a sound that starts is recorded.
			if (!isPlaying || clip != started) Heard(clip, volume);
			started = clip;
			playing = true;
			until = Time.unscaledTime + (clip != null ? clip.length : 0f);
		}
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip clip) { Heard(clip, volume); }
		AudioClip started;

		// What can be heard is recorded for the host's show: the clip and the object that plays it.
		void Heard(AudioClip sound, float level)
		{
			if (sound != null && level > 0 && AudioListener.volume > 0 && isActiveAndEnabled) Engine.Record("Audio: " + sound.name + " from " + name);
		}
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum WrapMode { Once = 1, Loop = 2, Default = 0 }

	public class TrackedReference { }

	public sealed class AnimationState : TrackedReference
	{
		public string name { get; internal set; }
		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// The clips the host gives the object: name, length, and whether it loops.
		internal Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();
		string current;
		float started;
		List<string> queue = new List<string>();

		internal void AddClip(string name, float length, bool loop)
		{
			clips[name] = new AnimationState { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
		}

		public AnimationState this[string name] { get { AnimationState s; return clips.TryGetValue(name, out s) ? s : null; } }
		public IEnumerator GetEnumerator() { return clips.Values.ToList().GetEnumerator(); }

		bool Done(string name, float at)
		{
			var s = this[name];
			return s == null || (s.wrapMode != WrapMode.Loop && Time.time - at >= s.length - 1e-4f);
		}

		void Advance()
		{
			while (current != null && queue.Count > 0 && Done(current, started))
			{
				started += this[current].length;
				current = queue[0];
				queue.RemoveAt(0);
			}
		}

		public bool IsPlaying(string name) { Advance(); return current == name && !Done(current, started); }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		/// <summary>
		/// The mode is ignored: playing any clip replaces the current one and empties the queue.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			if (!clips.ContainsKey(animation)) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			current = animation;
			started = Time.time;
			queue.Clear();
			return true;
		}
		/// <summary>
		/// Fade lengths are ignored; the clip starts at once with no blend, as with Play.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public AnimationState PlayQueued(string animation, QueueMode queueMode, PlayMode mode)
		{
			if (!clips.ContainsKey(animation)) return null;
			Advance();
			if (queueMode == QueueMode.PlayNow || current == null || Done(current, started)) Play(animation, mode);
			else queue.Add(animation);
			return this[animation];
		}
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return PlayQueued(animation, queue, mode); }
		/// <summary>
		/// Does nothing here; Unity applies the current animation pose to the object.
		/// </summary>
		public void Sample() { }
	}

	public sealed class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool isPaused { get; private set; }
		public bool enableEmission { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public void Play() { playing = true; isPaused = false; }
		public void Stop() { playing = false; isPaused = false; }
		public void Pause() { playing = false; isPaused = true; }
		/// <summary>
		/// Empty, as no particles exist here; Unity removes all live particles.
		/// </summary>
		public void Clear() { }
	}

	public sealed class Camera : Behaviour
	{
		public float farClipPlane { get; set; } = 1000f;
		public static Camera main
		{
			get
			{
				return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class Canvas : Behaviour { }

	public sealed class CanvasGroup : Component
	{
		public bool interactable { get; set; } = true;
	}

	public sealed class CanvasRenderer : Component
	{
		public float alpha { get; private set; } = 1f;
		public void SetAlpha(float alpha) { this.alpha = alpha; }
	}
}
