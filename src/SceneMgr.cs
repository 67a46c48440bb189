/*
 * Holds references to the scene's cameras and applies shared clip settings to them. It drives two
 * looping rotation sequences and a flashing flag from a per-frame time step. It also eases
 * post-effect values on the normal and long effect cameras. The Change methods set a cInter target
 * and push its current value at once; UpdateEffectCam must then be called each frame to advance
 * every running interpolator and copy the results to whichever effect camera is assigned. Rain is
 * switched by enabling particle emission, gated by a script-rain flag and the save data's rain
 * setting, and Awake builds the rotation sequences before Init resets the effect values.
 */
using UnityEngine;

public class SceneMgr : ClassBase
{
    public SkyObjectCam mSkyObjectCam;
    public MainCamera mMainCamera;
    public BlindSceneCamera mBlindCamera;
    public LongSceneCamera mLongCamera;
    public RefLightCamera mRefLightCamera;
    public LightCamera mLightCamera;
    public RainWindowCam mRainWindowCam;
    public EffectCamera mEffectCamera;
    public EffectCamera mEffectCameraLong;
    public DustCamera mDustCamera;
    /// <summary>
    /// SetFar and SetNear write to all eleven of these Camera fields, so each must be assigned
    /// before either is called.
    /// </summary>
    public Camera SkyCam;
    public Camera MainCam;
    public Camera BlindCam;
    public Camera LongCam;
    public Camera EffectCam;
    public Camera LongEffectCam;
    public Camera RefLightCam;
    public Camera LightCam;
    public Camera DustCam;
    public Camera m2DFlashCamera;
    public Camera RainCam;
    public Transform RainTree;
    public Transform RainDirTree;
    public Transform RainRot;
    public ParticleSystem[] RainParticleList;

    /// <summary>
    /// When IsScriptRain is true, StartRain and StopRain only record IsStartRain and leave the
    /// particle systems alone.
    /// </summary>
    public bool IsScriptRain;
    public bool IsStartRain;
    /// <summary>
    /// Scratch copy of an emission module; the module is a struct that acts on its particle system,
    /// so setting enabled on this copy still changes the system.
    /// </summary>
    ParticleSystem.EmissionModule em;

    public cListInter BarRot1 = new cListInter();
    public cListInter BarRot2 = new cListInter();

    /// <summary>
    /// Endpoints and durations for BarRot1 and BarRot2; they are read only by CreateRot during
    /// Awake, so later edits do not reshape the sequences.
    /// </summary>
    public float Rot1Start = -1;
    public float Rot1End = 1;
    public float Rot1Time = 1;
    public float Rot2Start = 8;
    public float Rot2End = -5;
    public float Rot2Time = 1.5f;

    /// <summary>
    /// Accumulates time toward FlashTime; FlashFlg flips each time it crosses that period.
    /// </summary>
    public float TimeLine = 0;
    public bool FlashFlg;

    public float FlashTime = 0.5f;

    //2016-10-05 追加　シーンごとのカメラ設定（エフェクト用）
    cInter EffectFogDensityInter = new cInter();
    cInter EffectCamAlpha = new cInter();
    cInter EffectCamRGBScale = new cInter();
    cInter EffectCamNoise = new cInter();
    cInter EffectCamGritch = new cInter();
    cInter EffectCamBlockNoise = new cInter();

    /// <summary>
    /// Running clock kept in the range 0 to 100 by SceneMgrUpdate.
    /// </summary>
    public float EffCamTime;

    public TQ5000Flagment TQ5000FlagmentPrefab;
    cInter TQ5000FlagPos = new cInter();

    /// <summary>
    /// Reused vector for the TQ5000FlagmentPrefab local position in UpdateEffectCam.
    /// </summary>
    Vector3 v;

