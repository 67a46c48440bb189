/*
 * Draws this camera's view over the main camera's colour image and writes the result back through
 * a mask material. Create must run first: it stores the main image, sizes a private colour target
 * to the screen and binds it to the camera, and until then the render callbacks do nothing. Each
 * frame the main image is copied into that target before this camera renders, then blitted back
 * through the mask, while fog density is switched to the long-range value only around this
 * camera's render.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RefLightCamera : ClassBase
{
    public RenderTexture        MaskTex;
    public RenderTexture        m_ColorTex;
    public RenderTexture        m_MainCamColorTex;

    Shader                      Shader_Mask;
    public Material             Material_Mask;
    public Material             defaultmat;

    private bool                IsInit = false;


    public void Create( RenderTexture main_cam_color, RenderTexture main_cam_depth )
    {
        m_MainCamColorTex = main_cam_color;
        CreateRenderTx();

        //レンダーターゲットを設定する、深度もセットで
        GetComponent<Camera>().SetTargetBuffers( m_ColorTex.colorBuffer, m_ColorTex.depthBuffer );

        //shaderを用意
        Material_Mask.hideFlags = HideFlags.None;

        //レンダーターゲットを指定する
        Material_Mask.SetTexture( Define.Shader_MainTex,    m_ColorTex );
        Material_Mask.SetTexture( Define.Shader_MaskTex,    MaskTex );

        IsInit = true;
    }

    void CreateRenderTx()
    {
        // The target is rebuilt only when it is missing or the screen size has changed, so
        // repeated Create calls reuse the existing one.
        if( m_ColorTex  == null || 
            m_ColorTex.width != Screen.width ||
            m_ColorTex.height != Screen.height )
        {
            cGameMgr.Instance.DestroyTex( m_ColorTex );
            m_ColorTex  = cGameMgr.Instance.CreateRenderTex( Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32 );
            m_ColorTex.Create();
        }
    }


    void OnPreCull()
    {
        //カメラのフォグで計算しているので
        //カメラ前で設定
        if( cGameMgr.Instance.IsFog )
        {
            RenderSettings.fogDensity   = cGameMgr.Instance.LongFogDensity;
        }    
    }

    void OnPreRender()
    {
        if( IsInit == false )
        {
            return;
        }

        //メインカメラをそのままレンダー出力
        Graphics.SetRenderTarget( m_ColorTex );
        // Seeding the target with the main image lets this camera draw on top of it instead of
        // over a blank buffer.
        Graphics.Blit(
            m_MainCamColorTex, 
            m_ColorTex );
    }

    
    void OnPostRender()
    {
        if( IsInit == false )
        {
            return;
        }
        if( Material_Mask   != null  &&
            m_ColorTex      != null &&
            m_MainCamColorTex != null )
        {
            Graphics.Blit( 
                m_ColorTex,
                m_MainCamColorTex,
                Material_Mask );     
        }
   
        // OnPreCull overwrote the density with the long-range value, so the normal value is put
        // back here for the cameras that render after this one.
        if( cGameMgr.Instance.IsFog )
        {
            RenderSettings.fogDensity   = cGameMgr.Instance.FogDensity;
        }    
    }
}
