// Stand-in of the Unity engine (UnityEngine.MaterialPropertyBlock), written from the callers in src/.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class MaterialPropertyBlock
	{
		internal readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		internal readonly Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
		internal readonly Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();

		public void SetFloat(int nameID, float value) => m_Floats[nameID] = value;
		public void SetColor(int nameID, Color value) => m_Colors[nameID] = value;
		public void SetTexture(int nameID, Texture value) => m_Textures[nameID] = value;
	}
}
