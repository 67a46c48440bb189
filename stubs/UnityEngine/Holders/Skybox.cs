// Stand-in of the Unity engine (UnityEngine.Skybox), written from the callers in src/.
namespace UnityEngine
{
	public sealed class Skybox : Behaviour
	{
		internal Material m_Material;

		public Material material { get => m_Material; set => m_Material = value; }
	}
}
