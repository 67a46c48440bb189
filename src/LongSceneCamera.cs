/*
 * Draws into the main camera's color and depth buffers, switching fog to the long density before
 * culling and back to the normal density after rendering, so its objects get different fog.
 */
using UnityEngine;

// 手前のレイヤー用カメラ
[ExecuteInEditMode]
public class LongSceneCamera : ClassBase {
    public Camera LCCam;

    public RenderTexture m_MainCamColorTex;  ///< メインカメラのテクスチャ
    RenderTexture m_MainCamDepthTex;         ///< メインカメラのテクスチャ
    
    public void Create( RenderTexture main_cam_color, RenderTexture main_cam_depth ) {
        m_MainCamColorTex = main_cam_color;
        m_MainCamDepthTex = main_cam_depth;

        // Both textures must already exist; MainCamera passes its own.
        LCCam.SetTargetBuffers( m_MainCamColorTex.colorBuffer, m_MainCamDepthTex.depthBuffer );
    }

    void OnPreCull() {
        // 霧焚く？
        if( cGameMgr.Instance.IsFog ) {
            RenderSettings.fogDensity = cGameMgr.Instance.LongFogDensity;
        }
    }

    void OnPostRender() {
        // 霧消す？
        if( cGameMgr.Instance.IsFog ) {
            RenderSettings.fogDensity = cGameMgr.Instance.FogDensity;
        }
    }
}
