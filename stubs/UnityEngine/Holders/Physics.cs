// Stand-in of the Unity engine (UnityEngine.Physics, Collider, BoxCollider, SphereCollider, MeshCollider, Rigidbody, Collision, ContactPoint, RaycastHit), written from the callers in src/.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A collider's shape is its box (BoxCollider; MeshCollider: the mesh's bounds) or sphere: rays and
	// segments are tested against that shape, and overlapping world bounds are "in contact"
	// (EngineLoop.PhysicsStep).
	public class Collider : Component
	{
		internal bool m_Enabled = true;
		internal bool m_IsTrigger = false;

		// every collider made (scene and prefab); Physics.Colliders picks the live scene ones
		internal static readonly List<Collider> s_All = new List<Collider>();

		public Collider() { s_All.Add(this); }

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }

		// world bounds; empty when the collider is disabled or its object inactive, as in Unity
		public Bounds bounds => Active ? WorldBounds() : new Bounds(Vector3.zero, Vector3.zero);

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 mn = b.min, mx = b.max;
			return new Vector3(Mathf.Clamp(position.x, mn.x, mx.x), Mathf.Clamp(position.y, mn.y, mx.y), Mathf.Clamp(position.z, mn.z, mx.z));
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!Active) return false;
			Vector3 d = ray.direction;
			float dl = d.magnitude;
			if (dl <= 0f) return false;
			d /= dl;
			if (!RayHit(ray.origin, d, maxDistance, out float t, out Vector3 n)) return false;
			hitInfo = Physics.Hit(this, ray.origin + d * t, n, t);
			return true;
		}

		internal bool Active => m_Enabled && !m_Destroyed && gameObject != null && gameObject.activeInHierarchy;

		internal virtual Bounds WorldBounds()
		{
			LocalBox(out Vector3 c, out Vector3 s);
			return HolderMath.TransformBox(transform, c, s);
		}

		// the shape as a box in the collider's local space
		internal virtual void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.zero;
		}

		// First entry of a ray (unit direction) into the shape within (0, maxDistance]; a ray that
		// starts inside does not hit, as in Unity. The box is tested in its own space, so rotation and
		// scale count.
		internal virtual bool RayHit(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			LocalBox(out Vector3 c, out Vector3 size);
			Matrix4x4 inv = transform.localToWorldMatrix.inverse;
			Vector3 q0 = inv.MultiplyPoint3x4(origin), q1 = inv.MultiplyPoint3x4(origin + dir * maxDistance);
			var box = new Bounds(c, size);
			if (!Physics.Slab(box, q0, q1 - q0, 1f, out float s, out Vector3 ln)) return false;
			t = s * maxDistance;
			Vector3 wn = transform.rotation * ln;
			float m = wn.magnitude;
			normal = m > 0f ? wn / m : ln;
			return true;
		}

		// the Rigidbody this collider moves with: on its object or a parent
		internal Rigidbody Body()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				var rb = t.gameObject.GetComponent<Rigidbody>();
				if (rb != null) return rb;
			}
			return null;
		}
	}

	public class BoxCollider : Collider
	{
		internal Vector3 m_Center = Vector3.zero;
		internal Vector3 m_Size = Vector3.one;

		public Vector3 center => m_Center;
		public Vector3 size => m_Size;

		internal override void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = m_Center;
			size = m_Size;
		}
	}

	public class SphereCollider : Collider
	{
		internal Vector3 m_Center = Vector3.zero;
		internal float m_Radius = 0.5f;

		public float radius { get => m_Radius; set => m_Radius = value; }

		void World(out Vector3 c, out float r)
		{
			Vector3 s = transform.lossyScale;
			r = m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			c = transform.localToWorldMatrix.MultiplyPoint3x4(m_Center);
		}

		internal override Bounds WorldBounds()
		{
			World(out Vector3 c, out float r);
			return new Bounds(c, new Vector3(r, r, r) * 2f);
		}

		internal override bool RayHit(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			World(out Vector3 c, out float r);
			Vector3 oc = origin - c;
			float b = oc.x * dir.x + oc.y * dir.y + oc.z * dir.z;
			float cc = oc.x * oc.x + oc.y * oc.y + oc.z * oc.z - r * r;
			if (cc <= 0f) return false;              // starts inside
			float disc = b * b - cc;
			if (disc < 0f) return false;
			t = -b - (float)Math.Sqrt(disc);
			if (t <= 0f || t > maxDistance) return false;
			normal = (origin + dir * t - c) / r;
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		internal Mesh m_SharedMesh = null;

		internal override void LocalBox(out Vector3 center, out Vector3 size)
		{
			if (m_SharedMesh == null) { base.LocalBox(out center, out size); return; }
			center = m_SharedMesh.m_Bounds.center;
			size = m_SharedMesh.m_Bounds.size;
		}
	}

	// marks what moves under physics: contacts are reported only where one side has a Rigidbody
	public class Rigidbody : Component
	{
	}

	public class Collision
	{
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts;

		public GameObject gameObject => m_Collider != null ? m_Collider.gameObject : null;
		public ContactPoint[] contacts => m_Contacts;
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This, m_Other;

		public Vector3 point => m_Point;
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;
		internal Collider m_Collider;

		public Vector3 point => m_Point;
	}

	public static class Physics
	{
		internal const int DefaultRaycastLayers = ~(1 << 2);   // all but "Ignore Raycast"

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) => Linecast(start, end, out hitInfo, DefaultRaycastLayers);

		// nearest collider on the segment; a shape that holds the start is not hit, as in Unity
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = default(RaycastHit);
			Vector3 d = end - start;
			float len = d.magnitude;
			if (len <= 0f) return false;
			d /= len;
			bool any = false;
			float best = float.MaxValue;
			foreach (var c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.RayHit(start, d, len, out float t, out Vector3 n) || t >= best) continue;
				best = t;
				hitInfo = Hit(c, start + d * t, n, t);
				any = true;
			}
			return any;
		}

		// ---------------------------------------------------------------- plumbing
		internal static RaycastHit Hit(Collider c, Vector3 point, Vector3 normal, float distance)
			=> new RaycastHit { m_Point = point, m_Normal = normal, m_Distance = distance, m_Collider = c };

		// enabled colliders on active scene objects (not prefabs)
		internal static List<Collider> Colliders()
		{
			var l = new List<Collider>();
			Collider.s_All.RemoveAll(c => c.m_Destroyed);
			foreach (var c in Collider.s_All)
				if (!c.m_IsAsset && c.Active) l.Add(c);
			return l;
		}

		// slab test of origin + dir * t against a box, entering at t within (0, maxT]
		internal static bool Slab(Bounds b, Vector3 origin, Vector3 dir, float maxT, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			Vector3 mn = b.min, mx = b.max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float o = HolderMath.Axis(origin, i), d = HolderMath.Axis(dir, i), lo = HolderMath.Axis(mn, i), hi = HolderMath.Axis(mx, i);
				if (Math.Abs(d) < 1e-12f)
				{
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin <= 0f || tmin > maxT) return false;
			t = tmin;
			normal = HolderMath.WithAxis(Vector3.zero, axis, HolderMath.Axis(dir, axis) > 0f ? -1f : 1f);
			return true;
		}
	}
}
