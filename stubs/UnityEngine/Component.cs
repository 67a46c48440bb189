// Stand-in of the Unity engine (UnityEngine.Component), written from the callers in src/.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;

		internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();
		internal override void SetName(string n) { if (m_GameObject != null) m_GameObject.name = n; else base.SetName(n); }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
	}
}
