/*
 * Runs one comic panel: it holds a UITexture and animates its alpha, scale and local position
 * through interpolators that KomaUpdate advances each frame, and the private Update helpers copy
 * the current values onto the texture and transform. Set resets the panel to the origin, zero
 * alpha and unit scale before assigning an image, and the Set methods start a tween and apply its
 * current value at once. TexCopy can replace the image with a RenderTexture the panel owns, and
 * IsTexCopy records this so that ReleaseImg destroys only such copies. Shake and Kakapo each
 * overwrite ShakeObject's local position during KomaUpdate.
 */
using UnityEngine;

// コマクラス
//-----------------------------------------------
public class Koma : MonoBehaviour{
    public int Index;
    public UITexture Tex;
    /// <summary>
    /// When true, KomaUpdate divides its time step by the game speed, so the panel's animations
    /// ignore that speed; Set clears it.
    /// </summary>
    public bool NoTimeScale;

    // 時間スケール
    public void SetNoTimeScale(bool flg) {
        NoTimeScale = flg;
    }

    public GameObject ShakeObject;
    public bool IsShake;
    Vector2 ShakeOffset;

    // ライトシェーダ用
    public void SetLight(bool flg) {
        // Tex must already hold a texture, because its wrap mode is changed; turning off restores
        // the default material and Repeat wrapping.
        if (flg) {
            Tex.material = cGameMgr.Instance.mComicMgr.LightMat;
            Tex.mainTexture.wrapMode = TextureWrapMode.Clamp;
        } else {
            Tex.material = null;
            Tex.mainTexture.wrapMode = TextureWrapMode.Repeat;
        }
    }

    public void SetLightOver(bool flg) {
        if (flg) {
            Tex.material = cGameMgr.Instance.mComicMgr.LightOverMat;
            Tex.mainTexture.wrapMode = TextureWrapMode.Clamp;
        } else {
            Tex.material = null;
            Tex.mainTexture.wrapMode = TextureWrapMode.Repeat;
        }
    }

    public void SetComicParticle(bool flg) {
        if (flg) {
            cGameMgr.Instance.mComicMgr.CreateComicLightParticle();
            // The comic manager owns a single shared light particle, which is created and then
            // passed to InitTransform with this panel's transform before being shown and played;
            // the off branch passes the manager's transform instead and checks for null in case
            // the particle was never created.
            cGameMgr.Instance.InitTransform(transform, cGameMgr.Instance.mComicMgr.LightParticle.transform);

            cGameMgr.Instance.mComicMgr.LightParticle.gameObject.SetActive(true);
            cGameMgr.Instance.mComicMgr.LightParticle.Play();
        } else {
            if (cGameMgr.Instance.mComicMgr.LightParticle != null) {
                cGameMgr.Instance.InitTransform(cGameMgr.Instance.mComicMgr.transform, cGameMgr.Instance.mComicMgr.LightParticle.transform);
                cGameMgr.Instance.mComicMgr.LightParticle.gameObject.SetActive(false);
                cGameMgr.Instance.mComicMgr.LightParticle.Stop();
            }
        }
    }

    public bool IsKakapo;
    /// <summary>
    /// True while Tex.mainTexture is a RenderTexture made by TexCopy, which this panel owns and
    /// must destroy.
    /// </summary>
    public bool IsTexCopy;

    /// <summary>
    /// Tweened values: the Set methods start them and KomaUpdate advances them while IsStop is
    /// false.
    /// </summary>
    public cInter Alpha = new cInter();
    public cInter Angle = new cInter();
    public cInter Scale_x = new cInter();
    public cInter Scale_y = new cInter();
    cInter3D pos = new cInter3D();
    static readonly Vector3 VEC3_ONE = Vector3.one;
    /// <summary>
    /// Kept so the shake amplitude in KomaUpdate follows the current panel scale.
    /// </summary>
    Vector3 scale = VEC3_ONE;

    public void TexCopy() {
        if( Tex.mainTexture != null ) {
            // The new texture is instantiated from the current one, and Blit fills it with the
            // current image; the panel then draws it with the no-alpha shader.
            RenderTexture tex = cGameMgr.Instance.MgrInstantiate<RenderTexture>( Tex.mainTexture as RenderTexture );
            Graphics.Blit( Tex.mainTexture, tex );

            // A previous copy is destroyed and detached before the new one is assigned.
            if( IsTexCopy ) {
                ReleaseImg();
            }
            Tex.mainTexture = tex;
            Tex.shader = cGameMgr.Instance.mComicMgr.NoAlphaShader;

            IsTexCopy = true;
        }
    }