    public void SetFar(float f)
    {
        // Any unassigned camera throws a NullReferenceException here and leaves the cameras after
        // it unchanged; SetNear behaves the same way.
        SkyCam.farClipPlane = f;
        MainCam.farClipPlane = f;
        BlindCam.farClipPlane = f;
        LongCam.farClipPlane = f;
        EffectCam.farClipPlane = f;
        LongEffectCam.farClipPlane = f;
        RefLightCam.farClipPlane = f;
        LightCam.farClipPlane = f;
        DustCam.farClipPlane = f;
        m2DFlashCamera.farClipPlane = f;
        RainCam.farClipPlane = f;
    }
    public void SetNear(float f)
    {
        SkyCam.nearClipPlane = f;
        MainCam.nearClipPlane = f;
        BlindCam.nearClipPlane = f;
        LongCam.nearClipPlane = f;
        EffectCam.nearClipPlane = f;
        LongEffectCam.nearClipPlane = f;
        RefLightCam.nearClipPlane = f;
        LightCam.nearClipPlane = f;
        DustCam.nearClipPlane = f;
        m2DFlashCamera.nearClipPlane = f;
        RainCam.nearClipPlane = f;
    }

    //2016-10-05 追加　シーンごとのカメラ設定（エフェクト用）
    public void CreateEffectCamera()
    {
        mMainCamera.CreateEffectCamera();

    }
    public void UseEffectCamera()
    {
        EffectCam.enabled = true;
        LongEffectCam.enabled = true;
    }

    public void EndEffectCamera()
    {
        EffectCam.enabled = false;
        LongEffectCam.enabled = false;
    }

    /// <summary>
    /// Enables both effect cameras and sets IsRGB when flg is true, otherwise disables them and
    /// clears IsRGB; unlike the Change methods, mEffectCamera and mEffectCameraLong must both be
    /// assigned here.
    /// </summary>
    public void UseEffectCameraRGB(bool flg)
    {
        if (flg)
        {
            UseEffectCamera();
        }
        else
        {
            EndEffectCamera();
        }
        mEffectCamera.IsRGB = flg;
        mEffectCameraLong.IsRGB = flg;
    }

    //2017-05-29 雨
    public void StartRain()
    {
        // Set before the early return so the request is remembered even when rain is
        // script-controlled.
        IsStartRain = true;

        if (IsScriptRain) return;

        // Rain plays only if the save data enables it; Play is followed by enabling emission
        // because StopRain only disables emission and leaves the systems playing.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain())
        {
            for (int i = 0; i < RainParticleList.Length; i++)
            {
                RainParticleList[i].Play();
                em = RainParticleList[i].emission;
                em.enabled = true;
            }
        }
    }

