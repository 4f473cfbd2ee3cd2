// Stand-in for Unity's objects: Object, GameObject, Component, Transform and MonoBehaviour, written
// from the calls of the game's scripts. Engine.cs runs their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// False when null or destroyed, as in Unity.
		public static implicit operator bool (Object obj) { return obj != null && !obj.destroyed; }

		public static void Destroy (Object obj, float t = 0f) { Engine.destroys.Add(Tuple.Create(obj, Time.time + t)); }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		public string tag = "Untagged";
		public int layer;

		public GameObject (string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get { return GetComponent<Transform>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T> () where T : Component { return components.OfType<T>().ToArray(); }

		public bool CompareTag (string t) { return tag == t; }

		public void SetActive (bool value) { active = value; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SendMessage (string methodName, object value = null)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
				Engine.Call(behaviour, methodName, value);
			}
		}

		/// <summary>
		/// A name with '/' is matched as a whole name in this stub, unlike Unity, which reads it as
		/// a path through the hierarchy.
		/// </summary>
		public static GameObject Find (string name) { return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component, IEnumerable {
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent {
			get { return parentTransform; }
			// Setting a parent keeps localPosition and localRotation, so the world pose moves with
			// the new parent, unlike Unity, whose parent setter keeps the world position and
			// rotation.
			set {
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform FindChild (string childName) { return children.FirstOrDefault(c => c.gameObject.name == childName); }
		public IEnumerator GetEnumerator () { return children.GetEnumerator(); }

		public Vector3 position {
			get { return parent ? parent.rotation * localPosition + parent.position : localPosition; }
			set { localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value; }
		}

		public Quaternion rotation {
			get { return parent ? parent.rotation * localRotation : localRotation; }
			set { localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value; }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

		// Self space: the new rotation comes after the current one.
		public void Rotate (float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		public void StartCoroutine (IEnumerator routine) { Engine.StartCoroutine(this, routine, null); }

		public void StartCoroutine (string methodName, object value) { Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, value), methodName); }

		public void StopCoroutine (string methodName) { Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName); }

		public void Invoke (string methodName, float time) { Engine.invokes.Add(Tuple.Create(this, methodName, Time.time + time)); }

		/// <summary>
		/// Writes to the console, which the tests' Printed captures, where Unity's print goes to
		/// Debug.Log.
		/// </summary>
		public static void print (object message) { Console.WriteLine(message); }
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) {}
	}
}
