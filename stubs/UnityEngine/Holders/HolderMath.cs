// Part of the Unity engine stand-in: small vector helpers for the holders (internal plumbing, not Unity API).
using System;

namespace UnityEngine
{
	internal static class HolderMath
	{
		internal static float Axis(Vector3 v, int i) => i == 0 ? v.x : (i == 1 ? v.y : v.z);

		internal static Vector3 WithAxis(Vector3 v, int i, float value)
		{
			if (i == 0) v.x = value;
			else if (i == 1) v.y = value;
			else v.z = value;
			return v;
		}

		internal static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		internal static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

		internal static Bounds FromMinMax(Vector3 mn, Vector3 mx) => new Bounds((mn + mx) * 0.5f, mx - mn);

		internal static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amn = a.min, amx = a.max, bmn = b.min, bmx = b.max;
			return amn.x <= bmx.x && amx.x >= bmn.x && amn.y <= bmx.y && amx.y >= bmn.y && amn.z <= bmx.z && amx.z >= bmn.z;
		}

		// the AABB of a local box (center, size) under a transform
		internal static Bounds TransformBox(Transform t, Vector3 center, Vector3 size)
		{
			Matrix4x4 m = t.localToWorldMatrix;
			Vector3 e = size * 0.5f;
			Vector3 mn = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), mx = -mn;
			for (int i = 0; i < 8; i++)
			{
				var p = m.MultiplyPoint3x4(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z));
				mn = Min(mn, p);
				mx = Max(mx, p);
			}
			return FromMinMax(mn, mx);
		}
	}
}