    public void StopRain()
    {
        IsStartRain = false;
        // Only emission is switched off, so new particles stop while those already emitted live
        // out their lifetime.
        if (IsScriptRain) return;
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain())
        {
            for (int i = 0; i < RainParticleList.Length; i++)
            {
                em = RainParticleList[i].emission;
                em.enabled = false;
            }
        }
    }

    public bool IsRain()
    {
        // Returns on the first iteration, so the result is the first particle system's emission
        // state; an empty list returns false.
        for (int i = 0; i < RainParticleList.Length; i++)
        {
            em = RainParticleList[i].emission;
            return em.enabled;
        }
        return false;
    }

        private void Awake()
        {
            // CreateRot must run before the first SceneMgrUpdate, which advances BarRot1 and
            // BarRot2.
            CreateRot();
        Init();
        }
        public void Init()
        {
            // Alpha starts at 1; the other values take cInter.Set's no-argument default, and the
            // fog density interpolator is not reset here.
            EffectCamAlpha.Set(1);
            EffectCamRGBScale.Set();
            EffectCamNoise.Set();
            EffectCamGritch.Set();
            EffectCamBlockNoise.Set();
        }
        public void SceneMgrUpdate(float t)
        {
            // Subtracting FlashTime keeps the overshoot: with FlashTime 0.5, TimeLine 0.45 plus t
            // 0.1 gives 0.55, FlashFlg flips and TimeLine becomes 0.05. Only one flip happens per
            // call even if t exceeds twice FlashTime.
            TimeLine += t;
            if (TimeLine >= FlashTime)
            {
                FlashFlg = !FlashFlg;
                TimeLine -= FlashTime;                
            }

            BarRot1.UpDate(t);
            BarRot2.UpDate(t);

            // Wraps by subtraction, so 99.9 plus 0.3 becomes 0.2 rather than resetting to 0.
            EffCamTime += t;
            if (EffCamTime >= 100)
            {
                EffCamTime -= 100;
            }
        }
        void CreateRot()
        {
            // Each sequence has three entries: a flat start at Rot1Start with zero duration, then
            // a move to Rot1End and one back to Rot1Start, each taking Rot1Time, repeated by
            // SetLoop. With the defaults BarRot1 goes -1, 1, -1 at 1 per leg and BarRot2 goes 8,
            // -5, 8 at 1.5 per leg.
            BarRot1.Create(3);
            BarRot1.Set(0, cInter.eInter.eFlat, Rot1Start, 0);
            BarRot1.Set(1, cInter.eInter.eAddSub, Rot1End, Rot1Time);
            BarRot1.Set(2, cInter.eInter.eAddSub, Rot1Start, Rot1Time);
            BarRot1.SetLoop(true);

            BarRot2.Create(3);
            BarRot2.Set(0, cInter.eInter.eFlat, Rot2Start, 0);
            BarRot2.Set(1, cInter.eInter.eAddSub, Rot2End, Rot2Time);
            BarRot2.Set(2, cInter.eInter.eAddSub, Rot2Start, Rot2Time);
            BarRot2.SetLoop(true);

        }

        public void ChangeEffectFogDensity(float pow, float t, cInter.eInter inter)
        {
            // Pushes the interpolator's current value to each assigned effect camera right away;
            // UpdateEffectCam then continues the transition. The other Change methods below follow
            // the same pattern for their own property.
            EffectFogDensityInter.Set(inter,pow,t);
            if(mEffectCamera!=null)
            {
                mEffectCamera.EffectFogDensity = EffectFogDensityInter.Get();
            }
            if (mEffectCameraLong != null)
            {
                mEffectCameraLong.EffectFogDensity = EffectFogDensityInter.Get();
            }
        }
        public void ChangeEffectCamAlpha(float p, float t, cInter.eInter inter)
        {
            EffectCamAlpha.Set(inter, p, t);
            if (mEffectCamera != null)
            {
                mEffectCamera.Alpha = EffectCamAlpha.Get();
            }
            if (mEffectCameraLong != null)
            {
                mEffectCameraLong.Alpha = EffectCamAlpha.Get();
            }
        }
        public void ChangeEffectCamRGBScale(float p, float t, cInter.eInter inter)
        {
            EffectCamRGBScale.Set(inter, p, t);
            if (mEffectCamera != null)
            {
                mEffectCamera.RGBSplitSize = EffectCamRGBScale.Get();
            }
            if (mEffectCameraLong != null)
            {
                mEffectCameraLong.RGBSplitSize = EffectCamRGBScale.Get();
            }
        }
        public void ChangeEffectCamNoise(float p, float t, cInter.eInter inter)
        {
            EffectCamNoise.Set(inter, p, t);
            if (mEffectCamera != null)
            {
                mEffectCamera.NoisePow = EffectCamNoise.Get();
            }
            if (mEffectCameraLong != null)
            {
                mEffectCameraLong.NoisePow = EffectCamNoise.Get();
            }
        }
        public void ChangeEffectGritch(float p, float t, cInter.eInter inter)
        {
            EffectCamGritch.Set(inter, p, t);
            if (mEffectCamera != null)
            {
                mEffectCamera.GritchPow = EffectCamGritch.Get();
            }
            if (mEffectCameraLong != null)
            {
                mEffectCameraLong.GritchPow = EffectCamGritch.Get();
            }
        }
        public void ChangeEffectCamBlockNoise(float p, float t, cInter.eInter inter)
        {
            EffectCamBlockNoise.Set(inter, p, t);
            if (mEffectCamera != null)
            {
                mEffectCamera.BlockNoisePow = EffectCamBlockNoise.Get();
            }
            if (mEffectCameraLong != null)
            {
                mEffectCameraLong.BlockNoisePow = EffectCamBlockNoise.Get();
            }
        }

        public void CreateTQ5000Prefab()
        {
            if (TQ5000FlagmentPrefab == null)
            {
                // Spawned once under this object's transform and kept inactive; calls while the
                // reference is held do nothing.
                TQ5000FlagmentPrefab = SingletonMonoBehaviour<cGameMgr>.Instance
                    .CreateObject("Prefab/TQ5000_Flagment", transform)
                    .GetComponent<TQ5000Flagment>();
                TQ5000FlagmentPrefab.gameObject.SetActive(false);
            }
        }

        public void ReleaseTQ5000Prefab()
        {
            if (TQ5000FlagmentPrefab != null)
            {
                // DestroyImmediate is given the GameObject, so it removes the spawned object
                // together with its TQ5000Flagment component.
                DestroyImmediate(TQ5000FlagmentPrefab.gameObject);
                // Clearing the reference lets CreateTQ5000Prefab spawn a fresh instance.
                TQ5000FlagmentPrefab = null;
            }
        }

        public void ChangeTQ5000FlagPos(float p, float t, cInter.eInter inter)
        {
            // Unlike the Change methods, nothing is written here; the object first moves on the
            // next UpdateEffectCam.
            TQ5000FlagPos.Set(inter, p, t);
        }

        public void UpdateEffectCam(float t)
        {
            // Each interpolator is advanced and copied only while it is running; once stopped, the
            // cameras keep the last value written.
            if(!EffectCamAlpha.IsStop())
            {
                EffectCamAlpha.UpDate(t);
                if(mEffectCamera!=null)
                {
                    mEffectCamera.Alpha = EffectCamAlpha.Get();
                }
                if (mEffectCameraLong != null)
                {
                    mEffectCameraLong.Alpha = EffectCamAlpha.Get();
                }
            }
            if (!EffectFogDensityInter.IsStop())
            {
                EffectFogDensityInter.UpDate(t);
                if (mEffectCamera != null)
                {
                    mEffectCamera.EffectFogDensity = EffectFogDensityInter.Get();
                }
                if (mEffectCameraLong != null)
                {
                    mEffectCameraLong.EffectFogDensity = EffectFogDensityInter.Get();
                }
            }
            if (!EffectCamRGBScale.IsStop())
            {
                EffectCamRGBScale.UpDate(t);
                if (mEffectCamera != null)
                {
                    mEffectCamera.RGBSplitSize = EffectCamRGBScale.Get();
                }
                if (mEffectCameraLong != null)
                {
                    mEffectCameraLong.RGBSplitSize = EffectCamRGBScale.Get();
                }
            }
            if (!EffectCamNoise.IsStop())
            {
                EffectCamNoise.UpDate(t);
                if (mEffectCamera != null)
                {
                    mEffectCamera.NoisePow = EffectCamNoise.Get();
                }
                if (mEffectCameraLong != null)
                {
                    mEffectCameraLong.NoisePow= EffectCamNoise.Get();
                }
            }
            if (!EffectCamBlockNoise.IsStop())
            {
                EffectCamBlockNoise.UpDate(t);
                if (mEffectCamera != null)
                {
                    mEffectCamera.BlockNoisePow = EffectCamBlockNoise.Get();
                }
                if (mEffectCameraLong != null)
                {
                    mEffectCameraLong.BlockNoisePow = EffectCamBlockNoise.Get();
                }
            }
            if (!EffectCamGritch.IsStop())
            {
                EffectCamGritch.UpDate(t);
                if (mEffectCamera != null)
                {
                    mEffectCamera.GritchPow = EffectCamGritch.Get();
                }
                if (mEffectCameraLong != null)
                {
                    mEffectCameraLong.GritchPow = EffectCamGritch.Get();
                }
            }
            if(!TQ5000FlagPos.IsStop())
            {
                TQ5000FlagPos.UpDate(t);
                if(TQ5000FlagmentPrefab!=null)
                {
                    // Only the local z follows the interpolator; x and y are forced to 0 each
                    // step.
                    v = Vector3.zero;
                    v.z = TQ5000FlagPos.Get();
                    TQ5000FlagmentPrefab.transform.localPosition = v;
                }
            }
        }
}
