// Stand-in of the Unity engine (UnityEngine.RenderTexture, RenderTextureFormat, RenderBuffer), written from the callers in src/.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1 }

	// a colour or depth buffer of a render texture (SetTargetBuffers)
	public struct RenderBuffer
	{
		internal RenderTexture m_Texture;
		internal bool m_Depth;
	}

	// Holds its size, depth, format and a pixel buffer (blank until something clears or blits into it).
	public class RenderTexture : Texture
	{
		internal int m_Depth;
		internal RenderTextureFormat m_Format;
		internal bool m_Created;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			m_Depth = depth;
			m_Format = format;
			m_WrapMode = TextureWrapMode.Clamp;
		}

		public RenderTextureFormat format => m_Format;

		public RenderBuffer colorBuffer => new RenderBuffer { m_Texture = this };
		public RenderBuffer depthBuffer => new RenderBuffer { m_Texture = this, m_Depth = true };

		public bool Create()
		{
			m_Created = true;
			return true;
		}

		public void Release()
		{
			m_Created = false;
			m_Pixels = null;
			m_Fill = Color.clear;
		}

		// ---------------------------------------------------------------- active target
		// what Graphics.SetRenderTarget / Blit / a rendering camera made current; null = the screen
		internal static RenderTexture active;

		static Texture s_Screen;

		// the screen's pixels (the back buffer), sized as the Screen
		internal static Texture ScreenBuffer()
		{
			if (s_Screen == null) s_Screen = new Texture { m_Fill = Color.black };
			if (s_Screen.m_Width != Screen.width || s_Screen.m_Height != Screen.height) s_Screen.Resize(Screen.width, Screen.height);
			return s_Screen;
		}

		// the texture a draw goes to: the active render texture or the screen
		internal static Texture Target() => active != null ? active : ScreenBuffer();

		// ---------------------------------------------------------------- temporaries
		static readonly List<RenderTexture> s_Free = new List<RenderTexture>();

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			for (int i = 0; i < s_Free.Count; i++)
			{
				var t = s_Free[i];
				if (t.m_Width == width && t.m_Height == height && t.m_Depth == depthBuffer && t.m_Format == format)
				{
					s_Free.RemoveAt(i);
					return t;
				}
			}
			var n = new RenderTexture(width, height, depthBuffer, format);
			n.m_Created = true;
			return n;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !s_Free.Contains(temp)) s_Free.Add(temp);
		}
	}
}
