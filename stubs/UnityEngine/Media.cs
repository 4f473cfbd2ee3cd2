// Stand-in for Unity's Animation, AudioSource and Camera: named clips with a length, no art or sound
// data. Written from the calls of the game's scripts.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class AnimationClip : Object {
		public float length;
	}

	public class AnimationState {
		public string name;
		public float speed = 1f;
		public AnimationClip clip;
	}

	/// <summary>
	/// Clips in the order added; the one last played or cross-faded is the one playing.
	/// </summary>
	public class Animation : Component, IEnumerable {
		private readonly List<AnimationState> states = new List<AnimationState>();
		private string playing;

		public AnimationState this[string clipName] { get { return states.FirstOrDefault(s => s.name == clipName); } }

		public void AddClip (AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName, clip = clip }); }
		public AnimationClip GetClip (string clipName) { return this[clipName].clip; }

		public void Play (string clipName) { playing = clipName; }
		public void CrossFade (string clipName) { playing = clipName; }
		public bool IsPlaying (string clipName) { return playing == clipName; }

		public IEnumerator GetEnumerator () { return states.GetEnumerator(); }
	}

	public class AudioClip : Object {
		public float length;
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioSource : Component {
		private float startTime = float.NegativeInfinity;

		public AudioClip clip;
		public bool playOnAwake = true;
		public bool loop;
		public AudioRolloffMode rolloffMode;
		public float volume = 1f;

		public void Play () { startTime = Time.time; }
		public void Stop () { startTime = float.NegativeInfinity; }

		public bool isPlaying { get { return loop ? startTime > float.NegativeInfinity : Time.time < startTime + clip.length; } }
	}

	public class Camera : Component {
		public static Camera main {
			get {
				GameObject camera = Engine.objects.FirstOrDefault(o => o.CompareTag("MainCamera") && o.activeInHierarchy);
				return camera != null ? camera.GetComponent<Camera>() : null;
			}
		}
	}
}
