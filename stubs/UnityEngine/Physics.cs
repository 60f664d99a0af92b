// Stand-in for Unity's physics queries and contacts: sphere and box colliders, layer masks, raycasts, sphere casts, overlaps, OnCollisionEnter; Rigidbody is plain state (plain engine stand-in, not the real engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	// A collider in world space: a sphere (c, r) or an oriented box (c, half, q).
	internal struct Shape
	{
		public bool box;
		public Vector3 c, half;
		public float r;
		public Quaternion q;
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger = false;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } }
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.m_Parent) { Rigidbody rb = t.m_GO.GetComponent<Rigidbody>(); if (rb != null) return rb; } return null; }
		}
		internal bool Usable { get { return m_Enabled && !m_Destroyed && !m_GO.m_Asset && m_GO.activeInHierarchy; } }
		internal virtual Shape World() { return new Shape { c = transform.position, q = Quaternion.identity }; }
		// As in Unity, a collider that was deactivated comes back with no ignored pairs.
		internal override void OnLive() { Physics.Forget(this); }
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		internal override Shape World()
		{
			Vector3 s = transform.lossyScale;
			float k = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return new Shape { c = transform.TransformPoint(m_Center), r = m_Radius * k, q = Quaternion.identity };
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		internal override Shape World()
		{
			Vector3 s = transform.lossyScale;
			Vector3 h = Vector3.Scale(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)), m_Size) * 0.5f;
			return new Shape { box = true, c = transform.TransformPoint(m_Center), half = h, q = transform.rotation };
		}
	}

	public class Rigidbody : Component
	{
		[SerializeField] float m_Mass = 1f;
		[SerializeField] bool m_UseGravity = true;
		public Vector3 velocity, angularVelocity;
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public Vector3 position { get { return transform.position; } }
		// Forces only change the plain velocities: nothing is simulated.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = position - explosionPosition;
			float k = explosionRadius > 0f ? 1f - d.magnitude / explosionRadius : 1f;
			// Upward lift is added to the push direction here, while Unity instead lowers the
			// apparent explosion point by upwardsModifier. The distance is also taken from the
			// body's position, not from the nearest point of its colliders as in Unity.
			if (k > 0f) AddForce((d.normalized + Vector3.up * upwardsModifier).normalized * explosionForce * k, mode);
		}
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			float m = m_Mass > 0f ? m_Mass : 1f;
			switch (mode)
			{
				case ForceMode.Impulse: return f / m;
				case ForceMode.VelocityChange: return f;
				case ForceMode.Acceleration: return f * Time.deltaTime;
				// Force and Acceleration scale by the frame's Time.deltaTime, whereas Unity
				// applies them over its fixed physics step.
				default: return f / m * Time.deltaTime;
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
	}

	public struct ContactPoint
	{
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	// What OnCollisionEnter receives: the other side of the contact.
	public class Collision
	{
		/// <summary>
		/// Only the other collider is filled in here. Unity's Collision also carries contact
		/// points, relative velocity, impulse and the other GameObject.
		/// </summary>
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1;
		static readonly HashSet<long> ignored = new HashSet<long>();
		static HashSet<long> touching = new HashSet<long>();

		internal static void Clear() { ignored.Clear(); touching.Clear(); }
		static long Key(Collider a, Collider b)
		{
			int x = Mathf.Min(a.m_Id, b.m_Id), y = Mathf.Max(a.m_Id, b.m_Id);
			return ((long)x << 32) | (uint)y;
		}
		internal static void Forget(Collider c)
		{
			ignored.RemoveWhere(k => (int)(k >> 32) == c.m_Id || (int)(uint)k == c.m_Id);
		}
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 == null || collider2 == null) return;
			if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
		}

		static List<Collider> Live(int mask)
		{
			List<Collider> l = new List<Collider>();
			foreach (Component c in EngineHost.comps)
			{
				Collider k = c as Collider;
				if (k != null && k.Usable && ((1 << k.m_GO.layer) & mask) != 0) l.Add(k);
			}
			return l;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit h;
			return Raycast(origin, direction, out h, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(Cast(origin, direction, 0f, maxDistance, layerMask), out hitInfo);
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, maxDistance, layerMask).ToArray();
		}
		// Colliders already touching the sphere at the start give distance 0, point zero and normal -direction.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, radius, maxDistance, layerMask).ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> l = new List<Collider>();
			Vector3 p;
			foreach (Collider k in Live(layerMask)) if (Dist(k.World(), position, out p) <= radius) l.Add(k);
			return l.ToArray();
		}

		static bool Nearest(List<RaycastHit> hits, out RaycastHit best)
		{
			best = default(RaycastHit);
			for (int i = 0; i < hits.Count; i++) if (i == 0 || hits[i].distance < best.distance) best = hits[i];
			return hits.Count > 0;
		}

		static List<RaycastHit> Cast(Vector3 o, Vector3 dir, float r, float maxDist, int mask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = dir.normalized;
			if (d == Vector3.zero) return hits;
			foreach (Collider k in Live(mask))
			{
				Shape s = k.World();
				float t;
				Vector3 p, n;
				if (r <= 0f)
				{
					if (!RayShape(s, o, d, out t, out n) || t > maxDist) continue;
					p = o + d * t;
				}
				else if (Dist(s, o, out p) <= r) { t = 0f; p = Vector3.zero; n = -d; }
				else if (!Sweep(s, o, d, r, maxDist, out t, out p, out n)) continue;
				hits.Add(new RaycastHit { point = p, normal = n, distance = t, collider = k });
			}
			return hits;
		}

		// Ray against a shape; an origin inside the shape gives no hit.
		static bool RayShape(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			t = 0f;
			n = Vector3.zero;
			if (!s.box)
			{
				Vector3 oc = o - s.c;
				float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - s.r * s.r, disc = b * b - cc;
				if (cc <= 0f || disc < 0f) return false;
				t = -b - Mathf.Sqrt(disc);
				if (t < 0f) return false;
				n = (o + d * t - s.c).normalized;
				return true;
			}
			Quaternion iq = Quaternion.Inverse(s.q);
			Vector3 lo = iq * (o - s.c), ld = iq * d;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(ld[i]) < 1e-9f) { if (Mathf.Abs(lo[i]) > s.half[i]) return false; continue; }
				float t1 = (-s.half[i] - lo[i]) / ld[i], t2 = (s.half[i] - lo[i]) / ld[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f) return false;
			t = tmin;
			Vector3 ln = Vector3.zero;
			ln[axis] = ld[axis] > 0f ? -1f : 1f;
			n = s.q * ln;
			return true;
		}

		// Distance from p to the shape (negative inside), with the nearest surface point.
		static float Dist(Shape s, Vector3 p, out Vector3 closest)
		{
			if (!s.box)
			{
				Vector3 v = p - s.c;
				float m = v.magnitude;
				closest = s.c + (m > 1e-6f ? v / m : Vector3.up) * s.r;
				return m - s.r;
			}
			Vector3 lp = Quaternion.Inverse(s.q) * (p - s.c);
			Vector3 q = new Vector3(Mathf.Clamp(lp.x, -s.half.x, s.half.x), Mathf.Clamp(lp.y, -s.half.y, s.half.y), Mathf.Clamp(lp.z, -s.half.z, s.half.z));
			closest = s.c + s.q * q;
			Vector3 dv = lp - q;
			if (dv.sqrMagnitude > 0f) return dv.magnitude;
			return Mathf.Max(Mathf.Abs(lp.x) - s.half.x, Mathf.Max(Mathf.Abs(lp.y) - s.half.y, Mathf.Abs(lp.z) - s.half.z));
		}

		// Sphere of radius r swept from o along d: the distance to the shape along the line is convex,
		// so the first touch is found by a ternary search for the minimum, then bisection.
		static bool Sweep(Shape s, Vector3 o, Vector3 d, float r, float maxDist, out float t, out Vector3 p, out Vector3 n)
		{
			t = 0f;
			p = n = Vector3.zero;
			Vector3 c;
			if (!s.box)
			{
				Shape big = s;
				big.r += r;
				if (!RayShape(big, o, d, out t, out n) || t > maxDist) return false;
				p = s.c + n * s.r;
				return true;
			}
			Vector3 oc = o - s.c;
			float reach = s.half.magnitude + r, b = Vector3.Dot(oc, d), disc = b * b - (Vector3.Dot(oc, oc) - reach * reach);
			if (disc < 0f) return false;
			float hi = Mathf.Min(maxDist, -b + Mathf.Sqrt(disc)), lo = 0f;
			if (hi < 0f) return false;
			for (int i = 0; i < 60; i++)
			{
				float a = lo + (hi - lo) / 3f, e = hi - (hi - lo) / 3f;
				if (Dist(s, o + d * a, out c) < Dist(s, o + d * e, out c)) hi = e; else lo = a;
			}
			float tm = (lo + hi) / 2f;
			if (Dist(s, o + d * tm, out c) > r) return false;
			lo = 0f;
			hi = tm;
			for (int i = 0; i < 50; i++)
			{
				float m = (lo + hi) / 2f;
				if (Dist(s, o + d * m, out c) > r) lo = m; else hi = m;
			}
			t = hi;
			Vector3 centre = o + d * t;
			Dist(s, centre, out p);
			n = (centre - p).normalized;
			if (n == Vector3.zero) n = -d;
			return true;
		}

		static bool Overlap(Shape a, Shape b, out Vector3 point)
		{
			if (!a.box) return Dist(b, a.c, out point) <= a.r;
			if (!b.box) return Dist(a, b.c, out point) <= b.r;
			point = (a.c + b.c) * 0.5f;
			Vector3[] ax = { a.q * Vector3.right, a.q * Vector3.up, a.q * Vector3.forward };
			Vector3[] bx = { b.q * Vector3.right, b.q * Vector3.up, b.q * Vector3.forward };
			List<Vector3> axes = new List<Vector3>(ax);
			axes.AddRange(bx);
			foreach (Vector3 u in ax) foreach (Vector3 v in bx) axes.Add(Vector3.Cross(u, v));
			Vector3 between = b.c - a.c;
			foreach (Vector3 l in axes)
			{
				if (l.sqrMagnitude < 1e-8f) continue;
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++) { ra += a.half[i] * Mathf.Abs(Vector3.Dot(ax[i], l)); rb += b.half[i] * Mathf.Abs(Vector3.Dot(bx[i], l)); }
				if (Mathf.Abs(Vector3.Dot(between, l)) > ra + rb) return false;
			}
			return true;
		}

		// Each frame: a Rigidbody's colliders that start to overlap another collider send
		// OnCollisionEnter (OnTriggerEnter for triggers) to both sides.
		internal static void StepContacts()
		{
			List<Collider> all = Live(AllLayers);
			HashSet<long> now = new HashSet<long>();
			List<ContactPoint> enters = new List<ContactPoint>();
			foreach (Component comp in EngineHost.comps.ToArray())
			{
				Rigidbody rb = comp as Rigidbody;
				if (rb == null || rb.m_Destroyed || rb.m_GO.m_Asset || !rb.m_GO.activeInHierarchy) continue;
				List<Collider> own = new List<Collider>(rb.GetComponentsInChildren<Collider>());
				foreach (Collider a in own)
				{
					if (!a.Usable) continue;
					Shape sa = a.World();
					foreach (Collider b in all)
					{
						if (own.Contains(b)) continue;
						long key = Key(a, b);
						Vector3 point;
						if (ignored.Contains(key) || now.Contains(key) || !Overlap(sa, b.World(), out point)) continue;
						now.Add(key);
						if (!touching.Contains(key)) enters.Add(new ContactPoint { thisCollider = a, otherCollider = b });
					}
				}
			}
			// Pairs that stop overlapping simply drop out of touching. Unlike Unity, no
			// OnCollisionExit, OnTriggerExit or Stay message is ever sent.
			touching = now;
			foreach (ContactPoint cp in enters)
			{
				Enter(cp.thisCollider, cp.otherCollider);
				Enter(cp.otherCollider, cp.thisCollider);
			}
		}

		static void Enter(Collider self, Collider other)
		{
			if (!self.Usable || !other.Usable) return;
			Rigidbody rb = self.attachedRigidbody;
			GameObject target = rb != null ? rb.m_GO : self.m_GO;
			if (self.isTrigger || other.isTrigger) { EngineHost.Send(target, "OnTriggerEnter", new object[] { other }); return; }
			EngineHost.Send(target, "OnCollisionEnter", new object[] { new Collision { collider = other } });
		}
	}
}
