// Stand-in of the Unity engine (UnityEngine.Texture2D), written from the callers in src/.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		internal TextureFormat m_Format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			m_Format = textureFormat;
		}

		// AssetBundle's .png entries: the size comes from the PNG header, the pixels stay blank
		internal static Texture2D FromPng(string name, byte[] png)
		{
			var t = new Texture2D(0, 0);
			t.name = name;
			t.LoadImage(png);
			return t;
		}

		// Reads the image size from a PNG header; the pixels are not decoded (blank). Anything else
		// fails like Unity's, leaving an 8x8 texture.
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G'
				&& data[12] == (byte)'I' && data[13] == (byte)'H' && data[14] == (byte)'D' && data[15] == (byte)'R')
			{
				int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				m_Width = w;
				m_Height = h;
				m_Pixels = null;
				m_Fill = Color.clear;
				return true;
			}
			m_Width = 8;
			m_Height = 8;
			m_Pixels = null;
			return false;
		}

		public void Apply() { }

		// Copies a rectangle of the active render target (RenderTexture.active, or the screen) into
		// this texture at (destX, destY); y counts from the bottom, as in Unity.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Texture from = RenderTexture.Target();
			int sx0 = (int)source.x, sy0 = (int)source.y, w = (int)source.width, h = (int)source.height;
			if (from.m_Pixels == null && m_Pixels == null && destX == 0 && destY == 0 && w >= m_Width && h >= m_Height
				&& sx0 >= 0 && sy0 >= 0 && sx0 + w <= from.m_Width && sy0 + h <= from.m_Height)
			{
				m_Fill = from.m_Fill;
				return;
			}
			byte[] dst = Pixels();
			for (int y = 0; y < h; y++)
			{
				int sy = sy0 + y, dy = destY + y;
				if (sy < 0 || sy >= from.m_Height || dy < 0 || dy >= m_Height) continue;
				for (int x = 0; x < w; x++)
				{
					int sx = sx0 + x, dx = destX + x;
					if (sx < 0 || sx >= from.m_Width || dx < 0 || dx >= m_Width) continue;
					int di = (dy * m_Width + dx) * 4;
					if (from.m_Pixels != null) Buffer.BlockCopy(from.m_Pixels, (sy * from.m_Width + sx) * 4, dst, di, 4);
					else { dst[di] = ToByte(from.m_Fill.r); dst[di + 1] = ToByte(from.m_Fill.g); dst[di + 2] = ToByte(from.m_Fill.b); dst[di + 3] = ToByte(from.m_Fill.a); }
				}
			}
		}

		// A real PNG of the pixels: RGB for an RGB24 texture, RGBA otherwise; top row first.
		public byte[] EncodeToPNG()
		{
			bool alpha = m_Format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3, w = m_Width, h = m_Height;
			byte[] px = Pixels();
			var raw = new byte[(w * bpp + 1) * h];
			int o = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				raw[o++] = 0;   // filter: none
				for (int x = 0; x < w; x++)
				{
					int i = (y * w + x) * 4;
					raw[o++] = px[i]; raw[o++] = px[i + 1]; raw[o++] = px[i + 2];
					if (alpha) raw[o++] = px[i + 3];
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)w);
			BigEndian(ihdr, 4, (uint)h);
			ihdr[8] = 8;                       // bit depth
			ihdr[9] = (byte)(alpha ? 6 : 2);   // colour type: RGBA / RGB
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", Zlib(raw));
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static byte[] Zlib(byte[] data)
		{
			var ms = new MemoryStream();
			ms.WriteByte(0x78);
			ms.WriteByte(0x9C);
			using (var d = new DeflateStream(ms, CompressionMode.Compress, true)) d.Write(data, 0, data.Length);
			uint a = 1, b = 0;
			foreach (byte x in data)
			{
				a = (a + x) % 65521;
				b = (b + a) % 65521;
			}
			var adler = new byte[4];
			BigEndian(adler, 0, (b << 16) | a);
			ms.Write(adler, 0, 4);
			return ms.ToArray();
		}

		static uint[] s_Crc;

		static uint Crc(byte[] type, byte[] data)
		{
			if (s_Crc == null)
			{
				var t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				s_Crc = t;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte x in type) crc = s_Crc[(crc ^ x) & 0xFF] ^ (crc >> 8);
			foreach (byte x in data) crc = s_Crc[(crc ^ x) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var len = new byte[4];
			BigEndian(len, 0, (uint)data.Length);
			s.Write(len, 0, 4);
			var t = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			var crc = new byte[4];
			BigEndian(crc, 0, Crc(t, data));
			s.Write(crc, 0, 4);
		}
	}
}
