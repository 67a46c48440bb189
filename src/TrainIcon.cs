/*
 * Draws an icon for a TrainBody each time UpdateIcon is called, using Graphics.DrawMesh and one
 * shared MaterialPropertyBlock. The colour is picked from the body's speed and battle flags in a
 * fixed priority order. A fill value is set only while a wheel flag is up. The wheel bank tilts
 * LTrans or RTrans and adds a half-tint Up or Btm mesh behind the front mesh. Awake must run
 * first, because it creates the property block when none is assigned.
 */
using UnityEngine;

public class TrainIcon : MonoBehaviour
{
    public TrainBody
        Body;

    public Transform LTrans;
    public Transform RTrans;

    public Transform
        trans;

    public Mesh
        FrontMesh;

    public Mesh
        UpMesh;

    public Mesh
        BtmMesh;

    public Material
        mMat = null;
    public MaterialPropertyBlock mMatBlock = null;

    Color OutRunColor = new Color ( 1f, 0.25f, 0f, 1f);

    Color SkyColor = new Color ( 0.25f, 0.75f, 1f, 1f);

    Color OneWheelDosan = new Color ( 1f, 1f, 0f, 1f);
    Color OneWheel = new Color ( 1f, 0.75f, 0f, 1f);
    Color OneWheelRet = new Color ( 1f, 1f, 0f, 1f);

    Color DriftDosan = new Color ( 0f, 0.5f, 1f, 1f);

    Color Drift = new Color ( 0f, 1f, 1f, 1f);

    Color OneDriftDosan = new Color ( 0.125f, 0.5f, 1f, 1f);
    Color OneDrift = new Color ( 0.25f, 1f, 1f, 1f);

    Color Dosan = new Color ( 0f, 0.5f, 1f, 1f);
    Color Norm = new Color ( 0f, 1f, 0f, 1f);

    Color buff_col;

    /// <summary>
    /// Starts at the normal colour, zero fill and an unjittered position.
    /// </summary>
    public void Awake ()
    {
        if (mMatBlock == null) {
            mMatBlock = new MaterialPropertyBlock ();
        }

        SetColor ( Norm);
        SetPos ();
        SetFill ( 0f);

        buff_col = Color.black;
    }

