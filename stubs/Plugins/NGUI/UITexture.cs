// Stand-in of NGUI (UITexture), written from the callers in src/.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
	public Shader shader;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	// The pixel size of the part of the texture that uvRect shows.
	public override void MakePixelPerfect()
	{
		if (mainTexture == null)
			return;
		width = Mathf.RoundToInt(mainTexture.width * Mathf.Abs(uvRect.width));
		height = Mathf.RoundToInt(mainTexture.height * Mathf.Abs(uvRect.height));
	}
}
