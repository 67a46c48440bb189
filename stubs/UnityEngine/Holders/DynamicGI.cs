// Stand-in of the Unity engine (UnityEngine.DynamicGI), written from the callers in src/.
namespace UnityEngine
{
	public static class DynamicGI
	{
		// there is no global illumination to update
		public static void UpdateEnvironment() { }
	}
}
