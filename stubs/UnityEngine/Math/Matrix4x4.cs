// Stand-in of the Unity engine (UnityEngine.Matrix4x4), written from the callers in src/.
using System;

namespace UnityEngine
{
	// Column vectors: p' = M * p; mRC = row R, column C.
	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 c0 = q * new Vector3(s.x, 0f, 0f), c1 = q * new Vector3(0f, s.y, 0f), c2 = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4
			{
				m00 = c0.x, m10 = c0.y, m20 = c0.z,
				m01 = c1.x, m11 = c1.y, m21 = c1.z,
				m02 = c2.x, m12 = c2.y, m22 = c2.z,
				m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f
			};
		}

		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

		float Get(int r, int c)
		{
			switch (c * 4 + r)
			{
				case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
				case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
				case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
				case 12: return m03; case 13: return m13; case 14: return m23; default: return m33;
			}
		}

		static Matrix4x4 FromArray(double[] a)
		{
			return new Matrix4x4
			{
				m00 = (float)a[0], m10 = (float)a[1], m20 = (float)a[2], m30 = (float)a[3],
				m01 = (float)a[4], m11 = (float)a[5], m21 = (float)a[6], m31 = (float)a[7],
				m02 = (float)a[8], m12 = (float)a[9], m22 = (float)a[10], m32 = (float)a[11],
				m03 = (float)a[12], m13 = (float)a[13], m23 = (float)a[14], m33 = (float)a[15]
			};
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var r = new double[16];
			for (int c = 0; c < 4; c++)
				for (int i = 0; i < 4; i++)
				{
					double s = 0;
					for (int k = 0; k < 4; k++) s += (double)a.Get(i, k) * b.Get(k, c);
					r[c * 4 + i] = s;
				}
			return FromArray(r);
		}

		// general inverse by Gauss-Jordan elimination; a singular matrix gives zero, as Unity
		public Matrix4x4 inverse
		{
			get
			{
				var m = new double[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++) m[r, c] = Get(r, c);
					m[r, 4 + r] = 1;
				}
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int r = c + 1; r < 4; r++) if (Math.Abs(m[r, c]) > Math.Abs(m[p, c])) p = r;
					if (Math.Abs(m[p, c]) < 1e-12) return new Matrix4x4();
					if (p != c) for (int k = 0; k < 8; k++) { double t = m[c, k]; m[c, k] = m[p, k]; m[p, k] = t; }
					double d = m[c, c];
					for (int k = 0; k < 8; k++) m[c, k] /= d;
					for (int r = 0; r < 4; r++)
					{
						if (r == c || m[r, c] == 0) continue;
						double f = m[r, c];
						for (int k = 0; k < 8; k++) m[r, k] -= f * m[c, k];
					}
				}
				var a = new double[16];
				for (int c = 0; c < 4; c++) for (int r = 0; r < 4; r++) a[c * 4 + r] = m[r, 4 + c];
				return FromArray(a);
			}
		}

		/// <summary>
		/// Internal here, so only code inside the stub assembly can call it, while Unity's
		/// Matrix4x4.MultiplyPoint3x4 is public.
		/// </summary>
		internal Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
			m00 * p.x + m01 * p.y + m02 * p.z + m03,
			m10 * p.x + m11 * p.y + m12 * p.z + m13,
			m20 * p.x + m21 * p.y + m22 * p.z + m23);
	}
}
