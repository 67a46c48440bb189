// Stand-in of the Unity engine (UnityEngine.YieldInstruction), written from the callers in src/.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
