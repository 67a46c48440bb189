/*
 * Renders a light-only view into its own screen-sized texture that shares the main camera's depth
 * buffer, and after the frame runs the main color texture through optional bloom and motion blur,
 * using m_Dust as the intermediate. The render callbacks do nothing until Create has run.
 * OnPreRender switches fog to the long density and OnPostRender restores the normal density on
 * every path. It also keeps a list of FlashObjects: distant ones are hidden for a time that grows
 * with their distance, and visible ones receive their screen position and a light update.
 */
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------
[ExecuteInEditMode]
public class LightCamera : ClassBase {
    public Camera LightCam;
    public Camera Light2DCam;
    public UnityStandardAssets.ImageEffects.BloomOptimized bloom;
    public UnityStandardAssets.ImageEffects.DepthOfField DoF;
    public UnityStandardAssets.ImageEffects.MotionBlur MB;
    public float MBPower;

    public RenderTexture m_MainCamColorTex;     ///< メインカメラのテクスチャ
    RenderTexture m_MainCamDepthTex;            ///< メインカメラのテクスチャ
    public RenderTexture m_LightCamColorTex;

    public RefLightCamera RLCam;

    public Material m_postRenderMat;            ///< ディファードレンダリングで、ポストエフェクトかけた後のサーフェス
    public Material m_postCutoffRenderMat;      ///< ディファードレンダリングで、ポストエフェクトかけた後のサーフェス

    public bool IsDebugLightDraw;               //!< オブジェクトのライト写り込みを表示するかどうか

    public List<FlashObject> FlashObjectList = new List<FlashObject>();

    public static readonly float MAX_RENDER_LENGTH = 1650f;
    public RenderTexture m_Dust;

    bool IsInit;

    /// <summary>
    /// bloom and MB are optional. Create may be called again after a resize, because CreateRenderTx
    /// keeps textures whose size still matches; the light texture is then handed to RLCam as its
    /// mask.
    /// </summary>
    public void Create (RenderTexture main_cam_color, RenderTexture main_cam_depth) {
        if( bloom != null ) {
            bloom.Create();
        }
        if( MB != null ) {
            MB.Create();
        }
        m_MainCamColorTex = main_cam_color;
        m_MainCamDepthTex = main_cam_depth;
        CreateRenderTx();
        LightCam.SetTargetBuffers( m_LightCamColorTex.colorBuffer, m_MainCamDepthTex.depthBuffer );

        RLCam.MaskTex = m_LightCamColorTex;
        RLCam.Create( main_cam_color, main_cam_depth );
        IsInit = true;
    }

    void CreateRenderTx() {
        // A texture is rebuilt only when it is missing or its size no longer matches the screen;
        // for example, going from 1920x1080 to 1280x720 destroys it and creates a new one, while
        // an unchanged size keeps it.
        if( m_LightCamColorTex == null || m_LightCamColorTex.width != Screen.width || m_LightCamColorTex.height != Screen.height ) {
            cGameMgr.Instance.DestroyTex( m_LightCamColorTex );
            m_LightCamColorTex = cGameMgr.Instance.CreateRenderTex( Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32 );
            m_LightCamColorTex.Create();
        }
        if( m_Dust == null || m_Dust.width != Screen.width || m_Dust.height != Screen.height ) {
            cGameMgr.Instance.DestroyTex( m_Dust );
            m_Dust = cGameMgr.Instance.CreateRenderTex( Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32 );
            m_Dust.Create();
        }
    }
    /// <summary>
    /// Create must run again before these textures are used.
    /// </summary>
    public void ReleaseRenderTx() {
        cGameMgr.Instance.DestroyTex(m_LightCamColorTex);
        cGameMgr.Instance.DestroyTex(m_Dust);
    }

