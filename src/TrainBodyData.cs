/*
 * Per-car component that binds a train body to its TrainOrg and drives its lights, rain particles,
 * window rain, wipers, fire effects, coupler and hose parts, colliders and driver camera offset.
 * InitTrainBodyData runs once (guarded by is_init): SetOrg stops rain and disables colliders,
 * InitMat caches base colors, intensities and material instances, and outside museum mode the hit
 * and fire effects are spawned. TrainOrgCreateComp then re-enables colliders and hooks the rain
 * splash callback. Each frame the owner calls UpdateProc to advance the LightPow, InLightPow and
 * DriverCamPer transitions and consume queued rain boundaries, then LateUpdateProc and
 * LateUpdateProc_Sync for wipers, fire flicker, trails, windows and attached parts. The update
 * methods share the scratch field col.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//車体偏差
public class TrainBodyData : MonoBehaviour {

    [Space(50)]
    [Header("車体オフセット座標")]
    public Transform BodyOffset;
    [Header("車体オフセット値Z")]
    public float fBodyOffset = -2.0f;
    [Header("連結器オフセット値Z")]
    public float FJOffset;
    [Header("連結器オフセット値Z")]
    public float BJOffset;
    [Header("パンタオフセット値Z")]
    public float PantaOffset;

    public BodyMat mBodyMat;

    [Header("方向幕")]
    public ChangeMeshTex[] MeshTexList;
    [Header("ワイパー")]
    public Wiper[] WiperList;

    [Header("雨窓")]
    public TrainWindow[] TrainWindowList;

    /// <summary>
    /// Multiplier applied on top of the rate passed to RateRainParticle; StopRainParticle resets it
    /// to 0 and rain boundaries set it to 0 or 1.
    /// </summary>
    [HideInInspector]
    public float RainRate = 0.0f;
    [Header("先頭雨")]
    public ParticleSystem[] BodyTopRain;
    /// <summary>
    /// Base emission rate per entry of BodyTopRain, read by the same index, so this array must be
    /// at least as long as BodyTopRain.
    /// </summary>
    [Header("先頭雨のレート 数合わせ必須")]
    public float[] BodyTopRainRate;

    [Header("屋根雨 先頭雨と合わせれる")]
    public ParticleSystem[] YaneRain;
    /// <summary>
    /// Base emission rate per entry of YaneRain, read by the same index, so it must be at least as
    /// long as YaneRain.
    /// </summary>
    [Header("屋根雨のレート 数合わせ必須")]
    public float[] YaneRainRate;

    /// <summary>
    /// Spawned in InitTrainBodyData only when null and outside museum mode.
    /// </summary>
    [HideInInspector]
    public BodyHitEffect BodyHitParticle;

    /// <summary>
    /// PlayFireParticle and StopFireParticle use this without a null check, so InitTrainBodyData
    /// must have created it first.
    /// </summary>
    [HideInInspector]
    public BodyFireParticleEntity BodyFireParticle;
    [Header("火花発生軸")]
    public Vector3 FireRot;
    public GameObject D37_Decal;
    public ParticleSystem D37_Smoke;
    public GameObject D39_Decal;
    public ParticleSystem D39_Smoke;
    public Transform FireTree;
    /// <summary>
    /// While true, StopFireParticle is ignored and LateUpdateProc flickers FireLight every frame.
    /// </summary>
    public bool IsD39Fire=false;
    public Light FireLight;

	[Header("幌")]
	public Holo FrontHolo;
	public Holo BackHolo;

	[Header("連結器")]
	public Holo FrontRen;
	public Holo BackRen;

	[Header("エアホース")]
	public Holo FrontL_Hose;
	public Holo FrontR_Hose;
	public Holo BackL_Hose;
	public Holo BackR_Hose;

	/// <summary>
	/// Rain boundary queue handled head-first in UpdateProc; only the first entry is tested each
	/// frame, so boundaries are consumed strictly in list order.
	/// </summary>
	[HideInInspector]
	public List<EventChecker> mRainBound = new List<EventChecker>();

	[HideInInspector]
	public ObjLengthMgr RainSplush;
    [Header("飛び散る雨判定")]
    public Transform RainSplushTransform;
    [Header("飛び散る雨 受け取り判定")]
    public ObjLengthChecker mRainSplushChecker;

    /// <summary>
    /// Calling this again after a successful call does nothing; with no RainSplushTransform it logs
    /// and leaves RainSplush null, so StartRainSplush and EndRainSplush do nothing.
    /// </summary>
    public void CreateRainSplush(int cnt, ObjLengthChecker target)
    {
        if (RainSplush != null)
            return;

        if(RainSplushTransform == null)
        {
            Debug.LogError(name + "RainSplushTransform Null!!");
            return;
        }

        RainSplush = new ObjLengthMgr();
        RainSplush.Create(cnt, target, RainSplushTransform);
    }

    public void StartRainSplush()
    {
        if(RainSplush != null)
        {
            // Turning emission on also resets AddTime to 0.
            RainSplush.IsAdd = true;
            RainSplush.AddTime = 0.0f;
        }
    }

    public void EndRainSplush()
    {
        if (RainSplush != null)
        {
            RainSplush.IsAdd = false;
        }
    }

    void OnDestroy()
    {
        RainSplush = null;
    }

    [Header("内部照明")]
	public MeshRenderer[] InLightObject;

	/// <summary>
	/// One entry per InLightObject, filled by InitMat; InLightEmission holds the matching cached
	/// emission colors at the same indexes.
	/// </summary>
	public List<MatInfo> InLightMat = new List<MatInfo>();
	public List<MatColor> InLightEmission = new List<MatColor>();

    [Header("ライトオブジェクト")]
    public GameObject[] LightObject;

    [Header("ライト実物")]
	public FlashObject[] mFlashObject;

	[Header("ライトフレアスプライト")]
	public List<SpriteRenderer> FlashSprite = new List<SpriteRenderer>();

	[Header("ライト")]
	public Light[] LightList;
	/// <summary>
	/// Base intensities captured in InitMat; UpdateVolLightColor always scales these stored values,
	/// so repeated fades never compound.
	/// </summary>
	[HideInInspector]
	public float[] LightListPow;

	[Header("ボリュームライト")]
	public MeshRenderer[] VolumeLight;

	public Material[] VolumeLightMat;
	[HideInInspector]
	public Color[]VolLightColor;

	[Header("外部照明メッシュ")]
	public MeshRenderer[] OutLightMesh;
	/// <summary>
	/// Runs parallel to OutLightMesh and picks which material slot of each renderer holds the
	/// emissive light material; a length mismatch is only logged.
	/// </summary>
	public int[] MatIndex;

	public Material[] OutLightMat;
	public Color[] LightEmission;

	[Header("フロントライト")]
	public GameObject[] FrontLightTree;
	[Header("テールライト")]
	public GameObject[] TailLightTree;
	[Header("テールライトUnity")]
	public TrailRenderer[] TailLight;
	[Header("テールライトLocal")]
	public LocalTrail[] TailLightLocal;

	[Header("テールライトカラー")]
	public Color TailLightColor=Color.red;
	[HideInInspector]
	public Material[] TailLightMat;

	/// <summary>
	/// Current exterior light level; InitMat sets it to 1 and UpdateProc advances it while a
	/// transition runs.
	/// </summary>
	[HideInInspector]
	public cInter LightPow = new cInter();
	[HideInInspector]
	public cInter InLightPow = new cInter();

	[Header("ぶつかり判定")]
    public TrainCollision[] ColList;

    /// <summary>
    /// Set at the end of InitMat; until then UpdateProc does nothing and InitTrainBodyData returns
    /// early once it is set.
    /// </summary>
    private bool is_init = false;

    [HideInInspector]
    public TrainOrg mTrainOrg;
    [HideInInspector]
    public TrainBody mBody;
    public AudioSource mBodyAudio;

    /// <summary>
    /// Base driver camera local position, captured in TrainOrgCreateComp only for the car with org
    /// number 0; UpdateDriverPos offsets x from it.
    /// </summary>
    [HideInInspector]
    public Vector3 DriverCamPos;
    /// <summary>
    /// SetOrg must come before InitMat so rain is stopped and colliders are off before materials
    /// are cached. In museum mode the method returns before spawning effects, so BodyHitParticle
    /// and BodyFireParticle stay null.
    /// </summary>
    public virtual void InitTrainBodyData(TrainOrg p)
    {
        if (is_init)
            return;

        SetOrg(p);

        InitMat();
        ShowWnd(SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain());

        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsMusiumMode())
            return;

        if (BodyHitParticle == null)
        {
            BodyHitParticle = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<BodyHitEffect>(SingletonMonoBehaviour<cGameMgr>.Instance.BodyHitParticle);
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, BodyHitParticle.transform);
            BodyHitParticle.gameObject.SetActive(true);
        }

        if (BodyFireParticle == null)
        {
            BodyFireParticle = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<BodyFireParticleEntity>(SingletonMonoBehaviour<cGameMgr>.Instance.BodyFireParticle);
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, BodyFireParticle.transform);
            BodyFireParticle.Create();
            BodyFireParticle.gameObject.SetActive(true);
            // FireRot.y is changed only when the fire particle is created in this call.
            FireRot.y = 180;
        }
    }

    public virtual void Remove()
    {
    }

    public void PlayFireParticle()
    {
        BodyFireParticle.Play();
    }

    /// <summary>
    /// While IsD39Fire is true, stop requests are ignored and the fire keeps playing.
    /// </summary>
    public void StopFireParticle()
    {
        if (IsD39Fire)
            return;

        BodyFireParticle.Stop();
    }

    /// <summary>
    /// Runs after the org is assembled: hides both damage decals, captures the driver camera base,
    /// restores colliders that SetOrg disabled (skipped when IsOP is set), moves the local tail
    /// trails under the org transform and routes splash hits to RainSplashHit.
    /// </summary>
    public virtual void TrainOrgCreateComp()
    {
        if (D37_Decal != null)
            D37_Decal.SetActive(false);

        if (D39_Decal != null)
            D39_Decal.SetActive(false);

        DriverCamPer.Set();

        if (mBody.m_OrgNo == 0)
        {
            DriverCamPos = mBody.DriverCamPos.localPosition;
        }

		if(!SingletonMonoBehaviour<cGameMgr>.Instance.IsOP)
		    SetCollider(true);

        for (int i = 0; i < TailLightLocal.Length; i++)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(mTrainOrg.transform, TailLightLocal[i].transform);
        }

        if (mBody.m_Panta != null)
            mBody.m_Panta.CreateComp(mBody.mParentOrg);

        if(mRainSplushChecker != null)
            mRainSplushChecker.HitProc = RainSplashHit;
    }

    /// <summary>
    /// Called through mRainSplushChecker.HitProc. It sets windows to rain level 3, which also sets
    /// the wiper tail time to 0.25. A hit sound plays only when the org's RainHitSoundTime is at or
    /// below zero, and that time is then set to a random 1.5–2.0, so repeated hits within that span
    /// stay silent.
    /// </summary>
    void RainSplashHit(ObjLength p)
    {
        SetWindowRain(3);
        //音
        if (mTrainOrg.RainHitSoundTime <= 0)
        {
            mTrainOrg.PlayRainHit(0);
            mTrainOrg.RainHitSoundTime = UnityEngine.Random.Range(1.5f, 2.0f);
        }
    }

	public void SetOrg(TrainOrg org)
    {
        mTrainOrg = org;
        StopRainParticle();
        SetCollider(false);
    }

    /// <summary>
    /// Besides zeroing RainRate and stopping every body, roof and track rain particle, this hands
    /// mBodyAudio to each non-null track as its BodySound, so that assignment repeats every time
    /// SetOrg runs.
    /// </summary>
    public void StopRainParticle()
    {
        RainRate=0.0f;
        for (int i = 0; i < BodyTopRain.Length; i++)
        {
            BodyTopRain[i].Stop();
        }

        for (int i = 0; i < YaneRain.Length; i++)
        {
            YaneRain[i].Stop();
        }

        for (int i = 0; i < mBody.m_Track.Length; i++)
        {
            if (mBody.m_Track[i] != null)
            {
                mBody.m_Track[i].BodySound = mBodyAudio;

                if(mBody.m_Track[i].mTrackMdlData!=null)
                {
                    for (int n = 0; n < mBody.m_Track[i].mTrackMdlData.RainParticle.Length; n++)
                    {
                        mBody.m_Track[i].mTrackMdlData.RainParticle[n].Stop();
                    }
                }
            }
        }
    }


    /// <summary>
    /// Unlike SetTrainCol, this also reassigns each collider's ParentBody to mBody before toggling
    /// it.
    /// </summary>
    public void SetCollider(bool flg)
    {
        for(int i=0;i<ColList.Length;i++)
        {
            ColList[i].ParentBody = mBody;
            ColList[i].gameObject.SetActive(flg);
        }
    }

    /// <summary>
    /// A second call logs an error and returns without touching anything. Every base value is
    /// cached while LightPow and InLightPow are at 1, so the update methods can later scale from
    /// those stored values.
    /// </summary>
    public void InitMat()
    {
        if (is_init)
        {
            Debug.LogError("InitMat!!");
            return;
        }

        LightPow.Set(1.0f);
        InLightPow.Set(1.0f);

        // Hiding tail lights turns the front light trees on, so a freshly initialized car shows
        // front lights.
        SetShowTailLight(false);

        for (int i = 0; i < WiperList.Length; i++)
        {
            WiperList[i].CreateWiper(this);
        }

        for (int i = 0; i < InLightObject.Length; i++)
        {
            InLightMat.Add(new MatInfo(InLightObject[i]));
        }

        for (int i = 0; i < InLightMat.Count; i++)
        {
            InLightEmission.Add(new MatColor(InLightMat[i], Define.Shader_EmissionColor));
        }

        VolumeLightMat = new Material[VolumeLight.Length];
        VolLightColor = new Color[VolumeLight.Length];
        for (int i = 0; i < VolumeLight.Length; i++)
        {
            // Renderer.material returns a per-renderer instance, so later color changes affect
            // only this car.
            VolumeLightMat[i] = VolumeLight[i].material;
            VolLightColor[i] = VolumeLightMat[i].GetColor(Define.Shader_Color);
        }

        for (int i = 0; i < mFlashObject.Length; i++)
        {
            if (mFlashObject[i].tCamDir == null)
            {
                Debug.LogError(name + " " + mFlashObject[i].name + " CamDir Null!!");
            }

            for (int n = 0; n < mFlashObject[i].FlashList.Length; n++)
            {
                FlashSprite.Add(mFlashObject[i].FlashList[n].Image);
            }
        }

        if (OutLightMesh != null && MatIndex != null)
        {
            if (MatIndex.Length != OutLightMesh.Length)
                Debug.LogError("Length Err!!");

            OutLightMat = new Material[OutLightMesh.Length];
            for (int i = 0; i < OutLightMesh.Length; i++)
            {
				// Renderer.materials returns instanced copies; the chosen entry is kept here and
				// written back into its slot by MatUpate.
				OutLightMat [i] = OutLightMesh [i].materials [MatIndex [i]] ;
			}

			LightEmission = new Color[OutLightMat.Length];
			for (int i = 0; i < OutLightMat.Length; i++)
			{
				LightEmission [i] = OutLightMat[i].GetColor (Define.Shader_EmissionColor);
			}
        }

        LightListPow = new float[LightList.Length];
        for (int i = 0; i < LightList.Length; i++)
        {
            LightListPow[i] = LightList[i].intensity;
        }

        for (int i = 0; i < TrainWindowList.Length; i++)
        {
            TrainWindowList[i].Init();
        }

        for (int i = 0; i < TailLightLocal.Length; i++)
        {
            TailLightLocal[i].Create(120);
            TailLightLocal[i].IsAddMesh = true;
        }

        // TailLightMat stays null when there are no TrailRenderers, and UpdateVolLightColor checks
        // for that null.
        if (TailLight.Length != 0)
        {
            TailLightMat = new Material[TailLight.Length];
            for (int i = 0; i < TailLight.Length; i++)
            {
                TailLightMat[i] = TailLight[i].material;
            }
        }

		// Pushes the cached colors out at full power so materials match LightPow and InLightPow
		// right after init.
		UpdateVolLightColor();
		UpdateInLightColor();

		is_init = true;
    }

    /// <summary>
    /// Scratch color shared by the color update methods to avoid allocating one per material.
    /// </summary>
    Color col=Color.white;

    /// <summary>
    /// Scales only RGB of each cached emission color and keeps alpha. Example: cached (0.8, 0.6,
    /// 0.4, 1) at InLightPow 0.5 gives (0.4, 0.3, 0.2, 1).
    /// </summary>
    void UpdateInLightColor()
    {
        for (int i = 0; i < InLightEmission.Count; i++)
        {
            for (int n = 0; n < InLightEmission[i].Parent.mMatList.Length; n++)
            {
                col = InLightEmission[i].col[n];
                col.r *= InLightPow.Get();
                col.g *= InLightPow.Get();
                col.b *= InLightPow.Get();
                InLightEmission[i].Parent.mMatList[n].SetColor(Define.Shader_EmissionColor, col);
            }
        }
    }

    /// <summary>
    /// DriverCamPer value saved when StartDrift last ran; DriftFaild transitions back to it.
    /// </summary>
    float from_drift;
    
    /// <summary>
    /// Starts a transition of the interior level toward p over t and applies the current value at
    /// once; later steps are applied by UpdateProc while InLightPow is not stopped.
    /// </summary>
    public void SetInLight(float p,float t)
    {
        InLightPow.Set(cInter.eInter.eSub, p, t);
        UpdateInLightColor();
    }

    public void SetLight(float p,float t)
    {
        LightPow.Set(cInter.eInter.eSub, p, t);
        UpdateVolLightColor();
    }

    /// <summary>
    /// Applies LightPow to every exterior light source from cached base values: volume light alpha
    /// and emission RGB are multiplied, flare sprite alpha and tail light alpha are set to the
    /// level itself, and Light intensity is base times level. Example: base intensity 4 at level
    /// 0.25 gives 1.
    /// </summary>
    void UpdateVolLightColor()
    {
        for (int i = 0; i < VolumeLightMat.Length; i++)
        {
            col = VolLightColor[i];
            col.a *= LightPow.Get();
            VolumeLightMat[i].SetColor(Define.Shader_Color, col);
        }

        for (int i = 0; i < FlashSprite.Count; i++)
        {
            col = FlashSprite[i].color;
            col.a = LightPow.Get();
            FlashSprite[i].color = col;
        }

        if (OutLightMat != null)
        {
			for (int i = 0; i < OutLightMat.Length; i++)
			{
				col = LightEmission [i];

				col.r *= LightPow.Get ();
				col.g *= LightPow.Get ();
				col.b *= LightPow.Get ();
				OutLightMat [i].SetColor (Define.Shader_EmissionColor, col);
			}
        }

        for (int i = 0; i < LightList.Length; i++)
        {
            LightList[i].intensity = LightListPow[i] * LightPow.Get();
        }

        if (TailLightMat != null)
        {
            col = TailLightColor;
            col.a = LightPow.Get();

            for (int i = 0; i < TailLightMat.Length; i++)
            {
                TailLight[i].material.SetColor(Define.Shader_Color, col);
            }
        }

        for (int i = 0; i < TailLightLocal.Length; i++)
        {
            // Local trail alpha is the level times the trail's own BaseColor_Alpha, so each trail
            // keeps its relative opacity.
            TailLightLocal[i].BaseColor.a = LightPow.Get()* TailLightLocal[i].BaseColor_Alpha;
        }
    }

    /// <summary>
    /// True hides the local tail trails and false shows them again.
    /// </summary>
    public void Sleep(bool flg)
    {
        for (int n = 0; n < TailLightLocal.Length; n++)
        {
            TailLightLocal[n].gameObject.SetActive(!flg);
        }
    }

    /// <summary>
    /// Front and tail lights are mutually exclusive: true shows the tail trees and hides the front
    /// trees, and also switches local trail mesh generation on.
    /// </summary>
    public void SetShowTailLight(bool flg)
    {
        SetShowFlontLight(!flg);

        for (int i = 0; i < TailLightTree.Length; i++)
        {
            TailLightTree[i].gameObject.SetActive(flg);
        }

		SetTailLightLocal (flg);
	}

	public void SetTailLightLocal(bool flg)
	{
		for (int i = 0; i < TailLightLocal.Length; i++)
		{
			TailLightLocal[i].IsAddMesh = flg;
		}
    }

    public void SetShowFlontLight(bool flg)
    {
        for (int i = 0; i < FrontLightTree.Length; i++)
        {
            FrontLightTree[i].gameObject.SetActive(flg);
        }
    }

    /// <summary>
    /// Toggles only Light objects and volume light meshes; emissive materials and sprites are
    /// untouched.
    /// </summary>
    public void SetActiveLight(bool flg)
    {
        for (int i = 0; i < LightList.Length; i++)
        {
            LightList[i].gameObject.SetActive(flg);
        }

        for (int i = 0; i < VolumeLight.Length; i++)
        {
            VolumeLight[i].gameObject.SetActive(flg);
        }
    }

    /// <summary>
    /// Prepares a car for display outside a run: lights and colliders end up off. If the car is
    /// already initialized, InitMat only logs and the rest still runs.
    /// </summary>
    public void SetMenuMode(TrainOrg t)
    {
        SetOrg(t);
        InitMat();
        SetActiveLight(false);
        SetTrainCol(false);
    }

    /// <summary>
    /// Toggles colliders without touching ParentBody, unlike SetCollider.
    /// </summary>
    public void SetTrainCol(bool is_active)
    {
        for (int i = 0; i < ColList.Length; i++)
        {
            ColList[i].gameObject.SetActive(is_active);
        }
	}

	public void SetWiper(bool flg)
	{
		for (int i = 0; i < WiperList.Length; i++)
		{
			if (flg)
			{
				// The tail time is set before starting so a fresh start always uses 2.0.
				WiperList[i].SetWiperTailTime(2.0f);
				WiperList[i].StartWiper();
			}
			else
			{
				WiperList[i].StopWiper();
			}
		}
	}

	public void ShowWnd(bool flg)
	{
		if (flg)
			WndMaskSet ();

		for (int i = 0; i < TrainWindowList.Length; i++)
		{
			TrainWindowList[i].gameObject.SetActive(flg);
		}
	}

	public void WndMaskSet()
	{
		for (int i = 0; i < TrainWindowList.Length; i++)
		{
			TrainWindowList[i].SetMask();
		}
	}

	/// <summary>
	/// Passes the level to every window and picks a wiper tail time: levels 0, 1 and 2 give 2.0,
	/// level 3 gives 0.25, and any other value keeps 0.2, e.g. level 5 yields 0.2.
	/// </summary>
	public void SetWindowRain(int rain_pow)
	{
		for (int i = 0; i < TrainWindowList.Length; i++)
		{
			TrainWindowList[i].SetWindowRain(rain_pow);
		}

		float wiper_time = 0.2f;

		if (rain_pow == 0)
            wiper_time = 2.0f;
        else if (rain_pow == 1)
            wiper_time = 2.0f;
        else if (rain_pow == 2)
            wiper_time = 2.0f;
        else if (rain_pow == 3)
            wiper_time = 0.25f;

        for (int i = 0; i < WiperList.Length; i++)
        {
            WiperList[i].SetWiperTailTime(wiper_time);
        }
    }

	[HideInInspector]
	public cInter DriverCamPer = new cInter();

    Vector3 v = Vector3.zero;
    /// <summary>
    /// Does nothing before InitMat has finished. Each transition advances only while it is not
    /// stopped, and its result is pushed to materials, lights or the camera in the same step.
    /// </summary>
    public virtual void UpdateProc(float t)
    {
        if (!is_init)
            return;

        if (!LightPow.IsStop())
        {
            LightPow.UpDate(t);
            UpdateVolLightColor();
        }

        if (!InLightPow.IsStop())
        {
            InLightPow.UpDate(t);
            UpdateInLightColor();
        }

        if (!DriverCamPer.IsStop())
        {
            DriverCamPer.UpDate(t);
            UpdateDriverPos();
        }

		// The head boundary is tested against the first collider's position, so ColList must not
		// be empty. Inside it, types 0 and 3 turn rain and splash off and types 1 and 2 turn them
		// on; any other type is dropped with no change.
		if (mRainBound.Count > 0)
		{
			if (mRainBound [0].mBox.bounds.Contains (ColList [0].transform.position)) 
			{
				if (mRainBound [0].EventData.event_type == 0 || mRainBound [0].EventData.event_type == 3) 
				{
                    SetRainRate(0.0f);
                    RateRainParticle (0.0f);
					EndRainSplush ();
				} 
				else if (mRainBound [0].EventData.event_type == 1 || mRainBound [0].EventData.event_type == 2) 
				{
                    SetRainRate(1.0f);
                    RateRainParticle(1.0f);
					StartRainSplush ();
				}

				mRainBound.RemoveAt (0);
			}
		}

        if(RainSplush != null)
        {
            RainSplush.Chk(t);
        }
	}

    /// <summary>
    /// Last requested rate before RainRate is applied; the initial -1 makes the first call always
    /// apply.
    /// </summary>
    float particle_rate = -1;

    public virtual void LateUpdateProc(float t)
    {
        for (int i = 0; i < WiperList.Length; i++)
        {
            WiperList[i].UpdateProc(t);
        }

        if (IsD39Fire)
            UpdateFireLight();
    }

    /// <summary>
    /// Each call moves the fire light to a random offset within ±0.5 on each axis and sets a random
    /// intensity from 1 to 20, giving a per-frame flicker.
    /// </summary>
    private void UpdateFireLight()
    {
        if (FireLight != null)
        { 
            v.x = UnityEngine.Random.Range(-0.5f, 0.5f);
            v.y = UnityEngine.Random.Range(-0.5f, 0.5f);
            v.z = UnityEngine.Random.Range(-0.5f, 0.5f);

            FireLight.transform.localPosition = v;
            FireLight.intensity = UnityEngine.Random.Range(1.0f, 20.0f);
        }
    }

	public virtual void LateUpdateProc_Sync(float t)
    {
        for (int i = 0; i < TailLightLocal.Length; i++)
        {
            TailLightLocal[i].TrailUpdate(t);
        }

		// Window rain updates run only while the saved settings have rain on.
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain())
		{
			for (int i = 0; i < TrainWindowList.Length; i++)
			{
				TrainWindowList[i].UpdateProc(t);
			}
		}

		if(FrontHolo != null)
		FrontHolo.UpdatePos (t);
		if (BackHolo != null)
			BackHolo.UpdatePos (t);

		if (FrontRen != null)
			FrontRen.UpdatePos (t);
		if (BackRen != null)
			BackRen.UpdatePos (t);
		
		if (FrontL_Hose != null)
			FrontL_Hose.UpdatePos (t);
		if (FrontR_Hose != null)
			FrontR_Hose.UpdatePos (t);
		if (BackL_Hose != null)
			BackL_Hose.UpdatePos (t);
		if (BackR_Hose != null)
			BackR_Hose.UpdatePos (t);
    }

	/// <summary>
	/// Saves the current camera shift, then only for org number 0 on track 0 or 1 sets a target:
	/// dir on track 0, and -dir on track 1. With the drift battle flag set, the target is 0.
	/// Example: dir 1 on track 1 targets -1, moving the camera x by -0.3 with the default
	/// DriverCamAddX_L. Other cases only update from_drift.
	/// </summary>
	public virtual void StartDrift(int track, int dir,float frame)
	{
        from_drift = DriverCamPer.Get();

        if (track == 0 && mBody.m_OrgNo == 0)
		{
			if(mBody.ChkBtlFlg (TrainBody.eTrailBtlFlg.eTBF_DRIFT))
			{
				DriverCamPer.Set (cInter.eInter.eFlat, 0.0f, frame);  
				return;
			}
			
			DriverCamPer.Set (cInter.eInter.eFlat, dir, frame);
		}
		else if (track == 1 && mBody.m_OrgNo == 0)
		{
			if(mBody.ChkBtlFlg (TrainBody.eTrailBtlFlg.eTBF_DRIFT))
			{
				DriverCamPer.Set (cInter.eInter.eFlat, 0.0f, frame);  
				return;
			}
			DriverCamPer.Set (cInter.eInter.eFlat, -dir, frame);
		}
	}

	//ドリフト失敗
	public virtual void DriftFaild(float t)
	{
        DriverCamPer.Set(cInter.eInter.eFlat, from_drift, t);
	}

	public virtual void EndDrift()
	{
	}

	public virtual void HurikoAnime()
	{
	}

	public virtual void BlindAtk(bool flg)
	{

	}

	/// <summary>
	/// The base version ignores body_color and only reapplies the cached light materials.
	/// </summary>
	public virtual void ChangeColor(int body_color)
    {
        MatUpate();
    }

    /// <summary>
    /// Writes the cached light material instances back into their renderer slots, then
    /// re-initializes the windows. It uses OutLightMat and MatIndex by index, so InitMat must have
    /// filled them.
    /// </summary>
    public void MatUpate()
    {
        for (int i = 0; i < OutLightMesh.Length; i++)
        {
			Material[] mList = OutLightMesh [i].materials;
			mList [MatIndex [i]] = OutLightMat [i];

			OutLightMesh[i].materials = mList;
        }

       
        for (int i = 0; i < InLightMat.Count; i++)
        {
           Material[] m= InLightMat[i].mRenderer.materials;
            m = InLightMat[i].mMatList;

            InLightMat[i].mRenderer.materials = m;
        }
      
        for (int i = 0; i < VolumeLight.Length; i++)
        {
            VolumeLight[i].material = VolumeLightMat[i];
        }

        for (int i = 0; i < TrainWindowList.Length; i++)
        {
            TrainWindowList[i].Init();
        }
    }

    /// <summary>
    /// Passes the same number to every non-null ChangeMeshTex entry.
    /// </summary>
    public virtual void ChangeForTex(int no)
    {
        for (int i = 0; i < MeshTexList.Length; i++)
        {
            if (MeshTexList[i] != null)
            {
                MeshTexList[i].Change(no);
            }
        }
    }


    public virtual void KaisoToDuel()
    {
    }

    public virtual void FrontDoor(bool flg,float t,cInter.eInter inter)
    {
       
    }

    /// <summary>
    /// Only stores the multiplier; particles change only on a later RateRainParticle call.
    /// </summary>
    public void SetRainRate(float rate)
    {
        RainRate = rate;
    }

    ParticleSystem.EmissionModule em;
    ParticleSystem.MinMaxCurve em_c;
	/// <summary>
	/// Rain off in the saved settings forces the rate to 0, and a rate equal to the last request
	/// returns at once. The effective rate is rate times RainRate. A blind org disables every
	/// emitter, a positive rate enables and plays them, and otherwise they are disabled. Example:
	/// base 50 with rate 1 and RainRate 1 emits 50 per second. With is_track_particle false, only
	/// the body-top particles change.
	/// </summary>
	public virtual void RateRainParticle(float rate, bool is_track_particle = true)
	{
		if (!SingletonMonoBehaviour<cGameMgr> .Instance.mSaveData .IsRain ()) 
			rate = 0;
		
        if (particle_rate == rate)
            return;

        particle_rate = rate;

        rate *= RainRate;

        // Constant mode with equal min and max gives a fixed emission rate.
        em_c.mode = ParticleSystemCurveMode.Constant;

        for (int i = 0; i < BodyTopRain.Length; i++)
        {
            em = BodyTopRain[i].emission;
			if (mTrainOrg.IsBlind) 
			{
				em.enabled = false;
				continue;
			}
            if (rate > 0.0f)
            {
                em.enabled = true;
                BodyTopRain[i].Play();
            }
            else
            {
                em.enabled = false;
                continue;
            }

            em_c = BodyTopRain[i].emission.rateOverTime;

            em_c.constantMin = BodyTopRainRate[i] * rate;
            em_c.constantMax = em_c.constantMin;
            em.rateOverTime = em_c;
        }

        if (is_track_particle)
        {
            for (int i = 0; i < YaneRain.Length; i++)
            {
                em = YaneRain[i].emission;
                if (mTrainOrg.IsBlind)
                {
                    em.enabled = false;
                    continue;
                }
                if (rate > 0.0f)
                {
                    em.enabled = true;
                    YaneRain[i].Play();
                }
                else
                {
                    em.enabled = false;
                    continue;
                }

                em_c = YaneRain[i].emission.rateOverTime;

                em_c.constantMin = YaneRainRate[i] * rate;
                em_c.constantMax    =   em_c.constantMin;
                em.rateOverTime = em_c;
            }
        }

		// Track rain particles are only switched on or off; their emission rate is not scaled.
		if(is_track_particle)
		for (int i = 0; i < mBody.m_Track.Length; i++)
        {
			if (mTrainOrg.IsBlind) 
			{
				for (int n = 0; n < mBody.m_Track[i].mTrackMdlData.RainParticle.Length; n++)
				{
					em = mBody.m_Track[i].mTrackMdlData.RainParticle[n].emission;
					em.enabled = false;
				}

				continue;
			}
			if (rate > 0.0f)
			{
				for (int n = 0; n < mBody.m_Track[i].mTrackMdlData.RainParticle.Length; n++)
				{
					mBody.m_Track[i].mTrackMdlData.RainParticle[n].Play();
					em = mBody.m_Track[i].mTrackMdlData.RainParticle[n].emission;
					em.enabled = true;
				}
				
			}
			else
			{
				for (int n = 0; n < mBody.m_Track[i].mTrackMdlData.RainParticle.Length; n++)
				{
					em = mBody.m_Track[i].mTrackMdlData.RainParticle[n].emission;
					em.enabled = false;
				}
			}
        }

		//パンタ
		if (is_track_particle&&mBody.m_Panta != null)
		{
            // The pantograph receives the effective rate after RainRate is applied.
            mBody.m_Panta.SetRainRate(rate);
		}

	}

	/// <summary>
	/// Maximum lateral camera shift for left and right drift; see DriverCamPer.
	/// </summary>
	[Header("ドライバーカメラ許容値")]
	public float DriverCamAddX_L = 0.3f;
	public float DriverCamAddX_R = 1.0f;
	private Vector3 driver_pos;

	/// <summary>
	/// Example: DriverCamPer 0.5 moves x by 0.5 × 1.0 = 0.5; -0.5 moves it by -0.5 × 0.3 = -0.15;
	/// at 0 the base position is restored.
	/// </summary>
	void UpdateDriverPos()
	{
		driver_pos = DriverCamPos;
		if (DriverCamPer.Get () > 0.0f) { 
			driver_pos.x +=DriverCamPer.Get () * DriverCamAddX_R;
		} else if (DriverCamPer.Get () < 0.0f) {
			driver_pos.x +=DriverCamPer.Get () * DriverCamAddX_L;
		}
		mBody.DriverCamPos.localPosition = driver_pos;
	}
}
