/*
 * Acts as the one long-lived manager of the game. Awake sets defaults and reads the save, option,
 * key and music files, and the _Awake coroutine then loads tables, sounds, cameras and shared
 * prefabs before handing control to toOP. Scene changes run through coroutines (toOP, toMenu,
 * ToBtl, ToMusium). Each one fades out, releases the previous stage's resources, rebuilds the rail
 * scene, opens stage data and then builds trains one at a time through chained completion
 * callbacks. Update and LateUpdate drive every frame: timing and time scale, pause, volume and fog
 * interpolators, and train updates split into sub-steps of at most 0.0166 s. Other code reaches
 * this object through SingletonMonoBehaviour<cGameMgr>.Instance and shares its fields, such as
 * mTrainOrg, GameMode, SelectStory and the MgrFlg bits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class cGameMgr : SingletonMonoBehaviour<cGameMgr>
{
    public GameObject RootGameObject;
    public bool IsUseMod;
    public bool IsOP;
    public bool StopTrainSound;
    /// <summary>
    /// Set by InitDataPath to the folder above Application.dataPath plus "/Demo_GameData/",
    /// trailing slash included; LoadTrackInfo and DLProc append file names directly to it.
    /// </summary>
    public string DataPath;
    /// <summary>
    /// Set true near the end of _Awake, just before toOP starts the opening.
    /// </summary>
    public bool IsInit;
    public AudioListener mListener;
    public Text mText;
    public Controll mControll;
    private AsyncOperation Async;
    public LightCamera LightCam;
    public DataMgr mDataMgr;
    public MaterialMgr mMaterialMgr;
    public cSoundMgr SoundMgr;
    public ComicMgr mComicMgr;
    public cAssetLoader Loader;
    public SceneMgr mSceneMgr;
    public StationName StName;
    public FVT_Mgr FVTMgr;
    public TrainUI TrainUI;
    public cLineWorkParticle mLineWork;
    public MdlMgr mMdlMgr;
    public RailMgr mRailMgr;
    public AmbMgr mAmbMgr;
    public StageTblMgr mStageTblMgr;
    public MsgWnd mMsgWnd;
    public InfoMsgMgr mInfoMsgMgr;
    public ScreeenCapture mScreeenCapture;
    public bool FrontCamChk;
    public Opening mOpening;
    public StaffRoll mStaffRoll;
    public GameObject TitleTree;
    public MenuSceneMgr mMenuSceneMgr;
    public UIRoot mUIRoot;
    public YakeiDoom mYakei;
    public MainCamera mMainCamera;
    public YNWnd mPauseUI;
    public Transform PauseTree;
    public RailLine TopRail;
    /// <summary>
    /// Trains of the current stage, re-read from mDataMgr by ResetTrainOrg after each train
    /// finishes loading. CreateTrainOrg treats index 0 as the player train (block checker, camera,
    /// UI) and index 1 as the CPU train. DestroyTrainOrg sets it back to null.
    /// </summary>
    public TrainOrg[] mTrainOrg;
    public RailPosChecker mRailPosChecker;
    public LengthChecker LenChkPrefab;
    public TrackSpring TrackSpringPrefab;
    public bool OutCamFlg;
    private Material SkyBoxMat;
    private Cubemap SkyCube;
    /// <summary>
    /// Index 0 to 5 selects reflection resolution 64, 128, 256, 512, 1024 or 2048 in UpdateResoRef;
    /// any other value gives 256. Saved in Option.dat.
    /// </summary>
    public int ResoRefIndex;
    /// <summary>
    /// Index 0 to 5 selects far clip, night-object scale and long-fog density in
    /// UpdateDrawDistance; other values behave like 2. Awake sets 2 before LoadOption can replace
    /// it.
    /// </summary>
    public int DrawDistanceIndex;
    /// <summary>
    /// Written by UpdateDrawDistance and applied only when CreateYakei next builds the TQ_Yakei
    /// object, so a draw-distance change shows from the next stage build on.
    /// </summary>
    private Vector3 yakei_scale;
    public FadeEntity mFade;
    public GameObject SceneTree;
    public GameObject Scene4KTree;
    public UITexture SceneTex;
    public GameObject SceneUITree;
    public Camera UICamera;
    public GameObject TrainUITree;
    public GameObject FVTTree;
    public LoadingBar mLoadingBar;
    public LoadURLMgr mLoadURLMgr;
    /// <summary>
    /// Read by IsStoryMode, IsFreeRunMode and IsMusiumMode; SetStory sets it together with
    /// SelectStory.
    /// </summary>
    public MenuModeSelect._MenuMode GameMode;
    public Define.eStory SelectStory;
    /// <summary>
    /// Trains to load, in load order; train i is placed at mStageTblMgr.RailPos[i]. InitStageData
    /// clears it, and _CreateOPTrain replaces it with CreateOPTrainList for the opening.
    /// </summary>
    public Define.eOrg[] SelTrain;
    /// <summary>
    /// Body colour per train index, applied in CreateTrainOrg; trains past its length keep the
    /// colour SetBodyColor(0) gave them when built.
    /// </summary>
    public int[] SelTrainColor;
    public TrainAura mTrainAura;
    public BodyHitEffect BodyHitParticle;
    public BodyFireParticleEntity BodyFireParticle;
    public Panta PantaSparkParticle;
    public TrackFirePrefab TrackFire_L;
    public TrackFirePrefab TrackFire_R;
    public Vector2 FireOffset;
    /// <summary>
    /// InitStageData fills this from the story table's StageDataName, and _toBtl opens the stage
    /// through Loader.LoadString with it and LoadStage_Name.
    /// </summary>
    public string LoadStage_AssetName;
    public string LoadStage_Name;
    /// <summary>
    /// Only one pending name is kept, so LoadCompBGMAsync uses whichever name loadbgm_async stored
    /// last.
    /// </summary>
    private string async_load_bgm;
    public bool IsVSync;
    /// <summary>
    /// Column index into SysMsgTbl.Msg. SetLang keeps it at 0 or 1, while LoadOption takes whatever
    /// int Option.dat holds.
    /// </summary>
    public int Langage;
    /// <summary>
    /// Counted down in UpdateMgr by MgrUpdate. When it crosses zero the pending BlockedCB runs
    /// once. SetUIBlockTime can only raise it.
    /// </summary>
    public float UIBlockTime;
    /// <summary>
    /// At most one pending callback, set by UIBlockedCall and cleared after it runs.
    /// </summary>
    private System.Action BlockedCB;
    /// <summary>
    /// Unscaled frame time, capped at 0.5 s when Option_FrameLoop is on. Fades, volume
    /// interpolators and messages use it so they keep their pace when the game speed changes.
    /// </summary>
    public float DeltaTime;
    /// <summary>
    /// While above zero, LateUpdateMgr points the main camera at ClashTrainBody instead of the
    /// script or train camera. UpdateMgr counts it down by the speed-scaled MgrUpdate.
    /// </summary>
    public float FlyCamTime;
    public TrainBody ClashTrainBody;
    /// <summary>
    /// rate is the frame time still to be split into sub-steps; now_rate is the size of the current
    /// sub-step and is also what ControllUpdate receives on the next Update.
    /// </summary>
    private float rate;
    private float now_rate;
    /// <summary>
    /// Sub-step counter within UpdateTrainOrg; 0 marks the first sub-step, the only one that calls
    /// SpeedSave.
    /// </summary>
    public int RateCnt;
    public Vector3 ClashCamOffset;
    /// <summary>
    /// Run once by _StageCreateComp after the rails are built. _LoadStageComp sets it to
    /// CreateStoryTrain and _OPLoadStageComp to CreateOPTrain, which decides which trains get
    /// loaded.
    /// </summary>
    private System.Action StageLoadCompCB;
    public int CreatedOPTrainCnt;
    private bool IsNarrow;
    private bool IsRectTrain;
    /// <summary>
    /// True while opening trains are being built or rebuilt; LoadOPTrainComp clears it once the
    /// last train is placed.
    /// </summary>
    public bool WaitOP;
    /// <summary>
    /// Set once by GameEnd. It stops controller polling in UpdateMgr and keeps a second GameEnd
    /// from starting another quit coroutine.
    /// </summary>
    private bool AppEnd;
    /// <summary>
    /// Scratch vector shared by SetPosX, SetPos, SetRot* and SetScale*; each helper reads into it
    /// and writes back within one call.
    /// </summary>
    private Vector3 v;
    private DissolveBox DissolveBoxPrefab;
    /// <summary>
    /// BoundMin, BoundMax, BoundData and TRS hold the box last passed to UpdateBounds; SetMatBounds
    /// writes exactly these to a material.
    /// </summary>
    private Vector3 BoundMin;
    private Vector3 BoundMax;
    private Bounds BoundData;
    private Matrix4x4 TRS;
    public Texture BoundTex;
    public Texture EdgeTexture;

    /// <summary>
    /// Master volumes as interpolators in the 0..1 range. Awake sets 0.7, LoadOption replaces them
    /// with stored percentages, and UpdateMasterVol pushes them to SoundMgr.
    /// </summary>
    public cInter MasterBGMVol = new cInter();
    public cInter MasterSEVol = new cInter();
    /// <summary>
    /// Plain floats with no fading, saved as whole percentages. UpdateMasterVol(true) applies
    /// MasterTalkVol to comics, voice and system SE.
    /// </summary>
    public float MasterRainVol = 1.0f;
    public float MasterTalkVol = 1.0f;
    /// <summary>
    /// Per-stage multipliers, reset to 1 by InitSound. UpdateMgr steps them and folds them into
    /// sound_vol.
    /// </summary>
    private cInter BGMVol = new cInter();
    private cInter SEVol = new cInter();
    public cInter RainVol = new cInter();
    /// <summary>
    /// Smoothed euler angles for the rain tree, eased toward train 0's lead track rotation in
    /// UpdateOrg.
    /// </summary>
    private cInter3D RainTreeRot = new cInter3D();
    /// <summary>
    /// Reused local offset for RainRot. Only z is written, from train 0's speed.
    /// </summary>
    private Vector3 outcam_v = Vector3.zero;
    public int ScreenMax = 1;
    /// <summary>
    /// Init clears it in Awake and in ReleaseGameRes, so every stage rebuild starts with no bits
    /// set.
    /// </summary>
    private cBit32 MgrFlg = new cBit32();
    // Names for MgrFlg bits. The code sets 1, 2, 4, 8 and 16 as literals (Define.MGR_FLG_*); BtlStart sets
    // 2|4, so the race-start names take those. The others are only set under these names, or tested and
    // set by nothing, and take bits no MGR_FLG_* uses.
    public const uint FLG_BTL_START = Define.MGR_FLG_RACE_START;
    public const uint FLG_TIME_UI = 0x00000020;
    public const uint FLG_NO_MAP = 0x00000040;
    public const uint FLG_AMB_SKY = 0x00000080;
    public static class eFLG
    {
        public const uint ON_CONTROL = Define.MGR_FLG_RACE_START;
        public const uint ON_INGAME = 0x00000100;
    }
    public static class eFlgNo
    {
        public const uint eHi_FPS = 0x00000200;
        public const uint eCPU_RAIL = Define.MGR_FLG_CPU_DRIFT_CHK;
    }
    /// <summary>
    /// FogDensity and LongFogDensity are outputs: SetFog copies the interpolators' current values
    /// into them, and UpdateDrawDistance overwrites them directly until the next SetFog.
    /// </summary>
    public bool IsFog = true;
    public float FogDensity = 0.005f;
    public float LongFogDensity = 0.001f;
    /// <summary>
    /// When false, UpdateTrainOrg and UpdateOrg skip all train updates; toMenu and _toBtl set it
    /// back to true.
    /// </summary>
    public bool TrainUpdate = true;
    private cInter FogInter = new cInter();
    private cInter LongFogInter = new cInter();
    /// <summary>
    /// Interpolated density for SceneMgr's blind camera. UpdateMgr steps it with unscaled time and
    /// pushes each value to the camera.
    /// </summary>
    private cInter BlindFogDensityInter = new cInter();
    /// <summary>
    /// Two slots, filled with new KeyData objects in _Awake; until then they are null, so
    /// InitKeyData and LoadKeyConfig only work after that loop. Only slot 0 is saved.
    /// </summary>
    public KeyData[] mKeyData = new KeyData[2];
    public SaveData mSaveData = new SaveData();
    /// <summary>
    /// One entry per music table row whose Story isn't eStoryMax. A value of 10000 or more keeps
    /// the story's default track, and a smaller value is a row index into mMusicList. LoadMusic and
    /// SaveMusic expect exactly 14 entries.
    /// </summary>
    public List<uint> SaveMusicList = new List<uint>();
    public List<CD_Track_Info> mCD_Track_InfoList = new List<CD_Track_Info>();
    public List<DD_Data> mDD_DataList = new List<DD_Data>();
    public List<TrainTbl> mTrainTbl = new List<TrainTbl>();
    public List<StoryTbl> mStoryTbl = new List<StoryTbl>();
    public List<SysMsgTbl> mSysMsgTbl = new List<SysMsgTbl>();
    /// <summary>
    /// Event numbers loaded on top of each stage's own events, filled from the base_load_comic
    /// table.
    /// </summary>
    public List<int> mBaseLoadComic = new List<int>();
    public List<MusicTbl> mMusicList = new List<MusicTbl>();
    public int HumanCnt = 1;
    /// <summary>
    /// Winning train index; BtlStart resets it to -1.
    /// </summary>
    public int WinTrain = -1;
    /// <summary>
    /// Three point slots. SetBtlPoint, AddBtlPoint and ChkBtlPoint ignore an index outside 0..2.
    /// </summary>
    public int[] BtlPoint = new int[3];
    public FileTbl mDLTbl = new FileTbl();
    public List<string> StageBGMName = new List<string>();
    /// <summary>
    /// Every aura cloned by GetTrainAura, kept so RemovedTrainAura can destroy them at teardown.
    /// </summary>
    public List<TrainAura> CreatedTrainAura = new List<TrainAura>();
    /// <summary>
    /// Looping ramp from 0 to 1 over 0.8, set up in SetUV. Each Update path steps it and writes its
    /// negative to FireOffset.y.
    /// </summary>
    private cInter m_Fire_UV = new cInter();
    /// <summary>
    /// Pending rail to recentre on. While it is 0 or more, UpdateMgr calls ResetRailMgrPos every
    /// frame until the rail can be found.
    /// </summary>
    public int ResetRailNo = -1;
    /// <summary>
    /// Clips of the current stage in StageBGMName order; PlayStageBGM indexes it directly by
    /// bgm_no.
    /// </summary>
    private List<BGM> mStageBGM = new List<BGM>();
    /// <summary>
    /// Turns on the 0.0166 s sub-stepping in UpdateTrainOrg and UpdateOrg and the 0.5 s cap on
    /// DeltaTime.
    /// </summary>
    public bool Option_FrameLoop = true;
    /// <summary>
    /// Frame time after the VSync cap and, outside pause, after the game-speed multiplier; most
    /// game systems advance by it.
    /// </summary>
    public float MgrUpdate = 0.016f;
    public float MgrUpdate_FPS = 1.0f;
    public float FramePer = 1.0f;
    /// <summary>
    /// Seconds until the game speed returns to 1. Above zero it counts down in UpdateMgr, and
    /// ChangeSpeed sets it.
    /// </summary>
    public float PerTime = -1.0f;
    /// <summary>
    /// Game-speed interpolator. Time.timeScale follows its value, and MgrUpdate is multiplied by
    /// it.
    /// </summary>
    private cInter MgrUpdatePer = new cInter();
    public float sound_vol = 1.0f;
    /// <summary>
    /// humikiri_vol caches sound_vol times Humikiri_Vol, recomputed each unpaused frame and read
    /// through HumikiriVol.
    /// </summary>
    private float humikiri_vol = 1.0f;
    private cInter Humikiri_Vol = new cInter();

    /// <summary>
    /// Marker files next to the game folder change startup behaviour. use_mod.txt makes LoadSysMsg
    /// read the "mod" bundle, and ja-JP.txt forces the current culture to ja-JP. Only existence is
    /// checked, not content.
    /// </summary>
    private void ChkModFile()
    {
        Debug.Log("CurrentCulture:" + CultureInfo.CurrentCulture.ToString());

        IsUseMod = false;
        if (File.Exists(GetAppPath() + "/use_mod.txt"))
        {
            IsUseMod = true;
        }

        if (File.Exists(GetAppPath() + "/ja-JP.txt"))
        {
            CultureInfo.CurrentCulture = new CultureInfo("ja-JP");
        }
        return;
    }

    public void ShowText(string str)
    {
        mText.text = str;
    }

    /// <summary>
    /// Shows a three-second white info message from the system message table. A missing row is
    /// logged by SearchSysMsg and nothing is shown.
    /// </summary>
    public void SetMsg(Define.eSysMsgType msg_type, int msg_index)
    {
        SysMsgTbl sys_msg = SearchSysMsg((int)msg_type, msg_index);
        if (sys_msg != null)
        {
            // Needs the row to have at least Langage + 1 message columns.
            mInfoMsgMgr.Set(sys_msg.Msg[Langage], Color.white, 3.0f, sys_msg.IconName);
        }
    }

    /// <summary>
    /// A screen wider than 1920 pixels moves the scene texture under Scene4KTree and shows that
    /// tree. Otherwise the texture goes back under SceneTree and the 4K tree is hidden.
    /// InitTransform resets the texture's local position, rotation and scale both ways.
    /// </summary>
    public void ChangeResolution()
    {
        if (Screen.width > 1920)
        {
            InitTransform(Scene4KTree.transform, SceneTex.transform);
            Scene4KTree.gameObject.SetActive(true);
        }
        else
        {
            InitTransform(SceneTree.transform, SceneTex.transform);
            Scene4KTree.gameObject.SetActive(false);
        }
    }

    public GameObject MgrInstantiate(GameObject p)
    {
        return mDataMgr.MgrInstantiate(p);
    }

    public T MgrInstantiate<T>(UnityEngine.Object p) where T : class
    {
        return mDataMgr.MgrInstantiate<T>(p);
    }

    /// <summary>
    /// Called from DestroyGameObject as part of stage teardown.
    /// </summary>
    public void RemoveInstantiateGameObject()
    {
        mDataMgr.RemoveInstantiateGameObject();
    }

    public RenderTexture CreateRenderTex(int w, int h, int depth, RenderTextureFormat format)
    {
        return mDataMgr.CreateRenderTex(w, h, depth, format);
    }

    /// <summary>
    /// Button and prompt labels come from system messages of type 2, indices 5 to 7. Yes ends the
    /// battle through OnBtlEnd and No closes the window. Does nothing until CreateGamePause has
    /// built the window.
    /// </summary>
    public void OpenPause()
    {
        if (mPauseUI == null)
        {
            return;
        }
        mPauseUI.YesBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 6);
        mPauseUI.NoBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 7);
        if (mPauseUI.OtherBtn != null)
        {
            mPauseUI.OtherBtn.gameObject.SetActive(false);
        }
        mPauseUI.Show(SearchSysMsgString(2, 5),
                      new Action(OnBtlEnd),
                      new Action(ClosePause), null);
    }

    /// <summary>
    /// Fades the screen and all BGM over 0.5 s, then WaitFade_ToMenu goes to the menu once the fade
    /// alpha interpolator stops.
    /// </summary>
    void OnBtlEnd()
    {
        if (mPauseUI == null)
        {
            return;
        }
        mPauseUI.DeActiveMode();
        FadeOut(0.5f);
        StopAllBGM(0.5f);
        StartCoroutine(WaitFade_ToMenu());
    }

    IEnumerator WaitFade_ToMenu()
    {
        while(!mFade.FadeAlpha.IsStop())
        {
            yield return null;
        }

        toMenu();
    }

    public void ClosePause()
    {
        if (mPauseUI == null)
        {
            return;
        }
        mPauseUI.Hide();
    }

    /// <summary>
    /// CreateRailScene builds the window when no opening object exists. It starts hidden and is
    /// destroyed again by RemoveGamePause during DestroyGameObject.
    /// </summary>
    public void CreateGamePause()
    {
        if (mPauseUI == null)
        {
            mPauseUI = CreateObject("Prefab/PauseWnd", PauseTree).GetComponent<YNWnd>();
            mPauseUI.gameObject.SetActive(false);
        }
    }

    void RemoveGamePause()
    {
        if (mPauseUI != null)
        {
            mPauseUI.Remove();
            DestroyImmediate(mPauseUI.gameObject);
            mPauseUI = null;
        }
    }

    /// <summary>
    /// Keeps one inactive template under this object, made on first need by __CreateTrain;
    /// CreateTrackSpring does the same for the track spring.
    /// </summary>
    void CreateLengthChecker()
    {
        if (LenChkPrefab == null)
        {
            LenChkPrefab = CreateObject("Prefab/LengthChecker", transform).GetComponent<LengthChecker>();
            LenChkPrefab.gameObject.SetActive(false);
        }
    }

    void CreateTrackSpring()
    {
        if (TrackSpringPrefab == null)
        {
            TrackSpringPrefab = CreateObject("Prefab/TrackSpring", transform).GetComponent<TrackSpring>();
            TrackSpringPrefab.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each frame only master interpolators that are still moving are advanced, and the new BGM and
    /// SE volumes go to SoundMgr. With is_abs true, as after loading or saving options, both are
    /// pushed regardless, and MasterTalkVol is applied to comics, voice and system SE.
    /// </summary>
    public void UpdateMasterVol(bool is_abs = false)
    {
        if (is_abs || !MasterBGMVol.IsStop())
        {
            // DeltaTime is unscaled, so master volume fades keep their pace in slow motion and
            // while paused.
            MasterBGMVol.UpDate(DeltaTime);

            SoundMgr.UpdateBGMVol();
        }

        if (is_abs || !MasterSEVol.IsStop())
        {
            MasterSEVol.UpDate(DeltaTime);

            SoundMgr.UpdateSEVol(MasterSEVol.Get());
        }

        if (is_abs)
        {
            // Talk Vol
            mComicMgr.SetVol(MasterTalkVol);
            SoundMgr.SetVoVol(MasterTalkVol);

            SoundMgr.SetSysSEVol(MasterTalkVol);
        }

        return;
    }

    /// <summary>
    /// Snaps the per-stage BGM, SE, rain and Humikiri multipliers back to 1; master volumes are
    /// left alone.
    /// </summary>
    void InitSound()
    {
        BGMVol.Set(1.0f);
        SEVol.Set(1.0f);
        RainVol.Set(1.0f);
        Humikiri_Vol.Set(1.0f);
        return;
    }

    /// <summary>
    /// Clears OutCamFlg, which makes UpdateOrg move the rain tree with train 0 again, and re-runs
    /// each train's track sound setup.
    /// </summary>
    public void InCam()
    {
        OutCamFlg = false;

        // The flag is cleared even when there are no trains.
        if (mTrainOrg == null)
        {
            return;
        }

        for (int i = 0; i < mTrainOrg.Length; ++i)
        {
            mTrainOrg[i].SetUpTrackSound();
        }
    }

    /// <summary>
    /// Sets OutCamFlg, switches each train's track sound with SetActiveTrackSound(true, false), and
    /// snaps the rain transforms to their parents' origin so rain stops following train 0.
    /// </summary>
    public void OutCam()
    {
        OutCamFlg = true;

        if (mTrainOrg != null)
        {
            for (int i = 0; i < mTrainOrg.Length; ++i)
            {
                mTrainOrg[i].SetActiveTrackSound(true, false);
            }
        }

        mSceneMgr.RainTree.localPosition = Vector3.zero;
        mSceneMgr.RainTree.localRotation = Quaternion.identity;
        mSceneMgr.RainRot.localPosition = Vector3.zero;
        mSceneMgr.RainRot.localRotation = Quaternion.identity;
    }

    public void SetMgrFlg(uint flg, bool b = true)
    {
        MgrFlg.SetFlg(flg, b);
    }

    /// <summary>
    /// True when MgrFlg holds the given bits. With a mask of several bits, whether all or any must
    /// be set depends on cBit32.ChkFlg.
    /// </summary>
    public bool FlgChk(uint flg)
    {
        return MgrFlg.ChkFlg(flg);
    }

    /// <summary>
    /// Called on every rail scene build and every menu return. It re-applies reflection resolution,
    /// picks the opening or normal skybox by IsOP, turns on black linear fog, sets both fog
    /// interpolators to their default densities, then calls DynamicGI.UpdateEnvironment so ambient
    /// lighting follows the new skybox.
    /// </summary>
    public void InitFogDensity()
    {
        IsFog = true;
        SkyBoxMat = null;
        SkyCube = null;

        UpdateResoRef();

        if (IsOP)
        {
            SkyBoxMat = Resources.Load<Material>("Sky/Space_Nebula_Red");
        }
        else
        {
            SkyBoxMat = Resources.Load<Material>("Sky/FantasySky_Night1");
        }

        RenderSettings.skybox = SkyBoxMat;

        RenderSettings.fog = IsFog;
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogColor = Color.black;
        // Same values as the field initialisers, so FogDensity reads 0.005 and LongFogDensity
        // 0.001 after the SetFog below.
        FogInter.Set(0.005f);
        LongFogInter.Set(0.001f);
        SetFog();

        DynamicGI.UpdateEnvironment();
    }

    /// <summary>
    /// Advances only while FogInter is moving. LongFogInter is stepped alongside it, so ChangeFog
    /// with one duration ends both together. MgrUpdate is game-speed scaled, so fog transitions
    /// slow down with the game.
    /// </summary>
    void UpdateFog(float t)
    {
        if (!FogInter.IsStop())
        {
            FogInter.UpDate(t);
            LongFogInter.UpDate(t);
            SetFog();
        }
    }
    public void SetFog()
    {
        FogDensity = FogInter.Get();
        LongFogDensity = LongFogInter.Get();
    }
    /// <summary>
    /// Starts eSub-eased transitions of length t toward the new densities. The SetFog here copies
    /// the starting values, and UpdateFog carries on each frame.
    /// </summary>
    public void ChangeFog(float fog, float longfog, float t)
    {
        FogInter.Set(cInter.eInter.eSub, fog, t);
        LongFogInter.Set(cInter.eInter.eSub, longfog, t);
        SetFog();
    }

    /// <summary>
    /// A negative pow means 0.08. Only the interpolator's current value is pushed here; UpdateMgr
    /// steps it and updates the blind camera every unpaused frame.
    /// </summary>
    public void ChangeBlindFogDensity(float pow, float t)
    {
        if (pow < 0.0f)
        {
            pow = 0.08f;
        }
        BlindFogDensityInter.Set(cInter.eInter.eSub, pow, t);
        if (mSceneMgr.mBlindCamera != null)
        {
            mSceneMgr.mBlindCamera.BlindFogDensity = BlindFogDensityInter.Get();
        }
    }

    /// <summary>
    /// Called from InitFogDensity, so a changed ResoRefIndex takes effect on the next rail scene
    /// build or menu return.
    /// </summary>
    public void UpdateResoRef()
    {
        switch(ResoRefIndex)
        {
            case 0:
                RenderSettings.defaultReflectionResolution = 64;
                break;
            case 1:
                RenderSettings.defaultReflectionResolution = 128;
                break;
            case 2:
                RenderSettings.defaultReflectionResolution = 256;
                break;
            case 3:
                RenderSettings.defaultReflectionResolution = 512;
                break;
            case 4:
                RenderSettings.defaultReflectionResolution = 1024;
                break;
            case 5:
                RenderSettings.defaultReflectionResolution = 2048;
                break;
            default:
                RenderSettings.defaultReflectionResolution = 256;
                break;
        }
    }

    /// <summary>
    /// Called after loading or saving options and when _toBtl builds a stage. Example: index 3
    /// gives far clip 1600, night scale 0.6 and long fog 0.001; near fog is 0.005 at every level.
    /// The night scale only applies on the next CreateYakei.
    /// </summary>
    public void UpdateDrawDistance()
    {
        switch(DrawDistanceIndex)
        {
            case 0:
                yakei_scale = new Vector3(0.2f, 0.2f, 0.2f);
                FogDensity = 0.005f;
                LongFogDensity = 0.003f;
                mSceneMgr.SetFar(500.0f);
                break;
            case 1:
                yakei_scale = new Vector3(0.3f, 0.3f, 0.3f);
                FogDensity = 0.005f;
                LongFogDensity = 0.0025f;
                mSceneMgr.SetFar(800.0f);
                break;
            case 2:
                yakei_scale = new Vector3(0.4f, 0.4f, 0.4f);
                FogDensity = 0.005f;
                LongFogDensity = 0.0015f;
                mSceneMgr.SetFar(1200.0f);
                break;
            case 3:
                yakei_scale = new Vector3(0.6f, 0.6f, 0.6f);
                FogDensity = 0.005f;
                LongFogDensity = 0.001f;
                mSceneMgr.SetFar(1600.0f);
                break;
            case 4:
                yakei_scale = new Vector3(0.8f, 0.8f, 0.8f);
                FogDensity = 0.005f;
                LongFogDensity = 0.001f;
                mSceneMgr.SetFar(2000.0f);
                break;
            case 5:
                yakei_scale = new Vector3(1.0f, 1.0f, 1.0f);
                FogDensity = 0.005f;
                LongFogDensity = 0.001f;
                mSceneMgr.SetFar(2500.0f);
                break;
            default:
                yakei_scale = new Vector3(0.4f, 0.4f, 0.4f);
                FogDensity = 0.005f;
                LongFogDensity = 0.0015f;
                mSceneMgr.SetFar(1200.0f);
                break;
        }
    }

    /// <summary>
    /// Marks a story unlocked in mSaveData. With is_sys_msg it also shows system message type 1
    /// indexed by the story value. Nothing is written to disk here; Save does that.
    /// </summary>
    public void OpenStory(Define.eStory story, bool is_sys_msg = false)
    {
        mSaveData.SetOpenStory(story);

        if (is_sys_msg)
        {
            SysMsgTbl sys_msg = SearchSysMsg(1, (int)story);
            if (sys_msg != null)
            {
                mInfoMsgMgr.Set(sys_msg.Msg[Langage], Color.white, 3.0f, sys_msg.IconName);
            }
        }
    }

    public void ClearStory(Define.eStory story)
    {
        mSaveData.SetClearStory(story);
    }

    /// <summary>
    /// Changes mSaveData only; Save persists it.
    /// </summary>
    public void OpenTrain(Define.eOrg org)
    {
        mSaveData.OpenTrain(org);
    }

    /// <summary>
    /// Same pattern as OpenStory, with system message type 0 indexed by the train value.
    /// </summary>
    public void UseTrain(Define.eOrg org, bool is_sys_msg = false)
    {
        mSaveData.UseTrain(org);

        if (is_sys_msg)
        {
            SysMsgTbl sys_msg = SearchSysMsg(0, (int)org);
            if (sys_msg != null)
            {
                mInfoMsgMgr.Set(sys_msg.Msg[Langage], Color.white, 3.0f, sys_msg.IconName);
            }
        }
    }

    /// <summary>
    /// Writes SystemSS.dat next to the game folder: a 16-byte tag from Encry.s_to_byte, a random
    /// byte, 7 filler bytes, then four uint arrays (open stories, cleared stories, open trains,
    /// used trains), each stored as an int count followed by its values. Load skips the first 24
    /// bytes without checking them. Any exception is logged and gives false.
    /// </summary>
    public bool Save()
    {
        try
        {
            // Create File
            FileStream fs;
            fs = File.Create(GetAppPath() + "/SystemSS.dat");

            // BinaryWriter作成
            BinaryWriter bw = new BinaryWriter(fs);

            bw.Write(Encry.s_to_byte("DEN5_SYS", 16));
            // Integer Random.Range excludes the upper bound, so this byte is 3..249.
            bw.Write((byte)UnityEngine.Random.Range(3, 250));

            byte[] dmy = new byte[7];
            for (int i = 0; i < 7; ++i)
            {
                dmy[i] = (byte)UnityEngine.Random.Range(3, 250);
            }
            // The first filler byte is replaced with a value from 0 to 8.
            dmy[0] = (byte)UnityEngine.Random.Range(0, 9);
            bw.Write(dmy);

            Write(bw, mSaveData.GetOpenStory());
            Write(bw, mSaveData.GetClearStory());
            Write(bw, mSaveData.GetOpenTrain());
            Write(bw, mSaveData.GetUseTrain());

            // 出力ストリームを書き出し
            bw.Flush();

            // BinaryReader/Writerを閉じる
            bw.Close();

            // fsを閉じる
            fs.Close();

            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        return false;
    }

    /// <summary>
    /// mSaveData is reset first, so a missing or broken file leaves defaults. A missing file
    /// returns true without writing anything. An exception is logged and the defaults are written
    /// back through Save, whose result is returned.
    /// </summary>
    public bool Load()
    {
        try
        {
            mSaveData.Init();
            // Presence is checked through Loader.FileChk, not File.Exists.
            if (Loader.FileChk(GetAppPath() + "/SystemSS.dat"))
            {
                FileStream fs = File.OpenRead(GetAppPath() + "/SystemSS.dat");
                BinaryReader br = new BinaryReader(fs);

                br.ReadBytes(16);
                br.ReadByte();
                br.ReadBytes(7);

                // The read order has to match the write order in Save.
                mSaveData.SetOpenStory(Load(br));
                mSaveData.SetClearStory(Load(br));
                mSaveData.SetOpenTrain(Load(br));
                mSaveData.SetUseTrain(Load(br));

                br.Close();
                fs.Close();
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        return Save();
    }

    /// <summary>
    /// Option.dat starts with the same 24-byte lead-in as SystemSS.dat, then holds the language as
    /// int32, the option bit array, four volumes as whole percentages and the two quality indices.
    /// Saving also applies the volumes and draw distance at once.
    /// </summary>
    public bool SaveOption()
    {
        try
        {
            // Create File
            FileStream fs;
            fs = File.Create(GetAppPath() + "/Option.dat");

            // BinaryWriter作成
            BinaryWriter bw = new BinaryWriter(fs);

            bw.Write(Encry.s_to_byte("DEN5_SYS", 16));
            bw.Write((byte)UnityEngine.Random.Range(3, 250));

            byte[] dmy = new byte[7];
            for (int i = 0; i < 7; ++i)
            {
                dmy[i] = (byte)UnityEngine.Random.Range(3, 250);
            }
            dmy[0] = (byte)UnityEngine.Random.Range(0, 9);
            bw.Write(dmy);

            bw.Write(Langage);

            Write(bw, mSaveData.GetOption());

            // Volumes are stored as truncated percentages: 0.7 becomes 70, and 0.756 becomes 75
            // because the int cast drops the fraction.
            int master_bgm_vol = (int)(MasterBGMVol.GetLast() * 100.0f);
            int master_se_vol = (int)(MasterSEVol.GetLast() * 100.0f);
            int master_rain_vol = (int)(MasterRainVol * 100.0f);
            int master_talk_vol = (int)(MasterTalkVol * 100.0f);
            bw.Write(master_bgm_vol);
            bw.Write(master_se_vol);
            bw.Write(master_rain_vol);
            bw.Write(master_talk_vol);
            UpdateMasterVol(true);

            bw.Write(ResoRefIndex);
            bw.Write(DrawDistanceIndex);
            UpdateDrawDistance();

            // 出力ストリームを書き出し
            bw.Flush();

            // BinaryReader/Writerを閉じる
            bw.Close();

            // fsを閉じる
            fs.Close();

            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        return false;
    }

    /// <summary>
    /// A missing file writes the current values through SaveOption. A read failure is logged and
    /// returns false, and any fields already read keep their new values; for example Langage may
    /// already be replaced when reading the volumes fails.
    /// </summary>
    public bool LoadOption()
    {
        mSaveData.InitOption();
        if (Loader.FileChk(GetAppPath() + "/Option.dat"))
        {
            try
            {
                FileStream fs = File.OpenRead(GetAppPath() + "/Option.dat");
                BinaryReader br = new BinaryReader(fs);

                br.ReadBytes(16);
                br.ReadByte();
                br.ReadBytes(7);

                Langage = br.ReadInt32();

                mSaveData.SetOption(Load(br));

                int master_bgm_vol = br.ReadInt32();
                int master_se_vol = br.ReadInt32();
                int master_rain_vol = br.ReadInt32();
                int master_talk_vol = br.ReadInt32();
                // Percentages become 0..1 again: 70 gives 0.7.
                MasterBGMVol.Set(master_bgm_vol / 100.0f);
                MasterSEVol.Set(master_se_vol / 100.0f);
                MasterRainVol = master_rain_vol / 100.0f;
                MasterTalkVol = master_talk_vol / 100.0f;
                UpdateMasterVol(true);

                ResoRefIndex = br.ReadInt32();
                DrawDistanceIndex = br.ReadInt32();
                UpdateDrawDistance();

                br.Close();
                fs.Close();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
            return false;
        }
        return SaveOption();
    }

    /// <summary>
    /// Each call writes a new .rec file under Record, named from the story number and the local
    /// date and time with / and : replaced by -. Layout: 16-byte tag, key byte, 7 filler bytes,
    /// then minutes, milliseconds and train id, each 4 bytes through Encry._Encry with the key.
    /// Then come 7 more filler bytes, a second key and the same three values again.
    /// </summary>
    public bool SaveRecord(int min, float sec)
    {
        try
        {
            // Create File
            FileStream fs;
            string date = DateTime.Now.ToString().Replace("/", "-");
            date = date.Replace(":", "-");
            int story_no = (int)SelectStory;
            fs = File.Create(GetAppPath() + "/Record/stage" + story_no.ToString() + "_" + date + ".rec");

            // BinaryWriter作成
            BinaryWriter bw = new BinaryWriter(fs);

            byte code;
            code = (byte)UnityEngine.Random.Range(3, 250);

            bw.Write(Encry.s_to_byte("DEN5_BT", 16));
            bw.Write(code);

            byte[] dmy = new byte[7];
            for (int i = 0; i < 7; ++i)
            {
                dmy[i] = (byte)UnityEngine.Random.Range(3, 250);
            }
            dmy[0] = (byte)UnityEngine.Random.Range(0, 9);
            bw.Write(dmy);

            byte[] ret;

            ret = Encry._Encry(Define.Int2Byte(min), code);
            bw.Write(ret);

            // Seconds are stored as whole milliseconds: 12.3456 s becomes 12345.
            ret = Encry._Encry(Define.Int2Byte((int)(sec * 1000.0f)), code);
            bw.Write(ret);

            // Only the first selected train is recorded.
            ret = Encry._Encry(Define.Int2Byte((int)SelTrain[0]), code);
            bw.Write(ret);

            for (int i = 0; i < 7; ++i)
            {
                dmy[i] = (byte)UnityEngine.Random.Range(3, 250);
            }
            bw.Write(dmy);
            code = (byte)UnityEngine.Random.Range(3, 250);
            bw.Write(code);

            ret = Encry._Encry(Define.Int2Byte(min), code);
            bw.Write(ret);

            ret = Encry._Encry(Define.Int2Byte((int)(sec * 1000.0f)), code);
            bw.Write(ret);

            ret = Encry._Encry(Define.Int2Byte((int)SelTrain[0]), code);
            bw.Write(ret);

            // 出力ストリームを書き出し
            bw.Flush();

            // BinaryReader/Writerを閉じる
            bw.Close();

            // fsを閉じる
            fs.Close();

            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        return false;
    }

    /// <summary>
    /// Reads in SaveRecord's order. The ref outputs are filled from the first copy even when the
    /// result is false because the second copy differs or a read throws. True only when both copies
    /// decode to equal values.
    /// </summary>
    public bool LoadRecord(string file_name, ref int min, ref float sec, ref int train)
    {
        try
        {
            FileStream fs = File.OpenRead(GetAppPath() + "/Record/" + file_name);
            BinaryReader br = new BinaryReader(fs);

            byte[] str;
            str = br.ReadBytes(16);
            byte code = br.ReadByte();
            str = br.ReadBytes(7);

            str = br.ReadBytes(4);
            min = Define.Byte2Int(Encry._ByteDecry(str, code));

            str = br.ReadBytes(4);
            // Divides by 1000, so 12345 comes back as 12.345 s.
            sec = Define.Byte2Int(Encry._ByteDecry(str, code)) / 1000.0f;

            str = br.ReadBytes(4);
            train = Define.Byte2Int(Encry._ByteDecry(str, code));


            str = br.ReadBytes(7);
            code = br.ReadByte();

            str = br.ReadBytes(4);
            int min2 = Define.Byte2Int(Encry._ByteDecry(str, code));

            str = br.ReadBytes(4);
            float sec2 = Define.Byte2Int(Encry._ByteDecry(str, code)) / 1000.0f;

            str = br.ReadBytes(4);
            int train2 = Define.Byte2Int(Encry._ByteDecry(str, code));


            br.Close();
            fs.Close();

            if (min == min2 && sec == sec2 && train == train2)
            {
                return true;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        return false;
    }

    /// <summary>
    /// The file holds a uint version word of 1, then the list as a count plus values. If the list
    /// isn't 14 long it is reset with InitMusicList before writing, and false is returned even
    /// though the file is still written.
    /// </summary>
    public bool SaveMusic()
    {
        bool ret = true;
        try
        {
            // Create File
            FileStream fs;
            fs = File.Create(GetAppPath() + "/MusicList.dat");
            BinaryWriter bw = new BinaryWriter(fs);

            if (SaveMusicList.Count != 14)
            {
                ret = false;
                InitMusicList();
            }
            uint ver = 1;
            bw.Write(ver);

            Write(bw, SaveMusicList.ToArray());
            // 出力ストリームを書き出し
            bw.Flush();

            // BinaryReader/Writerを閉じる
            bw.Close();

            // fsを閉じる
            fs.Close();
        }
        catch
        {
            ret = false;
        }

        return ret;
    }
    /// <summary>
    /// Reads the file if it exists and otherwise writes the current list. Afterwards any count
    /// other than 14, including one left by a broken file, resets the list to defaults and saves
    /// it. Returns true whenever it finishes.
    /// </summary>
    public bool LoadMusic()
    {
        if (Loader.FileChk(GetAppPath() + "/MusicList.dat"))
        {
            FileStream fs = File.OpenRead(GetAppPath() + "/MusicList.dat");
            BinaryReader br = new BinaryReader(fs);

            SaveMusicList.Clear();

            try
            {
                UInt32 ver = br.ReadUInt32();

                SaveMusicList.AddRange(Load(br));
            }
            catch (Exception e)
            {
                // A short or corrupt file leaves the list empty, so the count check below
                // resets and rewrites it.
                Debug.LogError(e.ToString());
            }

            br.Close();
            fs.Close();
        }
        else
        {
            SaveMusic();
        }

        if (SaveMusicList.Count != 14)
        {
            Debug.LogError("SaveMusicList Err " + SaveMusicList.Count);
            InitMusicList();
            SaveMusic();
        }
        return true;
    }

    /// <summary>
    /// Only player 1's six bindings are stored, as uint KeyCode values after a version word of 1.
    /// </summary>
    public bool SaveKeyconfig()
    {
        bool ret = true;
        try
        {
            // Create File
            FileStream fs;
            fs = File.Create(GetAppPath() + "/Keyconfig.dat");
            BinaryWriter bw = new BinaryWriter(fs);

            uint ver = 1;
            bw.Write(ver);

            bw.Write((uint)mKeyData[0].SpeedUp);
            bw.Write((uint)mKeyData[0].Breake);
            bw.Write((uint)mKeyData[0].EBreake);
            bw.Write((uint)mKeyData[0].LDrift);
            bw.Write((uint)mKeyData[0].RDrift);
            bw.Write((uint)mKeyData[0].StartKey);

            // 出力ストリームを書き出し
            bw.Flush();

            // BinaryReader/Writerを閉じる
            bw.Close();

            // fsを閉じる
            fs.Close();
        }
        catch
        {
            ret = false;
        }

        return ret;
    }

    /// <summary>
    /// Needs mKeyData[0] to exist, which _Awake ensures by creating the KeyData objects first. A
    /// read failure returns false silently, possibly with some bindings already replaced. A missing
    /// file saves the current bindings instead.
    /// </summary>
    public bool LoadKeyConfig()
    {
        if (Loader.FileChk(GetAppPath() + "/Keyconfig.dat"))
        {
            try
            {
                FileStream fs = File.OpenRead(GetAppPath() + "/Keyconfig.dat");
                BinaryReader br = new BinaryReader(fs);

                UInt32 ver = br.ReadUInt32();

                mKeyData[0].SpeedUp = (KeyCode)(int)br.ReadUInt32();
                mKeyData[0].Breake = (KeyCode)(int)br.ReadUInt32();
                mKeyData[0].EBreake = (KeyCode)(int)br.ReadUInt32();
                mKeyData[0].LDrift = (KeyCode)(int)br.ReadUInt32();
                mKeyData[0].RDrift = (KeyCode)(int)br.ReadUInt32();
                mKeyData[0].StartKey = (KeyCode)(int)br.ReadUInt32();

                br.Close();
                fs.Close();
                return true;
            }
            catch
            {
            }
            return false;
        }
        return SaveKeyconfig();
    }

    /// <summary>
    /// Parses disk_info_ss.bin in DataPath: a version char, an Int16 count of CD entries (each a
    /// char track count, that many Int16 times and an Int16 total), then an Int16 count of DD
    /// entries (each a char count, a char data type and that many UInt32 sizes). Both lists are
    /// cleared first, so a failure part-way keeps the entries read so far.
    /// </summary>
    public bool LoadTrackInfo()
    {
        mCD_Track_InfoList.Clear();
        mDD_DataList.Clear();
        try
        {
            FileStream fs_si = File.OpenRead(SingletonMonoBehaviour<cGameMgr>.Instance.DataPath + "disk_info_ss.bin");
            BinaryReader br = new BinaryReader(fs_si);
            // ReadChar decodes with the reader's UTF-8 encoding, so each count or type read this
            // way takes one byte only while its value is below 128.
            br.ReadChar();  // ver
            Int16 cnt = br.ReadInt16();
            for (int i = 0; i < cnt; ++i)
            {
                CD_Track_Info p = new CD_Track_Info();

                char num = br.ReadChar();
                p.Create(num);
                for (int j = 0; j < num; ++j)
                {
                    p.track_time[j] = br.ReadInt16();
                }
                p.total_time = br.ReadInt16();
                mCD_Track_InfoList.Add(p);
            }

            // Read DD
            cnt = br.ReadInt16();
            for (int i = 0; i < cnt; ++i)
            {
                DD_Data p = new DD_Data();
                char num = br.ReadChar();
                p.Create(num);
                p.data_type = br.ReadChar();
                for (int j = 0; j < num; ++j)
                {
                    p.size[j] = br.ReadUInt32();
                }
                mDD_DataList.Add(p);
            }

            br.Close();
            fs_si.Close();
            return true;
        }
        catch
        {
            Debug.LogError("ReadTrackInfo Err!!");
        }
        return false;
    }

    /// <summary>
    /// Checks the CD info file of each music pack that mSaveData marks; the packs map to CD entries
    /// 0, 1, 14, and 15 plus 16. The results aren't used here, but ReadSoundInfo deletes any info
    /// file that doesn't match.
    /// </summary>
    void SoundFileChk()
    {
        if (mSaveData.IsLSMusic())
        {
            ReadSoundInfo(0);
        }
        if (mSaveData.IsBSMusic())
        {
            ReadSoundInfo(1);
        }
        if (mSaveData.IsCSMusic())
        {
            ReadSoundInfo(14);
        }
        if (mSaveData.IsRSMusic())
        {
            ReadSoundInfo(15);
            ReadSoundInfo(16);
        }
    }

    /// <summary>
    /// Checks SoundNNInfo.dat (cd_no as two digits, so 5 gives Sound05Info.dat) against
    /// mCD_Track_InfoList[cd_no]. After 10 skipped bytes, the track count, every track time and the
    /// total must match as Int32, then a key byte is read and Encry.ReadEncryPath must succeed. A
    /// mismatch closes and deletes the file; an exception returns false without deleting.
    /// </summary>
    bool ReadSoundInfo(int cd_no)
    {
        try
        {
            // Info
            string info_file = GetAppPath() + "/Sound" + cd_no.ToString("D02") + "Info.dat";
            if (!File.Exists(info_file))
            {
                return false;
            }

            FileStream fs = File.OpenRead(info_file);
            BinaryReader br = new BinaryReader(fs);

            br.ReadBytes(10);

            // Needs LoadTrackInfo to have run. An index beyond the list throws and ends up as
            // false in the catch below.
            if (br.ReadInt32() != mCD_Track_InfoList[cd_no].track_cnt)
            {
                br.Close();
                fs.Close();
                File.Delete(info_file);
                return false;
            }

            for (int i = 0; i < mCD_Track_InfoList[cd_no].track_cnt; ++i)
            {
                if (br.ReadInt32() != mCD_Track_InfoList[cd_no].track_time[i])
                {
                    br.Close();
                    fs.Close();
                    File.Delete(info_file);
                    return false;
                }
            }

            if (br.ReadInt32() != mCD_Track_InfoList[cd_no].total_time)
            {
                br.Close();
                fs.Close();
                File.Delete(info_file);
                return false;
            }

            byte code;
            code = br.ReadByte();

            if (Encry.ReadEncryPath(br, code) == false)
            {
                br.Close();
                fs.Close();
                File.Delete(info_file);
                return false;
            }

            br.Close();
            fs.Close();
            return true;
        }
        catch
        {
        }
        return false;
    }

    /// <summary>
    /// Layout shared with Load: an int32 length, then each uint. Assigning null to p only clears
    /// the local parameter.
    /// </summary>
    void Write(BinaryWriter bw, uint[] p)
    {
        // Bit列の数
        bw.Write((int)p.Length);
        for (int i = 0; i < p.Length; ++i)
        {
            bw.Write(p[i]);
        }
        p = null;
    }

    /// <summary>
    /// A negative stored count makes the array allocation throw. Every caller catches that.
    /// </summary>
    uint[] Load(BinaryReader br)
    {
        uint[] p;
        int num = br.ReadInt32();
        p = new uint[num];
        for (int i = 0; i < num; ++i)
        {
            p[i] = br.ReadUInt32();
        }
        return p;
    }

    /// <summary>
    /// Returns the index of the first CD entry whose IsCD accepts the given track list, or -1. The
    /// index is the same one ReadSoundInfo uses as cd_no.
    /// </summary>
    public int SearchCDData(List<CDDA> cdda)
    {
        for (int i = 0; i < mCD_Track_InfoList.Count; ++i)
        {
            if (mCD_Track_InfoList[i].IsCD(cdda))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Marks at most one not-yet-matched size slot whose size equals the file's length, scanning
    /// entries and slots in order. Two files of one size fill two slots, because a marked slot is
    /// skipped. True when a slot was marked.
    /// </summary>
    public bool SearchDDData(FileInfo p)
    {
        bool ret = false;
        for (int i = 0; i < mDD_DataList.Count; ++i)
        {
            for (int j = 0; j < mDD_DataList[i].data_cnt; ++j)
            {
                if (!mDD_DataList[i].dd_ok[j] && 
                    mDD_DataList[i].size[j] == p.Length)
                {
                    mDD_DataList[i].dd_ok[j] = true;
                    ret = true;
                    break;
                }
            }

            if(ret)
            {
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Opens the first entry that isn't open yet and has every slot matched, and returns its
    /// data_type; is_open keeps it from being reported again. Example: data_cnt 3 with dd_ok all
    /// true opens it on this call and it is skipped on the next. -1 when no entry is complete.
    /// </summary>
    public int ChkDDData()
    {
        for (int i = 0; i < mDD_DataList.Count; ++i)
        {
            if (!mDD_DataList[i].is_open)
            {
                int cnt = 0;
                for (int j = 0; j < mDD_DataList[i].data_cnt; ++j)
                {
                    if (mDD_DataList[i].dd_ok[j])
                    {
                        ++cnt;
                    }
                }

                if (cnt >= mDD_DataList[i].data_cnt)
                {
                    mDD_DataList[i].is_open = true;
                    return mDD_DataList[i].data_type;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Each Open*Chara method marks a fixed set of trains both used and open, then writes
    /// SystemSS.dat. Some trains belong to several packs: Arban21000R and H7001 are in LS and BS,
    /// and K80 is in LS and CS.
    /// </summary>
    public void OpenLSChara()
    {
        // LiST
        mSaveData.UseTrain(Define.eOrg.Arban21000R);
        mSaveData.OpenTrain(Define.eOrg.Arban21000R);
        // 生産中止車
        mSaveData.UseTrain(Define.eOrg.K800);
        mSaveData.OpenTrain(Define.eOrg.K800);
        mSaveData.UseTrain(Define.eOrg.H7001);
        mSaveData.OpenTrain(Define.eOrg.H7001);
        mSaveData.UseTrain(Define.eOrg.H2300);
        mSaveData.OpenTrain(Define.eOrg.H2300);
        // 地方
        mSaveData.UseTrain(Define.eOrg.JR223);
        mSaveData.OpenTrain(Define.eOrg.JR223);
        // 標準
        mSaveData.UseTrain(Define.eOrg.K80);
        mSaveData.OpenTrain(Define.eOrg.K80);

        Save();
    }

    public void OpenBSChara()
    {
        // B_SIDE
        mSaveData.UseTrain(Define.eOrg.K8000);
        mSaveData.OpenTrain(Define.eOrg.K8000);
        // 中長距離
        mSaveData.UseTrain(Define.eOrg.H8008);
        mSaveData.OpenTrain(Define.eOrg.H8008);
        mSaveData.UseTrain(Define.eOrg.KQ2199);
        mSaveData.OpenTrain(Define.eOrg.KQ2199);
        // 成り上がり　７０００
        mSaveData.UseTrain(Define.eOrg.H7001);
        mSaveData.OpenTrain(Define.eOrg.H7001);
        // LiST
        mSaveData.UseTrain(Define.eOrg.Arban21000R);
        mSaveData.OpenTrain(Define.eOrg.Arban21000R);

        Save();
    }

    public void OpenCSChara()
    {
        // 貨物・高速貨物
        mSaveData.UseTrain(Define.eOrg.H2800);
        mSaveData.OpenTrain(Define.eOrg.H2800);
        mSaveData.UseTrain(Define.eOrg.H9000);
        mSaveData.OpenTrain(Define.eOrg.H9000);
        // A線
        mSaveData.UseTrain(Define.eOrg.KQ21XX);
        mSaveData.OpenTrain(Define.eOrg.KQ21XX);
        // JR
        mSaveData.UseTrain(Define.eOrg.JR2000);
        mSaveData.OpenTrain(Define.eOrg.JR2000);
        // Rapit
        mSaveData.UseTrain(Define.eOrg.Rapit);
        mSaveData.OpenTrain(Define.eOrg.Rapit);

        // 標準
        mSaveData.UseTrain(Define.eOrg.K80);
        mSaveData.OpenTrain(Define.eOrg.K80);

        Save();
    }

    public void OpenRSChara()
    {
        mSaveData.UseTrain(Define.eOrg.Pano);
        mSaveData.OpenTrain(Define.eOrg.Pano);
        mSaveData.UseTrain(Define.eOrg.Mu2000);
        mSaveData.OpenTrain(Define.eOrg.Mu2000);
        mSaveData.UseTrain(Define.eOrg.T50000);
        mSaveData.OpenTrain(Define.eOrg.T50000);
        mSaveData.UseTrain(Define.eOrg.T200);
        mSaveData.OpenTrain(Define.eOrg.T200);
        mSaveData.UseTrain(Define.eOrg.DRC);
        mSaveData.OpenTrain(Define.eOrg.DRC);
        Save();
    }

    /// <summary>
    /// Linear search. Returns the first row with a matching Org, or null.
    /// </summary>
    public TrainTbl SearchTrainTbl(Define.eOrg org)
    {
        for (int i = 0; i < mTrainTbl.Count; ++i)
        {
            if (mTrainTbl[i].Org == org)
            {
                return mTrainTbl[i];
            }
        }
        return null;
    }

    public StoryTbl SearchStoryTbl(Define.eStory story)
    {
        for (int i = 0; i < mStoryTbl.Count; ++i)
        {
            if (mStoryTbl[i].Story == story)
            {
                return mStoryTbl[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Adds up the music entries of every story listed before the given one, which gives that
    /// story's first slot. Example: two earlier stories with 2 and 3 tracks give 5. A story not in
    /// the table gets the total count. InitStageData uses it as the offset into SaveMusicList and
    /// mMusicList.
    /// </summary>
    public int GetStoryBGMIndex(Define.eStory story)
    {
        int ret = 0;
        for (int i = 0; i < mStoryTbl.Count; ++i)
        {
            if (mStoryTbl[i].Story == story)
            {
                return ret;
            }
            ret += mStoryTbl[i].MusicList.Count;
        }
        return ret;
    }

    /// <summary>
    /// Linear search on type and index. A miss is logged and gives null.
    /// </summary>
    public SysMsgTbl SearchSysMsg(int type, int index)
    {
        for (int i = 0; i < mSysMsgTbl.Count; ++i)
        {
            if (mSysMsgTbl[i].Type == type && mSysMsgTbl[i].Index == index)
            {
                return mSysMsgTbl[i];
            }
        }
        Debug.LogError("No MsgTbl " + type + " " + index);
        return null;
    }

    /// <summary>
    /// Gives "" when the row is missing, so callers can assign the result straight to a label.
    /// </summary>
    public string SearchSysMsgString(int type, int index)
    {
        SysMsgTbl tbl = SearchSysMsg(type, index);
        if (tbl != null)
        {
            return tbl.Msg[Langage];
        }
        return "";
    }

    public void InitBtlPoint()
    {
        for(int i = 0; i < 3; ++i)
        {
            BtlPoint[i] = 0;
        }
    }

    public void SetBtlPoint(int index, int p)
    {
        if(index < 0 || index >= 3)
        {
            return;
        }
        BtlPoint[index] = p;
    }

    public void AddBtlPoint(int index, int p)
    {
        if(index < 0 || index >= 3)
        {
            return;
        }
        BtlPoint[index] += p;
    }

    /// <summary>
    /// An index outside 0..2 gives false rather than throwing.
    /// </summary>
    public bool ChkBtlPoint(int index, int p)
    {
        if(index < 0 || index >= 3)
        {
            return false;
        }
        return BtlPoint[index] >= p;
    }

    /// <summary>
    /// Stars are added only in free-run mode, only while MgrFlg bit 2 is set (BtlStart sets it) and
    /// only while bit 16 is clear (BtlEnd and NoRun set it).
    /// </summary>
    public void AddFreeModePoint(int point, TimeGetBonus.eTimeGet eget)
    {
        if(!IsFreeRunMode())
        {
            return;
        }

        // 走行開始済み
        if (!FlgChk(2u) ||
            FlgChk(16u))
        {
            return;
        }

        if (TrainUI != null)
        {
            TrainUI.AddStar(point, eget);
        }
    }

    /// <summary>
    /// Resets points and the winner and sets bits 2 and 4, then starts four checkers: the first
    /// event checker, the first rain checker whose event has rail_no above 0, the first station and
    /// the first CPU checker. Each step is skipped when its list is empty.
    /// </summary>
    public void BtlStart()
    {
        InitBtlPoint();
        WinTrain = -1;
        // 6 is bits 2 and 4 together.
        SetMgrFlg(6u);
        // Speed On
        if (mComicMgr.mScriptEngine.mEventCheckerMgr.mEventCheckerList.Count > 0)
        {
            mComicMgr.mScriptEngine.mEventCheckerMgr.mEventCheckerList[0].ChkStart();
        }

        // 踏切り
        if (mComicMgr.mScriptEngine.mRainCheckerMgr.mEventCheckerList.Count > 0)
        {
            // Stops at the first qualifying checker, so only one rain checker starts.
            for (int i = 0; i < mComicMgr.mScriptEngine.mRainCheckerMgr.mEventCheckerList.Count; ++i)
            {
                if (mComicMgr.mScriptEngine.mRainCheckerMgr.mEventCheckerList[i].EventData != null)
                {
                    if (mComicMgr.mScriptEngine.mRainCheckerMgr.mEventCheckerList[i].EventData.rail_no > 0)
                    {
                        mComicMgr.mScriptEngine.mRainCheckerMgr.mEventCheckerList[i].ChkStart();
                        break;
                    }
                }
            }
        }

        // 駅
        if (mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList.Count > 0)
        {
            mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList[0].ChkStart();
        }

        // CPU ESC
        if (mComicMgr.mScriptEngine.mCpuCheckerMgr.mEventCheckerList.Count > 0)
        {
            mComicMgr.mScriptEngine.mCpuCheckerMgr.mEventCheckerList[0].ChkStart();
        }
    }
    /// <summary>
    /// Sets bit 16 only. Bits 2 and 4 stay set, so code that tests for an ongoing race also has to
    /// test 16, as AddFreeModePoint does.
    /// </summary>
    public void BtlEnd()
    {
        SetMgrFlg(16u);
    }

    public IEnumerator ChangeFadeSprite(string ab_name, string sprite_name)
    {
        yield return StartCoroutine(mFade._ChangeSprite(ab_name, sprite_name));
    }
    public void ChangeFadeSprite(string sprite_name)
    {
        mFade.ChangeSprite(sprite_name);
    }

    public void ChangeFadeBKSprite()
    {
        mFade.SetBKSprite();
    }

    /// <summary>
    /// Keeps one inactive aura template under this object; GetTrainAura clones it.
    /// </summary>
    public void CreateTrainAura()
    {
        if (mTrainAura == null)
        {
            mTrainAura = CreateObject("Prefab/TrainAura", transform).GetComponent<TrainAura>();
            mTrainAura.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clones the aura template, places it at the body's BodyPos with no offset, and records it so
    /// RemovedTrainAura can destroy it during teardown.
    /// </summary>
    public TrainAura GetTrainAura(TrainBody body)
    {
        CreateTrainAura();
        TrainAura ret;
        ret = MgrInstantiate<TrainAura>(mTrainAura);
        CreatedTrainAura.Add(ret);
        InitTransform(body.BodyPos.transform, ret.transform);
        return ret;
    }

    void RemovedTrainAura()
    {
        for(int i = 0; i < CreatedTrainAura.Count; ++i)
        {
            if(CreatedTrainAura[i] != null)
            {
                CreatedTrainAura[i].Remove();
                DestroyImmediate(CreatedTrainAura[i].gameObject);
            }
        }
        CreatedTrainAura.Clear();
    }

    /// <summary>
    /// eFlat ramp from 0 to 1 over 0.8 that loops; the Update paths step it and write its negative
    /// to FireOffset.y.
    /// </summary>
    void SetUV()
    {
        m_Fire_UV.Set(cInter.eInter.eFlat, 0.0f, 1.0f, 0.8f);
        m_Fire_UV.SetLoop(true);
    }

    public bool IsStoryMode()
    {
        return GameMode == MenuModeSelect._MenuMode.eStory;
    }

    public bool IsFreeRunMode()
    {
        return GameMode == MenuModeSelect._MenuMode.eFreeRun;
    }

    public bool IsMusiumMode()
    {
        return GameMode == MenuModeSelect._MenuMode.eMusium;
    }

    /// <summary>
    /// Drops the last path segment of Application.dataPath, giving the folder that holds the data
    /// folder: /Game/App_Data becomes /Game. Save files, records and screenshots live there.
    /// </summary>
    public string GetAppPath()
    {
        string path = Application.dataPath;
        int index = path.LastIndexOf("/");
        return path.Remove(index);
    }

    /// <summary>
    /// The same parent folder plus Demo_GameData/, created if missing, together with the ScreenShot
    /// and Record folders; SaveRecord writes into Record and needs it to exist.
    /// </summary>
    public void InitDataPath()
    {
        DataPath = Application.dataPath;
        int index = DataPath.LastIndexOf("/");
        DataPath = DataPath.Remove(index);
        DataPath += "/Demo_GameData/";
        if(!Directory.Exists(DataPath))
        {
            Directory.CreateDirectory(DataPath);
        }

        if(!Directory.Exists(GetAppPath() + "/ScreenShot/"))
        {
            Directory.CreateDirectory(GetAppPath() + "/ScreenShot/");
        }

        if(!Directory.Exists(GetAppPath() + "/Record/"))
        {
            Directory.CreateDirectory(GetAppPath() + "/Record/");
        }
    }

    /// <summary>
    /// Order matters. Shader IDs and folders come first, then default volumes and quality indices
    /// before Load and LoadOption so the files can override them. MgrFlg is cleared, the root is
    /// kept across scene loads, and the rest runs asynchronously in _Awake.
    /// </summary>
    void Awake()
    {
        // Seedを指定なしで初期化
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);

        // Caches property IDs in Define's static fields so material code elsewhere can use ints
        // instead of names; they must be set before any such code runs.
        Define.Shader_Per = Shader.PropertyToID("_Per");
        Define.Shader_MainTex = Shader.PropertyToID("_MainTex");
        Define.Shader_Color = Shader.PropertyToID("_Color");
        Define.Shader_AlphaColor = Shader.PropertyToID("_AlphaColor");
        Define.Shader_Noise = Shader.PropertyToID("_Noise");
        Define.Shader_BlockNoise = Shader.PropertyToID("_BlockNoise");
        Define.Shader_Gritch = Shader.PropertyToID("_Glitch");
        Define.Shader_EffTime = Shader.PropertyToID("_EffTime");
        Define.Shader_EmissionColor = Shader.PropertyToID("_EmissionColor");
        Define.Shader_EmissionMap = Shader.PropertyToID("_EmissionMap");
        Define.Shader_SpeColor = Shader.PropertyToID("_SpecColor");
        Define.Shader_RenderTex = Shader.PropertyToID("_RenderTex");
        Define.Shader_TexPos = Shader.PropertyToID("_TexPos");
        Define.Shader_TintColor = Shader.PropertyToID("_TintColor");
        Define.Shader_MaskTex = Shader.PropertyToID("_MaskTex");
        Define.Shader_Cutoff = Shader.PropertyToID("_Cutoff");
        Define.Shader_Glossiness = Shader.PropertyToID("_Glossiness");
        Define.Shader_BumpMap = Shader.PropertyToID("_BumpMap");
        Define.Shader_BumpScale = Shader.PropertyToID("_BumpScale");
        Define.Shader_Cull = Shader.PropertyToID("_Cull");
        Define.Shader_SrcBlend = Shader.PropertyToID("_SrcBlend");
        Define.Shader_DstBlend = Shader.PropertyToID("_DstBlend");
        Define.Shader_ZWrite = Shader.PropertyToID("_ZWrite");

        Define.Shader_DissolveMaskInvert = Shader.PropertyToID("_DissolveMaskInvert");
        Define.Shader_DissolveMaskBoundsMin = Shader.PropertyToID("_DissolveMaskBoundsMin");
        Define.Shader_DissolveMaskBoundsMax = Shader.PropertyToID("_DissolveMaskBoundsMax");
        Define.Shader_DissolveMaskTRS = Shader.PropertyToID("_DissolveMaskTRS");

        Define.RGBSplitSize = Shader.PropertyToID("_SplitSize");

        ScreenMax = 1;
        InitDataPath();
        Screen.sleepTimeout = -1;   // スリープにしない

        MgrUpdatePer.Set(1.0f);
        Application.targetFrameRate = 60;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        MasterBGMVol.Set(0.7f);
        MasterSEVol.Set(0.7f);
        BGMVol.Set(1.0f);
        SEVol.Set(1.0f);
        RainVol.Set(1.0f);
        Humikiri_Vol.Set(1.0f);

        ResoRefIndex = 2;
        DrawDistanceIndex = 2;

        ChkModFile();
        Load();

        LoadOption();

        if (mDLTbl == null)
        {
            mDLTbl = new FileTbl();
        }

        mDLTbl.Init();

        mLoadingBar.gameObject.SetActive(true);
        mLoadingBar.Set(0.0f, 0.0f);

        MgrFlg.Init();

        UpdateMasterVol(true);

        SetUV();

        SetClashCamOffset(0.0f, 0.0f, 50.0f);

        // Without an assigned RootGameObject this object needs a parent. DontDestroyOnLoad then
        // keeps the whole root, with all its children, alive across scene loads.
        if (RootGameObject == null)
        {
            RootGameObject = transform.parent.gameObject;
            if (RootGameObject == null)
            {
                RootGameObject = gameObject;
            }
        }
        DontDestroyOnLoad(RootGameObject);

        mFade.Init();
        mFade.ShowLoading();

        TrainUpdate = true;

        if (mRailPosChecker == null)
        {
            mRailPosChecker = CreateObject("Prefab/RailPosChecker", transform).GetComponent<RailPosChecker>();
            mRailPosChecker.gameObject.SetActive(false);
        }

        {
            // Stop3D turns this listener on when the 3D view is switched off.
            mListener.enabled = false;
        }

        StartCoroutine(_Awake());
    }

    public void InitKeyData()
    {
        mKeyData[0].Set1P();
        mKeyData[1].Set2P();
    }

    /// <summary>
    /// Loads in a fixed order: comic manager, key data, track info and sound check, then the story,
    /// message, base comic, music and train tables, then the saved music list, cameras, SE bundles
    /// and shared prefabs, advancing the loading bar in steps. LoadMusic must follow LoadMusicTbl,
    /// whose InitMusicList would otherwise wipe the loaded list. SoundFileChk must follow
    /// LoadTrackInfo, which it compares against.
    /// </summary>
    IEnumerator _Awake()
    {
        float time = Time.realtimeSinceStartup;
        SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTbl();
        yield return StartCoroutine(mComicMgr.Create());

        // The KeyData objects only exist from here on, which is why key loading happens here and
        // not in Awake.
        for (int i = 0; i < mKeyData.Length; ++i)
        {
            mKeyData[i] = new KeyData();
        }
        InitKeyData();

        LoadKeyConfig();
        LoadTrackInfo();
        SoundFileChk();

        yield return StartCoroutine(LoadStoryTbl());
        yield return StartCoroutine(LoadSysMsg());
        yield return StartCoroutine(LoadBaseComic());
        yield return StartCoroutine(LoadMusicTbl());
        yield return StartCoroutine(LoadTrainTbl());

        LoadMusic();

        mLoadingBar.Set(0.1f, 0.1f);
        mLoadingBar.SetLabel("CameraCreate");
        yield return StartCoroutine(mSceneMgr.mMainCamera.Create());
        // The blind camera's starting density seeds the interpolator, so the first
        // ChangeBlindFogDensity fades from the camera's own value.
        BlindFogDensityInter.Set(mSceneMgr.mBlindCamera.BlindFogDensity);

        mSceneMgr.Init();

        mLoadingBar.Set(0.2f, 0.1f);
        mLoadingBar.SetLabel("LoadBtlCommonSE");
        yield return StartCoroutine(LoadBtlCommonSE());

        mLoadingBar.Set(0.3f, 0.1f);
        mLoadingBar.SetLabel("LoadCommonSE");
        yield return StartCoroutine(LoadCommonSE());

        mLoadingBar.Set(0.4f, 0.1f);
        if (mMsgWnd == null)
        {
            yield return StartCoroutine(CreateObjectAsync("Prefab/MsgWnd", CreateMsgWndComp));
        }

        mLoadingBar.Set(0.45f, 0.1f);

        if (mControll == null)
        {
            mLoadingBar.SetLabel("CreateControll");
            yield return StartCoroutine(CreateObjectAsync("Prefab/Controll", CreateControllComp));
        }

        mLoadingBar.Set(0.5f, 0.1f);
        if (mLineWork == null)
        {
            mLoadingBar.SetLabel("CreateLineWork");
            yield return StartCoroutine(CreateObjectAsync("Prefab/LineWorkParticle", CreateLineWorkComp));
        }

        mLoadingBar.Set(0.6f, 0.1f);

        // The line-work camera draws into the colour and depth buffers of the main camera's last
        // texture, the same texture SceneTex shows.
        mLineWork.m_Cam.SetTargetBuffers(GetSceneTex().colorBuffer, GetSceneTex().depthBuffer);

        SceneTex.mainTexture = GetSceneTex();
        // A scene texture smaller than 1920x1080 is shown at 1920x1080 UI size; a larger one, such
        // as 3840x2160, is shown at its own pixel size.
        if (SceneTex.mainTexture.width < 1920.0f ||
            SceneTex.mainTexture.height < 1080.0f)
        {
            SceneTex.width = 1920;
            SceneTex.height = 1080;
        }
        else
        {
            SceneTex.MakePixelPerfect();
        }

        ChangeResolution();


        if (FVTMgr == null)
        {
            FVTMgr = CreateObject("Prefab/FVT_Mgr").GetComponent<FVT_Mgr>();
            InitTransform(FVTTree.transform, FVTMgr.transform);
        }
        if (FVTMgr != null)
        {
            mLoadingBar.SetLabel("FVTMgr Create");
            FVTMgr.Create(this);
        }

        // Yields a frame only when more than 0.016 s has passed since the last yield. The loading
        // bar keeps updating, and fast steps don't wait a frame for nothing. The same check recurs
        // in the loaders and train builders below.
        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }
        mLoadingBar.Set(0.7f, 0.1f);
        CreateGameRes();

        // Wait Vsync
        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }
        mLoadingBar.Set(0.9f, 0.1f);

        // IsInit is set before toOP starts the opening.
        IsInit = true;
        toOP();

        mLoadingBar.gameObject.SetActive(false);
        yield break;
    }

    void OnDestroy()
    {
        RemoveMenu();
    }

    /// <summary>
    /// Makes inactive effect templates under this object (BodyHitParticle, BodyFireParticle,
    /// PantaSparkParticle, TrackFire_L and TrackFire_R) plus the aura template, each only when
    /// missing. DestroyGameObject destroys them, so each rail scene build creates them again.
    /// </summary>
    void CreateGameRes()
    {
        if (BodyHitParticle == null)
        {
            BodyHitParticle = CreateObject("Prefab/BodyHitParticle", transform).GetComponent<BodyHitEffect>();
            BodyHitParticle.gameObject.SetActive(false);
        }

        if (BodyFireParticle == null)
        {
            BodyFireParticle = CreateObject("Prefab/BodyFireParticle", transform).GetComponent<BodyFireParticleEntity>();
            BodyFireParticle.gameObject.SetActive(false);
        }

        if (PantaSparkParticle == null)
        {
            PantaSparkParticle = CreateObject("Prefab/PantaSparkParticle", transform).GetComponent<Panta>();
            PantaSparkParticle.gameObject.SetActive(false);
        }

        if (TrackFire_L == null)
        {
            TrackFire_L = CreateObject("Prefab/LeftTrackFire", transform).GetComponent<TrackFirePrefab>();
            TrackFire_L.gameObject.SetActive(false);
        }

        if (TrackFire_R == null)
        {
            TrackFire_R = CreateObject("Prefab/RightTrackFire", transform).GetComponent<TrackFirePrefab>();
            TrackFire_R.gameObject.SetActive(false);
        }

        CreateTrainAura();
    }

    /// <summary>
    /// Sets BlockTree to the negated world position of the chosen rail; a rail at (500, 0, -200)
    /// puts the tree at (-500, 0, 200). If RailMgr or the rail can't be found yet, the request
    /// stays in ResetRailNo and UpdateMgr retries each frame.
    /// </summary>
    public void ResetRailMgrPos(int reset_rail = -1)
    {
        if (reset_rail >= 0)
        {
            ResetRailNo = reset_rail;
        }

        if (ResetRailNo < 0 ||
            mRailMgr == null ||
            mRailMgr.GetRail(ResetRailNo) == null)
        {
            return;
        }

        mRailMgr.BlockTree.position = -mRailMgr.GetRail(ResetRailNo).transform.position;

        ResetRailNo = -1;
    }

    public void ToBtl()
    {
        StartCoroutine(_toBtl());
    }

    /// <summary>
    /// The stage data is opened before any teardown, so a failed open leaves the current scene
    /// untouched. After that: fade out, reset sound and rain, drop the title call audio, rebuild
    /// the rail scene, create TrainUI, and start _loadstage with _LoadStageComp as its completion.
    /// </summary>
    private IEnumerator _toBtl()
    {
        {
            StopTrainSound = false;

            IsOP = false;
            TrainUpdate = true;

            if (mStageTblMgr.Open(Loader.LoadString(LoadStage_AssetName, LoadStage_Name)) == false)
            {
                yield break;
            }

            mFade.ShowLoading();

            yield return StartCoroutine(LoadFadeImg());
            FadeOut(1.0f);

            while (!mFade.IsFadeStop())
            {
                yield return null;
            }

            InitSound();
            InitRain();
            mSceneMgr.StopRain();

            // The title call clip and its bundle are dropped once play starts; _MenuToOP does the
            // same on the way to the opening.
            RemoveAudioClip(SoundMgr.TitleCallVo);
            RemoveAB(SoundMgr.TitleCall, true);

            yield return StartCoroutine(CreateRailScene());

            UpdateDrawDistance();
            CreateTrainUI();

            if (TrainUI != null)
            {
                TrainUI.mLineWork = mLineWork;
                TrainUI.Create();
            }

            AddLoadProgress();

            mSceneMgr.mSkyObjectCam.ShowSkyBlackBox(true);
            mSceneMgr.mSkyObjectCam.SetColor(Color.clear);

            // The eTQ8500Last story uses the rect-train mode. toMenu and _toop clear it again.
            if (SelectStory == Define.eStory.eTQ8500Last)
            {
                SetRectTrain(true);
            }
            yield return null;

            // Has to be set before _loadstage starts, because _loadstage calls it at its end;
            // _LoadStageComp then clears it so it runs only once.
            LoadStageComp = (bool flg) =>
            {
                _LoadStageComp(flg);
            };
            StartCoroutine(_loadstage());
        }

        yield break;
    }

    public void ToMusium()
    {
        mFade.ShowLoading();
        StartCoroutine(_toMusium());
    }

    /// <summary>
    /// Starts a fade only when none is active, then waits for it to stop. The museum stage comes
    /// from the musium bundle. Unlike _toBtl, the rail scene isn't rebuilt here; CreateRailMgr only
    /// makes sure the managers exist.
    /// </summary>
    private IEnumerator _toMusium()
    {
        if (!mFade.IsFade())
        {
            FadeOut(1.0f);
            yield return null;
        }

        while (!mFade.IsFadeStop())
        {
            yield return null;
        }

        if (mMenuSceneMgr != null)
        {
            mMenuSceneMgr.CreateMusium();
        }

        CreateRailMgr();
        yield return null;

        LoadStageComp = (bool flg) =>
        {
            _LoadStageComp(flg);
        };

        LoadStage(Loader.LoadString("musium", "stagedata"));
    }

    /// <summary>
    /// Blocks UI input for two seconds while the museum is torn down.
    /// </summary>
    public void EndMusiumMode()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.SetUIBlockTime(2.0f);

        mFade.ShowLoading();
        StartCoroutine(_retMusium());
    }

    /// <summary>
    /// Waits for the fade, destroys the trains, lets the menu close the museum, frees unused
    /// assets, then fades back in over one second.
    /// </summary>
    private IEnumerator _retMusium()
    {
        if (!mFade.IsFade())
        {
            FadeOut(1.0f);
            yield return null;
        }

        while (!mFade.IsFadeStop())
        {
            yield return null;
        }

        DestroyTrainOrg();

        if (mMenuSceneMgr != null)
        {
            mMenuSceneMgr.EndMusium();
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        mFade.HideLoading();
        mLoadingBar.Hide();
        FadeIn(1.0f);
    }

    /// <summary>
    /// The main camera goes back under SceneMgr first, because DestroyImmediate below destroys
    /// every child of the menu object. Menu materials, textures, sprites and bundles are freed only
    /// when a menu existed.
    /// </summary>
    void RemoveMenu()
    {
        if (mSceneMgr != null)
        {
            if (mSceneMgr.mMainCamera != null)
            {
                mSceneMgr.mMainCamera.transform.parent = mSceneMgr.transform;
            }
        }

        if (mMenuSceneMgr != null)
        {
            mMenuSceneMgr.Remove();

            DestroyImmediate(mMenuSceneMgr.gameObject);
            mMenuSceneMgr = null;

            mMaterialMgr.RemoveMat();
            mMaterialMgr.RemoveTex();
            mMaterialMgr.RemoveSprite();
            mMaterialMgr.RemoveAssetBundle();
            System.GC.Collect();
        }
    }

    /// <summary>
    /// ReleaseGameRes dereferences mRailMgr, so a RailMgr must already exist. The one-frame wait
    /// lets objects destroyed with Destroy disappear before the fog reset, the BlockTree reset and
    /// the rebuild. The pause window is only made when no opening object exists.
    /// </summary>
    IEnumerator CreateRailScene()
    {
        ReleaseGameRes();
        RemoveMenu();
        yield return null;
        InitFogDensity();

        mRailMgr.BlockTree.position = Vector3.zero;

        CreateRailMgr();

        if (mOpening == null)
        {
            CreateGamePause();
        }

        CreateGameRes();
    }

    /// <summary>
    /// AmbMgr and MdlMgr are taken from components on the RailMgr's own object.
    /// </summary>
    void CreateRailMgr()
    {
        if (mRailMgr == null)
        {
            GameObject p = CreateObject("Prefab/RailMgr");
            if (p != null)
            {
                mRailMgr = p.GetComponent<RailMgr>();
            }
        }

        if (mAmbMgr == null)
        {
            mAmbMgr = mRailMgr.GetComponent<AmbMgr>();
        }

        if (mMdlMgr == null)
        {
            mMdlMgr = mRailMgr.GetComponent<MdlMgr>();
        }
    }

    IEnumerator LoadCommonSE()
    {
        yield return StartCoroutine(Loader.LoadAsync("commonse", LoadCommonSEComp));
    }

    /// <summary>
    /// Matches assets by exact name and puts each in its SoundMgr slot. Other names are ignored, a
    /// name missing from the bundle leaves the old clip, and a matching asset that isn't an
    /// AudioClip becomes null through as.
    /// </summary>
    public void LoadCommonSEComp(AssetBundleRequest load_data)
    {
        if (load_data == null)
        {
            Debug.LogError("LoadCommonSEComp Err!!");
            return;
        }

        for (int i = 0; i < load_data.allAssets.Length; ++i)
        {
            if (load_data.allAssets[i].name == "SE001")
            {
                SoundMgr.SelectSE = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "SE002")
            {
                SoundMgr.CanselSE = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "SE003")
            {
                SoundMgr.EnterSE = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "SE004")
            {
                SoundMgr.AssertSE = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "save")
            {
                SoundMgr.UI_Save = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "beep")
            {
                SoundMgr.UI_Beep = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "select")
            {
                SoundMgr.UI_Select = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "tgl_on")
            {
                SoundMgr.UI_TglOn = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "tgl_off")
            {
                SoundMgr.UI_TglOff = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "wnd_open")
            {
                SoundMgr.UI_Open = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "wnd_close")
            {
                SoundMgr.UI_Close = load_data.allAssets[i] as AudioClip;
            }
        }
    }

    IEnumerator LoadBtlCommonSE()
    {
        yield return StartCoroutine(Loader.LoadAsync("btlcommonse", LoadBtlCommonSEComp));
    }

    public void LoadBtlCommonSEComp(AssetBundleRequest load_data)
    {
        if (load_data == null)
        {
            Debug.LogError("LoadBtlCommonSEComp Err!!");
            return;
        }

        // The arrays are recreated on each call, so a clip missing from the bundle is null rather
        // than left over from an earlier load. Names ending in 0 to 3 fill the matching index.
        SoundMgr.BrakeOut = new AudioClip[3];
        SoundMgr.Clash = new AudioClip[3];
        SoundMgr.RainHit = new AudioClip[3];
        SoundMgr.LFull = new AudioClip[3];
        SoundMgr.OneClash = new AudioClip[3];
        SoundMgr.AmbHit_s = new AudioClip[3];
        SoundMgr.AmbHit_m = new AudioClip[4];

        for (int i = 0; i < load_data.allAssets.Length; ++i)
        {
            if (load_data.allAssets[i].name == "HURANGE")
            {
                SoundMgr.BtlSE_Hurange = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "BREAKE")
            {
                SoundMgr.BtlSE_Breake = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "BREAKE_OUT00")
            {
                SoundMgr.BrakeOut[0] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "BREAKE_OUT01")
            {
                SoundMgr.BrakeOut[1] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "BREAKE_OUT02")
            {
                SoundMgr.BrakeOut[2] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "clash00")
            {
                SoundMgr.Clash[0] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "clash01")
            {
                SoundMgr.Clash[1] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "clash02")
            {
                SoundMgr.Clash[2] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "JUMP")
            {
                SoundMgr.Jump = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "LideOn")
            {
                SoundMgr.LideOn = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "oneride")
            {
                SoundMgr.OneLideOn = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "OneTrack00")
            {
                SoundMgr.OneTrack = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "back_drift")
            {
                SoundMgr.BackDrift = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "rain_hit0")
            {
                SoundMgr.RainHit[0] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "rain_hit1")
            {
                SoundMgr.RainHit[1] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "rain_hit2")
            {
                SoundMgr.RainHit[2] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "lf0")
            {
                SoundMgr.LFull[0] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "lf1")
            {
                SoundMgr.LFull[1] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "lf2")
            {
                SoundMgr.LFull[2] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "oc0")
            {
                SoundMgr.OneClash[0] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "oc1")
            {
                SoundMgr.OneClash[1] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "oc2")
            {
                SoundMgr.OneClash[2] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "fb0")
            {
                SoundMgr.AmbHit_s[0] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "fb1")
            {
                SoundMgr.AmbHit_s[1] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "fb2")
            {
                SoundMgr.AmbHit_s[2] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "bh0")
            {
                SoundMgr.AmbHit_m[0] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "bh1")
            {
                SoundMgr.AmbHit_m[1] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "bh2")
            {
                SoundMgr.AmbHit_m[2] = load_data.allAssets[i] as AudioClip;
            }
            else if (load_data.allAssets[i].name == "bh3")
            {
                SoundMgr.AmbHit_m[3] = load_data.allAssets[i] as AudioClip;
            }
        }
    }

    /// <summary>
    /// Requests file_list&lt;name&gt;.txt and waits as long as the URL manager reports loading.
    /// </summary>
    IEnumerator GetFileList(string file_name)
    {
        mLoadURLMgr.GetFile("file_list" + file_name + ".txt", GetFileComp, GetFileErr);

        while (mLoadURLMgr.IsLoading())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Each non-empty line is split on tabs into a path and a file name and added to mDLTbl; a line
    /// with fewer than two fields throws inside this callback.
    /// </summary>
    void GetFileComp(WWW www, string file_name)
    {
        if (www.error != null)
        {
            return;
        }

        if (www.text != null)
        {
            List<string> line = new List<string>();
            string[] split_line = { "\n" };
            string[] sub_split = { "\t" };

            line.AddRange(www.text.Split(split_line, System.StringSplitOptions.RemoveEmptyEntries));

            for(int i = 0; i < line.Count; ++i)
            {
                string[] text_line = line[i].Split(sub_split, System.StringSplitOptions.RemoveEmptyEntries);

                FileVerTbl file_data = new FileVerTbl();
                file_data.path = text_line[0];
                file_data.file_name = text_line[1];
                mDLTbl.AddFile(file_data);
            }
        }
    }

    void GetFileErr(string str)
    {
        Debug.Log("GetFileErr " + str);
    }

    /// <summary>
    /// Each line holds an org name, motor bundle, motor table and motor file, separated by tabs;
    /// Define.SearchOrg maps the first field. The frame-time check sits after the loop, so the
    /// whole table is parsed in one frame.
    /// </summary>
    IEnumerator LoadTrainTbl()
    {
        mTrainTbl.Clear();
        float time = Time.realtimeSinceStartup;
        string train_tbl = Loader.LoadString("tbl", "train_tbl");
        if (train_tbl != null)
        {
            List<string> line = GetTbl(train_tbl);
            string[] sub_split = { "\t" };
            for (int i = 0; i < line.Count; ++i)
            {
                string[] text_line = line[i].Split(sub_split, System.StringSplitOptions.RemoveEmptyEntries);

                TrainTbl tbl = new TrainTbl();
                tbl.Org = Define.SearchOrg(text_line[0]);
                tbl.moter_asset = text_line[1];
                tbl.moter_tbl = text_line[2];
                tbl.moter_filename = text_line[3];
                mTrainTbl.Add(tbl);
            }

            if (Time.realtimeSinceStartup - time >= 0.016f)
            {
                yield return null;
                time = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Line layout: story, stage data name, train count N, N train names, music count M, M music
    /// names, rain flag, then one or two book numbers. Example: fields S, stg, 2, A, B, 1, m, 0, 3
    /// give trains A and B, music m, IsRain 0 and BookNo [3], the book number coming from index 4 +
    /// 2 + 1 + 1 = 8.
    /// </summary>
    IEnumerator LoadStoryTbl()
    {
        mStoryTbl.Clear();
        float time = Time.realtimeSinceStartup;
        string story_tbl = Loader.LoadString("tbl", "story_tbl");
        if (story_tbl != null)
        {
            List<string> line = GetTbl(story_tbl);
            string[] sub_split = { "\t" };
            for (int i = 0; i < line.Count; ++i)
            {
                string[] text_line = line[i].Split(sub_split, System.StringSplitOptions.RemoveEmptyEntries);

                StoryTbl tbl = new StoryTbl();
                tbl.Story = Define.SearchStory(text_line[0]);
                tbl.StageDataName = text_line[1];
                int train_cnt = Int32.Parse(text_line[2]);
                for (int j = 0; j < train_cnt; ++j)
                {
                    tbl.TrainList.Add(Define.SearchOrg(text_line[3 + j]));
                }

                int music_cnt = Int32.Parse(text_line[3 + train_cnt]);
                for (int j = 0; j < music_cnt; ++j)
                {
                    tbl.MusicList.Add(text_line[4 + train_cnt + j]);
                }

                tbl.IsRain = Int32.Parse(text_line[4 + train_cnt + music_cnt]);

                int index = 4 + train_cnt + music_cnt + 1;
                tbl.BookNo.Add(Int32.Parse(text_line[index]));
                if (text_line.Length > index + 1)
                {
                    tbl.BookNo.Add(Int32.Parse(text_line[index + 1]));
                }

                mStoryTbl.Add(tbl);
            }

            if (Time.realtimeSinceStartup - time >= 0.016f)
            {
                yield return null;
                time = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Columns are type, index, icon name, then one message per language; &lt;BR&gt; becomes a
    /// newline. Parsing stops at the first line with fewer than three fields, and the rows after it
    /// are not loaded.
    /// </summary>
    IEnumerator LoadSysMsg()
    {
        mSysMsgTbl.Clear();
        float time = Time.realtimeSinceStartup;

        string sys_msg = null;
        // With use_mod.txt present the table comes from the "mod" bundle instead of "tbl".
        if (IsUseMod)
        {
            sys_msg = Loader.LoadString("mod", "sys_msg");
        }
        else
        {
            sys_msg = Loader.LoadString("tbl", "sys_msg");
        }

        if (sys_msg != null)
        {
            List<string> line = GetTbl(sys_msg);
            string[] sub_split = { "\t" };
            for (int i = 0; i < line.Count; ++i)
            {
                string[] text_line = line[i].Split(sub_split, System.StringSplitOptions.RemoveEmptyEntries);
                if (text_line == null || text_line.Length < 3)
                {
                    break;
                }

                SysMsgTbl tbl = new SysMsgTbl();
                tbl.Type = int.Parse(text_line[0]);
                tbl.Index = int.Parse(text_line[1]);
                tbl.IconName = text_line[2];

                tbl.Msg = new string[text_line.Length - 3];
                for (int j = 0; j < tbl.Msg.Length; ++j)
                {
                    tbl.Msg[j] = text_line[3 + j].Replace("<BR>", "\n");
                }

                mSysMsgTbl.Add(tbl);

                if (Time.realtimeSinceStartup - time >= 0.016f)
                {
                    yield return null;
                    time = Time.realtimeSinceStartup;
                }
            }
        }
    }

    /// <summary>
    /// One integer event number per line; a non-numeric line throws from int.Parse.
    /// </summary>
    IEnumerator LoadBaseComic()
    {
        mBaseLoadComic.Clear();
        float time = Time.realtimeSinceStartup;
        string base_comic = Loader.LoadString("tbl", "base_load_comic");
        if (base_comic != null)
        {
            List<string> line = GetTbl(base_comic);
            for (int i = 0; i < line.Count; ++i)
            {
                int num = int.Parse(line[i]);
                mBaseLoadComic.Add(num);

                if (Time.realtimeSinceStartup - time >= 0.016f)
                {
                    yield return null;
                    time = Time.realtimeSinceStartup;
                }
            }
        }
    }


    /// <summary>
    /// GetTbl has already split the lines, so ReadTbl here returns one line's fields split on tabs
    /// and carriage returns. Type, track number and file name are required; title, info, album and
    /// URL are optional. The InitMusicList at the end rebuilds SaveMusicList to match the table.
    /// </summary>
    IEnumerator LoadMusicTbl()
    {
        mMusicList.Clear();
        float time = Time.realtimeSinceStartup;
        string music_list = Loader.LoadString("tbl", "music_list");

        if(music_list != null)
        {
            List<string> line = GetTbl(music_list);

            for (int i = 0; i < line.Count; ++i)
            {
                MusicTbl tbl = new MusicTbl();

                string[] text_line = ReadTbl(line[i]);

                tbl._MusicType = text_line[0];
                tbl.TrackNo = int.Parse(text_line[1]);
                tbl.FileName = text_line[2];
                
                if (text_line.Length > 3)
                {
                    tbl.Title = text_line[3];
                }
                if (text_line.Length > 4)
                {
                    tbl.Info = text_line[4].Replace("<BR>", "\n");
                }
                if (text_line.Length > 5)
                {
                    tbl.Album = text_line[5];
                }
                if (text_line.Length > 6)
                {
                    tbl.URL = text_line[6];
                }

                tbl.Init();

                mMusicList.Add(tbl);

                if (Time.realtimeSinceStartup - time >= 0.016f)
                {
                    yield return null;
                    time = Time.realtimeSinceStartup;
                }
            }
        }
        InitMusicList();
    }

    /// <summary>
    /// One default entry of 10000 per music row whose Story isn't eStoryMax, with Story set by
    /// MusicTbl.Init. LoadMusic and SaveMusic expect this to come to 14.
    /// </summary>
    public void InitMusicList()
    {
        SaveMusicList.Clear();
        for (int i = 0; i < mMusicList.Count; ++i)
        {
            if (mMusicList[i].Story != Define.eStory.eStoryMax)
            {
                SaveMusicList.Add(10000);
            }
        }
    }

    /// <summary>
    /// Splits on either \r or \n and drops empty pieces, so CRLF and LF text give the same lines
    /// and blank lines disappear.
    /// </summary>
    public List<string> GetTbl(string tbl)
    {
        List<string> file_list = new List<string>();
        string[] split_line = { "\r", "\n" };
        file_list.AddRange(tbl.Split(split_line, System.StringSplitOptions.RemoveEmptyEntries));

        return file_list;
    }

    /// <summary>
    /// Downloads each listed file whose .den copy is missing from DataPath, one at a time, waiting
    /// while the URL manager is busy.
    /// </summary>
    IEnumerator DLProc()
    {
        string file;
        for (int i = 0; i < mDLTbl.DLTbl.Count; ++i)
        {
            file = mDLTbl.DLTbl[i].file_name;
            if (!File.Exists(DataPath + file + ".den"))
            {
                mLoadURLMgr.GetFile(mDLTbl.DLTbl[i].file_name + ".den", DLComp, DLErr);
                while (mLoadURLMgr.IsLoading())
                {
                    yield return null;
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// When the name contains a slash after its first character, the folder is created first; the
    /// bytes are then written under DataPath. An error is logged and nothing is written.
    /// </summary>
    void DLComp(WWW www, string file_name)
    {
        if (www.error != null)
        {
            Debug.LogError(file_name + " " + www.error);
            return;
        }

        // Path
        if (file_name.IndexOf("/") > 0)
        {
            string path = System.IO.Path.GetDirectoryName(DataPath + file_name);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        File.WriteAllBytes(DataPath + file_name, www.bytes);
    }

    void DLErr(string str)
    {
        Debug.Log("DLErr " + str);
    }

    void CreateTrainUI()
    {
        if (TrainUI == null)
        {
            GameObject p = CreateObject("Prefab/TrainUI", TrainUITree.transform);
            if (p != null)
            {
                p.name = "TrainUI";
                TrainUI = p.GetComponent<TrainUI>();
            }
        }
    }

    /// <summary>
    /// Create also runs when obj is null, as long as mControll was already set.
    /// </summary>
    void CreateControllComp(GameObject obj)
    {
        if (obj != null)
        {
            mControll = obj.GetComponent<Controll>();
        }
        if (mControll != null)
        {
            mControll.Create(this);
        }
    }

    /// <summary>
    /// If TrainUI already exists it gets the new line work and is rebuilt; otherwise _toBtl makes
    /// the same link after creating TrainUI.
    /// </summary>
    void CreateLineWorkComp(GameObject obj)
    {
        if (obj != null)
        {
            mLineWork = obj.GetComponent<cLineWorkParticle>();
        }
        if (TrainUI != null)
        {
            TrainUI.mLineWork = mLineWork;
            TrainUI.Create();
        }
    }

    /// <summary>
    /// The message window is placed at the origin of SceneUITree and starts in menu mode;
    /// CreateStoryTrain and CreateOPTrain switch it to battle mode.
    /// </summary>
    void CreateMsgWndComp(GameObject obj)
    {
        if (obj != null)
        {
            mMsgWnd = obj.GetComponent<MsgWnd>();
        }
        if (mMsgWnd != null)
        {
            InitTransform(SceneUITree.transform, mMsgWnd.transform);
            mMsgWnd.SetMenuMode();
        }
    }

    /// <summary>
    /// Strips the (Clone) suffix so mDataMgr can find the object by its prefab name, and registers
    /// it inactive.
    /// </summary>
    void CreateWiperComp(GameObject obj)
    {
        obj.SetActive(false);
        obj.name = obj.name.Replace("(Clone)", "");
        mDataMgr.AddData(obj);
    }

    public void PlaySE(AudioClip se)
    {
        SoundMgr.SE_Player.PlayOneShot(se);
    }

    /// <summary>
    /// Stops both players, so running system UI sounds are cut as well.
    /// </summary>
    public void StopSE()
    {
        SoundMgr.SE_Player.Stop();
        SoundMgr.SysSE_Player.Stop();
    }

    public void PlaySysSE(AudioClip se)
    {
        SoundMgr.SysSE_Player.PlayOneShot(se);
    }

    /// <summary>
    /// UI sounds go through SysSE_Player, whose volume UpdateMasterVol ties to MasterTalkVol, while
    /// PlaySE uses SE_Player, which follows MasterSEVol.
    /// </summary>
    public void PlaySelectSE()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.SelectSE);
    }
    public void PlayCanselSE()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.CanselSE);
    }
    public void PlayEnterSE()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.EnterSE);
    }
    public void PlayAssertSE()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.AssertSE);
    }

    public void PlayUIOpen()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.UI_Open);
    }
    public void PlayUIClose()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.UI_Close);
    }
    public void PlayUISave()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.UI_Save);
    }
    public void PlayUIBeep()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.UI_Beep);
    }
    public void PlayUISelect()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.UI_Select);
    }
    public void PlayUITglOn()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.UI_TglOn);
    }
    public void PlayUITglOff()
    {
        SoundMgr.SysSE_Player.PlayOneShot(SoundMgr.UI_TglOff);
    }

    void CreateStageMgr()
    {
        if(mStageTblMgr == null)
        {
            GameObject p = CreateObject("Prefab/StageTblMgr");
            if(p != null)
            {
                mStageTblMgr = p.GetComponent<StageTblMgr>();
            }
        }
    }

    /// <summary>
    /// Created once and placed at the origin of SceneUITree with unit scale; DestroyGameObject
    /// destroys it at teardown.
    /// </summary>
    public void CreateStationNameMgr()
    {
        if(StName != null)
        {
            return;
        }

        if(StName == null)
        {
            GameObject p = CreateObject("Prefab/StationName");
            if(p != null)
            {
                StName = p.GetComponent<StationName>();
            }
        }

        if (StName != null)
        {
            StName.transform.parent = SceneUITree.transform;
            StName.transform.localPosition = Vector3.zero;
            StName.transform.localScale = Vector3.one;
        }
    }

    public void PlayBGM(int bgm_no, BGM bgm, bool is_loop, float vol, float t = -1.0f)
    {
        SoundMgr.PlayBGM(bgm_no, bgm, is_loop, vol, t);
    }

    public void ChangeBGMVol(int bgm_no, float to, float t)
    {
        SoundMgr.ChangeBGMVol(bgm_no, to, t);
    }

    public bool IsBGMPlay(int bgm_no)
    {
        return SoundMgr.IsBGMPlay(bgm_no);
    }

    public bool IsBGMPlay()
    {
        return SoundMgr.IsBGMPlay();
    }

    public void StopBGM(int bgm_no, float fade_time)
    {
        SoundMgr.StopBGM(bgm_no, fade_time);
    }

    public void StopAllBGM(float fade_time)
    {
        SoundMgr.StopAllBGM(fade_time);
    }

    /// <summary>
    /// Releases the previous stage's clips first, so mStageBGM indices line up with StageBGMName
    /// for the new stage.
    /// </summary>
    public IEnumerator LoadStageBGM()
    {
        ReleaseStageBGM();
        yield return StartCoroutine(load_stage_bgm());
    }

    /// <summary>
    /// LoadStageBGMComp is added before each load and removes itself when it runs, so it fires once
    /// per track and mStageBGM follows StageBGMName order. Progress is shown only when more than
    /// 0.1 s has passed since the last yield.
    /// </summary>
    IEnumerator load_stage_bgm()
    {
        float time = Time.realtimeSinceStartup;

        for (int i = 0; i < StageBGMName.Count; ++i)
        {
            LoadBGMComp += LoadStageBGMComp;
            yield return StartCoroutine(loadbgm(StageBGMName[i]));
            if (Time.realtimeSinceStartup - time > 0.1f)
            {
                ProgressProc(StageBGMName[i], i, StageBGMName.Count);
                yield return null;
                time = Time.realtimeSinceStartup;
            }
        }
    }

    public void LoadStageBGMComp(string name, BGM bgm)
    {
        mStageBGM.Add(bgm);
        LoadBGMComp -= LoadStageBGMComp;
    }

    public void ReleaseStageBGM()
    {
        RemoveBGM(mStageBGM);
    }

    /// <summary>
    /// Track bgm_no plays on SoundMgr channel bgm_no - 1000, so track 0 uses -1000 and track 1 uses
    /// -999, looping at volume 100.
    /// </summary>
    public void PlayStageBGM(int bgm_no)
    {
        SoundMgr.PlayBGM(bgm_no - 1000, mStageBGM[bgm_no], true, 100.0f, -1.0f);
    }

    public void PlayStageBGM(int bgm_no, float t)
    {
        SoundMgr.PlayBGMTime(bgm_no - 1000, mStageBGM[bgm_no], t, true, 100.0f);
    }

    /// <summary>
    /// A negative bgm_no addresses channel -1000, the same as track 0. The BGMVol multiplier fades
    /// too, and it feeds sound_vol in UpdateMgr.
    /// </summary>
    public void ChangeStageBGMVol(int bgm_no, float to, float t)
    {
        if (bgm_no < 0)
        {
            SoundMgr.ChangeBGMVol(-1000, to, t);
        }
        else
        {
            SoundMgr.ChangeBGMVol(bgm_no - 1000, to, t);
        }
        BGMVol.Set(cInter.eInter.eSub, to, t);
    }

    public void PauseBGMVol(int bgm_no, int flg)
    {
        if (bgm_no < 0)
        {
            SoundMgr.PauseBGM(-1000, flg);
        }
        else
        {
            SoundMgr.PauseBGM(bgm_no - 1000, flg);
        }
    }

    public void StopStageBGM(int bgm_no, float fade_time)
    {
        if (bgm_no < 0)
        {
            SoundMgr.StopBGM(-1001, fade_time);
        }
        else
        {
            SoundMgr.StopBGM(bgm_no - 1000, fade_time);
        }
    }

    public void LoadStartBGM(string bgm_name)
    {
        StartCoroutine(loadbgm(bgm_name));
    }

    public void LoadStartAsyncBGM(string bgm_name)
    {
        StartCoroutine(loadbgm_async(bgm_name));
    }

    /// <summary>
    /// Default completion handler: it only unsubscribes itself.
    /// </summary>
    public void LoadEndBGM(string bgm_name, BGM bgm)
    {
        LoadBGMComp -= LoadEndBGM;
    }

    /// <summary>
    /// Waits until Loader is idle, loads synchronously into a new BGM, waits one frame, then
    /// reports through LoadBGMComp, or LoadEndBGM when LoadBGMComp is null.
    /// </summary>
    IEnumerator loadbgm(string music)
    {
        while (Loader.IsLoad)
        {
            yield return null;
        }
        BGM bgm = new BGM(music);
        Loader.LoadBGM(music, bgm);
        yield return null;
        if (LoadBGMComp != null)
        {
            LoadBGMComp(music, bgm);
        }
        else
        {
            LoadEndBGM(music, bgm);
        }
    }

    /// <summary>
    /// Waits for Loader to be idle, stores the name for LoadCompBGMAsync, then loads the
    /// bgm/&lt;name&gt; bundle asynchronously.
    /// </summary>
    IEnumerator loadbgm_async(string music)
    {
        while (Loader.IsLoad)
        {
            yield return null;
        }

        async_load_bgm = music;
        yield return StartCoroutine(Loader.LoadAsync("bgm/" + music, LoadCompBGMAsync));
    }

    void LoadCompBGMAsync(AssetBundleRequest p)
    {
        if (LoadBGMComp != null)
        {
            Loader.LoadBGMAsync(async_load_bgm, p, LoadBGMComp);
        }
        else
        {
            Loader.LoadBGMAsync(async_load_bgm, p, LoadEndBGM);
        }
    }

    public void ChangeSEVol(float to, float t, cInter.eInter inter)
    {
        SEVol.Set(inter, to, t);
    }

    public void SetHumikiriVol(cInter.eInter inter, float to, float t)
    {
        Humikiri_Vol.Set(inter, to, t);
    }

    public void LoadStartMoterSound(string file_name, string tbl_name, string clip_name, MoterSound moter)
    {
        StartCoroutine(loadmoter(file_name, tbl_name, clip_name, moter));
    }

    /// <summary>
    /// LoadMoterComp is set to null after one call, so a caller must assign it again before each
    /// motor load it wants to hear about.
    /// </summary>
    IEnumerator loadmoter(string file_name, string tbl_name, string clip_name, MoterSound moter)
    {
        while (Loader.IsLoad)
        {
            yield return null;
        }
        Loader.LoadMoterSound(file_name, tbl_name, clip_name, moter);
        yield return null;
        if (LoadMoterComp != null)
        {
            LoadMoterComp(file_name, moter);
        }
        LoadMoterComp = null;
    }

    IEnumerator LoadStage()
    {
        yield return StartCoroutine(LoadFadeImg());
        FadeOut(1.0f);
        while (!mFade.IsFadeStop())
        {
            yield return null;
        }
        StartCoroutine(_loadstage());
    }

    /// <summary>
    /// Only the first fade image entry is used, and the coroutine waits until the fade sprite has
    /// changed.
    /// </summary>
    IEnumerator LoadFadeImg()
    {
        if (mStageTblMgr.FadeImageList != null)
        {
            yield return ChangeFadeSprite(mStageTblMgr.FadeImageList[0].ab,
                                          mStageTblMgr.FadeImageList[0].res_name);
        }
    }

    /// <summary>
    /// Feeds the stage table into the comic manager. Station, rain and Dosan data go in every time;
    /// event comics depend on the mode. Free run takes event types 3 and 5 plus base comics. Other
    /// modes take every stage event not already known, add base comics except in the opening and
    /// museum, and add CPU data. Comics then load, _LoadStart runs, and one frame later
    /// LoadStageComp(true) is called.
    /// </summary>
    IEnumerator _loadstage()
    {
        float time = Time.realtimeSinceStartup;
        yield return StartCoroutine(LoadStageBGM());
        CreateStationNameMgr();
        mComicMgr.InitStationData();
        for (int i = 0; i < mStageTblMgr.StationDataList.Length; ++i)
        {
            mComicMgr.AddStationData(mStageTblMgr.StationDataList[i]);
        }

        mComicMgr.InitRainData();
        for (int i = 0; i < mStageTblMgr.RainDataList.Length; ++i)
        {
            mComicMgr.AddRainData(mStageTblMgr.RainDataList[i]);
        }

        mComicMgr.InitDosanData();
        for (int i = 0; i < mStageTblMgr.DosanList.Length; ++i)
        {
            mComicMgr.AddDosanData(mStageTblMgr.DosanList[i]);
        }

        mComicMgr.InitLoadComicData();
        mComicMgr.InitCPUData();
        if (IsFreeRunMode())
        {
            for (int i = 0; i < mStageTblMgr.EventDataList.Length; ++i)
            {
                if (mStageTblMgr.EventDataList[i].event_type == 3 ||
                    mStageTblMgr.EventDataList[i].event_type == 5)
                {
                    mComicMgr.AddLoadComicData(mStageTblMgr.EventDataList[i]);
                }
            }
            for (int i = 0; i < mBaseLoadComic.Count; ++i)
            {
                // SearchEventData returns null when the event isn't present yet, so a base comic
                // that the stage also lists isn't added twice.
                if (mComicMgr.mScriptEngine.SearchEventData(mBaseLoadComic[i]) == null)
                {
                    event_data data = new event_data();
                    data.event_no = mBaseLoadComic[i];
                    mComicMgr.AddLoadComicData(data);
                }
            }
        }
        else
        {
            for (int i = 0; i < mStageTblMgr.EventDataList.Length; ++i)
            {
                if (mComicMgr.mScriptEngine.SearchEventData(mStageTblMgr.EventDataList[i].event_no) == null)
                {
                    mComicMgr.AddLoadComicData(mStageTblMgr.EventDataList[i]);
                }
            }

            if (!IsOP && !IsMusiumMode())
            {
                for (int i = 0; i < mBaseLoadComic.Count; ++i)
                {
                    if (mComicMgr.mScriptEngine.SearchEventData(mBaseLoadComic[i]) == null)
                    {
                        event_data data = new event_data();
                        data.event_no = mBaseLoadComic[i];
                        mComicMgr.AddLoadComicData(data);
                    }
                }
            }

            for (int i = 0; i < mStageTblMgr.CpuDataList.Length; ++i)
            {
                mComicMgr.AddCPUData(mStageTblMgr.CpuDataList[i]);
            }
        }

        if (Time.realtimeSinceStartup - time > 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        yield return StartCoroutine(mComicMgr._LoadComicData());

        yield return StartCoroutine(mComicMgr._LoadStart());

        yield return null;

        if (LoadStageComp != null)
        {
            LoadStageComp(true);
        }
    }

    /// <summary>
    /// Outside play mode, the stage's events are loaded synchronously for the editor, and
    /// LoadStageComp is called here with the open result. In play mode a stage that opens is left to
    /// the coroutine, which calls LoadStageComp once the comics are loaded.
    /// </summary>
    public void LoadStage(string t)
    {
        bool flg = mStageTblMgr.Open(t);
        if (flg)
        {
            if (Application.isPlaying)
            {
                StartCoroutine(LoadStage());
            }
            else
            {
                SetStory(MenuModeSelect._MenuMode.eStory, mStageTblMgr.Story);
                mComicMgr.InitLoadComicData();
                for (int i = 0; i < mStageTblMgr.EventDataList.Length; ++i)
                {
                    mComicMgr.AddLoadComicData(mStageTblMgr.EventDataList[i]);
                }
                mComicMgr.FVTList.Clear();
                mComicMgr.LoadStart_FromEditer();
            }
        }

        if (LoadStageComp != null && (!flg || !Application.isPlaying))
        {
            LoadStageComp(flg);
        }
    }

    /// <summary>
    /// Default empty handlers, so calls need no null check until something sets them to null;
    /// _LoadStageComp, _OPLoadStageComp and loadmoter do that after use.
    /// </summary>
    public Action<string, BGM> LoadBGMComp = (string a, BGM b) => { };
    public Action<string, MoterSound> LoadMoterComp = (string a, MoterSound b) => { };
    public Action<bool> LoadStageComp = (bool a) => { };

    /// <summary>
    /// Any value other than 1 selects column 0.
    /// </summary>
    public void SetLang(int lang)
    {
        if (lang == 1)
        {
            Langage = 1;
        }
        else
        {
            Langage = 0;
        }
    }

    /// <summary>
    /// Only extends the block: with 0.5 s left, a request for 0.2 keeps 0.5, and a request for 2.0
    /// sets 2.0.
    /// </summary>
    public void SetUIBlockTime(float t = 0.2f)
    {
        if (UIBlockTime < t)
        {
            UIBlockTime = t;
        }
    }

    /// <summary>
    /// Only one callback can wait. A second request while one is pending is logged and dropped, and
    /// its block time isn't applied.
    /// </summary>
    public void UIBlockedCall(float t, System.Action cb)
    {
        if (BlockedCB != null)
        {
            Debug.LogError("BlockedCB!!");
            return;
        }

        SetUIBlockTime(t);
        BlockedCB = cb;
    }

    public float GameSpeed()
    {
        return MgrUpdatePer.Get();
    }

    /// <summary>
    /// Starts an eFlat change of game speed toward to over frame, and Time.timeScale follows the
    /// interpolator. With true_time above zero, UpdateMgr counts it down and then eases back to 1.0
    /// over 0.5.
    /// </summary>
    public void ChangeSpeed(float to, float frame, float true_time)
    {
        PerTime = true_time;
        MgrUpdatePer.Set(cInter.eInter.eFlat, to, frame);
        Time.timeScale = MgrUpdatePer.Get();
    }

    public void SetFryCam(TrainBody p, float t)
    {
        ClashTrainBody = p;
        FlyCamTime = t;
    }

    /// <summary>
    /// An exception is logged and swallowed, so the next frame runs UpdateMgr again from the top.
    /// </summary>
    void Update()
    {
        try
        {
            UpdateMgr();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Per frame: pending rail recentring, timing, UI block and speed timers, opening block
    /// movement, scene update, master volume, input. Then either the pause or record branch, which
    /// only updates UI, or the game branch. Fog, fade and info messages are updated last.
    /// </summary>
    void UpdateMgr()
    {
        if (ResetRailNo >= 0)
        {
            ResetRailMgrPos();
        }

        // Example at 30 fps: DeltaTime is about 0.033. With IsVSync, MgrUpdate is capped to 0.0166
        // and FramePer is 1.0; without it, FramePer is 0.0166 / 0.033, about 0.5.
        DeltaTime = Time.unscaledDeltaTime;
        if (Option_FrameLoop)
        {
            if (DeltaTime > 0.5f)
            {
                DeltaTime = 0.5f;
            }
        }

        MgrUpdate = DeltaTime;
        if (IsVSync)
        {
            if (MgrUpdate > 0.0166f)
            {
                MgrUpdate = 0.0166f;
            }
        }

        FramePer = 0.0166f / MgrUpdate;

        // The UI block counts down with the capped frame time, before the game-speed multiplier is
        // applied further down.
        if (UIBlockTime > 0.0f)
        {
            UIBlockTime -= MgrUpdate;
            if (UIBlockTime <= 0.0f)
            {
                if (BlockedCB != null)
                {
                    BlockedCB();
                    BlockedCB = null;
                }
            }
        }

        // PerTime also counts down before game speed is applied, so a slow-motion period lasts the
        // given real time.
        if (PerTime > 0.0f)
        {
            PerTime -= MgrUpdate;
            if (PerTime <= 0.0f)
            {
                ChangeSpeed(1.0f, 0.5f, -1);
            }
        }

        // In the opening, rail blocks scroll with unscaled DeltaTime.
        if (IsOP)
        {
            if (mRailMgr.mRailBlockMgr != null)
            {
                mRailMgr.mRailBlockMgr.UpdateBlockPos(DeltaTime);
            }
        }

        if (mSceneMgr != null)
        {
            mSceneMgr.SceneMgrUpdate(MgrUpdate);
        }

        UpdateMasterVol();

        if (!AppEnd)
        {
            if (mControll != null)
            {
                mControll.UpdateAxis();
                // now_rate here is the last sub-step size from the previous frame's
                // UpdateTrainOrg.
                mControll.ControllUpdate(now_rate);
            }
        }

        // Pause
        if (!IsOP)
        {
            // Escape opens pause only outside the opening and only once the window exists.
            if (mPauseUI != null)
            {
                if (mControll.KeyBord_Escape > 0)
                {
                    if (!mPauseUI.gameObject.activeSelf)
                    {
                        OpenPause();
                    }
                }
            }
        }

        // While the pause or record screen shows, time scale is forced to 1 and only the UI and
        // fire UV move. MgrUpdatePer isn't advanced, trains aren't stepped, and FlyCamTime doesn't
        // count down.
        if (mPauseUI != null && mPauseUI.gameObject.activeSelf)
        {
            Time.timeScale = 1;

            if (TrainUI != null)
            {
                TrainUI.UI_Update(0.0f);
            }

            // AOKコマ
            m_Fire_UV.UpDate(DeltaTime);
            FireOffset.y = -m_Fire_UV.Get();
        }
        else if (TrainUI != null && TrainUI.RecordUITree.activeSelf)
        {
            Time.timeScale = 1;

            if (TrainUI != null)
            {
                TrainUI.UI_Update(0.0f);
            }

            // AOKコマ
            m_Fire_UV.UpDate(DeltaTime);
            FireOffset.y = -m_Fire_UV.Get();
        }
        else
        {
            // Game branch: game speed eases, and its value scales MgrUpdate for everything below.
            if (!MgrUpdatePer.IsStop())
            {
                MgrUpdatePer.UpDate(MgrUpdate);
                Time.timeScale = MgrUpdatePer.Get();
            }

            // Example: 0.0166 at game speed 0.5 becomes 0.0083, and MgrUpdate_FPS becomes 0.498.
            MgrUpdate *= MgrUpdatePer.Get();
            MgrUpdate_FPS = MgrUpdate * 60.0f;

            if(FlyCamTime > 0.0f)
            {
                FlyCamTime -= MgrUpdate;
            }

            // The fire UV advances at least 0.002 per frame, so it keeps moving even at game speed
            // 0.
            if (MgrUpdate < 0.002f)
            {
                m_Fire_UV.UpDate(0.002f);
            }
            else
            {
                m_Fire_UV.UpDate(MgrUpdate);
            }
            FireOffset.y = -m_Fire_UV.Get();

            if (!BGMVol.IsStop())
            {
                BGMVol.UpDate(DeltaTime);
            }

            if (!SEVol.IsStop())
            {
                SEVol.UpDate(DeltaTime);
            }

            if (!Humikiri_Vol.IsStop())
            {
                Humikiri_Vol.UpDate(DeltaTime);
            }

            // sound_vol combines the stage BGM and SE multipliers with the master SE volume; for
            // example 1.0 × 0.5 × 0.7 gives 0.35.
            sound_vol = GetBGMVol() * GetSEVol() * MasterSEVol.Get();

            humikiri_vol = sound_vol * Humikiri_Vol.Get();

            if (!RainVol.IsStop())
            {
                RainVol.UpDate(DeltaTime);
            }

            if (!BlindFogDensityInter.IsStop())
            {
                BlindFogDensityInter.UpDate(DeltaTime);
                if (mSceneMgr.mBlindCamera != null)
                {
                    mSceneMgr.mBlindCamera.BlindFogDensity = BlindFogDensityInter.Get();
                }
            }
            mSceneMgr.UpdateEffectCam(DeltaTime);

            // Trains are only stepped when game time actually passes this frame.
            if (MgrUpdate > 0.0f)
            {
                UpdateTrainOrg();
            }

            // With bit 2 set, TrainUI runs its full sound and UI update; before that only
            // positions and train icons move. Nothing here runs during the staff roll.
            if (mStaffRoll == null)
            {
                if (TrainUI != null)
                {
                    if (FlgChk(2u))
                    {
                        TrainUI.UpdateSound(MgrUpdate);
                        TrainUI.UI_Update(MgrUpdate);
                    }
                    else
                    {
                        TrainUI.UIPosUpdate(MgrUpdate);
                        TrainUI.UpdateTrainIcon();
                    }
                }
            }
        }

        // Fog follows MgrUpdate, which includes game speed outside pause.
        UpdateFog(MgrUpdate);

        mFade.FadeUpdate(DeltaTime);

        if (mInfoMsgMgr != null)
        {
            mInfoMsgMgr.UpdateMsg(DeltaTime);
        }
        // The front fade camera renders only while a fade, an info message or the pause window
        // needs it.
        if (FrontCamChk)
        {
            mFade.mCamera.enabled = mFade.IsCam() || mInfoMsgMgr.IsCam() ||
                                    (mPauseUI != null && mPauseUI.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Splits the frame time into sub-steps of at most 0.0166 s and runs controller, script,
    /// message window, FVT and train StartUpdate for each one. Example: 0.04 gives 0.0166, 0.0166
    /// and 0.0068 with RateCnt 0, 1, 2. Without Option_FrameLoop a single step runs, and now_rate
    /// isn't reassigned. Afterwards FramePer and MgrUpdate_FPS go back to whole-frame values and
    /// BodyUpdate_NoSync runs once.
    /// </summary>
    void UpdateTrainOrg()
    {
        RateCnt = 0;
        rate = MgrUpdate;
        for (int i = 0; i < 9999; ++i)
        {
            if (Option_FrameLoop)
            {
                if (rate > 0.0166f)
                {
                    now_rate = 0.0166f;
                }
                else
                {
                    now_rate = rate;
                }
            }

            MgrUpdate_FPS = now_rate * 60.0f;
            FramePer = now_rate / 0.0166f;

            if (mControll != null)
            {
                mControll.Update_Sync(now_rate);
            }

            if (mComicMgr != null)
            {
                mComicMgr.UpdateScript(now_rate);
            }

            if (mMsgWnd != null)
            {
                // The message window and FVT divide by game speed, so they move at real-time pace:
                // a 0.0083 step at speed 0.5 gives them 0.0166.
                mMsgWnd.Sync(now_rate / GameSpeed());
            }

            if (FVTMgr != null)
            {
                FVTMgr.UpdateFVT(now_rate / GameSpeed());
            }

            if (mTrainOrg != null && TrainUpdate)
            {
                for (int j = 0; j < mTrainOrg.Length; ++j)
                {
                    if (mTrainOrg[j] != null)
                    {
                        mTrainOrg[j].StartUpdate(now_rate);
                        // SpeedSave runs on the first sub-step only, once per frame.
                        if (RateCnt == 0)
                        {
                            mTrainOrg[j].SpeedSave();
                        }
                    }
                }
            }

            if (Option_FrameLoop == false)
            {
                break;
            }

            // DeltaTime is capped at 0.5 s, so at game speed 1 this makes at most 31 sub-steps;
            // the 9999 bound only matters far above that.
            rate -= 0.0166f;
            if (rate <= 0.0f)
            {
                break;
            }
            ++RateCnt;
        }

        MgrUpdate_FPS = MgrUpdate * 60.0f;
        FramePer = MgrUpdate / 0.0166f;
        if (mTrainOrg != null && TrainUpdate)
        {
            for (int i = 0; i < mTrainOrg.Length; ++i)
            {
                if (mTrainOrg[i] != null)
                {
                    mTrainOrg[i].BodyUpdate_NoSync(MgrUpdate);
                }
            }
        }
    }

    void LateUpdate()
    {
        try
        {
            LateUpdateMgr();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// In the menu it updates trains and effects only, and during the staff roll nothing.
    /// Otherwise, when not paused, trains update first and then one camera by priority: the fly
    /// camera while FlyCamTime is above zero, the script camera while mScriptEngine.ChkFlg(8200ul)
    /// holds, else train 0's camera. Effects follow.
    /// </summary>
    void LateUpdateMgr()
    {
        if (mMenuSceneMgr != null)
        {
            UpdateOrg();
            UpdateEffect();
            return;
        }
        else if (mStaffRoll != null)
        {
            return;
        }

        if (mPauseUI == null ||
            (mPauseUI != null && !mPauseUI.gameObject.activeSelf))
        {
            UpdateOrg();

            if (FlyCamTime > 0.0f)
            {
                UpdateFlyCam();
            }
            else if (mComicMgr != null && mComicMgr.mScriptEngine.ChkFlg(8200ul))
            {
                mComicMgr.UpdateScriptCam(MgrUpdate);
                UpdateScriptCam();
            }
            else
            {
                UpdateTrainCam();
            }

            UpdateEffect();
        }
    }

    /// <summary>
    /// Same sub-stepping as UpdateTrainOrg for LateUpdateProc_Sync, with all trains inside each
    /// step, then LateUpdateProc once with the whole frame time. With the camera on the train, the
    /// rain tree sits on train 0's lead track collider, its rotation is eased with 0.3, and RainRot
    /// moves forward by speed × 10 and tilts by speed × 18 degrees; speed 2 gives 20 and 36°.
    /// </summary>
    void UpdateOrg()
    {
        if (mTrainOrg != null && TrainUpdate)
        {
            rate = MgrUpdate;
            for (int i = 0; i < 9999; ++i)
            {
                for (int j = 0; j < mTrainOrg.Length; ++j)
                {
                    if (mTrainOrg[j] != null)
                    {
                        if (Option_FrameLoop)
                        {
                            if (rate > 0.0166f)
                            {
                                // 0.996 is 0.0166 × 60, the value a full sub-step gives elsewhere.
                                MgrUpdate_FPS = 0.996f;
                                FramePer = 1.0f;
                                mTrainOrg[j].LateUpdateProc_Sync(0.0166f);
                            }
                            else
                            {
                                MgrUpdate_FPS = rate * 60.0f;
                                FramePer = rate / 0.0166f;
                                mTrainOrg[j].LateUpdateProc_Sync(rate);
                            }
                        }
                        else
                        {
                            MgrUpdate_FPS = rate * 60.0f;
                            FramePer = rate / 0.0166f;
                            mTrainOrg[j].LateUpdateProc_Sync(rate);
                        }
                    }
                }

                if (Option_FrameLoop == false)
                {
                    break;
                }

                rate -= 0.0166f;
                if (rate <= 0.0f)
                {
                    break;
                }
            }

            MgrUpdate_FPS = MgrUpdate * 60.0f;
            FramePer = MgrUpdate / 0.0166f;
            for (int i = 0; i < mTrainOrg.Length; ++i)
            {
                if (mTrainOrg[i] != null)
                {
                    mTrainOrg[i].LateUpdateProc(MgrUpdate);
                }
            }

            if (!OutCamFlg)
            {
                if (mTrainOrg.Length > 0)
                {
                    mSceneMgr.RainTree.position = mTrainOrg[0].GetTopTrainBody().TrackCol.transform.position;
                    RainTreeRot.MathChangeEnd(cInter.eInter.eAddSub, mTrainOrg[0].GetTopTrainBody().TrackCol.transform.rotation.eulerAngles, 0.3f, true);
                    RainTreeRot.UpDate(MgrUpdate);
                    mSceneMgr.RainTree.rotation = Quaternion.Euler(RainTreeRot.Get());

                    outcam_v.z = mTrainOrg[0].GetSpeed() * 10.0f;
                    mSceneMgr.RainRot.localPosition = outcam_v;
                    mSceneMgr.RainRot.localRotation = Quaternion.Euler(mTrainOrg[0].GetSpeed() * 18.0f, 0.0f, 0.0f);
                }
            }
            else
            {
                // With the camera outside the train, the rain tree's rotation still follows train
                // 0 when the script engine reports Is2TrainCam; otherwise only RainRot's rotation
                // is reset.
                if(mComicMgr.mScriptEngine.Is2TrainCam())
                {
                    if (mTrainOrg.Length > 0)
                    {
                        RainTreeRot.MathChangeEnd(cInter.eInter.eAddSub, mTrainOrg[0].GetTopTrainBody().TrackCol.transform.rotation.eulerAngles, 0.3f, true);
                        RainTreeRot.UpDate(MgrUpdate);
                        mSceneMgr.RainTree.rotation = Quaternion.Euler(RainTreeRot.Get());

                        mSceneMgr.RainRot.localPosition = Vector3.zero;
                        mSceneMgr.RainRot.localRotation = Quaternion.Euler(mTrainOrg[0].GetSpeed() * 18.0f, 0.0f, 0.0f);
                    }
                }
                else
                {
                    mSceneMgr.RainRot.localRotation = Quaternion.identity;
                }
            }
        }
    }


    void UpdateEffect()
    {
        LightCam.UpdateLightTex();
        if (mYakei != null)
        {
            mYakei.UpdateYakei(MgrUpdate);
        }
    }

    public void SetLightCam(bool flg)
    {
        LightCam.gameObject.SetActive(flg);
    }

    /// <summary>
    /// Every FadeIn and FadeOut overload ends in SetFadeAlpha, with target alpha 0 for in and 1 for
    /// out, over t.
    /// </summary>
    public void FadeIn(Color col, cInter.eInter inter, float t)
    {
        SetFadeAlpha(0.0f, t);
    }

    public void FadeIn(float t)
    {
        SetFadeAlpha(0.0f, t);
    }

    public void FadeOut(Color col, cInter.eInter inter, float t)
    {
        SetFadeAlpha(1.0f, t);
    }

    public void FadeOut(float t)
    {
        SetFadeAlpha(1.0f, t);
    }

    /// <summary>
    /// Random is reseeded from the current millisecond on every fade, which also restarts the
    /// sequence later Random calls draw from, such as CreateOPTrainList.
    /// </summary>
    void SetFadeAlpha(float alpha, float t)
    {
        // Seedを指定なしで初期化
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);

        mFade.FadeAlpha.Set(cInter.eInter.eFlat, alpha, t);
        mFade.UpdateFadeAlpha();
    }

    public void LoadScene(string scene)
    {
        StartCoroutine(LoadSceneAsync(scene));
    }

    /// <summary>
    /// Activation is allowed once the load operation has been yielded, and the coroutine waits
    /// until isDone.
    /// </summary>
    private IEnumerator LoadSceneAsync(string scene)
    {
        Async = SceneManager.LoadSceneAsync(scene);
        yield return Async;
        if (Async != null)
        {
            Async.allowSceneActivation = true;

            while (!Async.isDone)
                yield return null;
        }
    }

    /// <summary>
    /// Outside play mode nothing is registered with LightCam.
    /// </summary>
    public void AddFlashObject(FlashObject obj)
    {
        if (!Application.isPlaying)
        {
            return;
        }

        LightCam.AddFlashObject(obj);
    }

    public void RemoveFlashObject(FlashObject obj)
    {
        LightCam.RemoveFlashObject(obj);
    }

    /// <summary>
    /// Sets up the object and each entry of its FlashList with LightCam; a null object is logged
    /// and skipped.
    /// </summary>
    public void AddFlashCanvas(FlashObject obj)
    {
        if (obj == null)
        {
            Debug.LogError("AddFlashCanvas Null!!");
            return;
        }
        obj.SetUp(LightCam);

        for (int i = 0; i < obj.FlashList.Length; ++i)
        {
            obj.FlashList[i].SetUp(LightCam);
        }
    }

    /// <summary>
    /// Collects flash objects from all rails and ambient objects and logs any null slot. With the
    /// light effect on they are registered with LightCam; with it off their objects are
    /// deactivated.
    /// </summary>
    public void SearchFlashObject()
    {
        List<FlashObject> list = new List<FlashObject>();

        for (int i = 0; i < mRailMgr.RailList.Count; ++i)
        {
            if (mRailMgr.RailList[i].mFlashObject != null && mRailMgr.RailList[i].mFlashObject.Length > 0)
            {
                for (int j = 0; j < mRailMgr.RailList[i].mFlashObject.Length; ++j)
                {
                    if (mRailMgr.RailList[i].mFlashObject[j] == null)
                    {
                        Debug.LogError(mRailMgr.RailList[i].name + " flash null!! " + j);
                    }
                }
                list.AddRange(mRailMgr.RailList[i].mFlashObject);
            }
        }

        for (int i = 0; i < mAmbMgr.AmbList.Count; ++i)
        {
            if (mAmbMgr.AmbList[i].mFlashObject != null && mAmbMgr.AmbList[i].mFlashObject.Length > 0)
            {
                for (int j = 0; j < mAmbMgr.AmbList[i].mFlashObject.Length; ++j)
                {
                    if (mAmbMgr.AmbList[i].mFlashObject[j] == null)
                    {
                        Debug.LogError(mAmbMgr.AmbList[i].name + " flash null!! " + j);
                    }
                }
                list.AddRange(mAmbMgr.AmbList[i].mFlashObject);
            }
        }

        if (mSaveData.IsLightEffect())
        {
            for (int i = 0; i < list.Count; ++i)
            {
                // Null entries are skipped here and in the hide loop below.
                if (list[i] == null)
                {
                    Debug.LogError("FlashObj Null!! " + i);
                    continue;
                }

                AddFlashObject(list[i]);
                AddFlashCanvas(list[i]);
            }
        }
        else
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null)
                {
                    list[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void ResetTrainOrg()
    {
        mTrainOrg = mDataMgr.GetBtlTrainOrg();
    }

    /// <summary>
    /// Runs after all trains are loaded. Train 0 becomes the only block checker, the player for all
    /// three checker managers and TrainUI's train; train 1, if present, becomes the CPU. Rail
    /// blocks are then switched around train 0's block, CPU control is set, and rain splash is set
    /// up between the two trains when the stage calls for it.
    /// </summary>
    public void CreateTrainOrg()
    {
        if (mTrainOrg == null || mTrainOrg.Length == 0)
        {
            Debug.LogError("No TrainOrg");
            return;
        }

        for (int i = 0; i < mTrainOrg.Length; ++i)
        {
            mTrainOrg[i].IsBlockCheker = false;
            mTrainOrg[i].SetUpTrackSound();

            if (SelTrainColor != null && i < SelTrainColor.Length)
            {
                mTrainOrg[i].SetBodyColor(SelTrainColor[i]);
            }
        }

        mTrainOrg[0].IsBlockCheker = true;

        mComicMgr.mScriptEngine.mEventCheckerMgr.PlayerTrain = mTrainOrg[0];
        mComicMgr.mScriptEngine.mRainCheckerMgr.PlayerTrain = mTrainOrg[0];
        mComicMgr.mScriptEngine.mCpuCheckerMgr.PlayerTrain = mTrainOrg[0];
        if (mTrainOrg.Length > 1)
        {
            mComicMgr.mScriptEngine.mEventCheckerMgr.CPUTrain = mTrainOrg[1];
            mComicMgr.mScriptEngine.mRainCheckerMgr.CPUTrain = mTrainOrg[1];
            mComicMgr.mScriptEngine.mCpuCheckerMgr.CPUTrain = mTrainOrg[1];
        }

        mRailMgr.mRailBlockMgr.ChangeBlock(mTrainOrg[0].Dir, mTrainOrg[0].GetTopTrainBody().GetTopRailLine().Parent.BlockNo, -1, 1, (int)RailLineBlock.eBlockType.ePlayer);

        if (TrainUI != null)
        {
            TrainUI.SetTrain(mTrainOrg[0]);
        }

        mControll.SetCPU();

        // Rain
        if (mTrainOrg.Length >= 2)
        {
            StoryTbl story_tbl = SearchStoryTbl(SelectStory);
            // && binds tighter than ||, so this is a story row with IsRain above 0, or one of
            // eTQ300, eTQ8500 or eTQ8500Last.
            if (story_tbl != null && story_tbl.IsRain > 0 ||
                SelectStory == Define.eStory.eTQ300 || SelectStory == Define.eStory.eTQ8500 || SelectStory == Define.eStory.eTQ8500Last
                )
            {
                // Train 0's lead body reacts to train 1's lead body checker, and every body of
                // train 1 reacts to train 0's lead body; 64 goes to CreateRainSplush each time.
                mTrainOrg[0].GetTopTrainBody().mTrainBodyData.CreateRainSplush(64, mTrainOrg[1].GetTopTrainBody().mTrainBodyData.mRainSplushChecker);
                for (int i = 0; i < mTrainOrg[1].BodyList.Length; ++i)
                {
                    mTrainOrg[1].BodyList[i].mTrainBodyData.CreateRainSplush(64, mTrainOrg[0].GetTopTrainBody().mTrainBodyData.mRainSplushChecker);
                }
            }
        }
    }

    /// <summary>
    /// Registers the flash objects of one train's bodies with LightCam; used as each train finishes
    /// loading.
    /// </summary>
    public void SearchTrainFlash(int train_org)
    {
        for (int i = 0; i < mTrainOrg[train_org].BodyList.Length; ++i)
        {
            for (int j = 0; j < mTrainOrg[train_org].BodyList[i].mTrainBodyData.mFlashObject.Length; ++j)
            {
                AddFlashObject(mTrainOrg[train_org].BodyList[i].mTrainBodyData.mFlashObject[j]);
                AddFlashCanvas(mTrainOrg[train_org].BodyList[i].mTrainBodyData.mFlashObject[j]);
            }
        }
    }

    public void SearchTrainFlash()
    {
        for (int i = 0; i < mTrainOrg.Length; ++i)
        {
            for (int j = 0; j < mTrainOrg[i].BodyList.Length; ++j)
            {
                for (int k = 0; k < mTrainOrg[i].BodyList[j].mTrainBodyData.mFlashObject.Length; ++k)
                {
                    AddFlashObject(mTrainOrg[i].BodyList[j].mTrainBodyData.mFlashObject[k]);
                    AddFlashCanvas(mTrainOrg[i].BodyList[j].mTrainBodyData.mFlashObject[k]);
                }
            }
        }
    }

    /// <summary>
    /// Awake sets (0, 0, 50), so the fly camera sits 50 units along world z from the clashed body.
    /// </summary>
    public void SetClashCamOffset(float x, float y, float z)
    {
        ClashCamOffset.x = x;
        ClashCamOffset.y = y;
        ClashCamOffset.z = z;
    }

    /// <summary>
    /// Puts the camera at the body model's position plus ClashCamOffset and turns it to face the
    /// body; a body at (10, 0, 0) gives a camera at (10, 0, 50).
    /// </summary>
    void UpdateFlyCam()
    {
        if(ClashTrainBody != null)
        {
            mSceneMgr.mMainCamera.ThisCam.transform.position = ClashTrainBody.MdlTree.transform.position + ClashCamOffset;
            mSceneMgr.mMainCamera.ThisCam.transform.LookAt(ClashTrainBody.MdlTree.transform.position);
        }
    }

    void UpdateScriptCam()
    {
        if (mComicMgr == null)
        {
            return;
        }

        mComicMgr.UpdateCam(mSceneMgr.mMainCamera.ThisCam);
    }

    void UpdateTrainCam()
    {
        if (mTrainOrg == null || mTrainOrg.Length < 1)
        {
            return;
        }

        mTrainOrg[0].UpdateTrainCam(mSceneMgr.mMainCamera.ThisCam);
    }

    /// <summary>
    /// Loads from Resources, instantiates and removes (Clone) from the name, so later lookups by
    /// name match the prefab. A missing resource is logged and null is returned; the overload with
    /// a parent needs a non-null result.
    /// </summary>
    public GameObject CreateObject(string path)
    {
        GameObject obj = null;
        try
        {
            obj = Instantiate(Resources.Load(path)) as GameObject;
            obj.name = obj.name.Replace("(Clone)", "");
        }
        catch
        {
            Debug.LogError("CreateObject Err!! " + path);
        }
        return obj;
    }

    public GameObject CreateObject(string path, Transform parent)
    {
        GameObject ret = CreateObject(path);
        InitTransform(parent, ret.transform);
        return ret;
    }

    /// <summary>
    /// The loading bar's sub bar is set once from the initial progress and hidden when done. The
    /// instance keeps the (Clone) suffix, unlike CreateObject.
    /// </summary>
    public IEnumerator CreateObjectAsync(string path, Action<GameObject> callback)
    {
        ResourceRequest req = Resources.LoadAsync(path);
        mLoadingBar.SetSub(req.progress, 0.1f);
        mLoadingBar.SetSubLabel(path);
        while (!req.isDone)
        {
            yield return null;
        }
        mLoadingBar.HideSub();
        callback(Instantiate(req.asset) as GameObject);
    }

    /// <summary>
    /// The SearchChild overloads include inactive children, because true is passed to
    /// GetComponentsInChildren.
    /// </summary>
    public List<T> SearchChild<T>(Transform t) where T : UnityEngine.Object
    {
        List<T> list = new List<T>();
        T[] p;
        p = t.GetComponentsInChildren<T>(true);
        list.AddRange(p);
        return list;
    }

    public List<T> SearchChild<T>(GameObject t) where T : UnityEngine.Object
    {
        List<T> list = new List<T>();
        T[] p;
        p = t.GetComponentsInChildren<T>(true);
        if (p != null)
        {
            list.AddRange(p);
        }
        return list;
    }

    public List<T> SearchChild<T>(GameObject[] t) where T : UnityEngine.Object
    {
        List<T> list = new List<T>();
        for (int i = 0; i < t.Length; ++i)
        {
            if (t[i] != null)
            {
                T[] p = t[i].GetComponentsInChildren<T>(true);
                if (p != null)
                {
                    list.AddRange(p);
                }
            }
        }
        return list;
    }

    public float GetBGMVol()
    {
        return BGMVol.Get();
    }

    public float GetSEVol()
    {
        return SEVol.Get();
    }

    public float SoundVol()
    {
        return sound_vol;
    }

    public float HumikiriVol()
    {
        return humikiri_vol;
    }

    public float GetRainVol()
    {
        return RainVol.Get();
    }

    /// <summary>
    /// Clears LoadStageComp so the handler runs once. On success it empties the old rail, amb and
    /// model lists, hooks rail load progress, and sets CreateStoryTrain to run when _CreateStage
    /// finishes. On failure it only logs.
    /// </summary>
    void _LoadStageComp(bool flg)
    {
        LoadStageComp = null;

        if (!flg)
        {
            Debug.LogError("_LoadStageComp Err!!");
            return;
        }

        // 破棄
        mRailMgr.DeleteRailList();
        mAmbMgr.DeleteAmbList();
        mMdlMgr.DeleteMdlList();
        System.GC.Collect();

        AddLoadProgress();

        StageLoadCompCB = CreateStoryTrain;
        StartCoroutine(_CreateStage());
    }

    /// <summary>
    /// CreateComp is set before building so RailMgr can report to _StageCreateComp. Models are
    /// created first because CreateStage takes the model manager.
    /// </summary>
    IEnumerator _CreateStage()
    {
        mRailMgr.CreateComp = (bool f) =>
        {
            _StageCreateComp(f);
        };

        yield return StartCoroutine(mMdlMgr.CreateMdlList(mStageTblMgr));
        yield return StartCoroutine(mRailMgr.CreateStage(mMdlMgr, mAmbMgr));
    }

    /// <summary>
    /// Loads the train's assets, builds it, then calls CompCallBack with the same index; the
    /// completion callbacks use that index to start the next train.
    /// </summary>
    public void LoadBtlTrain(Define.eOrg org, int train_index, Action<int> CompCallBack)
    {
        StartCoroutine(_LoadBtlTrain(org, train_index, CompCallBack));
    }

    private IEnumerator _LoadBtlTrain(Define.eOrg org, int train_index, Action<int> CompCallBack)
    {
        yield return StartCoroutine(CreateBtlTrain(org.ToString()));
        yield return StartCoroutine(_CreateTrain(org, train_index));

        CompCallBack(train_index);
    }


    /// <summary>
    /// Null rails found after building are handed to NullRailRec, the loading bar is hidden, and
    /// StageLoadCompCB runs once and is cleared.
    /// </summary>
    void _StageCreateComp(bool flg)
    {
        if (!flg)
        {
            Debug.LogError("_StageCreateComp Err!!");
            return;
        }

        List<Rail> nullrail = mRailMgr.ChkNullRail(false, true);
        if (nullrail != null)
        {
            mRailMgr.NullRailRec(nullrail);
        }

        // プログレスを消す
        mLoadingBar.Hide();

        if (StageLoadCompCB != null)
        {
            StageLoadCompCB();
        }
        StageLoadCompCB = null;
    }

    void CreateOPTrain()
    {
        if (Application.isPlaying)
        {
            if (mMsgWnd != null)
            {
                mMsgWnd.SetBtlMode();
                mMsgWnd.Hide();
            }
            CreateYakei();
            SearchFlashObject();

            _CreateOPTrain();
        }
        return;
    }

    /// <summary>
    /// Ends the running script, destroys the current opening trains and builds a new set.
    /// </summary>
    public void ReCreateOPTrain()
    {
        WaitOP = true;
        mComicMgr.mScriptEngine.End();
        DestroyTrainOrg();
        _CreateOPTrain();
    }

    /// <summary>
    /// Loads only SelTrain[0]; LoadOPTrainComp loads each following train, so trains are built
    /// strictly one after another.
    /// </summary>
    void _CreateOPTrain()
    {
        SelTrain = CreateOPTrainList();
        CreatedOPTrainCnt = 1;
        LoadBtlTrain(SelTrain[0], 0, LoadOPTrainComp);
    }

    /// <summary>
    /// When IsOpTrainRand is true, TQ9001 joins the ten listed trains and ten of these eleven are
    /// drawn without repeats in random order, so one is always left out. Otherwise the ten trains
    /// come in the listed order. The flag is set to true just before the check.
    /// </summary>
    Define.eOrg[] CreateOPTrainList()
    {
        List<Define.eOrg> org = new List<Define.eOrg>();

        org.Add(Define.eOrg.H2000);
        org.Add(Define.eOrg.X200);
        org.Add(Define.eOrg.H7011);
        org.Add(Define.eOrg.H4050);
        org.Add(Define.eOrg.E233);
        org.Add(Define.eOrg.H8200);
        org.Add(Define.eOrg.TQ5050);
        org.Add(Define.eOrg.TQ5000);
        org.Add(Define.eOrg.TQ300);
        org.Add(Define.eOrg.TQ8500);

        mSaveData.SetOpTrainRand(true);

        if (mSaveData.IsOpTrainRand())
        {
            org.Add(Define.eOrg.TQ9001);

            List<Define.eOrg> rand_org = new List<Define.eOrg>();

            for (int i = 0; i < 10; ++i)
            {
                int rand = UnityEngine.Random.Range(0, org.Count);
                rand_org.Add(org[rand]);
                org.RemoveAt(rand);
            }
            return rand_org.ToArray();
        }
        else
        {
            return org.ToArray();
        }
    }

    /// <summary>
    /// With no train selected it logs and goes back to the menu. Otherwise it sets up the message
    /// window, the night object and flash objects, then starts the train chain with LoadTrainComp.
    /// </summary>
    void CreateStoryTrain()
    {
        if (SelTrain == null || SelTrain.Length == 0)
        {
            Debug.LogError("読み込み車両無し");
            toMenu();
            return;
        }

        if (Application.isPlaying)
        {
            if (mMsgWnd != null)
            {
                mMsgWnd.SetBtlMode();
            }
            CreateYakei();
            SearchFlashObject();

            LoadBtlTrain(SelTrain[0], 0, LoadTrainComp);
        }
    }

    /// <summary>
    /// For each opening train: refresh mTrainOrg, sleep every train except index 0, give it CPU
    /// control, place it at RailPos[train_index] with the stage's direction and register its
    /// flashes. Then either load the next one or finish with CreateTrainOrg, InCam, hidden loading
    /// screens and WaitOP false. RailPos needs at least as many entries as SelTrain.
    /// </summary>
    void LoadOPTrainComp(int train_index)
    {
        ResetTrainOrg();
        TrainOrg org = mDataMgr.GetBtlTrainOrg(train_index);

        org.Sleep((train_index != 0));

        org.mBtlTrain.m_Controll = BtlTrain.eControll.eCONT_CPU;

        RailLine rail = mRailMgr.GetRailLine(mStageTblMgr.RailPos[train_index].r.rail, mStageTblMgr.RailPos[train_index].r.no);

        org.SetTopRail = rail;
        org.SetRailPos = mStageTblMgr.RailPos[train_index].p;
        org.SetDir(mStageTblMgr.Dir);

        org.InitPos();

        SearchTrainFlash(train_index);

        CreatedOPTrainCnt = train_index + 1;

        if (train_index < SelTrain.Length - 1)
        {
            LoadBtlTrain(SelTrain[train_index + 1], train_index + 1, LoadOPTrainComp);
        }
        else
        {
            CreateTrainOrg();
            if (TrainUI != null)
            {
                TrainUI.mLineWork = mLineWork;
            }

            InCam();

            mFade.HideLoading();
            mLoadingBar.Hide();
            WaitOP = false;
        }

        return;
    }

    /// <summary>
    /// Like the opening path, but without the sleep and CPU override. A rail position that can't be
    /// resolved logs and stops the chain, so no further train loads. After the last train the
    /// museum reports its creation and fades in; other modes set up the battle UI.
    /// </summary>
    void LoadTrainComp(int train_index)
    {
        ResetTrainOrg();
        TrainOrg org = mDataMgr.GetBtlTrainOrg(train_index);

        RailLine rail = mRailMgr.GetRailLine(mStageTblMgr.RailPos[train_index].r.rail, mStageTblMgr.RailPos[train_index].r.no);

        if (rail == null)
        {
            Debug.LogError("RailPos Err!!");
            return;
        }

        org.SetTopRail = rail;
        org.SetRailPos = mStageTblMgr.RailPos[train_index].p;
        org.SetDir(mStageTblMgr.Dir);
        org.InitPos();

        SearchTrainFlash(train_index);

        int next = train_index + 1;
        if (next < SelTrain.Length)
        {
            LoadBtlTrain(SelTrain[next], next, LoadTrainComp);
        }
        else
        {
            if (IsMusiumMode())
            {
                if (mMenuSceneMgr != null)
                {
                    mMenuSceneMgr.MusiumCreateComp();
                }

                FadeIn(1.0f);

                mFade.HideLoading();
                mLoadingBar.Hide();
            }
            else
            {
                SetUpBtlUI();
            }
        }
        return;
    }

    /// <summary>
    /// TrainUI must exist here, because the line work is assigned without a check.
    /// </summary>
    void SetUpBtlUI()
    {
        CreateTrainOrg();
        TrainUI.mLineWork = mLineWork;

        StartCoroutine(StartBtl());
    }

    /// <summary>
    /// Fades all BGM and waits until none plays before freeing the menu BGM bundle and clips, then
    /// starts the first script. Free run starts the FreeRunFastEvent script, or script 2900 when
    /// SearchScriptType returns a negative value, and is the only branch that fades in here.
    /// </summary>
    IEnumerator StartBtl()
    {
        InCam();
        StopAllBGM(0.5f);
        yield return null;
        while (IsBGMPlay())
        {
            yield return null;
        }

        RemoveAB(SoundMgr.MenuBGMAB, true);
        RemoveBGM(SoundMgr.MenuBGM);

        if (IsStoryMode())
        {
            mComicMgr.ComicList[0].StartScript();
        }
        else if (IsFreeRunMode())
        {
            int train_index = mComicMgr.mScriptEngine.SearchScriptType(Define.eEventType.FreeRunFastEvent);
            if (train_index < 0)
            {
                train_index = 2900;
            }
            mComicMgr.mScriptEngine.StartScript(train_index);
            FadeIn(1.0f);
        }
        else
        {
            mComicMgr.ComicList[0].StartScript();
        }

        mFade.HideLoading();
        mLoadingBar.Hide();

        yield break;
    }

    /// <summary>
    /// Ends the run only once: it sets bit 16 and starts script 2992, and later calls return while
    /// bit 16 stays set.
    /// </summary>
    public void NoRun()
    {
        if (FlgChk(16u))
        {
            return;
        }

        SetMgrFlg(16u);
        mComicMgr.mScriptEngine.StartScript(2992);
    }

    /// <summary>
    /// Instantiates every asset in the request, names it after the asset without (Clone), registers
    /// it with mDataMgr and deactivates it. These inactive objects are the templates GetLoadData
    /// returns later.
    /// </summary>
    void LoadData(AssetBundleRequest req)
    {
        if (req == null || req.allAssets == null)
        {
            Debug.LogWarning("LoadData Null!!");
            return;
        }

        for (int i = 0; i < req.allAssets.Length; ++i)
        {
            GameObject p = Instantiate(req.allAssets[i]) as GameObject;
            p.name = req.allAssets[i].name;
            mDataMgr.AddData(p);
            p.SetActive(false);
        }
    }

    TrainOrg CreateTrainOrgBase(string train_name)
    {
        return CreateObject("mdl/TrainOrgBase").GetComponent<TrainOrg>();
    }

    /// <summary>
    /// A missing template falls back to H2000. If the clone has no TrainOrg component, a
    /// TrainOrgBase object is registered with mDataMgr and GetLoadData(train_name) is asked again.
    /// </summary>
    TrainOrg TrainOrgInit(string train_name)
    {
        GameObject p = mDataMgr.GetLoadData(train_name);
        if (p == null)
        {
            Debug.LogError(train_name + " Prefab Null");
            p = MgrInstantiate(mDataMgr.GetLoadData("H2000"));
        }

        TrainOrg _org = MgrInstantiate(p).GetComponent<TrainOrg>();
        if (_org == null)
        {
            Debug.LogError(train_name + " Org Null");
            TrainOrg org = CreateTrainOrgBase(train_name);
            mDataMgr.AddData(org.gameObject);
            _org = mDataMgr.GetLoadData(train_name).GetComponent<TrainOrg>();
        }
        _org.CreateInit(train_name);
        return _org;
    }

    /// <summary>
    /// Menu preview: loads the train bundle if needed, parents the train under the SelectTrain, and
    /// builds a single car from the first body, model, track, track model and Panta entries.
    /// </summary>
    public IEnumerator CreateMenuTrain(string train_name, SelectTrain parent)
    {
        if (!mDataMgr.IsLoad(train_name))
        {
            yield return StartCoroutine(Loader.LoadAsync("mdl/" + train_name, LoadData));
        }

        TrainOrg train_org = TrainOrgInit(train_name);
        train_org.name = train_name;
        train_org.gameObject.SetActive(true);

        InitTransform(parent.transform, train_org.transform);

        yield return StartCoroutine(LoadMenuTrainMdl(train_org));
        yield return StartCoroutine(_CreateMenuTrain(train_org, parent));
    }

    /// <summary>
    /// A PantaIndexList[0] below zero means the preview car has no Panta to load.
    /// </summary>
    IEnumerator LoadMenuTrainMdl(TrainOrg t)
    {
        if (t.mBtlTrain.OrgInfo.pNotch_Info == null)
        {
            Debug.LogError(t.name + " Notch Null!!");
            yield break;
        }

        int index = t.mBtlTrain.OrgInfo.BodyIndexList[0];
        if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.BodyList[index]))
        {
            yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.BodyList[index],
                                        LoadData));
        }

        int body_mdl_index = t.mBtlTrain.OrgInfo.BodyMdlIndexList[0];
        if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.BodyMdlList[body_mdl_index]))
        {
            yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.BodyMdlList[body_mdl_index],
                                        LoadData));
        }

        int track_index = t.mBtlTrain.OrgInfo.TrackIndexList[0];
        if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[track_index]))
        {
            yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[track_index],
                                        LoadData));
        }

        int track_mdl_index = t.mBtlTrain.OrgInfo.TrackMdlIndexList[0];
        if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[track_mdl_index]))
        {
            yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[track_mdl_index],
                                        LoadData));
        }

        int panta_index = t.mBtlTrain.OrgInfo.PantaIndexList[0];
        if (panta_index >= 0 && !mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.PantaList[panta_index]))
        {
            yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.PantaList[panta_index],
                                        LoadData));
        }
        yield break;
    }

    IEnumerator CreateBtlTrain(string train_name)
    {
        if (!mDataMgr.IsLoad(train_name))
        {
            yield return StartCoroutine(Loader.LoadAsync("mdl/" + train_name, LoadData));
        }

        yield return StartCoroutine(CreateTrainOrg_(train_name));
    }

    /// <summary>
    /// The train is added to mDataMgr's battle list before its parts load, and ResetTrainOrg later
    /// reads that list into mTrainOrg.
    /// </summary>
    IEnumerator CreateTrainOrg_(string train_name)
    {
        TrainOrg train_org = TrainOrgInit(train_name);
        train_org.name = train_name;

        train_org.gameObject.SetActive(true);
        mDataMgr.AddBtlTrainOrg(train_org);
        yield return StartCoroutine(LoadBtlTrainMdl(train_org));
    }

    /// <summary>
    /// Loads every body, body model, track and Panta asset the train lists, skipping ones already
    /// loaded. Only one track model set is loaded, narrow or normal by IsNarrowTrack, and
    /// __CreateTrain must make the same choice.
    /// </summary>
    IEnumerator LoadBtlTrainMdl(TrainOrg t)
    {
        for (int i = 0; i < t.mBtlTrain.OrgInfo.BodyList.Length; ++i)
        {
            if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.BodyList[i]))
            {
                yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.BodyList[i],
                                            LoadData));
            }
        }

        for (int i = 0; i < t.mBtlTrain.OrgInfo.BodyMdlList.Length; ++i)
        {
            if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.BodyMdlList[i]))
            {
                yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.BodyMdlList[i],
                                            LoadData));
            }
        }

        for (int i = 0; i < t.mBtlTrain.OrgInfo.pNotch_Info.TrackName.Length; ++i)
        {
            if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[i]))
            {
                yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[i],
                                            LoadData));
            }
        }

        if (IsNarrowTrack())
        {
            for (int i = 0; i < t.mBtlTrain.OrgInfo.pNotch_Info.LowTrackMdlName.Length; ++i)
            {
                if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.pNotch_Info.LowTrackMdlName[i]))
                {
                    yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.pNotch_Info.LowTrackMdlName[i],
                                                LoadData));
                }
            }
        }
        else
        {
            for (int i = 0; i < t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName.Length; ++i)
            {
                if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[i]))
                {
                    yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[i],
                                                LoadData));
                }
            }
        }

        for (int i = 0; i < t.mBtlTrain.OrgInfo.PantaList.Length; ++i)
        {
            if (!mDataMgr.IsLoad(t.mBtlTrain.OrgInfo.PantaList[i]))
            {
                yield return StartCoroutine(Loader.LoadAsync("mdl/" + t.mBtlTrain.OrgInfo.PantaList[i],
                                            LoadData));
            }
        }
    }

    /// <summary>
    /// BodyIndexList maps car position to a body asset. Each car after the first is linked to the
    /// car before it, so cars must be created in order.
    /// </summary>
    TrainBody CreateTrainBody(TrainOrg t, int body_index)
    {
        int index = t.mBtlTrain.OrgInfo.BodyIndexList[body_index];
        GameObject obj = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.BodyList[index]);
        TrainBody ret = MgrInstantiate(obj).GetComponent<TrainBody>();
        ret.gameObject.SetActive(true);
        ret.name = t.name + "_Body" + body_index;
        if (body_index > 0)
        {
            ret.InitTrainBody(t, body_index, t.BodyList[body_index - 1]);
        }
        else
        {
            ret.InitTrainBody(t, body_index, null);
        }
        return ret;
    }

    /// <summary>
    /// Places the model under the body's MdlTree and links body and model both ways.
    /// </summary>
    TrainBodyData CreateBodyData(TrainOrg t, int index, TrainBody body)
    {
        int body_mdl_index = t.mBtlTrain.OrgInfo.BodyMdlIndexList[index];
        GameObject mdl_obj = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.BodyMdlList[body_mdl_index]);
        TrainBodyData mdl = MgrInstantiate(mdl_obj).GetComponent<TrainBodyData>();
        mdl.gameObject.SetActive(true);
        InitTransform(body.MdlTree.transform, mdl.transform);

        body.mTrainBodyData = mdl;
        mdl.mBody = body;

        return mdl;
    }

    /// <summary>
    /// A negative Panta index leaves the body without a Panta.
    /// </summary>
    void CreatePanta(TrainOrg t, int index, TrainBody body)
    {
        int panta_index = t.mBtlTrain.OrgInfo.PantaIndexList[index];
        if (panta_index < 0)
        {
            body.m_Panta = null;
        }
        else
        {
            GameObject panta_obj = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.PantaList[panta_index]);
            PantaData panta = MgrInstantiate(panta_obj).GetComponent<PantaData>();
            panta.gameObject.SetActive(true);
            InitTransform(body.PantaTree.transform, panta.transform);
            body.m_Panta = panta;
        }
    }

    /// <summary>
    /// Builds one car for the menu. Every track slot of that car points at the template track
    /// object from mDataMgr itself, not a clone. Track model 0 goes under FT and the others under
    /// BT, lowered by TrackHight.
    /// </summary>
    public IEnumerator _CreateMenuTrain(TrainOrg t, SelectTrain parent)
    {
        if (t.mBtlTrain.OrgInfo.pNotch_Info == null)
        {
            Debug.LogError(t.name + " Notch Null!!");
            yield break;
        }
        float time = Time.realtimeSinceStartup;
        TrainBody body_col = CreateTrainBody(t, 0);
        InitTransform(parent.transform, body_col.transform);

        t.BodyList = new TrainBody[1];
        t.BodyList[0] = body_col;
        parent.Body = body_col;

        TrainBodyData body_mdl = CreateBodyData(t, 0, body_col);
        body_mdl.SetMenuMode(t);

        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        CreatePanta(t, 0, body_col);

        {
            int track_cnt = t.mBtlTrain.OrgInfo.pNotch_Info.TrackCnt;
            int index = t.mBtlTrain.OrgInfo.TrackIndexList[0];
            TrainTrack t_track = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[index]).GetComponent<TrainTrack>();
            for (int j = 0; j < track_cnt; ++j)
            {
                // j stays below track_cnt, so j % track_cnt is just j here.
                t.BodyList[0].m_Track[j % track_cnt] = t_track;
                t_track.ParentBody = t.BodyList[0];
            }

            for (int j = 0; j < track_cnt; ++j)
            {
                int track_mdl_index = t.mBtlTrain.OrgInfo.TrackMdlIndexList[j];
                GameObject track_obj = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[track_mdl_index]);
                if (track_obj == null)
                {
                    Debug.LogError(t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[track_mdl_index] + " Null!!");
                }

                TrackMdlData track_mdl = MgrInstantiate(track_obj).GetComponent<TrackMdlData>();
                track_mdl.gameObject.SetActive(true);
                track_mdl.Create();
                if (j == 0)
                {
                    track_mdl.transform.parent = body_col.FT.transform;
                }
                else
                {
                    track_mdl.transform.parent = body_col.BT.transform;
                }
                track_mdl.transform.localPosition = new Vector3(0.0f, -t_track.TrackHight, 0.0f);
                track_mdl.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
        }

        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        // Index -1 marks the menu preview train.
        t.Init(-1, true);
        t.LoadAssetBundle();

        body_col.CreateChangeLayerList(LayerMask.NameToLayer("TrainMdl"));
        body_col.CreateLongChangeLayerList(LayerMask.NameToLayer("LongScene"));

        body_col.TrainOrgCreateComp();
        body_mdl.StopRainParticle();
        t.SetBodyColor(0);

        t.IsCreateComp = true;
    }

    public IEnumerator _CreateTrain(Define.eOrg org, int train_index)
    {
        TrainOrg t = mDataMgr.GetBtlTrainOrg(train_index);
        if (t == null)
        {
            Debug.LogError(org.ToString() + " Null!!");
            yield break;
        }

        yield return StartCoroutine(__CreateTrain(t, train_index));
    }

    /// <summary>
    /// Builds a train in stages, yielding when a frame's budget is spent: bodies, body models,
    /// Panta, tracks, track models, Init, camera target, then per body a drift track, track links,
    /// Panta wheel links, layers and colour. IsCreateComp is set only at the very end.
    /// </summary>
    IEnumerator __CreateTrain(TrainOrg t, int train_index)
    {
        float time = Time.realtimeSinceStartup;
        int index = 0;

        CreateLengthChecker();
        CreateTrackSpring();
        t.BodyList = new TrainBody[t.mBtlTrain.OrgInfo.OrgCnt];

        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        for (int i = 0; i < t.mBtlTrain.OrgInfo.BodyIndexList.Length; ++i)
        {
            TrainBody body = CreateTrainBody(t, i);
            InitTransform(t.transform, body.transform);
            t.BodyList[i] = body;
        }

        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        for (int i = 0; i < t.mBtlTrain.OrgInfo.BodyMdlIndexList.Length; ++i)
        {
            CreateBodyData(t, i, t.BodyList[i]);
        }

        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }
        for (int i = 0; i < t.mBtlTrain.OrgInfo.PantaIndexList.Length; ++i)
        {
            CreatePanta(t, i, t.BodyList[i]);
        }

        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        int track_cnt = t.mBtlTrain.OrgInfo.pNotch_Info.TrackCnt;
        // Tracks are spread over bodies track_cnt at a time. With track_cnt 2 and six tracks,
        // track i goes to body i / 2, slot i % 2: tracks 0 and 1 on body 0, 2 and 3 on body 1, 4
        // and 5 on body 2.
        for (int i = 0; i < t.mBtlTrain.OrgInfo.TrackIndexList.Length; ++i)
        {
            index = t.mBtlTrain.OrgInfo.TrackIndexList[i];
            GameObject obj = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[index]);
            TrainTrack track = MgrInstantiate(obj).GetComponent<TrainTrack>();
            // Rail width is 1.8 for narrow track and 2.3 otherwise; the drift tracks below use the
            // same rule.
            if (IsNarrowTrack())
            {
                track.SetRailW(1.8f);
            }
            else
            {
                track.SetRailW(2.3f);
            }
            track.name = track + i.ToString();
            track.gameObject.SetActive(true);
            track.transform.parent = t.BodyList[i / track_cnt].transform;
            t.BodyList[i / track_cnt].m_Track[i % track_cnt] = track;
            track.ParentBody = t.BodyList[i / track_cnt];
            // Slot 0 supplies the body's front drift points; every other slot supplies the back
            // ones, so the last such slot wins.
            if (i % track_cnt == 0)
            {
                track.ParentBody.DriftFR = track.DriftFR;
                track.ParentBody.DriftFL = track.DriftFL;
            }
            else
            {
                track.ParentBody.DriftBR = track.DriftBR;
                track.ParentBody.DriftBL = track.DriftBL;
            }
        }

        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        string path = "";
        for (int i = 0; i < t.mBtlTrain.OrgInfo.TrackMdlIndexList.Length; ++i)
        {
            index = t.mBtlTrain.OrgInfo.TrackMdlIndexList[i];

            if (IsNarrowTrack())
            {
                path = t.mBtlTrain.OrgInfo.pNotch_Info.LowTrackMdlName[index];
            }
            else
            {
                path = t.mBtlTrain.OrgInfo.pNotch_Info.TrackMdlName[index];
            }

            GameObject obj = mDataMgr.GetLoadData(path);
            TrackMdlData mdl = MgrInstantiate(obj).GetComponent<TrackMdlData>();
            mdl.gameObject.SetActive(true);
            mdl.Create();
            InitTransform(t.BodyList[i / track_cnt].m_Track[i % track_cnt].MdlTree.transform, mdl.transform);
            t.BodyList[i / track_cnt].m_Track[i % track_cnt].mTrackMdlData = mdl;
        }
        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        t.Init(train_index, true);
        // Only train 0 shares TrainUI's train sound.
        if (train_index == 0)
        {
            if (TrainUI != null)
            {
                t.mTrainSound = TrainUI.mTrainSound;
            }
        }

        t.BodyList[0].CreateCamTarget();

        if (Time.realtimeSinceStartup - time >= 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        int move_rot;

        // Each body gets a drift track cloned from TrackName[0]. Track slots 0 and 1 are linked as
        // front and back, so every body needs at least two tracks.
        for (int i = 0; i < t.BodyList.Length; ++i)
        {
            GameObject p = mDataMgr.GetLoadData(t.mBtlTrain.OrgInfo.pNotch_Info.TrackName[0]);
            TrainTrack b_track = MgrInstantiate(p).GetComponent<TrainTrack>();
            if (IsNarrowTrack())
            {
                b_track.SetRailW(1.8f);
            }
            else
            {
                b_track.SetRailW(2.3f);
            }

            b_track.name = "DriftTrack" + i;
            InitTransform(t.BodyList[i].transform, b_track.transform);

            b_track.IsDriftTrack = true;
            t.BodyList[i].DriftTrack = b_track;
            t.BodyList[i].m_Track[0].BackTrack = t.BodyList[i].m_Track[1];
            t.BodyList[i].m_Track[1].ParentTrack = t.BodyList[i].m_Track[0];
            t.BodyList[i].m_Track[0].TrackIndex = 0;
            t.BodyList[i].m_Track[1].TrackIndex = 1;
            t.BodyList[i].InitTrackParam();

            if (t.BodyList[i].m_Panta != null)
            {
                t.BodyList[i].m_Panta.CreatePanta();
                for (int j = 0; j < t.BodyList[i].m_Panta.mPanta.Length; ++j)
                {
                    // Each Panta checks the front wheel and the wheel before it on the track its
                    // TrackIndex names.
                    move_rot = t.BodyList[i].m_Panta.TrackIndex[j];

                    List<TrainWheel> wheel = new List<TrainWheel>();
                    wheel.Add(t.BodyList[i].m_Track[move_rot].FrontWheel);
                    wheel.Add(t.BodyList[i].m_Track[move_rot].FrontWheel.PrevWheel);
                    t.BodyList[i].m_Panta.mPanta[j].ChkWheel = wheel.ToArray();
                }
            }
        }

        t.LoadAssetBundle();

        int layer;
        int layer2;
        layer = LayerMask.NameToLayer("TrainMdl");
        layer2 = LayerMask.NameToLayer("LongScene");
        for (int i = 0; i < t.BodyList.Length; ++i)
        {
            t.BodyList[i].CreateChangeLayerList(layer);
            t.BodyList[i].CreateLongChangeLayerList(layer2);
            t.BodyList[i].TrainOrgCreateComp();
        }

        t.SetBodyColor(0);
        t.IsCreateComp = true;
    }

    /// <summary>
    /// Turning 3D off hides the main camera and the line work and enables this object's
    /// AudioListener; turning it back on reverses all three.
    /// </summary>
    public void Stop3D(bool flg)
    {
        mMainCamera.gameObject.SetActive(!flg);
        mLineWork.gameObject.SetActive(!flg);
        mListener.enabled = flg;
    }

    public void SetTrainFlg(int train_no, UInt64 train_flg, bool flg)
    {
        TrainOrg org = GetTrainOrg(train_no);

        if (org != null)
        {
            org.mBtlTrain.SetFlg(train_flg, flg);
        }
    }

    public void ToRail(int train_no, int rail, int rail_no, float p)
    {
        TrainOrg org = GetTrainOrg(train_no);

        if (org != null && mRailMgr != null)
        {
            RailLine line = mRailMgr.GetRailLine(rail, rail_no);
            if (line != null)
            {
                org.SetTopRail = line;
                org.SetRailPos = p;
                org.InitPos();
            }
            else
            {
                Debug.LogError("RailLine!!");
            }
        }
        else
        {
            Debug.Log("ToRail " + rail + "/" + rail_no + " org Null!!");
        }
    }

    /// <summary>
    /// A null array or an index outside the array is logged and gives null; SetTrainFlg and ToRail
    /// check for that.
    /// </summary>
    public TrainOrg GetTrainOrg(int train_no)
    {
        if (mTrainOrg == null || train_no < 0 || train_no >= mTrainOrg.Length)
        {
            Debug.LogError("GetTrainOrg!! " + train_no + "/" + (mTrainOrg != null ? mTrainOrg.Length : 0));
            return null;
        }
        return mTrainOrg[train_no];
    }

    /// <summary>
    /// Replaces the sky object with a new TQ_Yakei instance scaled by yakei_scale. Rain-list
    /// entries with a negative rail_no then configure it: event type 100 sets the city position,
    /// 101 the city scale and 102 the mountain position.
    /// </summary>
    public void CreateYakei()
    {
        DestroyYakei();
        mMainCamera.SkyObject = CreateObject("Prefab/TQ_Yakei", transform);
        mYakei = mMainCamera.SkyObject.GetComponent<YakeiDoom>();
        mYakei.transform.localScale = yakei_scale;

        for (int i = 0; i < mComicMgr.RainList.Count; ++i)
        {
            if (mComicMgr.RainList[i].rail_no < 0)
            {
                if (mComicMgr.RainList[i].event_type == 100)
                {
                    mYakei.SetCityPos(mComicMgr.RainList[i]);
                }
                else if (mComicMgr.RainList[i].event_type == 101)
                {
                    mYakei.SetCityScale(mComicMgr.RainList[i]);
                }
                else if (mComicMgr.RainList[i].event_type == 102)
                {
                    mYakei.SetMountPos(mComicMgr.RainList[i]);
                }
            }
        }
    }

    public void DestroyYakei()
    {
        if (mMainCamera.SkyObject != null)
        {
            DestroyImmediate(mMainCamera.SkyObject);
            mMainCamera.SkyObject = null;
        }

        mYakei = null;
    }

    /// <summary>
    /// Light, reflection-light and dust cameras follow the saved light-effect option together.
    /// </summary>
    public void ChangeCamEffect()
    {
        if(mSaveData.IsLightEffect())
        {
            mSceneMgr.LightCam.enabled = true;
            mSceneMgr.RefLightCam.enabled = true;
            mSceneMgr.DustCam.enabled = true;
        }
        else
        {
            mSceneMgr.LightCam.enabled = false;
            mSceneMgr.RefLightCam.enabled = false;
            mSceneMgr.DustCam.enabled = false;
        }
    }

    public void SetNarrowTrack(bool flg)
    {
        IsNarrow = flg;
    }

    public bool IsNarrowTrack()
    {
        return IsNarrow;
    }

    public void SetRectTrain(bool flg)
    {
        IsRectTrain = flg;
    }

    public bool IsTrainRect()
    {
        return IsRectTrain;
    }

    /// <summary>
    /// Splits on \r and \n, drops empty lines, lines of one character and lines starting with //,
    /// and keeps each remaining line whole.
    /// </summary>
    public string[] ReadTblLine(TextAsset t)
    {
        return ReadTblLine(t.text);
    }

    public string[] ReadTblLine(string t)
    {
        if (t == null)
        {
            Debug.LogError("ReadTblLine Err!!");
            return null;
        }

        string[] sep_line = { "\r", "\n" };

        string[] line = t.Split(sep_line, System.StringSplitOptions.RemoveEmptyEntries);
        List<string> ret = new List<string>();
        for (int i = 0; i < line.Length; ++i)
        {
            if (line[i].Length <= 1 || line[i].StartsWith("//"))
            {
                continue;
            }
            ret.Add(line[i]);
        }
        return ret.ToArray();
    }

    /// <summary>
    /// Returns the fields of all kept lines in one flat array, so text with several lines loses its
    /// line boundaries.
    /// </summary>
    public string[] ReadTbl(string t)
    {
        if (t == null)
        {
            return null;
        }

        string[] line = t.Split('\n');
        List<string> ret = new List<string>();
        for (int i = 0; i < line.Length; ++i)
        {
            if (line[i].Length <= 1 || line[i].StartsWith("//"))
            {
                continue;
            }

            string[] sep = { "\r", "\t" };
            string[] text = line[i].Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
            ret.AddRange(text);
        }
        line = null;
        return ret.ToArray();
    }

    /// <summary>
    /// Per-stage objects: station name and TrainUI are destroyed at end of frame, the effect
    /// templates at once. Then instantiated clones, the night object, the pause window, auras and
    /// trains are removed.
    /// </summary>
    void DestroyGameObject()
    {
        if (StName != null)
        {
            GameObject.Destroy(StName.gameObject);
            StName = null;
        }
        if (TrainUI != null)
        {
            TrainUI.Remove();

            GameObject.Destroy(TrainUI.gameObject);
            TrainUI = null;
        }


        if (mRailMgr != null)
        {
            mRailMgr.Remove();
        }

        if (mMainCamera != null)
        {
            mMainCamera.RemoveEffectCamera();
        }

        if (BodyHitParticle != null)
        {
            DestroyImmediate(BodyHitParticle.gameObject);
            BodyHitParticle = null;
        }

        if (BodyFireParticle != null)
        {
            DestroyImmediate(BodyFireParticle.gameObject);
            BodyFireParticle = null;
        }

        if (PantaSparkParticle != null)
        {
            DestroyImmediate(PantaSparkParticle.gameObject);
            PantaSparkParticle = null;
        }

        if (TrackFire_L != null)
        {
            DestroyImmediate(TrackFire_L.gameObject);
            TrackFire_L = null;
        }

        if (TrackFire_R != null)
        {
            DestroyImmediate(TrackFire_R.gameObject);
            TrackFire_R = null;
        }

        RemoveInstantiateGameObject();
        DestroyYakei();
        RemoveGamePause();
        RemovedTrainAura();
        DestroyTrainOrg();
    }

    /// <summary>
    /// Clears mDataMgr's battle list first, then destroys each train object at the end of the
    /// frame, because Destroy is used rather than DestroyImmediate.
    /// </summary>
    void DestroyTrainOrg()
    {
        mDataMgr.ClearBtlTrainOrg();

        if (mTrainOrg != null)
        {
            for (int i = 0; i < mTrainOrg.Length; ++i)
            {
                if (mTrainOrg[i] != null)
                {
                    Destroy(mTrainOrg[i].gameObject);
                }
            }
            mTrainOrg = null;
        }
    }

    /// <summary>
    /// Frees stage BGM, forgets the stage track names, and removes the stage table and comic data.
    /// </summary>
    void ReleaseComicRes()
    {
        ReleaseStageBGM();
        StageBGMName.Clear();

        if (mStageTblMgr != null)
        {
            mStageTblMgr.Remove();
        }

        mComicMgr.Remove();
    }

    /// <summary>
    /// Clears MgrFlg, empties mDataMgr and the rail, amb and model lists, removes FVT data and
    /// every per-stage object, then clears rail block movers and collects garbage.
    /// </summary>
    void ReleaseGameRes()
    {
        MgrFlg.Init();
        mDataMgr.Remove();

        mRailMgr.DeleteKoukoku();
        mRailMgr.DeleteRailList();
        mAmbMgr.DeleteAmbList();
        mMdlMgr.DeleteMdlList();

        if (FVTMgr != null)
        {
            FVTMgr.Remove();
        }

        DestroyGameObject();

        if (mRailMgr.mRailBlockMgr != null)
        {
            mRailMgr.mRailBlockMgr.ClearMover();
        }

        System.GC.Collect();
    }

    /// <summary>
    /// Sets OutCamFlg, so rain stops following train 0 until InCam runs, and resets every rain
    /// transform along with SceneMgr's script-rain flag.
    /// </summary>
    void InitRain()
    {
        OutCamFlg = true;

        mSceneMgr.RainTree.localPosition = Vector3.zero;
        mSceneMgr.RainTree.localRotation = Quaternion.identity;

        mSceneMgr.RainDirTree.localPosition = Vector3.zero;
        mSceneMgr.RainDirTree.localRotation = Quaternion.identity;

        mSceneMgr.RainRot.localPosition = Vector3.zero;
        mSceneMgr.RainRot.localRotation = Quaternion.identity;
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsScriptRain = false;
    }

    public void toMenu()
    {
        StartCoroutine(_tomenu());
    }

    /// <summary>
    /// Starts an instant fade-out when none is active and waits for it. It then resets line work
    /// and rain, destroys the opening and staff roll, frees stage, material and bundle resources,
    /// resets stage flags and fog, and finally loads the menu prefab asynchronously.
    /// </summary>
    private IEnumerator _tomenu()
    {
        if (!mFade.IsFade())
        {
            FadeOut(0.0f);
        }

        while (!mFade.IsFadeStop())
        {
            yield return null;
        }

        SingletonMonoBehaviour<cGameMgr>.Instance.mLineWork.Per = 0.0f;
        InitRain();

        yield return null;

        if (mOpening != null)
        {
            mOpening.Remove();
            DestroyImmediate(mOpening.gameObject);
            mOpening = null;
        }
        if (mStaffRoll != null)
        {
            mStaffRoll.Remove();
            DestroyImmediate(mStaffRoll.gameObject);
            mStaffRoll = null;
        }

        ReleaseComicRes();
        ReleaseGameRes();

        mMaterialMgr.RemoveMat();
        mMaterialMgr.RemoveTex();
        mMaterialMgr.RemoveSprite();

        mMaterialMgr.RemoveAssetBundle();
        Loader.UnLoadAll();

        IsOP = false;
        SetRectTrain(false);
        TrainUpdate = true;

        InitFogDensity();

        mRailMgr.BlockTree.position = Vector3.zero;
        System.GC.Collect();

        mMsgWnd.SetMenuMode();

        StopTrainSound = true;
        mSceneMgr.mSkyObjectCam.ShowSkyBlackBox(false);
        // 2500 is the same far clip as draw distance level 5.
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SetFar(2500.0f);
        yield return null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        yield return null;

        yield return StartCoroutine(CreateObjectAsync("Prefab/MenuScene", CreateMenuComp));
    }

    /// <summary>
    /// Drops material manager entries whose textures are gone, then builds the menu asynchronously.
    /// </summary>
    void CreateMenuComp(GameObject obj)
    {
        mMenuSceneMgr = obj.GetComponent<MenuSceneMgr>();
        mMaterialMgr.TexNullRemove();
        StartCoroutine(mMenuSceneMgr.Create());
    }

    /// <summary>
    /// Ignored while a fade is running, so repeated input can't start a second transition.
    /// </summary>
    public void MenuToOP()
    {
        if (mFade.IsFade())
        {
            return;
        }

        StartCoroutine(_MenuToOP());
    }

    private IEnumerator _MenuToOP()
    {
        ChangeFadeBKSprite();
        FadeOut(1.0f);

        while (!mFade.IsFadeStop())
        {
            yield return null;
        }
        InitSound();

        RemoveAudioClip(SoundMgr.TitleCallVo);
        RemoveAB(SoundMgr.TitleCall, true);

        toOP();
    }

    /// <summary>
    /// Stage and comic resources are released synchronously before the coroutine starts.
    /// </summary>
    public void toOP()
    {
        ReleaseComicRes();
        ReleaseGameRes();

        StartCoroutine(_toop());
    }

    /// <summary>
    /// IsOP is set before CreateRailScene so its InitFogDensity picks the opening skybox. WaitOP
    /// stays true until the opening trains are placed.
    /// </summary>
    private IEnumerator _toop()
    {
        IsOP = true;
        InitRain();
        mSceneMgr.StopRain();

        SetRectTrain(false);

        mSceneMgr.mSkyObjectCam.ShowSkyBlackBox(false);

        StageBGMName.Clear();
        yield return StartCoroutine(CreateRailScene());

        WaitOP = true;

        yield return StartCoroutine(CreateObjectAsync("Prefab/OP", CreateOPComp));
    }

    /// <summary>
    /// Loads the op_rail stage with _OPLoadStageComp as completion, which leads to CreateOPTrain
    /// instead of CreateStoryTrain.
    /// </summary>
    public void LoadOPRail()
    {
        mFade.ShowLoading();
        LoadStageComp = (bool flg) =>
        {
            _OPLoadStageComp(flg);
        };

        LoadStage(Loader.LoadString("op_rail", "stagedata"));
    }

    void _OPLoadStageComp(bool flg)
    {
        LoadStageComp = null;

        if (!flg)
        {
            Debug.LogError("_LoadStageComp Err!!");
            return;
        }

        // 破棄
        mRailMgr.DeleteRailList();
        mAmbMgr.DeleteAmbList();
        mMdlMgr.DeleteMdlList();
        System.GC.Collect();

        StageLoadCompCB = CreateOPTrain;
        StartCoroutine(_CreateStage());
    }

    /// <summary>
    /// The opening object is placed at the origin of TitleTree before it is created.
    /// </summary>
    void CreateOPComp(GameObject obj)
    {
        InitTransform(TitleTree.transform, obj.transform);

        mOpening = obj.GetComponent<Opening>();
        mOpening.Create();
    }

    /// <summary>
    /// The staff roll object is made once and kept under TitleTree; each call runs Create again.
    /// </summary>
    public void CreateStaffroll()
    {
        if (mStaffRoll == null)
        {
            mStaffRoll = CreateObject("Prefab/ED").GetComponent<StaffRoll>();
            InitTransform(TitleTree.transform, mStaffRoll.transform);
        }
        mStaffRoll.Create();
    }

    public void GameEnd()
    {
        if (AppEnd)
        {
            return;
        }

        AppEnd = true;
        StartCoroutine(_GameEnd());
    }

    /// <summary>
    /// Waits for the fade, with BGM fading over the same second, before quitting.
    /// </summary>
    private IEnumerator _GameEnd()
    {
        FadeOut(1.0f);
        StopAllBGM(1.0f);

        while (!mFade.IsFadeStop())
        {
            yield return null;
        }

        Application.Quit();
    }

    /// <summary>
    /// Rail loading reports progress to the loading bar through ProgressProc.
    /// </summary>
    public void AddLoadProgress()
    {
        if (mRailMgr == null)
        {
            return;
        }
        mRailMgr.LoadProgress = ProgressProc;
    }

    public RenderTexture GetSceneTex()
    {
        return mMainCamera.m_LastTex;
    }
    /// <summary>
    /// The bar shows now / all: 3 of 12 gives 0.25.
    /// </summary>
    void ProgressProc(string s, int now, int all)
    {
        mLoadingBar.SetLabel(s);
        mLoadingBar.Set((float)now / (float)all, 0.1f);
    }

    /// <summary>
    /// speed / 60 × 1.11, and ToKm is its inverse; 120 gives 2.22, and ToKm(2.22) gives 120.
    /// </summary>
    public float DSpeed(float speed)
    {
        return speed / 60.0f * 1.11f;
    }

    public float ToKm(float speed)
    {
        return speed * 60.0f / 1.11f;
    }

    /// <summary>
    /// Assigning transform.parent keeps the child's world pose, so the three resets below are what
    /// put it at the parent's origin with unit scale and no rotation.
    /// </summary>
    public void InitTransform(Transform parent, Transform child)
    {
        child.parent = parent;
        child.localScale = Vector3.one;
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
    }

    public void SetPosX(Transform t, cInter pos)
    {
        v = t.localPosition;
        v.x = pos.Get();
        t.localPosition = v;
    }

    /// <summary>
    /// Both axes use the same interpolated value: a value of 0.5 with x 100 and y 40 gives (50,
    /// 20).
    /// </summary>
    public void SetPos(Transform t, cInter pos, float x, float y)
    {
        v = t.localPosition;
        v.x = x * pos.Get();
        v.y = y * pos.Get();
        t.localPosition = v;
    }

    /// <summary>
    /// Reads the current euler angles back, which Unity reports in the 0..360 range, and replaces
    /// only y.
    /// </summary>
    public void SetRotY(Transform t, cInter rot)
    {
        v = t.localRotation.eulerAngles;
        v.y = rot.Get();
        t.localRotation = Quaternion.Euler(v);
    }

    public void SetRotZ(Transform t, cInter rot, float offset)
    {
        v = t.localRotation.eulerAngles;
        v.z = rot.Get() + offset;
        t.localRotation = Quaternion.Euler(v);
    }

    public void SetRotZ(Transform t, cListInter rot, float offset)
    {
        v = t.localRotation.eulerAngles;
        v.z = rot.Get() + offset;
        t.localRotation = Quaternion.Euler(v);
    }

    /// <summary>
    /// x and y both take the interpolated value; z is kept.
    /// </summary>
    public void SetScale(Transform t, cInter scale)
    {
        v = t.localScale;
        v.x = scale.Get();
        v.y = v.x;
        t.localScale = v;
    }

    public void SetScaleX(Transform t, cInter scale)
    {
        v = t.localScale;
        v.x = scale.Get();
        t.localScale = v;
    }

    public void SetScaleX(Transform t, cListInter scale)
    {
        v = t.localScale;
        v.x = scale.Get();
        t.localScale = v;
    }

    public void SetScaleZ(Transform t, cInter scale)
    {
        v = t.localScale;
        v.z = scale.Get();
        t.localScale = v;
    }

    /// <summary>
    /// Each axis moves by at most one turn: 270 becomes -90 and -200 becomes 160, but 600 only
    /// reaches 240.
    /// </summary>
    public Vector3 NormAngle(Vector3 r)
    {
        if (r.x < -180.0f)
        {
            r.x += 360.0f;
        }
        else if (r.x > 180.0f)
        {
            r.x -= 360.0f;
        }

        if (r.y < -180.0f)
        {
            r.y += 360.0f;
        }
        else if (r.y > 180.0f)
        {
            r.y -= 360.0f;
        }

        if (r.z < -180.0f)
        {
            r.z += 360.0f;
        }
        else if (r.z > 180.0f)
        {
            r.z -= 360.0f;
        }
        return r;
    }

    /// <summary>
    /// Clears the stage track names; InitStageData fills them again for the new story.
    /// </summary>
    public void SetStory(MenuModeSelect._MenuMode mode, Define.eStory story)
    {
        GameMode = mode;
        SelectStory = story;
        StageBGMName.Clear();
    }

    /// <summary>
    /// For each music slot of the story, a SaveMusicList value of 10000 or more keeps the story's
    /// own track, and a smaller value uses that mMusicList row's file. An out-of-range value or a
    /// slot past either list falls back to the story's track and is logged. Example: offset 5 with
    /// two tracks reads slots 5 and 6.
    /// </summary>
    public void InitStageData()
    {
        if (SelTrain != null)
        {
            SelTrain = null;
        }

        if (SelTrainColor != null)
        {
            SelTrainColor = null;
        }

        StoryTbl tbl = SearchStoryTbl(SelectStory);
        if (tbl != null)
        {
            LoadStage_AssetName = tbl.StageDataName;
            int bgm_index = GetStoryBGMIndex(SelectStory);
            int bgm_cnt = tbl.MusicList.Count;
            for (int i = 0; i < bgm_cnt; ++i)
            {
                int set_index = bgm_index + i;
                if (set_index < SaveMusicList.Count && set_index < mMusicList.Count)
                {
                    if (SaveMusicList[set_index] >= 10000)
                    {
                        StageBGMName.Add(tbl.MusicList[i]);
                    }
                    else
                    {
                        int index = (int)SaveMusicList[set_index];
                        if (index < 0 || index >= mMusicList.Count)
                        {
                            Debug.LogError("bgm_no Err!!");
                            StageBGMName.Add(tbl.MusicList[i]);
                        }
                        else
                        {
                            MusicTbl t = SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList[index];
                            StageBGMName.Add(t.FileName);
                        }
                    }
                }
                else
                {
                    Debug.LogError("music_index Err!!");
                    StageBGMName.Add(tbl.MusicList[i]);
                }
            }
        }
        LoadStage_Name = "stagedata";
    }

    /// <summary>
    /// Renderer.materials returns the renderer's own instances. The new texture takes the old main
    /// texture's wrap mode, goes into both main and emission slots, and the array is assigned back.
    /// </summary>
    public Material[] ChangeMatTex(Renderer p, Texture2D tex, int mat_index)
    {
        if (p == null || tex == null)
        {
            Debug.LogError("ChangeMatTex Err!!" + mat_index);
            return null;
        }

        Material[] mats = p.materials;
        tex.wrapMode = mats[mat_index].mainTexture.wrapMode;
        mats[mat_index].SetTexture(Define.Shader_MainTex, tex);
        mats[mat_index].SetTexture(Define.Shader_EmissionMap, tex);
        p.materials = mats;
        return mats;
    }

    public Material[] ChangeMatUV(Renderer p, Vector2 uv, int mat_index)
    {
        if (p == null)
        {
            return null;
        }

        Material[] mats = p.materials;
        mats[mat_index].SetTextureOffset(Define.Shader_MainTex, uv);
        mats[mat_index].SetTextureOffset(Define.Shader_EmissionMap, uv);
        p.materials = mats;
        return mats;
    }

    /// <summary>
    /// DestroyImmediate with true also destroys asset objects. Setting p to null in these helpers
    /// only clears the local parameter.
    /// </summary>
    public void DestroySprite(List<Sprite> p)
    {
        for (int i = 0; i < p.Count; ++i)
        {
            DestroySprite(p[i]);
        }
        p.Clear();
    }

    public void DestroySprite(Sprite p)
    {
        if (p == null)
        {
            return;
        }
        DestroyImmediate(p, true);
        p = null;
    }

    public void DestroyTex(List<Texture2D> p)
    {
        for (int i = 0; i < p.Count; ++i)
        {
            DestroyTex(p[i]);
        }
        p.Clear();
    }

    public void DestroyTex(Texture2D p)
    {
        if (p == null)
        {
            return;
        }
        DestroyImmediate(p, true);
        p = null;
    }

    /// <summary>
    /// Frees the render target first, destroys the texture, then lets mDataMgr check its render
    /// texture list.
    /// </summary>
    public void DestroyTex(RenderTexture p)
    {
        if (p == null)
        {
            return;
        }
        p.Release();
        DestroyImmediate(p);
        p = null;
        mDataMgr.ChkRenderTex();
    }

    public void DestroyTex(Texture p)
    {
        if (p == null)
        {
            return;
        }
        DestroyImmediate(p, true);
        p = null;
    }

    public void DestroyTex(List<IndexTex> p)
    {
        if (p == null)
        {
            return;
        }

        for (int i = 0; i < p.Count; ++i)
        {
            DestroyTex(p[i]);
        }
        p.Clear();
    }

    public void DestroyTex(IndexTex p)
    {
        if (p == null)
        {
            return;
        }

        p.Remove();
        p = null;
    }

    public void RemoveMat(Material p)
    {
        if (p == null)
        {
            return;
        }
        DestroyImmediate(p);
        p = null;
    }

    public void RemoveMat(Material[] p)
    {
        if (p == null)
        {
            return;
        }

        for (int i = 0; i < p.Length; ++i)
        {
            RemoveMat(p[i]);
        }
        p = null;
    }

    public void RemoveMat(List<Material> p)
    {
        if (p == null)
        {
            return;
        }

        for (int i = 0; i < p.Count; ++i)
        {
            RemoveMat(p[i]);
        }
        p.Clear();
    }

    public void RemoveBGM(List<BGM> p)
    {
        if (p == null)
        {
            return;
        }

        for (int i = 0; i < p.Count; ++i)
        {
            RemoveBGM(p[i]);
        }

        p.Clear();
    }

    public void RemoveBGM(BGM p)
    {
        if (p == null)
        {
            return;
        }

        p.Release();
        p = null;
    }

    public void RemoveAudioClip(AudioClip[] p)
    {
        if (p == null)
        {
            return;
        }

        for (int i = 0; i < p.Length; ++i)
        {
            RemoveAudioClip(p[i]);
        }

        p.Initialize();
    }

    public void RemoveAudioClip(List<AudioClip> p)
    {
        if (p == null)
        {
            return;
        }

        for (int i = 0; i < p.Count; ++i)
        {
            RemoveAudioClip(p[i]);
        }

        p.Clear();
    }

    /// <summary>
    /// UnloadAudioData frees the clip's sample data while the clip object itself stays.
    /// </summary>
    public void RemoveAudioClip(AudioClip p)
    {
        if (p == null)
        {
            return;
        }

        p.UnloadAudioData();
        p = null;
    }

    /// <summary>
    /// flg is passed to Unload for every entry, and the list is then emptied.
    /// </summary>
    public void RemoveAB(List<AB_AllName> p, bool flg = true)
    {
        if(p == null)
        {
            return;
        }

        for(int i = 0; i < p.Count; ++i)
        {
            RemoveAB(p[i], flg);
        }

        p.Clear();
    }

    public void RemoveAB(AB_AllName p, bool flg)
    {
        if(p == null)
        {
            return;
        }

        p.Unload(flg);
        p = null;
    }

    /// <summary>
    /// AssetBundle.Unload(true) also destroys objects loaded from the bundle, while false keeps
    /// them.
    /// </summary>
    public void RemoveAB(AssetBundle p, bool flg)
    {
        if (p == null)
        {
            return;
        }

        p.Unload(flg);
        p = null;
    }

    void CreateDissolveBox()
    {
        if (DissolveBoxPrefab == null)
        {
            DissolveBoxPrefab = CreateObject("Prefab/DissolveBox", transform).GetComponent<DissolveBox>();
            DissolveBoxPrefab.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The bounds are centred at the origin with the size of the box's world-space axis-aligned
    /// bounds, so a size of (4, 2, 6) gives min (-2, -1, -3) and max (2, 1, 3). TRS is the inverse
    /// of the box's position and rotation, without scale.
    /// </summary>
    public void UpdateBounds(BoxCollider _box)
    {
        BoundData.center = Vector3.zero;
        BoundData.size = _box.bounds.size;
        BoundMin = BoundData.min;
        BoundMax = BoundData.max;
        TRS = Matrix4x4.TRS(_box.transform.position, _box.transform.rotation, Vector3.one).inverse;
    }

    /// <summary>
    /// With flg set, the material gets the dissolve textures, edge settings and the box's bounds;
    /// with flg false only the mask-invert value is set.
    /// </summary>
    public void SetBoundsShader(Material mat, bool flg, BoxCollider _box)
    {
        if(flg)
        {
            mat.SetFloat("_UseDissolve", 2.0f);
            mat.SetTexture("_DissolveMap1", BoundTex);
            mat.SetVector("_DissolveMap1_ST", new Vector4(1, 1, 0, 0));
            mat.SetTextureOffset("_DissolveMap1", Vector2.zero);
            mat.SetVector("_DissolveMap1_Scroll", Vector3.zero);
            mat.SetTexture("_DissolveEdgeTexture", EdgeTexture);
            mat.SetFloat(Define.Shader_DissolveMaskInvert, -1.0f);
            mat.SetFloat("_DissolveEdgeColorIntensity", 1.0f);
            mat.SetVector("_DissolveEdgeColor", Vector3.one);
            mat.SetFloat("_DissolveEdgeWidth", 0.25f);
            mat.SetFloat("_DissolveNoiseStrength", 0.0f);

            UpdateBounds(_box);
            SetMatBounds(mat);
        }
        else
        {
            mat.SetFloat(Define.Shader_DissolveMaskInvert, -1.0f);
            return;
        }
    }

    /// <summary>
    /// Writes whatever box UpdateBounds saw last.
    /// </summary>
    public void SetMatBounds(Material mat)
    {
        mat.SetFloat(Define.Shader_DissolveMaskInvert, -1.0f);
        mat.SetVector(Define.Shader_DissolveMaskBoundsMin, BoundMin);
        mat.SetVector(Define.Shader_DissolveMaskBoundsMax, BoundMax);
        mat.SetMatrix(Define.Shader_DissolveMaskTRS, TRS);

        return;
    }

    /// <summary>
    /// Hides every station checker object, then starts checker st if it is in range.
    /// </summary>
    public void SetStation(int st)
    {
        for(int i = 0; i < mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList.Count; ++i)
        {
            mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList[i].gameObject.SetActive(false);
        }

        if(st < mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList.Count)
        {
            mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList[st].ChkStart();
        }
    }

    /// <summary>
    /// Like SetStation, but a station with data also shows its name cut-in through StName, which
    /// CreateStationNameMgr must have made.
    /// </summary>
    public void ShowStation(int st)
    {
        for (int i = 0; i < mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList.Count; ++i)
        {
            mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList[i].gameObject.SetActive(false);
        }

        if (st < mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList.Count)
        {
            StationData data = mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList[st].p;
            if(data != null)
            {
                StName.CutIn(data);
            }
            mComicMgr.mScriptEngine.mStationCheckerMgr.mStationList[st].ChkStart();
        }
    }
}
