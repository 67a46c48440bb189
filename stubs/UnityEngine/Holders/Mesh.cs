// Stand-in of the Unity engine (UnityEngine.Mesh), written from the callers in src/.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		internal Vector3[] m_Vertices = new Vector3[0];
		internal Vector2[] m_UV = new Vector2[0];
		internal int[] m_Triangles = new int[0];
		internal Color[] m_Colors = new Color[0];
		internal Bounds m_Bounds;
		internal MeshFilter m_Owner;   // the filter this is the instance of (MeshFilter.mesh)

		public Vector3[] vertices
		{
			get => (Vector3[])m_Vertices.Clone();
			set => m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
		}

		public Vector2[] uv
		{
			get => (Vector2[])m_UV.Clone();
			set => m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone();
		}

		public int[] triangles
		{
			get => (int[])m_Triangles.Clone();
			// No index check here; Unity refuses triangles that reference vertices beyond the
			// vertex array and logs an error.
			set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); RecalculateBounds(); }
		}

		public Color[] colors
		{
			get => (Color[])m_Colors.Clone();
			// Any length is kept here, while Unity logs an error and ignores a colour array whose
			// length differs from the vertex count.
			set => m_Colors = value == null ? new Color[0] : (Color[])value.Clone();
		}

		// assigning triangles recalculates the bounds too, as in Unity
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
			Vector3 mn = m_Vertices[0], mx = mn;
			foreach (var v in m_Vertices)
			{
				mn = HolderMath.Min(mn, v);
				mx = HolderMath.Max(mx, v);
			}
			m_Bounds = HolderMath.FromMinMax(mn, mx);
		}

		internal override Object CloneAsset()
		{
			var c = (Mesh)base.CloneAsset();
			c.CopyArrays();
			c.m_Owner = null;
			return c;
		}

		internal Mesh Instance(MeshFilter owner)
		{
			var c = (Mesh)base.CloneAsset();
			c.CopyArrays();
			c.name = name + " Instance";
			c.m_Owner = owner;
			return c;
		}

		void CopyArrays()
		{
			m_Vertices = (Vector3[])m_Vertices.Clone();
			m_UV = (Vector2[])m_UV.Clone();
			m_Triangles = (int[])m_Triangles.Clone();
			m_Colors = (Color[])m_Colors.Clone();
		}
	}
}
