// Stand-in of the Unity engine (UnityEngine.Application), written from the callers in src/.
namespace UnityEngine
{
	public static class Application
	{
		public static string dataPath => EngineLoop.DataPath;

		// the scripts only run while the loop plays
		public static bool isPlaying => true;

		public static int targetFrameRate { get; set; } = -1;

		public static void Quit() { EngineLoop.QuitRequested = true; }

		// opens nothing: the request is logged
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}
}
