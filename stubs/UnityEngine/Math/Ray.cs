// Stand-in of the Unity engine (UnityEngine.Ray), written from the callers in src/.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		public Vector3 origin { get => m_Origin; set => m_Origin = value; }
		public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }

		public override string ToString() => string.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction);
	}
}
