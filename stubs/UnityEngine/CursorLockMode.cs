// Stand-in of the Unity engine (UnityEngine.CursorLockMode), written from the callers in src/.
namespace UnityEngine
{
	public enum CursorLockMode
	{
		None = 0,
	}
}
