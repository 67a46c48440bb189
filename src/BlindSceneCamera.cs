/*
 * Sets up a camera that draws straight into the main camera's colour and depth render textures,
 * and gives that camera its own fog density while it renders. Create must run before the camera
 * renders so that its target buffers are set.
 */
using UnityEngine;
using UnityEngine.Rendering;

//----------------------------------------------------
// 失明シーンカメラ スクリプト
//----------------------------------------------------
[ExecuteInEditMode]
public class BlindSceneCamera : ClassBase 
{
  //------------------------------------------------------------------------
    public Camera BSCam;                // BS用　カメラ
    public RenderTexture m_MainCamColorTex;  // 画面　ColorTexture
    RenderTexture m_MainCamDepthTex;  // 画面　DepthTexture

	// 時間差分描画用シェーダ
	public Material BlindMaterial;

    // 失明シーン   Fog確認用
    public float BlindFogDensity  = 0.08f;

    public void Create( RenderTexture main_cam_color , RenderTexture main_cam_depth )
    {
	    m_MainCamColorTex = main_cam_color;
	    m_MainCamDepthTex = main_cam_depth;

		BSCam.SetTargetBuffers(m_MainCamColorTex.colorBuffer , m_MainCamDepthTex.depthBuffer);
	}

		/// <summary>
		/// The density is swapped only when the game manager has fog on, and OnPostRender then puts
		/// back the manager's FogDensity.
		/// </summary>
		private void OnPreCull()
    {
		  if(SingletonMonoBehaviour<cGameMgr>.Instance.IsFog){
				 RenderSettings.fogDensity = BlindFogDensity;	
			}      
    }

    private void OnPostRender()
    {
		    if(SingletonMonoBehaviour<cGameMgr>.Instance.IsFog){
				  RenderSettings.fogDensity =  SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;		
			}
    }
       

}
