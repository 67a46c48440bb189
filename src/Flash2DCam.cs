/*
 * Before this camera draws, copies the main camera's color texture into its target and switches
 * fog to the long density; afterwards it restores the normal density.
 */
using UnityEngine;

public class Flash2DCam : MonoBehaviour {
	public MainCamera mMainCamera = null;
	public Camera mCam = null;
	RenderTexture r;
	public void CreateRenderTx(RenderTexture last_tex , RenderTexture main_cam_depth)
	{
		r = last_tex;
		// The camera draws into last_tex's own buffers. Until this runs, r is null and OnPreRender
		// skips both the fog change and the copy.
		mCam.SetTargetBuffers(last_tex.colorBuffer, last_tex.depthBuffer);
	}

	void OnPreRender()
	{
		if(r == null)
		{
			return;
		}
		
		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsFog == true)
		{
			RenderSettings.fogDensity = SingletonMonoBehaviour <cGameMgr>.Instance.LongFogDensity;
		}
		Graphics.Blit(mMainCamera.m_colorTex, r);
	}
	
	void OnPostRender()
	{
		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsFog == true)
		{
			RenderSettings.fogDensity = SingletonMonoBehaviour <cGameMgr>.Instance.FogDensity;
		}
	}
}
