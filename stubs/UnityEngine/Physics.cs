// A stand-in for the Unity engine, written for this project: plain physics with no contact solver.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force, Acceleration, Impulse }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag = 0;
		public bool useGravity = true;
		internal Vector3 stepVelocity;

		public void AddForce(Vector3 force, ForceMode mode) {
			if (mode == ForceMode.Force) { velocity += force * Physics.step / mass; }
			else if (mode == ForceMode.Acceleration) { velocity += force * Physics.step; }
			else { velocity += force / mass; }
		}

		/// <summary>
		/// The torque changes angular velocity at once and is divided by mass, whereas Unity's
		/// default force mode scales it by the fixed step and the inertia tensor.
		/// </summary>
		public void AddRelativeTorque(float x, float y, float z) {
			angularVelocity += transform.rotation * new Vector3(x, y, z) / mass;
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) {
			Vector3 away = transform.position - explosionPosition;
			float distance = away.magnitude;
			// A radius of zero gives no force here; in Unity a zero radius applies the full force
			// at any distance.
			if (distance < explosionRadius) {
				AddForce(away.normalized * explosionForce * (1 - distance / explosionRadius), ForceMode.Force);
			}
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body) { return body; }
				}
				return null;
			}
		}

		internal bool active { get { return enabled && !destroyed && gameObject.inScene && gameObject.activeInHierarchy; } }

		// Distance along the ray to this collider grown by radius, or -1 when it misses or starts inside.
		internal virtual float Cast(Ray ray, float radius) {
			Bounds b = bounds;
			b.extents += new Vector3(radius, radius, radius);
			Vector3 min = b.min, max = b.max;
			float near = 0, far = float.MaxValue;
			for (int axis = 0; axis < 3; axis++) {
				float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
				float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
				float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (Math.Abs(d) < 1e-8f) {
					if (o < lo || o > hi) { return -1; }
				} else {
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
			}
			if (near > far || near <= 0) { return -1; }
			return near;
		}

		internal virtual float DistanceTo(Vector3 point) { return Vector3.Distance(bounds.ClosestPoint(point), point); }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get {
				Vector3 half = Vector3.Scale(transform.lossyScale, size) * 0.5f;
				Quaternion r = transform.rotation;
				Vector3 ex = Abs(r * new Vector3(half.x, 0, 0)) + Abs(r * new Vector3(0, half.y, 0)) + Abs(r * new Vector3(0, 0, half.z));
				return new Bounds(transform.TransformPoint(center), ex * 2);
			}
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;

		internal float worldRadius {
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}

		public override Bounds bounds { get { float d = worldRadius * 2; return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d)); } }

		internal override float Cast(Ray ray, float castRadius) {
			float r = worldRadius + castRadius;
			Vector3 toCenter = bounds.center - ray.origin;
			if (toCenter.sqrMagnitude <= r * r) { return -1; }
			float along = Vector3.Dot(toCenter, ray.direction);
			float miss = toCenter.sqrMagnitude - along * along;
			if (along <= 0 || miss > r * r) { return -1; }
			return along - (float)Math.Sqrt(r * r - miss);
		}

		internal override float DistanceTo(Vector3 point) { return Math.Max(0, Vector3.Distance(bounds.center, point) - worldRadius); }
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public struct ContactPoint {
		public Vector3 normal;
	}

	public class Collision {
		public Collider collider;
		public GameObject gameObject;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal const float step = 0.02f;
		const float touch = 0.001f;
		static HashSet<long> triggerPairs = new HashSet<long>();
		static HashSet<long> contactPairs = new HashSet<long>();

		internal static void Reset() {
			gravity = new Vector3(0, -9.81f, 0);
			triggerPairs.Clear();
			contactPairs.Clear();
		}

		static List<Collider> All() {
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Host.Live()) {
				foreach (Collider c in go.GetComponents<Collider>()) {
					if (c.enabled) { all.Add(c); }
				}
			}
			return all;
		}

		public static bool Raycast(Ray ray, float maxDistance) {
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray, 0, maxDistance, out hitInfo); }

		public static bool SphereCast(Ray ray, float radius, float maxDistance) {
			RaycastHit hit;
			return Cast(ray, radius, maxDistance, out hit);
		}

		static bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			float best = maxDistance;
			foreach (Collider c in All()) {
				float d = c.Cast(ray, radius);
				if (d >= 0 && d <= best) {
					best = d;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			foreach (Collider c in All()) {
				if (c.DistanceTo(position) <= radius) { found.Add(c); }
			}
			return found.ToArray();
		}

		static bool Overlaps(Collider a, Collider b) {
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null) { return b.DistanceTo(sa.bounds.center) <= sa.worldRadius + touch; }
			if (sb != null) { return a.DistanceTo(sb.bounds.center) <= sb.worldRadius + touch; }
			Bounds x = a.bounds, y = b.bounds;
			return x.min.x <= y.max.x + touch && y.min.x <= x.max.x + touch
				&& x.min.y <= y.max.y + touch && y.min.y <= x.max.y + touch
				&& x.min.z <= y.max.z + touch && y.min.z <= x.max.z + touch;
		}

		internal static void Step(float dt) {
			List<Collider> all = All();
			foreach (GameObject go in Host.Live()) {
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body) { Move(body, dt, all); }
			}
			HashSet<long> triggers = new HashSet<long>(), contacts = new HashSet<long>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || (ra != null && ra == rb)) { continue; }
					long key = ((long)a.id << 32) | (uint)b.id;
					bool overlap = Overlaps(a, b);
					if (a.isTrigger || b.isTrigger) {
						if (overlap) {
							triggers.Add(key);
							string message = triggerPairs.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
							messages.Add(() => { Send(a, message, b); Send(b, message, a); });
						} else if (triggerPairs.Contains(key)) {
							messages.Add(() => { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); });
						}
					} else if (overlap) {
						contacts.Add(key);
						// Only OnCollisionEnter is sent for solid pairs; Unity also sends
						// OnCollisionStay while they touch and OnCollisionExit when they part.
						if (!contactPairs.Contains(key)) {
							messages.Add(() => { Send(a, "OnCollisionEnter", Hit(a, b)); Send(b, "OnCollisionEnter", Hit(b, a)); });
						}
					}
				}
			}
			triggerPairs = triggers;
			contactPairs = contacts;
			foreach (Action send in messages) { send(); }
		}

		static void Move(Rigidbody body, float dt, List<Collider> all) {
			List<Collider> own = new List<Collider>();
			foreach (Collider c in all) {
				if (!c.isTrigger && c.attachedRigidbody == body) { own.Add(c); }
			}
			List<float> centers = new List<float>();
			foreach (Collider c in own) { centers.Add(c.bounds.center.y); }
			if (body.useGravity) { body.velocity += gravity * dt; }
			body.transform.position += body.velocity * dt;
			body.velocity *= Math.Max(0, 1 - body.drag * dt);
			body.stepVelocity = body.velocity;
			// Only a downward move is corrected, and only vertically; Unity's solver also stops
			// bodies that move up or sideways into other colliders.
			if (body.velocity.y >= 0) { return; }
			// A body moving down stops on the top of the highest solid collider that its centre was above.
			float lift = 0;
			for (int i = 0; i < own.Count; i++) {
				Bounds mine = own[i].bounds;
				foreach (Collider other in all) {
					if (other.isTrigger || other.attachedRigidbody == body) { continue; }
					Bounds b = other.bounds;
					bool under = mine.min.x < b.max.x && b.min.x < mine.max.x && mine.min.z < b.max.z && b.min.z < mine.max.z;
					float top = b.max.y;
					if (under && top > mine.min.y && top <= centers[i]) { lift = Math.Max(lift, top - mine.min.y); }
				}
			}
			if (lift > 0) {
				body.transform.position += new Vector3(0, lift, 0);
				body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
			}
		}

		static Collision Hit(Collider self, Collider other) {
			Bounds a = self.bounds, b = other.bounds;
			Vector3 d = a.center - b.center;
			Vector3 depth = a.extents + b.extents - new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z));
			Vector3 normal;
			if (depth.x < depth.y && depth.x < depth.z) { normal = new Vector3(Math.Sign(d.x), 0, 0); }
			else if (depth.z < depth.y) { normal = new Vector3(0, 0, Math.Sign(d.z)); }
			else { normal = new Vector3(0, d.y < 0 ? -1 : 1, 0); }
			Collision hit = new Collision();
			hit.collider = other;
			hit.gameObject = other.gameObject;
			hit.contacts = new ContactPoint[] { new ContactPoint { normal = normal } };
			hit.relativeVelocity = Velocity(other) - Velocity(self);
			return hit;
		}

		static Vector3 Velocity(Collider c) {
			Rigidbody body = c.attachedRigidbody;
			return body ? body.stepVelocity : Vector3.zero;
		}

		static void Send(Collider to, string message, object argument) {
			if (to.active) { Host.Broadcast(to.gameObject, message, argument); }
		}
	}
}
