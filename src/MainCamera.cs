/*
 * Owns the screen-sized color, depth and last-frame render textures and hands them to the other
 * cameras. ReCreateRenderTex rebuilds only the textures whose size changed, but rewires every
 * camera on each call. Each frame, OnPreRender clears both targets and sets the normal fog
 * density, and LateUpdate keeps the sky object centered on the camera.
 */
using UnityEngine;
using System.Collections;

// メインカメラ
//-----------------------------------------------
[ExecuteInEditMode]
public class MainCamera : MonoBehaviour {
    public Camera ThisCam;
    public Camera SkyCam;
    public RenderTexture m_colorTex;    ///< レンダリングターゲット
    public RenderTexture m_depthTex;

    public LightCamera m_LightCam;
    public BlindSceneCamera BSCam;
    public LongSceneCamera LSCam;
    public Flash2DCam mFlash2DCam;
    public RainWindowCam RainCam;

    public GameObject SkyObject;        //!< デカイ空用のオブジェクト

    public RenderTexture m_LastTex;

    /// <summary>
    /// A coroutine wrapper that finishes in the same frame it starts.
    /// </summary>
    public IEnumerator Create() {
        ReCreateRenderTex();
        yield break;
    }

    public void ReCreateRenderTex() {
        // For example, after a resize from 1920x1080 to 1280x720 the texture is destroyed and
        // rebuilt; at the same size it is kept.
        if( m_colorTex == null || m_colorTex.width != Screen.width || m_colorTex.height != Screen.height ) {
            cGameMgr.Instance.DestroyTex( m_colorTex );
            m_colorTex = cGameMgr.Instance.CreateRenderTex( Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32  );
            m_colorTex.Create();
        }
        if( m_LastTex == null || m_LastTex.width != Screen.width || m_LastTex.height != Screen.height ) {
            cGameMgr.Instance.DestroyTex( m_LastTex );
            m_LastTex = cGameMgr.Instance.CreateRenderTex( Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32 );
            m_LastTex.Create();
        }
        if( m_depthTex == null || m_depthTex.width != Screen.width || m_depthTex.height != Screen.height ) {
            cGameMgr.Instance.DestroyTex( m_depthTex );
            // A 24-bit depth buffer, shared by every scene camera below.
            m_depthTex = cGameMgr.Instance.CreateRenderTex( Screen.width, Screen.height, 24, RenderTextureFormat.Depth );
            m_depthTex.Create();
        }

        // SkyCam and RainCam are optional; the other cameras must be assigned or this method
        // throws.
        if( SkyCam != null ) {
            SkyCam.SetTargetBuffers( m_colorTex.colorBuffer, m_depthTex.depthBuffer );
        }

        ThisCam.SetTargetBuffers( m_colorTex.colorBuffer, m_depthTex.depthBuffer );

        // The scene cameras draw into the shared color texture, while the 2D flash camera and the
        // rain camera get the last-frame texture instead.
        BSCam.Create( m_colorTex, m_depthTex );
        
        LSCam.Create( m_colorTex, m_depthTex );

        m_LightCam.Create( m_colorTex, m_depthTex );

        mFlash2DCam.CreateRenderTx( m_LastTex, m_depthTex );

        if( RainCam != null ) {
            RainCam.Create( m_LastTex, m_depthTex );
        }

        cGameMgr.Instance.mSceneMgr.mDustCamera.CreateRenderTx();
    }

    public void CreateEffectCamera() {
        // Effect cameras are set up separately from ReCreateRenderTex and share the same color and
        // depth textures.
        cGameMgr.Instance.mSceneMgr.mEffectCamera.Create( m_colorTex, m_depthTex );
        cGameMgr.Instance.mSceneMgr.mEffectCameraLong.Create( m_colorTex, m_depthTex );
    }

    public void RemoveEffectCamera() {
        cGameMgr.Instance.mSceneMgr.mEffectCamera.Release();
        cGameMgr.Instance.mSceneMgr.mEffectCameraLong.Release();
    }

    void LateUpdate() {
        if( SkyObject != null ) {
            // Only the position is copied, so the sky moves with the camera but keeps its own
            // rotation.
            SkyObject.transform.position = transform.position;
        }
    }

    public Color FogColor;                              //!< 霧の色
    public Color EffectFogColor;                        //!< EffectのFOGのカラー

    void OnPreRender() {// シーンカメラのレンダリング→ブルームのキャプチャ→最終レンダリング
        Graphics.SetRenderTarget( m_LastTex );
        GL.Clear( true, true, Color.black );
        Graphics.SetRenderTarget( m_colorTex );
        // The first argument is false, so only color is cleared here and the depth buffer keeps
        // its contents.
        GL.Clear( false, true, Color.black );

        // 霧焚く？
        if( cGameMgr.Instance.IsFog ) {
            RenderSettings.fogDensity = cGameMgr.Instance.FogDensity;
        }
    }

    public void SetRainCam( bool flg ) {
        if( RainCam != null ) {
            RainCam.gameObject.SetActive( flg );
        }
    }
}
