// Stand-in of the Unity engine (UnityEngine.MonoBehaviour), written from the callers in src/.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// lifecycle state kept by EngineLoop
		internal bool m_Awoken, m_EnableSent, m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine cannot be started: the routine is null.");
				return null;
			}
			if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time);
	}
}
