// Stand-in of the Unity engine (UnityEngine.Projector), written from the callers in src/.
namespace UnityEngine
{
	public sealed class Projector : Behaviour
	{
		internal Material m_Material;

		public Material material { get => m_Material; set => m_Material = value; }
	}
}