    Vector3 __pos;
    Vector3 pos;
    public void UpdateIcon ()
    {
        // Fill and position are reset every call, so jitter and fill last only for the frame that
        // sets them.
        SetFill ( 0f);
        SetPos ();

        // Slowdown outranks every flag; for example, a speed ratio of 0.5 gives red 0.625 and
        // alpha 0.75. Green and blue stay at the black start value of zero.
        if (Body.GetPrivateSpeedPer () < 1f) {
            //減速中
            buff_col.r = 0.25f + 0.75f * Body.GetPrivateSpeedPer ();
            buff_col.a = 0.5f + 0.5f * Body.GetPrivateSpeedPer ();

            SetColor ( buff_col);
        } else if (  Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_R_OUT, TrainBody.eTrailBtlFlg.eTBF_L_OUT ,TrainBody.eTrailBtlFlg.eTBF_CLASH) ||
            Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY)) {
            //外に出た
            SetColor ( OutRunColor);
            // Shakes the icon by up to 0.01 on x and y each frame while the out or clash flags
            // hold.
            SetPos ( Random.Range ( -0.01f, 0.01f), Random.Range ( -0.01f, 0.01f));
        } else if ( Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_DRIFT)) {
            //ホイールドリフト中
            if ( Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_DOSAN_AREA)) {
                SetColor ( DriftDosan);
            } else {
                SetColor ( Drift);
            }
        } else if (  Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, TrainBody.eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L)) {
            //フロントリフト中
            if ( Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_DOSAN_AREA)) {
                SetColor ( OneDriftDosan);
            } else {
                SetColor ( OneDrift);
            }
        } else if ( Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_DOSAN_SKY)) {
            //天井走行中
            SetColor ( SkyColor);
        } else if ( Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_R_WHEEL, TrainBody.eTrailBtlFlg.eTBF_L_WHEEL)) {
            //ウィリー中
            if ( Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_DOSAN_AREA)) {
                SetColor ( OneWheelDosan);
            } else if ( Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_FIRE_BREAKE)) {
                SetColor ( OneWheelRet);
            } else {
                SetColor ( OneWheel);
            }
            // Fill follows the magnitude of m_OutPer, so a negative value fills the same as a
            // positive one.
            SetFill ( Mathf.Abs (Body.m_OutPer));
        } else if (Body.ChkBtlFlg ( TrainBody.eTrailBtlFlg.eTBF_DOSAN_AREA)) {
            //土管中
            SetColor ( Dosan);
        } else {
            //通常
            SetColor ( Norm);
        }

        DrawIcon ();
    }

    void SetPos ( Vector3 _pos)
    {
        pos = trans.position + _pos;
    }

    /// <summary>
    /// z stays zero, so the offset only shifts the icon in x and y.
    /// </summary>
    void SetPos ( float x = 0f, float y = 0f)
    {
        __pos.x = x;
        __pos.y = y;
        pos = trans.position + __pos;
    }

    /// <summary>
    /// Writes the fill ratio into the shader property named by Define.Shader_Cull.
    /// </summary>
    void SetFill ( float per)
    {
        mMatBlock.SetFloat ( Define.Shader_Cull, per);
    }

    void SetColor ( Color col)
    {
        mMatBlock.SetColor ( Define.Shader_Color, col);
    }

    public void SetIcon ( Texture tex)
    {
        mMatBlock.SetTexture ( Define.Shader_MainTex, tex);
    }

    void DrawIcon ()
    {
        //LR/UD傾き修正
        LTrans.localRotation = Quaternion.identity;
        RTrans.localRotation = Quaternion.identity;

        // Bank is twice the wheel bank; for example, 10 tilts RTrans by -10 about X and draws
        // UpMesh, -10 tilts LTrans by 10 and draws BtmMesh, and 0 draws only the front.
        bank = Body.m_WheelBank.Get () * 2f;
        if ( bank > 0f) {
            RTrans.localRotation = Quaternion.Euler ( -bank, 0f, 0f);

            mMatBlock.SetFloat ( Define.Shader_TintColor, 0.5f);
            mat44.SetTRS ( pos, trans.rotation, trans.lossyScale);
            Graphics.DrawMesh (
                UpMesh, // Mesh
                mat44, // Matrix4x4
                mMat, // Material
                gameObject.layer, // Layer
                null, // Camera
                0, // submesh index
                mMatBlock, // MaterialPropertyBlock
                false
            );// Cast Shadows
        } else if (bank < 0f) {
            LTrans.localRotation = Quaternion.Euler ( -bank, 0f, 0f);

            mMatBlock.SetFloat ( Define.Shader_TintColor, 0.5f);
            mat44.SetTRS ( pos, trans.rotation, trans.lossyScale);
            Graphics.DrawMesh (
                BtmMesh, // Mesh
                mat44, // Matrix4x4
                mMat, // Material
                gameObject.layer, // Layer
                null, // Camera
                0, // submesh index
                mMatBlock, // MaterialPropertyBlock
                false
            );// Cast Shadows
        }

        // Tint goes back to full before the front mesh, so the half tint affects only the extra
        // mesh.
        mMatBlock.SetFloat ( Define.Shader_TintColor, 1.0f);
        mat44.SetTRS ( pos, trans.rotation, trans.lossyScale);
        Graphics.DrawMesh (
            FrontMesh, // Mesh
            mat44, // Matrix4x4
            mMat, // Material
            gameObject.layer, // Layer
            null, // Camera
            0, // submesh index
            mMatBlock, // MaterialPropertyBlock
            false
        );// Cast Shadows
    }

    /// <summary>
    /// The matrix and bank are reused across calls and rebuilt in each DrawIcon.
    /// </summary>
    Matrix4x4 mat44;
    float bank;
}
