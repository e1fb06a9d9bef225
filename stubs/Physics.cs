// Stand-in for the Unity engine, written for this project: the plainest rigid-body physics (box colliders as
// world-axis-aligned boxes, push-out along the smallest overlap, collision and trigger messages), holding only the
// members the game calls.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode { VelocityChange = 2 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		// The game adds only velocity changes.
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }

		internal bool Frozen(int axis) => (constraints & (RigidbodyConstraints)(2 << axis)) != 0;

		internal Vector3 Constrain(Vector3 v)
		{
			if (Frozen(0)) v.x = 0;
			if (Frozen(1)) v.y = 0;
			if (Frozen(2)) v.z = 0;
			return v;
		}
	}

	public class Collider : Component
	{
		static int nextId;
		internal int id = ++nextId;

		internal override void OnCloned() { id = ++nextId; }

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The Rigidbody on this GameObject or the nearest ancestor.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (!IsNull(r)) return r;
				}
				return null;
			}
		}

		// World-axis-aligned box enclosing the collider.
		internal virtual bool WorldBox(out Vector3 center, out Vector3 half)
		{
			center = transform.position;
			half = Vector3.zero;
			return false;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			// Hits are tested against the world-axis-aligned box from WorldBox, so a turned
			// BoxCollider is hit on its enclosing box rather than on its own faces as in Unity,
			// and a collider that gives no box is never hit.
			if (!enabled || !WorldBox(out Vector3 c, out Vector3 h)) return false;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			float sign = 1;
			for (int i = 0; i < 3; i++)
			{
				float o = Physics.Get(ray.origin, i), d = Physics.Get(ray.direction, i);
				float lo = Physics.Get(c, i) - Physics.Get(h, i), hi = Physics.Get(c, i) + Physics.Get(h, i);
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				float s = -1;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmin < 0 || tmin > maxDistance) return false;
			Vector3 n = Vector3.zero;
			Physics.Set(ref n, axis, sign);
			hitInfo.point = ray.GetPoint(tmin);
			hitInfo.normal = n;
			hitInfo.distance = tmin;
			hitInfo.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool WorldBox(out Vector3 c, out Vector3 half)
		{
			Transform t = transform;
			c = t.TransformPoint(center);
			Vector3 s = Vector3.Scale(t.lossyScale, size) * 0.5f;
			Quaternion q = t.rotation;
			// The turned box is widened to the world-axis box that encloses it, while Unity
			// collides the oriented box itself, so a turned box here touches sooner and is pushed
			// out only along world axes.
			Vector3 ax = q * new Vector3(Math.Abs(s.x), 0, 0), ay = q * new Vector3(0, Math.Abs(s.y), 0), az = q * new Vector3(0, 0, Math.Abs(s.z));
			half = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return true;
		}
	}

	// An upright capsule: its box does not turn with the body's yaw (the player's collider in the host's scene).
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		internal override bool WorldBox(out Vector3 c, out Vector3 half)
		{
			c = transform.position + center;
			// Unlike Unity, the capsule ignores the transform's scale and rotation, and center is
			// added without being rotated, so its box is an upright column rather than the rounded
			// shape.
			half = new Vector3(radius, height / 2, radius);
			return true;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
	}

	public static class Physics
	{
		const float ContactOffset = 0.01f;

		struct Contact
		{
			public Collider a, b;
			public Vector3 point, normal;
		}

		sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) x, (Collider, Collider) y) => ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
			public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
		}

		static Dictionary<(Collider, Collider), Contact> contacts = new Dictionary<(Collider, Collider), Contact>(new PairComparer());
		static Dictionary<(Collider, Collider), Contact> triggers = new Dictionary<(Collider, Collider), Contact>(new PairComparer());

		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		internal static void Reset()
		{
			contacts.Clear();
			triggers.Clear();
			gravity = new Vector3(0, -9.81f, 0);
		}

		internal static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
		internal static void Set(ref Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; }

		static bool Alive(Collider c) => !IsNullC(c) && c.enabled && c.gameObject.inScene;
		static bool IsNullC(Collider c) => (object)c == null || c.destroyed;

		// One physics step: integrate velocities (gravity, drag, constraints), push overlapping boxes apart and send
		// OnCollisionEnter/Stay/Exit and OnTriggerEnter/Stay/Exit.
		public static void Simulate(float dt)
		{
			List<Collider> cols = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (GameObject g in Engine.SceneObjects())
				foreach (Component c in g.components)
				{
					if (c.destroyed) continue;
					if (c is Collider col && col.enabled) cols.Add(col);
					else if (c is Rigidbody rb) bodies.Add(rb);
				}

			foreach (Rigidbody rb in bodies)
			{
				if (rb.isKinematic) continue;
				Vector3 v = rb.velocity;
				if (rb.useGravity) v += gravity * dt;
				if (rb.drag > 0) v *= 1f / (1f + rb.drag * dt);
				v = rb.Constrain(v);
				rb.velocity = v;
				// Only position is integrated, while Unity also turns bodies by their angular
				// velocity, which this stub does not hold.
				rb.transform.position += v * dt;
			}

			var nowContacts = new Dictionary<(Collider, Collider), Contact>(new PairComparer());
			var nowTriggers = new Dictionary<(Collider, Collider), Contact>(new PairComparer());
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (a.id > b.id) { Collider t = a; a = b; b = t; }
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null) continue;
					if (ra != null && ReferenceEquals(ra, rb)) continue;
					if (!a.WorldBox(out Vector3 ca, out Vector3 ha) || !b.WorldBox(out Vector3 cb, out Vector3 hb)) continue;
					Vector3 d = ca - cb;
					Vector3 o = new Vector3(ha.x + hb.x - Math.Abs(d.x), ha.y + hb.y - Math.Abs(d.y), ha.z + hb.z - Math.Abs(d.z));
					if (o.x < -ContactOffset || o.y < -ContactOffset || o.z < -ContactOffset) continue;
					if (a.isTrigger || b.isTrigger)
					{
						if (o.x > 0 && o.y > 0 && o.z > 0) nowTriggers[(a, b)] = new Contact { a = a, b = b };
						continue;
					}
					bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
					if (!dynA && !dynB) continue;

					int axis = o.x <= o.y && o.x <= o.z ? 0 : o.y <= o.z ? 1 : 2;
					float s = Get(d, axis) >= 0 ? 1f : -1f;
					Vector3 n = Vector3.zero;
					Set(ref n, axis, s);
					float pen = Get(o, axis);
					if (pen > 0)
					{
						bool movA = dynA && !ra.Frozen(axis), movB = dynB && !rb.Frozen(axis);
						float shareA = movA ? (movB ? 0.5f : 1f) : 0f, shareB = movB ? (movA ? 0.5f : 1f) : 0f;
						if (shareA > 0) ra.transform.position += n * (pen * shareA);
						if (shareB > 0) rb.transform.position -= n * (pen * shareB);
					}
					Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
					// Only the velocity into the contact is removed, with no friction or bounce,
					// while Unity also applies the physics material, whose default friction slows
					// sliding.
					if (dynA && Vector3.Dot(va, n) < 0) ra.velocity = va - n * Vector3.Dot(va, n);
					if (dynB && Vector3.Dot(vb, n) > 0) rb.velocity = vb - n * Vector3.Dot(vb, n);

					Vector3 p = Vector3.zero;
					for (int k = 0; k < 3; k++)
					{
						float lo = Math.Max(Get(ca, k) - Get(ha, k), Get(cb, k) - Get(hb, k));
						float hi = Math.Min(Get(ca, k) + Get(ha, k), Get(cb, k) + Get(hb, k));
						Set(ref p, k, k == axis ? Get(cb, k) + s * Get(hb, k) : (lo + hi) * 0.5f);
					}
					nowContacts[(a, b)] = new Contact { a = a, b = b, point = p, normal = n };
				}

			var prevContacts = contacts;
			var prevTriggers = triggers;
			contacts = nowContacts;
			triggers = nowTriggers;

			foreach (var kv in nowContacts)
				SendCollision(prevContacts.ContainsKey(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter", kv.Value, true);
			foreach (var kv in prevContacts)
				if (!nowContacts.ContainsKey(kv.Key) && Alive(kv.Value.a) && Alive(kv.Value.b)) SendCollision("OnCollisionExit", kv.Value, false);
			foreach (var kv in nowTriggers)
				SendTrigger(prevTriggers.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter", kv.Value);
			foreach (var kv in prevTriggers)
				if (!nowTriggers.ContainsKey(kv.Key) && Alive(kv.Value.a) && Alive(kv.Value.b)) SendTrigger("OnTriggerExit", kv.Value);
		}

		static void SendCollision(string message, Contact c, bool withContacts)
		{
			Collision toA = new Collision { gameObject = c.b.gameObject, collider = c.b };
			Collision toB = new Collision { gameObject = c.a.gameObject, collider = c.a };
			if (withContacts)
			{
				toA.contacts = new[] { new ContactPoint { point = c.point, normal = c.normal } };
				toB.contacts = new[] { new ContactPoint { point = c.point, normal = Vector3.zero - c.normal } };
			}
			Deliver(c.a, message, toA);
			Deliver(c.b, message, toB);
		}

		static void SendTrigger(string message, Contact c)
		{
			Deliver(c.a, message, c.b);
			Deliver(c.b, message, c.a);
		}

		// To the behaviours of the collider's GameObject, and of its Rigidbody's GameObject when that is another one.
		static void Deliver(Collider self, string message, object arg)
		{
			if (IsNullC(self) || self.gameObject.destroyed) return;
			GameObject g = self.gameObject;
			Deliver(g, message, arg);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && !ReferenceEquals(rb.gameObject, g)) Deliver(rb.gameObject, message, arg);
		}

		static void Deliver(GameObject g, string message, object arg)
		{
			foreach (Component comp in g.components.ToArray())
				if (comp is MonoBehaviour mb && !mb.destroyed) Engine.Invoke(mb, message, new[] { arg });
		}
	}
}
