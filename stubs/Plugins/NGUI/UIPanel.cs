// Stand-in of NGUI (UIPanel), written from the callers in src/.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth;
	public int sortingOrder;

	float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp(value, 0f, 1f); }
	}
}