    void OnPreRender() {
        if( IsInit == false ){
            return;
        }
        // 霧焚く？
        if( cGameMgr.Instance.IsFog ) {
            RenderSettings.fogDensity = cGameMgr.Instance.LongFogDensity;
        }

        // Clears the light target to black before LightCam draws into it.
        Graphics.SetRenderTarget( m_LightCamColorTex );
        GL.Clear( true, true, Color.black );
    }

    void OnPostRender() {
        if( IsInit == false ){
            return;
        }

        // ライト描画用をきれいにする
        Graphics.SetRenderTarget( m_Dust );
        GL.Clear( true, true, Color.black );

        //ブルームかけない場合はすぐ終わり
        if( bloom == null && MB == null ) {
            if( cGameMgr.Instance.IsFog ) {
                RenderSettings.fogDensity = cGameMgr.Instance.FogDensity;
            }

            return;
        }

        // ブルームかけたものを描画用にオーバーライトする

        //  1.取得しておいたシーンを最終レンダリングにコピーしてからブルームをかける
        if( bloom != null ) {
            bloom.CustomOnRenderImage( m_MainCamColorTex, m_Dust );
        } else {
            Graphics.Blit( m_MainCamColorTex, m_Dust, m_postRenderMat, 0 );
        }

        //  2.モーションブラーをかけるパスを通す
        if( MB != null ) {
            MB.CustomOnRenderImage( m_Dust, m_MainCamColorTex );
        } else {
            Graphics.Blit( m_Dust, m_MainCamColorTex, m_postRenderMat, 0 );
        }

        if( cGameMgr.Instance.IsFog ) {
            RenderSettings.fogDensity = cGameMgr.Instance.FogDensity;
        }
    }

    public void  UpdateLightTex () {
        // Null entries are skipped here and removed only by InitFlashObjectWaitTime.
        for( int i = 0 ; i < FlashObjectList.Count ; i ++ ) {
            if( FlashObjectList[ i ] == null ) {
                continue;
            }
            UpdateLightTex( FlashObjectList[ i ] );
        }
    }

    float length;

    void UpdateLightTex(FlashObject obj ) {
        // 距離チェック.
        length = Vector3.Distance( obj.transform.position, LightCam.transform.position );
        // For example, at distance 3000 the wait becomes 2. MgrUpdate is subtracted on each call,
        // and the object stays hidden while the wait is positive and reappears on the call where
        // it reaches zero or below. At distances of 1500 or less no wait is set.
        if( length > 1500f && obj.WaitTime <= 0 ) {
            obj.WaitTime = length / 1500f;
        }
        if( obj.WaitTime > 0 ) {
            obj.WaitTime -= cGameMgr.Instance.MgrUpdate;
            if( obj.WaitTime > 0 ){
                obj.gameObject.SetActive( false );
            } else {
                obj.gameObject.SetActive( true );
            }
        }

        // Hidden objects, including those with an inactive parent, get no light update.
        if( obj.gameObject.activeInHierarchy == false ){
            return;
        }

        // 画面座標を渡して、ライト画像の更新をさせる
        obj.ScreenPos = LightCam.WorldToScreenPoint( obj.transform.position);

        obj.UpdateLightTex( LightCam.transform.position);
    }

    public void AddFlashObject(FlashObject obj) {
        // 重複チェック
        if( FlashObjectList.IndexOf( obj ) >= 0 ) {
            return;
        }
        FlashObjectList.Add( obj );
    }

    public void RemoveFlashObject( FlashObject obj ) {
        FlashObjectList.Remove( obj );
    }

    public void InitFlashObjectWaitTime() {
        for( int i = 0 ; i < FlashObjectList.Count ; i ++ ) {
            if( FlashObjectList[ i ] != null ) {
                FlashObjectList[ i ].WaitTime = 0;
                FlashObjectList[ i ].gameObject.SetActive( true );
            } else {
                FlashObjectList.RemoveAt( i );
                // Steps back so the element shifted into slot i is not skipped.
                i --;
            }
        }
    }
}
