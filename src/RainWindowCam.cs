/*
 * Composites rain drawn by RailCam onto the final image. Before RailCam renders, the current frame
 * is copied into m_colorTex. RailCam then draws into that copy using the shared depth buffer, and
 * the result is blitted back through m_postRenderMat. With NoDrawRain set, the copy goes straight
 * back through the material and the post step is skipped.
 */
using UnityEngine;

/// <summary>
/// 窓に付く雨の描写スクリプト
/// </summary>
[ExecuteInEditMode]
public class RainWindowCam : MonoBehaviour {
	public  MainCamera mMainCamera;
	public Camera RailCam;
	
	public RenderTexture m_colorTex;
	public RenderTexture colortex;
	public RenderTexture depthtex;
	public Material m_postRenderMat;
	public bool NoDrawRain;

	public void Create(RenderTexture last_tex, RenderTexture depth)
	{
		colortex = last_tex;
		depthtex = depth;

		// Rebuilt only when missing or when the screen size no longer matches.
		if (m_colorTex == null || m_colorTex.width != Screen.width || m_colorTex.height != Screen.height)
		{
			cGameMgr.Instance.DestroyTex(m_colorTex);
			m_colorTex = cGameMgr.Instance.CreateRenderTex(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
			this.m_colorTex.Create();
		}
		
		RailCam.SetTargetBuffers(m_colorTex.colorBuffer, depth.depthBuffer);
	}
	
	void OnPreRender () {
		if (m_colorTex == null || colortex == null)
		{
			return;
		}
		Graphics.Blit(colortex, m_colorTex);
		if (NoDrawRain)
		{
			Graphics.Blit(m_colorTex, colortex, m_postRenderMat);
			return;
		}
	}
	void OnPostRender()  
	{
		if (m_colorTex == null || colortex == null || NoDrawRain)
		{
			return;
		}
		Graphics.Blit(m_colorTex, colortex, m_postRenderMat);

	}  
}
