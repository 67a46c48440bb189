// Stand-in of the Unity engine (UnityEngine.WaitForEndOfFrame), written from the callers in src/.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
