// Stand-in of the Unity engine (UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, ParticleSystemRenderer, SpriteRenderer, LineRenderer, TrailRenderer), written from the callers in src/.
namespace UnityEngine
{
	public class Renderer : Component
	{
		internal bool m_Enabled = true;
		internal Material[] m_Materials = new Material[0];
		internal int m_LightmapIndex = -1;
		internal Vector4 m_LightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set => SetSlot0(value);
		}

		public Material[] sharedMaterials
		{
			get => (Material[])m_Materials.Clone();
			set => SetAll(value);
		}

		// Like Unity, reading material(s) gives this renderer its own copy of each shared material
		// (once), so changes stay on this renderer.
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) return null;
				OwnSlot(0);
				return m_Materials[0];
			}
			set => SetSlot0(value);
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++) OwnSlot(i);
				return (Material[])m_Materials.Clone();
			}
			set => SetAll(value);
		}

		public int lightmapIndex { get => m_LightmapIndex; set => m_LightmapIndex = value; }
		public Vector4 lightmapScaleOffset { get => m_LightmapScaleOffset; set => m_LightmapScaleOffset = value; }

		// a material is this renderer's own once it was instanced for it (a clone of the renderer
		// makes its own on first use)
		void OwnSlot(int i)
		{
			Material m = m_Materials[i];
			if (m == null || ReferenceEquals(m.m_Owner, this)) return;
			m_Materials[i] = m.Instance(this);
		}

		void SetSlot0(Material m)
		{
			if (m_Materials.Length == 0) m_Materials = new Material[1];
			m_Materials[0] = m;
		}

		void SetAll(Material[] ms) => m_Materials = ms == null ? new Material[0] : (Material[])ms.Clone();
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		internal Transform[] m_Bones = new Transform[0];
		internal Bounds m_LocalBounds;

		public Bounds localBounds { get => m_LocalBounds; set => m_LocalBounds = value; }

		public Transform[] bones
		{
			get => (Transform[])m_Bones.Clone();
			set => m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone();
		}
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		internal Sprite m_Sprite;
		internal Color m_Color = Color.white;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
	}

	public sealed class LineRenderer : Renderer
	{
		internal Vector3[] m_Positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_Positions[index] = position;
		}
	}

	public sealed class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	public sealed class MeshFilter : Component
	{
		internal Mesh m_Mesh;

		public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }

		// like Unity, reading mesh gives this filter its own copy of a shared mesh (once)
		public Mesh mesh
		{
			get
			{
				if (m_Mesh != null && !ReferenceEquals(m_Mesh.m_Owner, this)) m_Mesh = m_Mesh.Instance(this);
				return m_Mesh;
			}
			set => m_Mesh = value;
		}
	}
}
