// Stand-in of the Unity engine (UnityEngine.Camera), written from the callers in src/.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Renders nothing; EngineLoop.RenderCameras sends its scripts the render messages each frame.
	public sealed class Camera : Behaviour
	{
		internal float m_FieldOfView = 60f;
		internal float m_Near = 0.3f;
		internal float m_Far = 1000f;
		internal float m_Depth;
		internal RenderTexture m_TargetTexture;
		internal RenderTexture m_TargetColor;   // SetTargetBuffers

		public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
		public float nearClipPlane { get => m_Near; set => m_Near = value; }
		public float farClipPlane { get => m_Far; set => m_Far = value; }
		public float depth { get => m_Depth; set => m_Depth = value; }

		public RenderTexture targetTexture
		{
			get => m_TargetTexture;
			set { m_TargetTexture = value; m_TargetColor = null; }
		}

		public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer)
		{
			m_TargetTexture = null;
			m_TargetColor = colorBuffer.m_Texture;
		}

		// the first enabled camera tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (var c in AllEnabled())
					if (c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		// a cube map "render": the faces stay as they are
		public bool RenderToCubemap(Cubemap cubemap, int faceMask) => cubemap != null && isActiveAndEnabled;

		// pixel coordinates from the bottom left, z = distance in front of the camera (world units)
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Texture t = Target();
			float w = t.m_Width, h = t.m_Height;
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = h > 0f ? w / h : 1f;
			if (Math.Abs(v.z) < 1e-7f) v.z = v.z < 0f ? -1e-7f : 1e-7f;
			float nx = v.x / (v.z * tan * aspect), ny = v.y / (v.z * tan);
			return new Vector3((nx + 1f) * 0.5f * w, (ny + 1f) * 0.5f * h, v.z);
		}

		// ---------------------------------------------------------------- plumbing
		// where this camera draws: its target texture, the colour buffer it was given, or the screen
		internal Texture Target()
		{
			if (m_TargetTexture != null) return m_TargetTexture;
			if (m_TargetColor != null) return m_TargetColor;
			return RenderTexture.ScreenBuffer();
		}

		internal RenderTexture TargetRT => m_TargetTexture != null ? m_TargetTexture : m_TargetColor;

		// enabled cameras of active objects, by depth (stable)
		internal static List<Camera> AllEnabled()
		{
			var l = new List<Camera>();
			foreach (var o in EngineLoop.FindSceneObjects(typeof(Camera), false))
			{
				var c = (Camera)o;
				if (c.m_Enabled) l.Add(c);
			}
			var sorted = new List<Camera>(l.Count);
			foreach (var c in l)
			{
				int i = sorted.Count;
				while (i > 0 && sorted[i - 1].m_Depth > c.m_Depth) i--;
				sorted.Insert(i, c);
			}
			return sorted;
		}
	}
}
