// Stand-in of the Unity engine (UnityEngine.WaitForSeconds), written from the callers in src/.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
}
