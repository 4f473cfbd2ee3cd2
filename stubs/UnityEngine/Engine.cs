// Stand-in for Unity's player loop and its static services (Time, Input, Application, Resources,
// PlayerPrefs), written from the calls of the game's scripts. Engine is the stand-in's own: the
// start registers scene builders in it and runs frames with Engine.Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public string name;
			public float resumeTime;
			public int resumeFrame;
		}

		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static string loadedScene;
		internal static string sceneToLoad;
		internal static int frameCount;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		internal static readonly List<Tuple<Object, float>> destroys = new List<Tuple<Object, float>>();

		public static void Run (float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) {
				Frame();
			}
		}

		/// <summary>
		/// One frame: a pending scene load, Awake and Start, FixedUpdate, the physics step, Update,
		/// coroutines, Invokes, then delayed Destroys.
		/// </summary>
		public static void Frame ()
		{
			if (sceneToLoad != null) {
				Load();
			}

			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour behaviour in live.Where(b => !b.awoken)) {
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
			foreach (MonoBehaviour behaviour in live.Where(b => !b.started)) {
				behaviour.started = true;
				if (Call(behaviour, "Start") is IEnumerator routine) StartCoroutine(behaviour, routine, null);
			}

			Send(Behaviours(), "FixedUpdate");
			Physics.Step();
			Send(Behaviours(), "Update");

			foreach (Routine routine in routines.ToList()) {
				if (!routine.owner || !routine.owner.gameObject.activeInHierarchy) {
					routines.Remove(routine);
				} else if (routines.Contains(routine) && frameCount >= routine.resumeFrame && Time.time >= routine.resumeTime - 1e-4f) {
					Step(routine);
				}
			}

			foreach (var invoke in invokes.Where(i => Time.time >= i.Item3 - 1e-4f).ToList()) {
				invokes.Remove(invoke);
				if (invoke.Item1) Call(invoke.Item1, invoke.Item2);
			}

			foreach (var destroy in destroys.Where(d => Time.time >= d.Item2 - 1e-4f).ToList()) {
				destroys.Remove(destroy);
				DestroyNow(destroy.Item1);
			}

			frameCount++;
		}

		private static List<MonoBehaviour> Behaviours ()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		private static void Send (List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b)) {
				Call(behaviour, message);
			}
		}

		/// <summary>
		/// Calls a method by name, public or private, as Unity's messages do; missing arguments take
		/// their defaults.
		/// </summary>
		internal static object Call (object target, string methodName, params object[] args)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method == null) {
				return null;
			}

			ParameterInfo[] parameters = method.GetParameters();
			return method.Invoke(target, parameters.Select((p, i) => i < args.Length && args[i] != null ? args[i] : (p.HasDefaultValue ? p.DefaultValue : null)).ToArray());
		}

		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator body, string name)
		{
			Routine routine = new Routine { owner = owner, body = body, name = name };
			routines.Add(routine);
			Step(routine);
		}

		private static void Step (Routine routine)
		{
			if (!routine.body.MoveNext()) {
				routines.Remove(routine);
				return;
			}

			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.resumeFrame = frameCount + 1;
			routine.resumeTime = Time.time + (wait != null ? wait.seconds : 0f);
		}

		private static void DestroyNow (Object obj)
		{
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.Cast<Transform>().ToList()) DestroyNow(child.gameObject);
				foreach (Component component in go.components.ToList()) DestroyNow(component);
				objects.Remove(go);
			} else if (obj is Component component) {
				component.gameObject.components.Remove(component);
				if (component is MonoBehaviour) Call(component, "OnDestroy");
			}
			obj.destroyed = true;
		}

		private static void Load ()
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
			}

			objects.Clear();
			routines.Clear();
			invokes.Clear();
			destroys.Clear();
			Physics.contacts.Clear();

			loadedScene = sceneToLoad;
			sceneToLoad = null;
			scenes[loadedScene]();
		}
	}

	public static class Time {
		/// <summary>
		/// Fixed at 0.02 s here, where Unity's deltaTime changes from frame to frame. FixedUpdate
		/// and the physics step also run exactly once per frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return Engine.frameCount * deltaTime; } }
	}

	public enum KeyCode { F }

	public static class Input {
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static float GetAxis (string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0f; }
		public static bool GetKey (KeyCode key) { return keys.Contains(key); }
	}

	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }

	public static class Application {
		/// <summary>
		/// Always LinuxPlayer here, whatever the machine; Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		// The load happens at the start of the next frame.
		public static void LoadLevel (string name) { Engine.sceneToLoad = name; }
	}

	public static class Resources {
		/// <summary>
		/// Does nothing and returns nothing here, where Unity frees unused assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets () {}
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs {
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static void SetString (string key, string value) { values[key] = value; }
		public static string GetString (string key) { return values.TryGetValue(key, out string value) ? value : ""; }
		/// <summary>
		/// Does nothing here, where Unity writes the preferences to storage.
		/// </summary>
		public static void Save () {}
		public static void DeleteAll () { values.Clear(); }
	}
}
