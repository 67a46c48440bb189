/*
 * Runs a camera that draws into its own screen-sized colour texture while sharing the main
 * camera's depth buffer, and hands that texture to RLCam as its mask. Create must run before
 * rendering; the texture is rebuilt only when missing or when the screen size has changed. With
 * fog on, this camera renders with LongFogDensity, and FogDensity is restored after it renders.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RailRefCamera : ClassBase
{
	public Camera RailRefCam;
	public RenderTexture m_MainCamColorTex;
	RenderTexture m_MainCamDepthTex;
	public RenderTexture m_ColorTex;
	public RefLightCamera RLCam;
	
	public void Create(RenderTexture main_cam_color, RenderTexture main_cam_depth)
	{
		m_MainCamColorTex = main_cam_color;
		m_MainCamDepthTex = main_cam_depth;

		CreateRenderTx ();
		RailRefCam.SetTargetBuffers(m_ColorTex.colorBuffer, m_MainCamDepthTex.depthBuffer);
		RLCam.MaskTex = m_ColorTex;
		RLCam.Create (main_cam_color, main_cam_depth);
	}

	void CreateRenderTx()
	{
		if (m_ColorTex == null || m_ColorTex.width != Screen.width || m_ColorTex.height != Screen.height)
		{
			cGameMgr.Instance.DestroyTex(m_ColorTex);
			m_ColorTex = cGameMgr.Instance.CreateRenderTex(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
			m_ColorTex.Create();
		}
	}

	void OnPreCull()
	{
		if (cGameMgr.Instance.IsFog)
		{
			RenderSettings.fogDensity = cGameMgr.Instance.LongFogDensity;
		}
	}
	
	void OnPreRender()
	{
		Graphics.SetRenderTarget(m_ColorTex);
		// Clears the colour texture to transparent every frame, so the mask holds only this
		// frame's drawing.
		GL.Clear(true, true, Color.clear);
	}

	void OnPostRender()
	{
		if (cGameMgr.Instance.IsFog)
		{
			RenderSettings.fogDensity = cGameMgr.Instance.FogDensity;
		}
	}
}
