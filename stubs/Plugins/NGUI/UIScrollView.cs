// Stand-in of NGUI (UIScrollView), written from the callers in src/.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	// Back to the start of the content. Nothing drags the view here, so it never leaves the start.
	public void ResetPosition() { }
}
