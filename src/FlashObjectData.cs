/*
 * One sprite piece of a flare: each update it faces the light camera and passes its screen UV and
 * faded color to its material.
 */
using UnityEngine;

public class FlashObjectData : MonoBehaviour {
	public SpriteRenderer Image;
	public Color BaseColor=Color.white;
	public bool IsLengthRot;
	LightCamera RenderCam;
	public Transform Rot;
	public Renderer mRenderer;
	public Vector4 ScreenUV;
	public Color ShowColor;
	void Awake()
	{
		// The renderer comes from the assigned field, then from this object, then from the sprite.
		if (Image == null) Image = GetComponent<SpriteRenderer>();
		if (mRenderer == null) mRenderer = GetComponent<Renderer> ();
		if (mRenderer == null && Image != null) {
			mRenderer = Image.GetComponent<Renderer>();
		}
		ShowColor = BaseColor;
	}
	public void SetUp(LightCamera p)
	{
		RenderCam = p;
		if(mRenderer!=null && mRenderer.material!=null) mRenderer.material.SetTexture(Define.Shader_RenderTex,RenderCam.m_LightCamColorTex);
	}
	public void SetLightPow(float p)
	{
		// Alpha is scaled from BaseColor each time, so powers do not compound; e.g. base alpha 0.8
		// at power 0.5 gives 0.4.
		ShowColor = BaseColor;
		ShowColor.a = BaseColor.a * p;
	}
	public void UpdateFlash()
	{
		// Nothing happens until SetUp has provided the camera.
		if (RenderCam != null) {
			transform.LookAt(RenderCam.transform.position);
			if(mRenderer!=null) {
				mRenderer.material.SetVector(Define.Shader_TexPos,ScreenUV);
				mRenderer.material.SetColor(Define.Shader_Color,ShowColor);
			}
			else Debug.LogError(name + "mRenderer Err!!");
		}
	}
}
