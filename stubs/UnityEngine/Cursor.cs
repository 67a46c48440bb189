// Stand-in of the Unity engine (UnityEngine.Cursor), written from the callers in src/.
namespace UnityEngine
{
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
}
