/*
 * Renders a scene camera off-screen into a texture shown on UI raw images, and eases both the
 * camera position and its look-at point between two endpoints. The Set and Move calls load
 * endpoints into the CamPos and Target transforms and restart their cInter progress. Update
 * advances those timers with unscaled time, writes the interpolated points into NowCamPos and
 * NowTargetPos, and aims the camera. The shown image is tinted by an RGB and alpha fade, and when
 * a mask texture is set it is shown through a masked raw image instead of the plain one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SceneCamera : MonoBehaviour 
{
    //カメラ用パラメーター
    [Header( "カメラ座標" )]
    public Transform        CamPos1;
    public Transform        CamPos2;
    [Header( "ターゲット座標" )]
    public Transform        Target1;
    public Transform        Target2;
    [Header( "現在の座標" )]
    public Transform        NowCamPos;
    public Transform        NowTargetPos;
    [Header( "描画キャンバス" )]
    public Canvas           mCanbus;

    //カメラ画像
    public Camera           RenderCam;
    public RenderTexture    RenderTx;
    /// <summary>
    /// Set when either scene fade ran this frame, so the image colour is rebuilt only once.
    /// </summary>
    private bool            IsUpdateScene;

    //マスク関係
    public RawImage         NoMaskTx;
    public RawImage         UseMaskTx;
    public RawImage         MaskImg;
    public Mask             MaskScript;

    //デバッグパラメーター
    [Header( "デバッグパラメーター" )]
    public bool             IsDebugView;
    public bool             TransFormUpdate;
    [Range( 0, 1 )]
    public float            DebugPosPer;
    [Range( 0, 1 )]
    public float            DebugTargetPer;
    public cInter.eInter    DebugCamInter;
    public cInter.eInter    DebugTargetInter;

    /// <summary>
    /// Scratch vectors reused by both position updates; they carry nothing from one call to the
    /// next.
    /// </summary>
    Vector3                 Sub;
    Vector3                 MathSub;

    //=================================================================================
    //	起動				
    //=================================================================================
	void Awake()
	{
        // Starts in unmasked mode with the scene fully transparent and the mask fully opaque.
        NoMaskTx.gameObject.SetActive( true );
        MaskImg.gameObject.SetActive( false );

        CreateRenderTx();
        SceneRGB.Set( new Vector3( 1.0f, 1.0f, 1.0f ) );
        SceneAlpha.Set( 0.0f );
        MaskAlpha.Set( 1.0f );
        SetImageColor();
	}


    //カメラのレンダーターゲットを設定
    public void CreateRenderTx()
    {
        // The texture is built once, and later calls keep the existing one even if the screen size
        // has changed.
        if( RenderTx != null )
        {
            return;
        }
    
        RenderTx        = new RenderTexture( Screen.width, Screen.height, 24 );
        RenderCam.targetTexture = RenderTx;
        // Rendering stays off until CamStart or one of the Set or Move calls turns the camera on.
        RenderCam.enabled = false;
        

        NoMaskTx.texture = RenderTx;
        RectTransform rect = NoMaskTx.GetComponent<RectTransform>();

        // Resizes the texture to the raw image's rect so the render matches the UI area it fills.
        NoMaskTx.texture.width  = (int)rect.rect.width;
        NoMaskTx.texture.height = (int)rect.rect.height;
        
     }

    /// <summary>
    /// In masked mode the tint goes to UseMaskTx and NoMaskTx is made fully transparent; otherwise
    /// NoMaskTx carries the tint.
    /// </summary>
    public void SetImageColor()
    {
        //マスクがあったら
        if( UseMaskTx.texture != null )
        {
             UseMaskTx.color = new Color( SceneRGB.Get_X(), SceneRGB.Get_Y(), SceneRGB.Get_Z(), SceneAlpha.Get() );
             NoMaskTx.color = new Color( 0,0,0,0 );
        }
        else
        {
            NoMaskTx.color = new Color( SceneRGB.Get_X(), SceneRGB.Get_Y(), SceneRGB.Get_Z(), SceneAlpha.Get() );
        }
    }

    public void SetMaskAlpha( cInter.eInter inter, float to, float t )
    {
        MaskAlpha.Set( inter, to, t );
        MaskImg.color = new Color( 1, 1, 1, MaskAlpha.Get() );
    }

    public void SetMaskFlg( Texture ma )
    {
        // A non-null texture switches to masked display and routes RenderTx to UseMaskTx; null
        // switches back, routes RenderTx to NoMaskTx and reapplies the tint there.
        MaskImg.texture = ma;
        
        //マスクがあったら
        if( MaskImg.texture != null )
        {
            NoMaskTx.gameObject.SetActive( false );
            MaskImg.gameObject.SetActive( true );
            UseMaskTx.texture = RenderTx;
        }
        else
        {
            NoMaskTx.gameObject.SetActive( true );
            NoMaskTx.texture = RenderTx;
            UseMaskTx.texture = null;
            MaskImg.gameObject.SetActive( false );
            SetImageColor();
        }
    }

    //スカイボックスをセット
    public void SetSkyBox( Skybox sky_box )
    {
        RenderCam.GetComponent<Skybox>().material     = sky_box.material;
    }

    //フラグオンオフ
    public void SetActiveFlg( bool flg )
    {
        RenderCam.enabled   = flg;
    }

    //カメラと注視点をセットする
    public void CamStart( Vector3 campos, Vector3 target )
    {
        // Both endpoints are set to the same points, so the position stays put until a new move is
        // issued.
        CamPos1.position            = campos;
        Target1.position            = target;
        CamPos2.position            = campos;
        Target2.position            = target;

        CamPer.Set( 0.0f );
        TargetPer.Set( 0.0f );
        // The zero-duration moves start from the current Now positions and head for the given
        // points, and UpDateCam then aims the camera at once.
        MoveCam( cInter.eInter.eFlat, 0.0f, campos );
        MoveTarget( cInter.eInter.eFlat, 0.0f, target );

        UpDateCam();
        RenderCam.enabled = true;
    }

    //=================================================================================
    //	設定系
    //=================================================================================

    //カメラをセット
    public void SetCam( cInter.eInter inter, float  time, Transform cam1, Transform cam2 )
    {
        RenderCam.enabled           = true;
      
        // Unlike MoveCam, the start point comes from cam1 and not from the current camera
        // position, so the camera can jump to cam1 first.
        CamPos1.position            = cam1.position;
        CamPos2.position            = cam2.position;
        CamPer.Set( inter, 0.0f, 1, time );
        
        UpdateCamPos();
    }

    //カメラを移動
    public void MoveCam( cInter.eInter inter, float time, Vector3 to_pos )
    {
        RenderCam.enabled           = true;
      
        // Starting from NowCamPos lets a new move carry on from wherever the last move left the
        // camera.
        CamPos1.position            = NowCamPos.position;
        CamPos2.position            = to_pos;
        CamPer.Set( inter, 0.0f, 1, time );
        
        UpdateCamPos();
    }

    //ターゲットをセット
    public void SetTarget( cInter.eInter inter, float time, Transform target1, Transform target2 )
    {
        RenderCam.enabled           = true;
      
        Target1.position            = target1.position;
        Target2.position            = target2.position;
        TargetPer.Set( inter, 0.0f, 1, time );
        
        UpdateTarget();
    }

    //ターゲットを移動
    public void MoveTarget( cInter.eInter inter, float time, Vector3 to_target )
    {
        RenderCam.enabled           = true;
      
        Target1.position            = NowTargetPos.position;
        Target2.position            = to_target;
        TargetPer.Set( inter, 0.0f, 1, time );
        
        UpdateTarget();
    }

    //カメラポジションの更新
    void UpdateCamPos()
    {
        // While the camera is off the Now positions are frozen, which is why every Set and Move
        // call enables it first.
        if( RenderCam.enabled == false )
        {
            return;
        }

        // Outside debug mode a finished timer snaps to the end point, so the camera rests exactly
        // on CamPos2.
        if( IsDebugView == false &&
            CamPer.IsStop() == true )
        {
            NowCamPos.position = CamPos2.position;
            return;
        }

        // Unscaled time keeps moves and fades running while Time.timeScale is zero.
        CamPer.UpDate( Time.unscaledDeltaTime );

        // Linear blend of the two endpoints by the eased progress: with CamPos1 at (0,0,0),
        // CamPos2 at (10,0,0) and progress 0.3, the camera sits at (3,0,0).
        Sub                     = CamPos2.position - CamPos1.position;
        if( IsDebugView == true )
        {
            // Debug view evaluates the curve at the inspector slider value instead of the running
            // timer, to preview a chosen point.
            float work          = CamPer.GetPer( DebugPosPer );
            MathSub             = new Vector3( Sub.x * work, Sub.y * work, Sub.z * work );
        }else{        
            MathSub             = new Vector3( Sub.x * CamPer.Get(), Sub.y * CamPer.Get(), Sub.z * CamPer.Get() );
        }
        NowCamPos.position      = CamPos1.position + MathSub;
    }

    //ターゲットポジションの更新
    void UpdateTarget()
    {
        if( RenderCam.enabled == false )
        {
            return;
        }

        if( IsDebugView == false &&
            TargetPer.IsStop() == true )
        {
            NowTargetPos.position = Target2.position;
            return;
        }

        TargetPer.UpDate( Time.unscaledDeltaTime );

        // Same blend as in UpdateCamPos, applied to the look-at point.
        Sub                         = Target2.position - Target1.position;
        if( IsDebugView == true )
        {
            float work              = TargetPer.GetPer( DebugTargetPer );
            MathSub                 = new Vector3( Sub.x * work, Sub.y * work, Sub.z * work );
        }else{       
            MathSub                 = new Vector3( Sub.x * TargetPer.Get(), Sub.y * TargetPer.Get(), Sub.z * TargetPer.Get() );
        }
        NowTargetPos.position       = Target1.position + MathSub;
    }

    //カメラの情報を更新
    void UpDateCam()
    {
        RenderCam.transform.position        = NowCamPos.position;
        // The position must be written before LookAt so the aim is computed from the new position.
        RenderCam.transform.LookAt( NowTargetPos.position );
    }

    //=================================================================================
    //	更新系
    //=================================================================================
	void Update () 
    {
        if( TransFormUpdate == true )
        {
            // The toggle is cleared at once so the restart happens once per inspector click; both
            // curves restart with a duration of one.
            TransFormUpdate                 = false;
            CamPer.Set( DebugCamInter, 0.0f, 1, 1 );
            TargetPer.Set( DebugTargetInter, 0.0f, 1, 1 );
        }
        // Fades update before positions, and UpDateCam runs last so the camera uses this frame's
        // interpolated points.
        UpdateSceneImage();
        UpdateCamPos();
        UpdateTarget();
        UpDateCam();
	}

    //SCENEの色の更新
    void UpdateSceneImage()
    {
        if( SceneAlpha.IsStop() == false )
        {
            IsUpdateScene = true;
            SceneAlpha.UpDate( Time.unscaledDeltaTime );
        }
        if( SceneRGB.IsStop() == false )
        {
            IsUpdateScene = true;
            SceneRGB.UpDate( Time.unscaledDeltaTime );
        }
        if( MaskAlpha.IsStop() == false )
        {
            MaskAlpha.UpDate( Time.unscaledDeltaTime );
            // Mask alpha goes straight to MaskImg and does not need SetImageColor.
            MaskImg.color = new Color( 1, 1, 1, MaskAlpha.Get() );
        }

        if( IsUpdateScene == true )
        {
            IsUpdateScene   = false;
            SetImageColor();
        }
    }

    //管理TXの色のセット
    //カラーとインターと秒数
    public void SceneMgrTxColor( Color col, cInter.eInter inter, float t )
    {
        // Colour and alpha get the same curve and duration so they fade together.
        SceneRGB.Set( inter, new Vector3( col.r, col.g, col.b ), t );
        SceneAlpha.Set( inter, col.a, t );            
        SetImageColor();
    }

    public void SwapOrder( Canvas canbas )
    {
        // Swaps sorting orders so the passed canvas and this camera's canvas trade places in draw
        // order.
        int Work                    = canbas.sortingOrder;
        canbas.sortingOrder         = mCanbus.sortingOrder;
        mCanbus.sortingOrder        = Work;
    }

    /// <summary>
    /// These are initialised at declaration so they exist before Awake calls Set on them.
    /// </summary>
    public cInter3D         SceneRGB  = new cInter3D();
    public cInter           SceneAlpha = new cInter();
    cInter                  TargetPer = new cInter();
    cInter                  CamPer = new cInter();
    cInter                  MaskAlpha = new cInter();

}
