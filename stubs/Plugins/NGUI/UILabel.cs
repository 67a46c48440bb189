// Stand-in of NGUI (UILabel), written from the callers in src/.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public int spacingY;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
}
