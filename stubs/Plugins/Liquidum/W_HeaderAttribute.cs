// Stand-in of the Liquidum asset (W_HeaderAttribute, an inspector header), written from the callers in src/.
using UnityEngine;

public class W_HeaderAttribute : PropertyAttribute
{
	public W_HeaderAttribute(string title, string text, int size, string color = null) { }
}
