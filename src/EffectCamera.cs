/*
 * Renders effects with a second camera into its own color texture, sharing the main camera's depth
 * buffer, then composites that texture onto the main color texture. Create must be called first,
 * because the render hooks do nothing until IsInit is set. When the manager's IsFog is set,
 * OnPreCull switches to the effect fog and OnPostRender restores the main fog, so effect fog
 * applies only while this camera draws. Release frees the texture and disables the camera.
 */
using UnityEngine;


/// <summary>
/// エフェクトカメラ.
/// </summary>
public class EffectCamera : MonoBehaviour
{
	public Camera mCam;

	/// <summary>
	/// メインカメラレンダーテクスチャ
	/// </summary>
	public RenderTexture m_MainCamColorTex;
	/// <summary>
	/// メインカメラデプスレンダーテクスチャ
	/// </summary>
	private RenderTexture m_MainCamDepthTex;
	/// <summary>
	/// 初期化フラグ
	/// </summary>
	private bool IsInit = false;
	/// <summary>
	/// レンダーテクスチャ
	/// </summary>
	public RenderTexture m_ColorTex;


	/// <summary>
	/// エフェクトフォグ密度
	/// </summary>
	public float EffectFogDensity;

	public float Alpha = 0;
	public float GritchPow = 0;
	public float NoisePow = 0;
	public float BlockNoisePow = 0;
	public Material m_postRenderMat;

	/// <summary>
	/// マテリアル
	/// </summary>
	public Material mMat;

    public Material RGBSplitMat;
    /// <summary>
    /// マテリアル
    /// </summary>
    public Material mRGBMat;
    public float RGBSplitSize;
    public bool IsRGB;
    /// <summary>
    /// Builds mMat and mRGBMat from the templates only when they are missing, so repeated Create
    /// calls keep the existing ones and their settings.
    /// </summary>
    public void ReCreateMat()
	{
		if (mMat == null)
		{
			mMat = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Material>(m_postRenderMat);
		}
        if (mRGBMat == null) {
            mRGBMat = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Material>(RGBSplitMat);

        }
    }

    /// <summary>
    /// 作成
    /// </summary>
    public void Create (RenderTexture main_cam_color, RenderTexture main_cam_depth)
    {
    	IsRGB = false;
    	m_MainCamColorTex = main_cam_color;
    	m_MainCamDepthTex = main_cam_depth;

        ReCreateMat();

    	CreateRenderTx();

        // Color goes to this camera's own texture and depth comes from the main camera's buffer,
        // so effects share the scene's depth.
        mCam.SetTargetBuffers(m_ColorTex.colorBuffer, m_MainCamDepthTex.depthBuffer);

    	// This runs after CreateRenderTx because that call may replace m_ColorTex.
    	mRGBMat.SetTexture(Define.Shader_MainTex, m_ColorTex);

    	IsInit = true;
    }

    /// <summary>
    /// テクスチャー作成
    /// </summary>
    private void CreateRenderTx()
    {
        // Recreated whenever its size differs from the main color texture, which keeps the
        // composite blit one-to-one.
        if (m_ColorTex == null || m_ColorTex.width != m_MainCamColorTex.width || m_ColorTex.height != m_MainCamColorTex.height)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(m_ColorTex);
            m_ColorTex = SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(m_MainCamColorTex.width, m_MainCamColorTex.height, 0, RenderTextureFormat.ARGB32);
            m_ColorTex.Create();
        }
    }
    /// <summary>
    /// リリース
    /// </summary>
    public void Release ()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(m_ColorTex);
        mCam.targetTexture = null;
        mCam.enabled = false;
        IsInit = false;
    }


    void OnPreCull()
	{
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog)
        {
            RenderSettings.fogDensity = EffectFogDensity;
            RenderSettings.fogColor = SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.EffectFogColor;
        }
    }

    void OnPreRender()
    {
        // Clears the effect texture to transparent each frame so only this frame's effects are
        // composited.
        if (!IsInit) return;
        Graphics.SetRenderTarget(m_ColorTex);
        GL.Clear(true, true, Color.clear);
    }
    void OnPostRender()
    {
        if (!IsInit) return;
        // Makes the main color texture the active target for the Blit calls below, which take no
        // destination.
        Graphics.SetRenderTarget(m_MainCamColorTex);

        // IsRGB selects the split and noise material, which is timed by the scene manager;
        // otherwise only Alpha reaches the plain material.
        if (IsRGB) {
            mRGBMat.SetFloat(Define.RGBSplitSize, RGBSplitSize);
            mRGBMat.SetFloat(Define.Shader_AlphaColor, Alpha);
            mRGBMat.SetFloat(Define.Shader_Noise, NoisePow);
            mRGBMat.SetFloat(Define.Shader_BlockNoise, BlockNoisePow);
            mRGBMat.SetFloat(Define.Shader_Gritch, GritchPow);
            mRGBMat.SetFloat(Define.Shader_EffTime, SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.EffCamTime);

            Graphics.Blit(m_ColorTex, mRGBMat, 0);
        }
        else {
            mMat.SetFloat(Define.Shader_AlphaColor, Alpha);
            Graphics.Blit(m_ColorTex, mMat, 0);
        }
        // Restores the main fog values that OnPreCull replaced.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFog)
        {
            RenderSettings.fogDensity = SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity;
            RenderSettings.fogColor = SingletonMonoBehaviour<cGameMgr>.Instance.mMainCamera.FogColor;
        }
    }
}
