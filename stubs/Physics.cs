// Stand-in for the game engine's physics, kept plain: colliders are axis-aligned boxes, rays find
// the nearest box they enter, a character controller stands on the highest box under it, and a
// rigidbody falls under gravity and stops when it enters a box.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// An axis-aligned box of the given size around the object's position plus center.
	/// </summary>
	public class Collider : Component {
		public bool enabled = true;
		public Vector3 center, size = Vector3.one;

		internal Vector3 Min(Vector3 at) => at + center - size / 2;
		internal Vector3 Max(Vector3 at) => at + center + size / 2;

		internal bool Overlaps(Collider other, Vector3 at) {
			Vector3 a = Min(at), b = Max(at), c = other.Min(other.transform.position), d = other.Max(other.transform.position);
			return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
		}

		/// <summary>The other enabled colliders of the scene that this one may touch.</summary>
		internal IEnumerable<Collider> Others() => Physics.Colliders().Where(c => c.transform.root != transform.root && !Physics.ignored.Contains((this, c)));
	}

	public class CharacterController : Collider {
		public bool isGrounded;

		public CharacterController() { size = new Vector3(1, 2, 1); }

		/// <summary>
		/// Moves by motion, then stands on the highest collider under it.
		/// </summary>
		public void Move(Vector3 motion) {
			if (!enabled)
				return;
			Transform t = transform;
			t.position += motion;
			Vector3 p = t.position + center;
			float bottom = Min(t.position).y, top = float.NegativeInfinity;
			foreach (Collider c in Others()) {
				Vector3 min = c.Min(c.transform.position), max = c.Max(c.transform.position);
				if (p.x >= min.x && p.x <= max.x && p.z >= min.z && p.z <= max.z && max.y <= bottom + 0.3f && max.y > top)
					top = max.y;
			}
			isGrounded = bottom <= top + 0.01f;
			if (bottom < top)
				t.position += Vector3.up * (top - bottom);
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		List<Collider> blocked = new List<Collider>();

		public void AddForceAtPosition(Vector3 force, Vector3 position) { velocity += force / mass; }

		/// <summary>
		/// Falls under gravity; entering another collider stops it there and sends OnCollisionEnter.
		/// </summary>
		internal void Step(float dt) {
			velocity += Vector3.down * 9.81f * dt;
			Vector3 from = transform.position, to = from + velocity * dt;
			Collider own = collider;
			List<Collider> entered = own && own.enabled
				? own.Others().Where(c => own.Overlaps(c, to) && !own.Overlaps(c, from)).ToList()
				: new List<Collider>();
			if (entered.Count == 0)
				transform.position = to;
			else
				velocity = Vector3.zero;
			foreach (Collider c in entered.Except(blocked))
				foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
					Engine.Send(b, "OnCollisionEnter", new Collision { collider = c });
			blocked = entered;
		}

		internal override void Copied() { blocked = new List<Collider>(); }
	}

	public class Collision {
		public Collider collider;
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public Transform transform;
	}

	public static class Physics {
		internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

		internal static IEnumerable<Collider> Colliders() => Engine.Scene().SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled);

		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) {
			if (ignore) {
				ignored.Add((a, b));
				ignored.Add((b, a));
			}
			else {
				ignored.Remove((a, b));
				ignored.Remove((b, a));
			}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) => Raycast(origin, direction, out _, distance, layerMask);

		/// <summary>
		/// The nearest collider in the layer mask that the ray enters within the distance; a box that
		/// holds the origin is not hit.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) {
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			bool found = false;
			foreach (Collider c in Colliders().Where(c => (layerMask >> c.gameObject.layer & 1) != 0)) {
				Vector3 min = c.Min(c.transform.position), max = c.Max(c.transform.position);
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3 && enter <= exit; i++) {
					if (d[i] == 0) {
						if (origin[i] < min[i] || origin[i] > max[i])
							exit = float.NegativeInfinity;
						continue;
					}
					float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
					if (t1 > t2)
						(t1, t2) = (t2, t1);
					if (t1 > enter) {
						enter = t1;
						axis = i;
					}
					exit = System.Math.Min(exit, t2);
				}
				if (enter > exit || enter < 0 || enter > distance)
					continue;
				distance = enter;
				found = true;
				Vector3 normal = Vector3.zero;
				normal[axis] = d[axis] > 0 ? -1 : 1;
				hit = new RaycastHit { point = origin + d * enter, normal = normal, transform = c.transform };
			}
			return found;
		}
	}
}
