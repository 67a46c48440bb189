// Stand-in of the Unity engine (UnityEngine.Light), written from the callers in src/.
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		internal float m_Intensity = 1f;

		public float intensity { get => m_Intensity; set => m_Intensity = value; }
	}
}
