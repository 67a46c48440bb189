// Stand-in of the Unity engine (UnityEngine.Canvas), written from the callers in src/.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		internal int m_SortingOrder;

		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
	}
}
