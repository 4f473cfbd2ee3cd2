// Stand-in for Unity's physics, plain: box colliders that never turn, rigidbodies with mass 1 and no
// gravity, contact messages, OverlapSphere and Raycast. Written from the calls of the game's scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct LayerMask {
		public int value;
	}

	public class Collision {
		public GameObject gameObject;
	}

	/// <summary>
	/// An axis-aligned box around the object's position.
	/// </summary>
	public class Collider : Component {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool freezeRotation;

		public void AddForce (Vector3 force) { velocity = velocity + force * Time.deltaTime; }
	}

	public static class Physics {
		// Boxes this close count as touching, like Unity's contact offset.
		private const float kContactOffset = 0.01f;

		internal static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

		private static List<Collider> Colliders ()
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();
		}

		/// <summary>
		/// Moves the rigidbodies by their velocity and sends OnCollisionEnter and OnCollisionExit to
		/// both sides when a contact starts or ends. A rigidbody that touches something loses its
		/// velocity: the stand-in's friction.
		/// </summary>
		internal static void Step ()
		{
			List<Collider> colliders = Colliders();
			HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

			foreach (Collider a in colliders.Where(c => c.rigidbody)) {
				a.transform.position = a.transform.position + a.rigidbody.velocity * Time.deltaTime;

				foreach (Collider b in colliders.Where(c => c.gameObject != a.gameObject && Touches(a.bounds, c.bounds))) {
					if (!touching.Contains(Tuple.Create(b, a))) touching.Add(Tuple.Create(a, b));
					a.rigidbody.velocity = Vector3.zero;
				}
			}

			foreach (var pair in touching.Where(p => !contacts.Contains(p))) Send(pair, "OnCollisionEnter");
			foreach (var pair in contacts.Where(p => !touching.Contains(p))) Send(pair, "OnCollisionExit");
			contacts = touching;
		}

		private static bool Touches (Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++) {
				if (a.min[i] > b.max[i] + kContactOffset || b.min[i] > a.max[i] + kContactOffset) return false;
			}
			return true;
		}

		private static void Send (Tuple<Collider, Collider> pair, string message)
		{
			pair.Item1.gameObject.SendMessage(message, new Collision { gameObject = pair.Item2.gameObject });
			pair.Item2.gameObject.SendMessage(message, new Collision { gameObject = pair.Item1.gameObject });
		}

		public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask)
		{
			return Colliders().Where(c => ((layerMask >> c.gameObject.layer) & 1) != 0 && Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
		}

		/// <summary>
		/// The nearest box face along the ray, skipping boxes that hold its origin.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			bool found = false;

			foreach (Collider c in Colliders().Where(c => !c.bounds.Contains(ray.origin))) {
				float near = 0f, far = distance;
				Vector3 normal = Vector3.zero;
				for (int i = 0; i < 3 && near <= far; i++) {
					float o = ray.origin[i], d = ray.direction[i];
					if (Math.Abs(d) < 1e-6f) {
						if (o < c.bounds.min[i] || o > c.bounds.max[i]) far = -1f;
						continue;
					}
					float t1 = (c.bounds.min[i] - o) / d, t2 = (c.bounds.max[i] - o) / d;
					if (Math.Min(t1, t2) > near) {
						near = Math.Min(t1, t2);
						normal = Vector3.zero;
						normal[i] = d > 0f ? -1f : 1f;
					}
					far = Math.Min(far, Math.Max(t1, t2));
				}

				if (near <= far) {
					distance = near;
					hit = new RaycastHit { point = ray.origin + ray.direction * near, normal = normal, distance = near, collider = c };
					found = true;
				}
			}
			return found;
		}
	}
}
