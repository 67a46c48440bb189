// Stand-in of the Unity engine (UnityEngine.SceneManagement.SceneManager), written from the callers in src/.
namespace UnityEngine.SceneManagement
{
	// There is one scene: a load is logged and completes; nothing is unloaded.
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Debug.Log("LoadSceneAsync: " + sceneName);
			return new AsyncOperation();
		}
	}
}
