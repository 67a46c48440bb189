/*
 * Adds bloom and lens dirt to the main camera's color texture. CreateRenderTx must run first,
 * because both render hooks return early until its textures exist. OnPreRender copies the main
 * image into LensDistanceTex. Once DustCam has drawn into the half-size dust texture, OnPostRender
 * thresholds that copy, repeatedly halves and blurs it in temporary textures, and composes the
 * result with the dust texture back into the main image.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;


[ExecuteInEditMode]
public class DustCamera : MonoBehaviour {
	
	/// <summary>
	/// The numbers are the pass indices given to Graphics.Blit, so they must follow the pass order
	/// of the Hidden/LensDirtiness shader.
	/// </summary>
	private enum Pass
	{
		Threshold = 0,
		Kawase = 1,
		Compose = 2,
		Gaussian = 3,
	}


    public ParticleSystem[] mParticleList;
	/// <summary>
	/// レンダーテクスチャ
	/// </summary>
	public RenderTexture m_DustTex;
    public Camera DustCam;
    public LensDirtiness mLensDistance;
    private UnityEngine.Shader Shader_Dirtiness;
    private Material Material_Dirtiness;
		
	public bool ShowScreenControls = false;
	public RenderTexture LensDistanceTex;

    public MainCamera mMainCam;

    public RenderTexture source;
    public RenderTexture RTT_BloomThreshold;
    public RenderTexture RTT_Bloom_1;
    public RenderTexture RTT_Bloom_2;

    /// <summary>
    /// Property IDs are cached in Awake, while RTT_Width and RTT_Height hold the current blur size,
    /// reset each frame and halved per downsample step.
    /// </summary>
    int Shader_Gain,
     Shader_Threshold,
     Shader_BloomIntensity,
     Shader_Offset,
     Shader_Bloom,
     Shader_Dirtiness_,
     Shader_BloomColor,
     Shader_DirtinessTexture,
     RTT_Width = 0,
     RTT_Height = 0;
    private float OffsetY;
    private int ScreenX = 1280;
    private int ScreenY = 720;

    public bool SceneTintsBloom = true;
    public int Iterations = 4;
    public int Downsampling = 4;
    public float gain = 1;
    public float threshold = 1;
    public float BloomSize = 5;
    public float Dirtiness = 1;
    public float BloomIntensity = 1;
    public Color BloomColor = Color.white;
    private Vector4 offset_x = Vector4.zero;
    private Vector4 offset_y = Vector4.zero;

    void Awake ()
    {
        CreateShaderParam();
	}
    /// <summary>
    /// RenderTexture作成
    /// </summary>
    public void CreateRenderTx()
    {
        // Rebuilt only when missing or when the screen size changed, at half size in each axis; a
        // 1920x1080 screen gives 960x540.
        if (m_DustTex == null || m_DustTex.width != Screen.width / 2 || m_DustTex.height != Screen.height / 2)
        {
            m_DustTex = SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(Screen.width / 2, Screen.height / 2, 0, RenderTextureFormat.ARGB32);
            m_DustTex.Create();
        }
        // DustCam draws into the dust texture, which the compose pass later reads as
        // _DirtinessTexture.
        DustCam.SetTargetBuffers(m_DustTex.colorBuffer, m_DustTex.depthBuffer);
        if (LensDistanceTex == null || LensDistanceTex.width != Screen.width || LensDistanceTex.height != Screen.height)
        {
            LensDistanceTex = SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
            LensDistanceTex.Create();
        }
    }

    void OnEnable ()
	{
        Shader_Dirtiness = UnityEngine.Shader.Find("Hidden/LensDirtiness");
        if (Shader_Dirtiness == null) {
            Debug.Log("#ERROR# Hidden/LensDirtiness Shader not found");
        }

		Material_Dirtiness = new Material (Shader_Dirtiness);
		Material_Dirtiness.hideFlags = HideFlags.HideAndDontSave;

        // The _SCENE_TINTS_BLOOM keyword is set only here, so a change to SceneTintsBloom takes
        // effect on the next enable.
        SetKeyword();
    }

    private void SetKeyword ()
	{
		if( !Material_Dirtiness ) return;

		if( SceneTintsBloom )
			Material_Dirtiness.EnableKeyword("_SCENE_TINTS_BLOOM");
		else
			Material_Dirtiness.DisableKeyword("_SCENE_TINTS_BLOOM");
	}

    void OnPreRender()
    {
        if (LensDistanceTex == null || m_DustTex == null) {
            return;
        }
        // The copy is needed because OnPostRender reads it while writing its result back into
        // mMainCam.m_colorTex.
        Graphics.Blit(mMainCam.m_colorTex, LensDistanceTex);
    }

    void CreateShaderParam()
    {
        Shader_Gain = Shader.PropertyToID("_Gain");
        Shader_Threshold = Shader.PropertyToID("_Threshold");
        Shader_BloomIntensity = Shader.PropertyToID("_BloomIntensity");
        Shader_Offset = Shader.PropertyToID("_Offset");
        Shader_Bloom = Shader.PropertyToID("_Bloom");
        Shader_Dirtiness_ = Shader.PropertyToID("_Dirtiness");
        Shader_BloomColor = Shader.PropertyToID("_BloomColor");
        Shader_DirtinessTexture = Shader.PropertyToID("_DirtinessTexture");
    }

    public void OnPostRender()
    {
        if (LensDistanceTex == null || m_DustTex == null) {
            return;
        }
        source = LensDistanceTex;

        ScreenX = source.width;
        ScreenY = source.height;

        // Built shared uniforms.
        RTT_Width = ScreenX;
        RTT_Height = ScreenY;

        Material_Dirtiness.SetFloat(Shader_Gain, gain);
        Material_Dirtiness.SetFloat(Shader_Threshold, threshold);

        Material_Dirtiness.SetFloat(Shader_BloomIntensity, BloomIntensity);

        // Apply threshold
        RTT_BloomThreshold = RenderTexture.GetTemporary(ScreenX, ScreenY, 0, source.format);
        Graphics.Blit(source, RTT_BloomThreshold, Material_Dirtiness, (int)Pass.Threshold);

        // This is a one-texel offset for the Kawase pass; the blur loop overwrites _Offset, so
        // later downsample steps read the last blur offset.
        Material_Dirtiness.SetVector(Shader_Offset, new Vector4(1.0f / ScreenX, 1.0f / ScreenY, 0, 0));
        // Downsample
        for (int i = 1; i <= Downsampling; i++)
        {
            // Halving uses integer division: with Downsampling 4 and a 1920x1080 source the sizes
            // are 960x540, 480x270, 240x135 and 120x67.
            RTT_Width /= 2;
            RTT_Height /= 2;

            RTT_Bloom_1 = RenderTexture.GetTemporary(RTT_Width, RTT_Height, 0, source.format);
            Graphics.Blit(RTT_BloomThreshold, RTT_Bloom_1, Material_Dirtiness, (int)Pass.Kawase);
            // Each step releases its input after reading it, so only the newest temporary stays
            // held.
            RenderTexture.ReleaseTemporary(RTT_BloomThreshold);
            RTT_BloomThreshold = RTT_Bloom_1;
            // Kawase post filtering
            for (int j = 1; j <= Iterations; j++)
            {
                // j / Iterations is integer division, adding 0 except on the last iteration; with
                // BloomSize 5 and Iterations 4 the offsets are 5, 5, 5 and 6 texels of the
                // full-size image, not the downsampled one.
                offset_x.x = (BloomSize + j / Iterations) / ScreenX;
                offset_y.y = (BloomSize + j / Iterations) / ScreenY;

                RTT_Bloom_2 = RenderTexture.GetTemporary(RTT_Width, RTT_Height, 0, source.format);
                // A vertical Gaussian pass is followed by a horizontal one, each into a fresh
                // temporary, with the input released after use.
                Material_Dirtiness.SetVector(Shader_Offset, offset_y);
                Graphics.Blit(RTT_Bloom_1, RTT_Bloom_2, Material_Dirtiness, (int)Pass.Gaussian);
                RenderTexture.ReleaseTemporary(RTT_Bloom_1);
                RTT_Bloom_1 = RTT_Bloom_2;

                RTT_Bloom_2 = RenderTexture.GetTemporary(RTT_Width, RTT_Height, 0, source.format);
                Material_Dirtiness.SetVector(Shader_Offset, offset_x);
                Graphics.Blit(RTT_Bloom_1, RTT_Bloom_2, Material_Dirtiness, (int)Pass.Gaussian);
                RenderTexture.ReleaseTemporary(RTT_Bloom_1);
                RTT_Bloom_1 = RTT_Bloom_2;
            }

            // The blur loop released the texture this field pointed at, so it moves to the latest
            // result for the next step and the final release.
            RTT_BloomThreshold = RTT_Bloom_1;
            Material_Dirtiness.SetTexture(Shader_Bloom, RTT_Bloom_1);
        }

        Material_Dirtiness.SetFloat(Shader_Dirtiness_, Dirtiness);
        Material_Dirtiness.SetColor(Shader_BloomColor, BloomColor);

        Material_Dirtiness.SetTexture(Shader_DirtinessTexture, m_DustTex);

        // Compose must run before the release below, because _Bloom still refers to that texture.
        Graphics.Blit(source, mMainCam.m_colorTex, Material_Dirtiness, (int)Pass.Compose);
        RenderTexture.ReleaseTemporary(RTT_BloomThreshold);
    }

}
