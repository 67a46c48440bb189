// Stand-in of NGUI (UI2DSprite), written from the callers in src/.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;

	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp(value, 0f, 1f); }
	}

	// The sprite's own pixel size (the game's sprites each cover their whole texture).
	public override void MakePixelPerfect()
	{
		if (sprite2D == null || sprite2D.texture == null)
			return;
		width = sprite2D.texture.width;
		height = sprite2D.texture.height;
	}
}
