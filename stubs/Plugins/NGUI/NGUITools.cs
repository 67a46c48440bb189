// Stand-in of NGUI (NGUITools), written from the callers in src/.
using UnityEngine;

public static class NGUITools
{
	// Destroys every child of t (at the end of the frame, as Object.Destroy does).
	public static void DestroyChildren(Transform t)
	{
		for (int i = t.childCount - 1; i >= 0; i--)
			Object.Destroy(t.GetChild(i).gameObject);
	}
}
