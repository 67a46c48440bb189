// Stand-in of the Unity engine (UnityEngine.Texture, Cubemap, FilterMode, TextureWrapMode, TextureFormat), written from the callers in src/.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Textures hold their size, filter and wrap settings and an RGBA buffer that stays null,
	/// meaning one fill colour, until Pixels builds it; Fill and Resize drop the buffer, and
	/// CopyPixels scales by nearest pixel.
	/// </summary>
	public enum FilterMode { Point = 0, Bilinear = 1 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

	public class Cubemap : Texture
	{
		/// <summary>
		/// The format and mipmap arguments are ignored in this stub, while Unity's Cubemap keeps
		/// them.
		/// </summary>
		public Cubemap(int width, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = width;
		}
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		internal FilterMode m_FilterMode = FilterMode.Bilinear;
		internal TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;

		// Pixels, bottom row first (Unity's texture origin), 4 bytes RGBA each. null: every pixel is
		// m_Fill (a blank or cleared texture needs no buffer).
		internal byte[] m_Pixels;
		internal Color m_Fill = Color.clear;

		internal Texture() { }

		public virtual int width { get => m_Width; set => Resize(value, m_Height); }
		public virtual int height { get => m_Height; set => Resize(m_Width, value); }
		public FilterMode filterMode { get => m_FilterMode; set => m_FilterMode = value; }
		public TextureWrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }

		internal virtual void Resize(int w, int h)
		{
			if (w == m_Width && h == m_Height) return;
			m_Width = Math.Max(0, w);
			m_Height = Math.Max(0, h);
			m_Pixels = null;
		}

		internal override Object CloneAsset()
		{
			var c = (Texture)base.CloneAsset();
			if (m_Pixels != null) c.m_Pixels = (byte[])m_Pixels.Clone();
			return c;
		}

		// ---------------------------------------------------------------- pixel plumbing
		internal static byte ToByte(float f) => (byte)(Mathf.Clamp01(f) * 255f + 0.5f);

		internal byte[] Pixels()
		{
			if (m_Pixels == null)
			{
				m_Pixels = new byte[m_Width * m_Height * 4];
				byte r = ToByte(m_Fill.r), g = ToByte(m_Fill.g), b = ToByte(m_Fill.b), a = ToByte(m_Fill.a);
				if (r != 0 || g != 0 || b != 0 || a != 0)
					for (int i = 0; i < m_Pixels.Length; i += 4) { m_Pixels[i] = r; m_Pixels[i + 1] = g; m_Pixels[i + 2] = b; m_Pixels[i + 3] = a; }
			}
			return m_Pixels;
		}

		internal void Fill(Color c)
		{
			m_Pixels = null;
			m_Fill = c;
		}

		// copies src's pixels onto dst, scaled to dst's size (nearest pixel)
		internal static void CopyPixels(Texture src, Texture dst)
		{
			if (src == null || dst == null || ReferenceEquals(src, dst)) return;
			if (src.m_Pixels == null)
			{
				dst.Fill(src.m_Fill);
				return;
			}
			if (src.m_Width == dst.m_Width && src.m_Height == dst.m_Height)
			{
				dst.m_Pixels = (byte[])src.m_Pixels.Clone();
				return;
			}
			var d = new byte[dst.m_Width * dst.m_Height * 4];
			for (int y = 0; y < dst.m_Height; y++)
			{
				int sy = (int)((long)y * src.m_Height / Math.Max(1, dst.m_Height));
				for (int x = 0; x < dst.m_Width; x++)
				{
					int sx = (int)((long)x * src.m_Width / Math.Max(1, dst.m_Width));
					Buffer.BlockCopy(src.m_Pixels, (sy * src.m_Width + sx) * 4, d, (y * dst.m_Width + x) * 4, 4);
				}
			}
			dst.m_Pixels = d;
		}
	}
}
