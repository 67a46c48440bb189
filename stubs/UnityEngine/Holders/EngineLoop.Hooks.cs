// Part of the Unity engine stand-in: the frame loop's physics, camera and audio steps (internal plumbing, not Unity API).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		static partial void PhysicsStep() => HolderSteps.Contacts();
		static partial void RenderCameras() => HolderSteps.Render();
		static partial void AdvanceAudio(float dt) => AudioSource.Advance(dt);
	}

	// the steps' work, apart from the frame loop's own members
	internal static class HolderSteps
	{
		// ================================================================ physics
		struct Pair
		{
			public Collider A, B;
			public Pair(Collider a, Collider b) { A = a; B = b; }
		}

		sealed class PairEq : IEqualityComparer<Pair>
		{
			public bool Equals(Pair x, Pair y) => (ReferenceEquals(x.A, y.A) && ReferenceEquals(x.B, y.B)) || (ReferenceEquals(x.A, y.B) && ReferenceEquals(x.B, y.A));
			public int GetHashCode(Pair p) => RuntimeHelpers.GetHashCode(p.A) ^ RuntimeHelpers.GetHashCode(p.B);
		}

		static HashSet<Pair> s_Contacts = new HashSet<Pair>(new PairEq());

		// Colliders whose world bounds overlap, one side with a Rigidbody (on itself or a parent), are
		// in contact: OnCollisionEnter/Stay/Exit(Collision) to both sides, or OnTriggerEnter(Collider)
		// when either is a trigger.
		internal static void Contacts()
		{
			var cols = Physics.Colliders();
			int n = cols.Count;
			var bounds = new Bounds[n];
			var bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				bounds[i] = cols[i].WorldBounds();
				bodies[i] = cols[i].Body();
			}
			var now = new HashSet<Pair>(new PairEq());
			for (int i = 0; i < n; i++)
			{
				if (bodies[i] == null) continue;
				for (int j = 0; j < n; j++)
				{
					if (j == i || (bodies[j] != null && j < i)) continue;            // each pair once
					if (bodies[j] != null && ReferenceEquals(bodies[i], bodies[j])) continue;   // same body
					if (!HolderMath.Overlap(bounds[i], bounds[j])) continue;
					now.Add(new Pair(cols[i], cols[j]));
				}
			}
			foreach (var p in now)
			{
				bool trigger = p.A.m_IsTrigger || p.B.m_IsTrigger;
				if (s_Contacts.Contains(p))
				{
					if (!trigger) Collide(p, "OnCollisionStay");
				}
				else if (trigger)
				{
					Notify(p.A, "OnTriggerEnter", p.B);
					Notify(p.B, "OnTriggerEnter", p.A);
				}
				else Collide(p, "OnCollisionEnter");
			}
			foreach (var p in s_Contacts)
			{
				if (now.Contains(p)) continue;
				// a contact that ends because a side went away (destroyed, disabled) sends nothing, as in Unity
				if (!p.A.Active || !p.B.Active || p.A.m_IsTrigger || p.B.m_IsTrigger) continue;
				Collide(p, "OnCollisionExit");
			}
			s_Contacts = now;
		}

		static void Collide(Pair p, string message)
		{
			Bounds a = p.A.WorldBounds(), b = p.B.WorldBounds();
			Vector3 mn = HolderMath.Max(a.min, b.min), mx = HolderMath.Min(a.max, b.max);
			Vector3 point = (mn + mx) * 0.5f;
			Vector3 normal = Normal(a, b, mx - mn);   // pushes A away from B
			Notify(p.A, message, new Collision { m_Collider = p.B, m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = normal, m_This = p.A, m_Other = p.B } } });
			Notify(p.B, message, new Collision { m_Collider = p.A, m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = -normal, m_This = p.B, m_Other = p.A } } });
		}

		// along the axis of least overlap
		static Vector3 Normal(Bounds a, Bounds b, Vector3 overlap)
		{
			int axis = 0;
			for (int i = 1; i < 3; i++) if (HolderMath.Axis(overlap, i) < HolderMath.Axis(overlap, axis)) axis = i;
			return HolderMath.WithAxis(Vector3.zero, axis, HolderMath.Axis(a.center, axis) >= HolderMath.Axis(b.center, axis) ? 1f : -1f);
		}

		// to the collider's object, and to its Rigidbody's object when that is another one
		static void Notify(Collider c, string message, object arg)
		{
			if (c.m_Destroyed || c.gameObject == null) return;
			c.gameObject.Message(message, arg);
			var rb = c.Body();
			if (rb != null && !ReferenceEquals(rb.gameObject, c.gameObject)) rb.gameObject.Message(message, arg);
		}

		// ================================================================ cameras
		static readonly Dictionary<Type, bool> s_HasRenderImage = new Dictionary<Type, bool>();

		// Each enabled camera of an active object, by depth, "renders": its scripts get OnPreCull,
		// OnPreRender, OnPostRender and OnRenderImage(src, dst), with RenderTexture.active set to the
		// camera's target (null: the screen) meanwhile.
		internal static void Render()
		{
			foreach (var cam in Camera.AllEnabled())
			{
				if (cam.m_Destroyed || !cam.isActiveAndEnabled) continue;
				GameObject go = cam.gameObject;
				RenderTexture.active = cam.TargetRT;
				go.Message("OnPreCull");
				go.Message("OnPreRender");
				go.Message("OnPostRender");
				if (HasRenderImage(go))
				{
					Texture target = cam.Target();
					RenderTexture dst = cam.TargetRT;
					RenderTexture src = RenderTexture.GetTemporary(target.m_Width, target.m_Height, 24, RenderTextureFormat.ARGB32);
					Texture.CopyPixels(target, src);
					RenderTexture.active = src;
					go.Message("OnRenderImage", src, dst);
					RenderTexture.ReleaseTemporary(src);
				}
				RenderTexture.active = null;
			}
		}

		static bool HasRenderImage(GameObject go)
		{
			foreach (var c in go.m_Components)
			{
				var mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed || !mb.m_Enabled) continue;
				Type t = mb.GetType();
				if (!s_HasRenderImage.TryGetValue(t, out bool has))
				{
					for (var b = t; b != null && b != typeof(MonoBehaviour) && !has; b = b.BaseType)
						foreach (var m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (m.Name == "OnRenderImage" && m.GetParameters().Length == 2) { has = true; break; }
					s_HasRenderImage[t] = has;
				}
				if (has) return true;
			}
			return false;
		}
	}
}