    public void ReleaseImg() {
        if ( Tex.mainTexture != null ) {
            // Textures passed in through Set are only detached and never destroyed; only copies
            // are destroyed.
            if( IsTexCopy ) { Destroy( Tex.mainTexture ); }
            Tex.mainTexture = null;
        }
        IsTexCopy = false;
    }


    /// <summary>
    /// Destroys the UITexture component itself, so almost every other method would fail afterwards
    /// because they all use Tex.
    /// </summary>
    public void Release() {
        ReleaseImg();
        GameObject.Destroy( Tex );
        Tex = null;
    }

    public void Set(Texture tex) {
        NoTimeScale = false;
        // A null texture is only logged and is still assigned below.
        if( tex == null ) {
            Debug.LogError( "KomaImage Null!!" );
        }
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localScale = Vector3.one;
        pos.Set( Vector3.zero );
        UpdatePos();

        // With alpha 0, UpdateAlpha deactivates the texture object, so the panel stays hidden
        // until SetAlpha fades it in.
        Alpha.Set( 0f );
        UpdateAlpha();

        Scale_x.Set( 1.0f );
        Scale_y.Set( 1.0f );
        UpdateScale();

        if( IsTexCopy ) { ReleaseImg(); }
        Tex.mainTexture = tex;
        Tex.MakePixelPerfect();
        gameObject.SetActive( true );
    }

    public void SetPos(float x,float y, float t , cInter.eInter inter) {
        pos.Set( inter , new Vector3( x, y, 0 ) ,t );
        UpdatePos();
    }

    public void SetAlpha(float from_alpha,float to_alpha,float t , cInter.eInter inter) {
        // A negative from_alpha tweens from the current value; for example, SetAlpha(-1, 1, 0.5,
        // inter) fades from wherever alpha is now to 1 over 0.5.
        if( from_alpha < 0 ) {
            Alpha.Set( inter , to_alpha, t );
        } else {
            Alpha.Set( inter , from_alpha, to_alpha, t );
        }
        UpdateAlpha();
    }

    public void SetScale(float to_x,float to_y,float t , cInter.eInter inter) {
        Scale_x.Set( inter , to_x, t );
        Scale_y.Set( inter , to_y, t );
        UpdateScale();
    }


    public void SetShake(bool flg) {
        IsShake = flg;
        // Turning shake off zeroes the offset at once; turning it on takes effect at the next
        // KomaUpdate.
        if( !IsShake ){
            ShakeOffset = Vector2.zero;
            ShakeObject.transform.localPosition = ShakeOffset;
        }
    }

    public void SetKalapo(bool flg) {
        IsKakapo = flg;
    }

    public void KomaUpdate(float t ) {
        if( NoTimeScale ) {
            // For example, with a game speed of 2, a step of 0.032 becomes 0.016.
            t /= cGameMgr.Instance.GameSpeed();
        }
        if( Alpha.IsStop() == false ){
            Alpha.UpDate( t );
            UpdateAlpha();
        }

        if( Scale_x.IsStop() == false  || Scale_y.IsStop() == false ){
            Scale_x.UpDate( t );
            Scale_y.UpDate( t );
            UpdateScale();
        }

        if( pos.IsStop() == false){
            pos.UpDate( t );
            UpdatePos();
        }

        if( IsShake ) {
            // The integer overload of Random.Range returns -5 to 4, so at a scale of 2 the offset
            // ranges from -10 to 8.
            ShakeOffset.x = UnityEngine.Random.Range( -5, 5 ) * scale.x;
            ShakeOffset.y = UnityEngine.Random.Range( -5, 5 ) * scale.y;
            ShakeObject.transform.localPosition = ShakeOffset;
        }

        // This runs after the shake, so when both flags are set the Kakapo position wins.
        if( IsKakapo ) {
            ShakeObject.transform.localPosition = cGameMgr.Instance.mComicMgr.Kakapo_Pos;
        }
    }

    void UpdateAlpha() {
        Tex.alpha = Alpha.Get();
        // An alpha of exactly 0 deactivates the texture object, and any positive value activates
        // it.
        Tex.gameObject.SetActive( Tex.alpha > 0 );
    }

    void UpdatePos() {
        gameObject.transform.localPosition = pos.Get();
    }

    void UpdateScale() {
        scale.x = Scale_x.Get();
        scale.y = Scale_y.Get();
        gameObject.transform.localScale = scale;
    }
}
