// Stand-in of the Unity engine (UnityEngine.ScriptableObject), written from the callers in src/.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
