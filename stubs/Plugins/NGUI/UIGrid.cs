// Stand-in of NGUI (UIGrid), written from the callers in src/.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	// Inspector values (set in the scene, not by the scripts).
	[SerializeField] Arrangement arrangement = Arrangement.Horizontal;
	[SerializeField] float cellWidth = 200f;
	[SerializeField] float cellHeight = 200f;
	[SerializeField] int maxPerLine = 0;

	// Puts the active children, in their order, on the cells: the i-th at (col * cellWidth, -row * cellHeight),
	// filling lines of maxPerLine cells (0: one line) along the arrangement.
	public void Reposition()
	{
		int i = 0;
		for (int c = 0; c < transform.childCount; c++)
		{
			Transform t = transform.GetChild(c);
			if (!t.gameObject.activeSelf)
				continue;
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int step = maxPerLine > 0 ? i % maxPerLine : i;
			int col = arrangement == Arrangement.Horizontal ? step : line;
			int row = arrangement == Arrangement.Horizontal ? line : step;
			t.localPosition = new Vector3(col * cellWidth, -row * cellHeight, t.localPosition.z);
			i++;
		}
	}
}
