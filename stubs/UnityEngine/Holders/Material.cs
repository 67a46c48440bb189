// Stand-in of the Unity engine (UnityEngine.Material), written from the callers in src/.
using System.Collections.Generic;

namespace UnityEngine
{
	// A real property table: what is set by name or by id (Shader.PropertyToID) is read back either way.
	public class Material : Object
	{
		internal Shader m_Shader;
		internal Renderer m_Owner;   // the renderer this is the instance of (Renderer.material)
		internal int m_RenderQueue = -1;
		internal Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		internal Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();   // colours and vectors
		internal Dictionary<int, Matrix4x4> m_Matrices = new Dictionary<int, Matrix4x4>();
		internal Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
		internal Dictionary<int, Vector2> m_Offsets = new Dictionary<int, Vector2>();
		internal HashSet<string> m_Keywords = new HashSet<string>();
		internal Dictionary<string, string> m_Tags = new Dictionary<string, string>();

		public Material(Shader shader)
		{
			m_Shader = shader;
			name = "";
		}

		static int Id(string n) => Shader.PropertyToID(n);
		static readonly int s_Color = Shader.PropertyToID("_Color");
		static readonly int s_MainTex = Shader.PropertyToID("_MainTex");

		// the shader's own queue is unknown; -1 means "the shader's" (Geometry) as in Unity
		public int renderQueue
		{
			get => m_RenderQueue >= 0 ? m_RenderQueue : 2000;
			set => m_RenderQueue = value < -1 ? -1 : value;
		}

		public Color color { get => GetColor(s_Color); set => SetColor(s_Color, value); }

		public Texture mainTexture { get => GetTexture(s_MainTex); set => SetTexture(s_MainTex, value); }

		public Vector2 mainTextureOffset { get => GetTextureOffset(s_MainTex); set => SetTextureOffset(s_MainTex, value); }

		public void SetColor(string name, Color value) => SetColor(Id(name), value);
		public void SetColor(int nameID, Color value) => m_Vectors[nameID] = value;
		public Color GetColor(string name) => GetColor(Id(name));
		/// <summary>
		/// Any id is stored and read back here, whatever the shader has; Unity logs an error when
		/// the material's shader lacks the color property being read.
		/// </summary>
		public Color GetColor(int nameID) => m_Vectors.TryGetValue(nameID, out var v) ? (Color)v : default(Color);

		public void SetVector(string name, Vector4 value) => SetVector(Id(name), value);
		public void SetVector(int nameID, Vector4 value) => m_Vectors[nameID] = value;

		public void SetFloat(string name, float value) => SetFloat(Id(name), value);
		public void SetFloat(int nameID, float value) => m_Floats[nameID] = value;

		public void SetInt(int nameID, int value) => m_Floats[nameID] = value;

		public void SetMatrix(string name, Matrix4x4 value) => SetMatrix(Id(name), value);
		public void SetMatrix(int nameID, Matrix4x4 value) => m_Matrices[nameID] = value;

		public void SetTexture(string name, Texture value) => SetTexture(Id(name), value);
		public void SetTexture(int nameID, Texture value) => m_Textures[nameID] = value;
		internal Texture GetTexture(int nameID) => m_Textures.TryGetValue(nameID, out var t) ? t : null;

		public void SetTextureOffset(string name, Vector2 value) => SetTextureOffset(Id(name), value);
		public void SetTextureOffset(int nameID, Vector2 value) => m_Offsets[nameID] = value;
		public Vector2 GetTextureOffset(int nameID) => m_Offsets.TryGetValue(nameID, out var v) ? v : Vector2.zero;

		public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
		public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);

		public void SetOverrideTag(string tag, string val)
		{
			if (string.IsNullOrEmpty(val)) m_Tags.Remove(tag);
			else m_Tags[tag] = val;
		}

		// a copy with its own property tables (Instantiate, and a renderer's material instance)
		internal override Object CloneAsset()
		{
			var c = (Material)base.CloneAsset();
			c.CopyTables(this);
			c.m_Owner = null;
			return c;
		}

		internal Material Instance(Renderer owner)
		{
			var c = (Material)base.CloneAsset();
			c.CopyTables(this);
			c.name = name + " (Instance)";
			c.m_Owner = owner;
			return c;
		}

		void CopyTables(Material m)
		{
			m_Floats = new Dictionary<int, float>(m.m_Floats);
			m_Vectors = new Dictionary<int, Vector4>(m.m_Vectors);
			m_Matrices = new Dictionary<int, Matrix4x4>(m.m_Matrices);
			m_Textures = new Dictionary<int, Texture>(m.m_Textures);
			m_Offsets = new Dictionary<int, Vector2>(m.m_Offsets);
			m_Keywords = new HashSet<string>(m.m_Keywords);
			m_Tags = new Dictionary<string, string>(m.m_Tags);
		}
	}
}
