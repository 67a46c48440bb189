// Stand-in of the Unity engine (UnityEngine.HideFlags), written from the callers in src/.
namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideAndDontSave = 61,
	}
}
