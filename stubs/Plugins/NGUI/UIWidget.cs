// Stand-in of NGUI (UIWidget), written from the callers in src/.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Center,
	}

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Sizes the widget to the pixels of what it shows; a widget that shows nothing measurable keeps its size.
	public virtual void MakePixelPerfect() { }
}
