/*
 * Runs one train formation: it holds the ordered TrainBody cars and the shared BtlTrain control
 * state, and turns driver or CPU input into one formation acceleration that every car follows.
 * Setup runs in order: CreateInit loads the OrgInfo table, Init sets colours, couples each car to
 * the one before it and builds the camera, and InitPos places the cars one behind another on the
 * rails. Each frame StartUpdate counts down timers, then UpdateInit rebuilds the formation flags
 * and copies them down to each car. It then works out the speed multipliers, updates BtlTrain, and
 * runs every car's start update before any car's main update. Input methods such as SpeedAdd,
 * Breake and the CPU variants change the shared acceleration through SumAdd and SetAdd.
 * ChkLeft_Rail and ChkRight_Rail move one car to a drift rail and pass the drift on to the car
 * next to it.
 */
using Object = UnityEngine.Object;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Policy;
using static Common;

// ************************* ▽▽▽▽▽　列車編成の実行クラス　▽▽▽▽▽ *************************
//--------------------------------------------------------------------------------------------------------------------------
// 一つの編成の実行を行う。
//--------------------------------------------------------------------------------------------------------------------------
public class TrainOrg : ClassBase
{
    // TrainCamPos index the script camera modes switch to (driver's view)
    public const int CAMERA_MODE_SCRIPT = (int)Define.eCamPos.eDriver;

    // mBtlTrain.m_Flg bits the scripts set: SLEEP is the 0x4000 CPURoot and TrainSound test, CUTT is
    // TRAIN_PARAM_TRUE_OUT, READ_MODE is tested nowhere and sits above bit 31 (clear of Common.Bit32_Btl
    // and BtlTrain.eFlgNo).
    public const ulong FLG_SLEEP = Define.TRAIN_PARAM_SLEEP;
    public const ulong FLG_CUTT = Define.TRAIN_PARAM_TRUE_OUT;
    public const ulong FLG_READ_MODE = 0x0000002000000000ul;

    [Header("車体カラー情報")]
    public BodyColor mBodyColor;
    /// <summary>
    /// Index into each body material's mBodyTexList. SetBodyColor wraps it: with a ColorCnt of 3, a
    /// request for 3 becomes 0 and a request for -1 becomes 2.
    /// </summary>
    public int BodyColorIndex;

    /// <summary>
    /// Per-formation materials, filled once by CreateOrgMat. SetBodyColor sets textures on them,
    /// and SetMeshMat puts each one into every car mesh slot whose material has the same name.
    /// </summary>
    public List<Material> mOrgMat = new List<Material>();

//***********************************************************************************
//	性　能
//***********************************************************************************

//-----------------------------------------------------------------------------------
//	大きさ補正率
//-----------------------------------------------------------------------------------
    public float FitPer = 1.0f;                                     // 大きさ補正横
    /// <summary>
    /// Travel direction. SetDir clamps values above 1 to 1 and below -1 to -1. InitPos multiplies
    /// the coupling gap by it when it places each following car, so the sign decides which way
    /// along the rail the cars are laid out.
    /// </summary>
    public int Dir = 1;                                             // 方向 -1 左 1 右

//-----------------------------------------------------------------------------------
//	コンポーネント生成完了
//-----------------------------------------------------------------------------------
    public bool IsCreateComp = false;

//-----------------------------------------------------------------------------------
//	自分の制御情報
//-----------------------------------------------------------------------------------
    public BtlTrain mBtlTrain;

    //-----------------------------------------------------------------------------------
    //	編成の音コンポーネント
    //-----------------------------------------------------------------------------------
    public TrainSound mTrainSound;

//********************************************************************
//  ブレーキ、スペースブレーキ回数
//********************************************************************
    private int BreakeCnt = 0;
    /// <summary>
    /// Brake notch that Breake and BreakeSP store in mBtlTrain.Break for MT and CPU control. Init
    /// sets it to 8 and 9 for Define.eOrg.E233 and to 4 and 5 otherwise. Breake multiplies its
    /// deceleration by Break * 0.25, so the E233 brakes twice as hard per frame.
    /// </summary>
    private int SPBreakeCnt = 0;
    //  一個の編成の長さ
    public float mOneOrgLength = 20.0f;

//-----------------------------------------------------------------------------------
//	更新しないでいい
//-----------------------------------------------------------------------------------
    public bool IsPosUpdate = false;

//-----------------------------------------------------------------------------------
//	車番
//-----------------------------------------------------------------------------------
    public int TrainNo = 0;

//********************************************************************
//  ブロックチェッカーを出す
//********************************************************************
    public bool IsBlockCheker = false;

//-----------------------------------------------------------------------------------
//	車体
//-----------------------------------------------------------------------------------
    public TrainBody[] BodyList;

    /// <summary>
    /// Starting rail and position for InitPos. If the RailPos built from these has no rail, InitPos
    /// logs an error and places no cars.
    /// </summary>
    public RailLine SetTopRail;
    public float SetRailPos;

//********************************************************************
//  カメラ位置情報
//********************************************************************
    public TrainCamPos mTrainCamPos;
    /// <summary>
    /// Car the camera follows. GetCamTargetBody treats 0, negative and out-of-range values alike
    /// and returns the top car.
    /// </summary>
    public int CamTargetBodyIndex;

//-----------------------------------------------------------------------------------
//	反転フラグ
//-----------------------------------------------------------------------------------
    [Button("_setdir", "反転", new object[] { })]
    public int _dir;

    /// <summary>
    /// Four-step eased shake. Awake builds it and leaves it ended, UpdateInit advances it every
    /// frame, and Set_Sheake rewrites its steps and restarts it.
    /// </summary>
    private cListInter CamShake = new cListInter();

//********************************************************************
//  前回のフラグを記録
//********************************************************************
    private cBit32Array m_OldTrainBtlFlg = new cBit32Array(2);

//********************************************************************
//  先頭と最後の車両
//********************************************************************
    private int m_TopTrain = 0;
    /// <summary>
    /// In this class m_TopTrain keeps its initial 0, so GetTopBody and GetTopTrainBody both mean
    /// BodyList[0]. Awake sets m_BtmTrain to the last index.
    /// </summary>
    private int m_BtmTrain = 0;

//********************************************************************
//  ドリフトアドオン
//********************************************************************
    public cInter m_DriftAddPer = new cInter();
    /// <summary>
    /// Speed multipliers. InitDriftParam resets the first two to 1, and the SetDrift family eases
    /// them toward notch-table values. UpdateNowSpeedPer multiplies the speed rate by both drift
    /// values and adds LightningFullPer while it is active or still easing back.
    /// </summary>
    public cInter m_Drift2Per = new cInter();
    public cInter LightningFullPer = new cInter();

    /// <summary>
    /// Which of the two drift rails (0 or 1) counts as the top track. ChkLeft_Rail and
    /// ChkRight_Rail compare the chosen rail with it, and it stays 0 in this class.
    /// </summary>
    private int m_TopTrack = 0;

    /// <summary>
    /// Index of the last car in the unbroken run from the front whose private speed rate is above
    /// zero. ChkLastTrainNo recomputes it every UpdateInit, and GetOrgLength uses it.
    /// </summary>
    private int mLastTrain = 0;

//********************************************************************
//  トルク、NotchMax速度、Notch加速度
//********************************************************************
    public float Tlk = 0.0f;
    /// <summary>
    /// Written by SpeedAdd on every call that gets past its early returns. Tlk is the torque demand
    /// used for automatic notching, NotchMaxSpeed is the top speed for the current notch, and
    /// NotchPer is the remaining fraction of that top speed.
    /// </summary>
    public float NotchMaxSpeed = 0.0f;
    public float NotchPer = 0.0f;

//********************************************************************
//  加速度の保存
//********************************************************************
    private float OldAdd = 0.0f;

//********************************************************************
//  アウトラン加速度
//********************************************************************
    public float NowOutRun = 0.0f;

//********************************************************************
//  減速付加
//********************************************************************
    public float SpeedDownParam = 0.0f;

//********************************************************************
//  土讃線先頭1両目ジャンプ
//********************************************************************
    private float m_Dosan_R_Frame = 0.0f;
    /// <summary>
    /// Countdowns that Dosan_R and Dosan_L set to 180, or Dosan sets to any value, and that
    /// UpdateInit lowers by update_speed. While either is above zero, the top car inside a
    /// DOSAN_AREA triggers Dosan_Jump. Once both have run out, DOSAN_ENABLE is cleared on cars
    /// outside the area.
    /// </summary>
    private float m_Dosan_L_Frame = 0.0f;

//********************************************************************
//  先頭編成扱い
//********************************************************************
    public TrainOrg PlayerOrg = null;

//********************************************************************
//  ドリフトアドオン
//********************************************************************
    private float m_DriftAddFrame = 0.0f;

//********************************************************************
//  サスペンション用タイマー
//********************************************************************
    public cInter FTrack_Suspention = new cInter();
    /// <summary>
    /// Suspension offsets. SetFrontSuspention and SetBackSuspention set them from the current
    /// speed, BreakeRelease eases them back to 0, and StartUpdate advances them while they run. The
    /// two times are 0.3 re-arm timers: the front one counts down in Breake and BreakeSP, the back
    /// one in StartUpdate while Break is 0.
    /// </summary>
    public cInter BTrack_Suspention = new cInter();
    public float FrontSuspentionTime = 0.0f;
    public float BackSuspentionTime = 0.0f;

//********************************************************************
//  稲妻サウンドタイマー
//********************************************************************
    private cInter CPUAddPer = new cInter();
    /// <summary>
    /// Divisors for CPU acceleration and braking. CPUSpeedAdd and CPUBreake ease them toward a
    /// target chosen by distance, and UpdateInit advances them every frame.
    /// </summary>
    private cInter CPUBreakePer = new cInter();
    /// <summary>
    /// Lowered by update_speed in StartUpdate while it is above zero.
    /// </summary>
    public float RainHitSoundTime = 0.0f;

//********************************************************************
//  見えない車両扱い
//********************************************************************
    public bool IsBlind = false;

    bool is_drift = false;

    /// <summary>
    /// Working values for the speed pass. lv is the slope level scaled by the uphill or downhill
    /// factor. lv_per ends as the slope factor 1 - lv * 0.01. now_speed_per is the product of the
    /// multipliers, and now_speed is the result GetSpeed returns.
    /// </summary>
    float lv = 0.0f;

    float now_speed = 0.0f;
    float now_speed_per = 0.0f;
    float lv_per = 0.0f;
    float spd_sub = 0.0f;
    /// <summary>
    /// Deceleration that Breake or BreakeSP worked out for the current call, before SumAdd applies
    /// it.
    /// </summary>
    float breake_add = 0.0f;

    /// <summary>
    /// Target rail line of the car being moved. ChkLeft_Rail and ChkRight_Rail read it from the car
    /// and write it back just before SetToRail, after the neighbouring cars have been handled.
    /// </summary>
    RailPos to_rail_pos;
    /// <summary>
    /// When above zero, EventJump scales the jump by this value and ignores the train speed.
    /// </summary>
    public float LvJumpPer = 0.0f;
//********************************************************************
//  初期化
//********************************************************************
    public void CreateInit( string file_name )
    {
//----------------------------------------
//  名前
//----------------------------------------
        name = file_name;

//----------------------------------------
//  情報作成
//----------------------------------------
        if ( mBtlTrain.OrgInfo == null )
        {
            // A TrainOrgInfo is added only when none is assigned, so a second CreateInit reuses
            // the same component and only reloads its table. mBtlTrain must already be assigned.
            mBtlTrain.OrgInfo = gameObject.AddComponent< TrainOrgInfo >();
        }

//----------------------------------------
//  情報読み込み
//----------------------------------------
        mBtlTrain.OrgInfo.LoadTbl( file_name );
    }

    /// <summary>
    /// Looks up the colour set by the formation type in the loaded OrgInfo, so CreateInit must run
    /// first. It then builds the per-formation materials. Init calls this first.
    /// </summary>
    public void SearchBodyColor() {
        mBodyColor = SingletonMonoBehaviour<MaterialMgr>.Instance.SearchBodyColor(mBtlTrain.OrgInfo.Org);
        CreateOrgMat();
    }

    /// <summary>
    /// Stores the requested index before the null check, so a formation with no colour set keeps
    /// the raw value and nothing is repainted.
    /// </summary>
    public void SetBodyColor(int body_color) {

        BodyColorIndex = body_color;

        if (mBodyColor == null) {
            return;
        }

        // Wraps only one step each way: an index past the end goes to 0 and a negative one goes to
        // the last colour, so any too-high value ends at 0.
        if (BodyColorIndex >= mBodyColor.ColorCnt) {
            BodyColorIndex = 0;
        }

        if (BodyColorIndex < 0) {
            BodyColorIndex = mBodyColor.ColorCnt - 1;
        }

        var num = mOrgMat.Count;

        var b_init = BodyList.Length > 0;

        for (int i = 0; i < mOrgMat.Count; i++) {
            
            // Material tables are matched by the material's name. A material with no table entry
            // keeps its current textures.
            var mat = mBodyColor.SearchBodyMatTbl(mOrgMat[i].name);
            if (mat != null) {
                // The same texture is loaded into both the main and the emission slot, so the glow
                // follows the chosen colour.
                mOrgMat[i].SetTexture(Define.Shader_MainTex, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex(mat.mBodyTexList[BodyColorIndex].tex, FilterMode.Bilinear, TextureWrapMode.Clamp, true));
                mOrgMat[i].SetTexture(Define.Shader_EmissionMap, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex(mat.mBodyTexList[BodyColorIndex].tex, FilterMode.Bilinear, TextureWrapMode.Clamp, true));
            }
        }

        // Puts the recoloured materials into each car's renderers, then each car's own body data
        // switches to the same colour index.
        SetMeshMat();

        for (int i = 0; i < BodyList.Length; i++) {
            BodyList[i].mTrainBodyData.ChangeColor(BodyColorIndex);
        }
    }

    /// <summary>
    /// Builds the material list only once, because it returns while mOrgMat already holds entries.
    /// A second call, or a call with no colour set, does nothing.
    /// </summary>
    public void CreateOrgMat() {
        if (mBodyColor == null) {
            return;
        }

        if (mOrgMat.Count > 0) {
            return;
        }
        for (int i = 0; i < mBodyColor.mBodyMat.Count; i++) {
            // A name already in the list is skipped, so duplicate names in mBodyMat produce only
            // one material.
            var mat = SearchOrgMat(mBodyColor.mBodyMat[i].name);
            if (mat == null) {
                // 新しいマテリアル
                Material color_mat = SingletonMonoBehaviour<MaterialMgr>.Instance.SearchCreateMat(mBodyColor.mBodyMat[i].name);
                mat = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate< Material >( color_mat );
                if (mat != null) {
                    // The copy takes the table's name, because SearchOrgMat, SetMeshMat and
                    // SetBodyColor all find materials by name.
                    mat.name = mBodyColor.mBodyMat[i].name;
                    mOrgMat.Add(mat);
                }
                else {
                    Debug.LogError("BodyColor Err!!");
                }
            }
        }
    }

    

    // マテハリ設定
    private void SetMeshMat()
    {
        // For each formation material, every car mesh slot holding a material of the same name is
        // replaced. Cars without body material data are logged and skipped.
        for (int i = 0; i < mOrgMat.Count; i++)
        {
            for (int j = 0; j < BodyList.Length; j++)
            {
                if (BodyList[j].mTrainBodyData.mBodyMat == null)
                {
                    Debug.LogError(BodyList[j].mTrainBodyData.name + "BodyMat Null!!");
                    continue;
                }
                for (int k = 0; k < BodyList[j].mTrainBodyData.mBodyMat.MeshList.Count; k++)
                {
                    for (int m = 0; m < BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mMatList.Length; m++)
                    {
                        if (
                            BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mMatList[m] != null)
                        {
                            if (
                                mOrgMat[i].name.CompareTo(BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mMatList[m].name) == 0)
                            {
                                BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mMatList[m] = mOrgMat[i];
                            }
                        }
                    }
                    // The renderer's material array is reassigned once for each formation material
                    // in the outer loop. An exception here is logged with the car and mesh names,
                    // and the loop goes on to the next mesh.
                    try
                    {
                        BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mRenderer.materials = BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].mMatList;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString() + " " + BodyList[j].name + " " + BodyList[j].mTrainBodyData.mBodyMat.MeshList[k].name + "MatNull!!!");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search by name. It returns the first match, or null when nothing matches.
    /// </summary>
    private Material SearchOrgMat(string mat_name)
    {
        for (int i = 0; i < mOrgMat.Count; i++)
        {
            if (mOrgMat[i].name.CompareTo(mat_name) == 0)
            {
                return mOrgMat[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Creates the aura on each car in list order.
    /// </summary>
    public void CreateTrainAura()
    {
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].CreateTrainAura();
        }
    }

    /// <summary>
    /// Passes the same alpha and t to each car.
    /// </summary>
    public void SetTrainAura( float alpha,float t )
    {
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].SetTrainAura( alpha ,t );
        }
    }
    /// <summary>
    /// Moves the scene's fragment prefab using the first car's BodyOffset through InitTransform,
    /// then flips its active state. Two calls in a row turn it on and back off. When the prefab is
    /// null, nothing happens.
    /// </summary>
    public void SetFlagmentEffect()
    {
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.TQ5000FlagmentPrefab != null)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(BodyList[0].mTrainBodyData.BodyOffset, SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.TQ5000FlagmentPrefab.transform);
            if (SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.TQ5000FlagmentPrefab.gameObject.activeInHierarchy)
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.TQ5000FlagmentPrefab.gameObject.SetActive(false);
            }
            else
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.TQ5000FlagmentPrefab.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Init calls this with no argument, which resets FitPer to 1.
    /// </summary>
    public void SetFitPer(float per = 1f)
    {
        FitPer = per;
    }

    /// <summary>
    /// A negative top-rail index means the top car has no rail, and then no block change is sent.
    /// Otherwise the block manager gets the top car's rail BlockNo and rail index, Dir, the
    /// constant 1 and the eTB_Body type.
    /// </summary>
    public void BlockCheck()
    {
        if (GetTopTrainBody().GetTopRail() >= 0)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.mRailBlockMgr.ChangeBlock(Dir, SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(GetTopTrainBody().GetTopRail()).BlockNo
                                                                            ,    GetTopTrainBody().GetTopRail(), 1, (int)TrainBlockType.eTB_Body);
        }
    }
    //  先頭の番号を取得
    public int GetTopBody()
    {
    return m_TopTrain;
    }

    //  最後尾の番号を取得
    private int GetBtmTrain()
    {
        return m_BtmTrain;
    }

    //  先頭レールの番号を取得
    private int GetTopTrack()
    {
        return m_TopTrack;
    }

    //  表示している一番後ろの編成車両番号
    private int GetVisibleLastTrainNo()
    {
        return mLastTrain;
    }

    //  先頭編成取得
    public TrainBody GetTopTrainBody()
    {
        // Indexes BodyList directly, so the formation must have at least one car.
        return BodyList[GetTopBody()];
    }

    /// <summary>
    /// Accepts any value. GetCamTargetBody does the range check when it reads it.
    /// </summary>
    public void ChangeCamTargetBodyIndex( int body_index ) {
        CamTargetBodyIndex = body_index;
    }
    public TrainBody GetCamTargetBody() {
        // Index 0 and any out-of-range index both fall back to the top car.
        if ( CamTargetBodyIndex <= 0 || CamTargetBodyIndex >= BodyList.Length ) {
            return GetTopTrainBody();
        }
        return BodyList[CamTargetBodyIndex];
    }

    //  編成の長さ
    public float GetOrgLength()
    {
        // mOneOrgLength holds the average car length after Init. For example, with an average of
        // 20 and cars 0 to 3 still moving (mLastTrain 3), the result is 20 * 4 = 80.
        return mOneOrgLength * ( mLastTrain + 1 );
    }

    //  次にいるやつ
    public TrainBody GetNextBody( int org_no )
    {
        // Returns null for the last car.
        if ( (org_no + 1) < BodyList.Length )
        {
            return BodyList[org_no + 1];
        }
        return null;
    }

    //  位置と番号取得
    public RailPos GetPos()
    {
        // Rail and position of the front wheel of the top car's first track, with no offset.
        return GetTopTrainBody().pTrack(0).FrontWheel.GetRailPos( 0.0f );
    }

    //  先頭だけフリコにする
    //  -1左 0通常 1右
    public void SetHuriko( int huriko )
    {
        // The top car swings on its own, and every other car gets the same value tied to the top
        // car's rail position.
        GetTopTrainBody().SetHuriko( huriko );
        SetHurikoAll( huriko );
    }

    private void SetHurikoAll( int huriko )
    {
        // Starts at index 1 because index 0 is the top car, which SetHuriko has already handled.
        RailPos pos = GetPos();
        //  通常
        for (int i = 1; i < BodyList.Length; i++)
        {
            BodyList[i].SetHurikoRail(huriko, pos.r, pos.p);
        }
    }

    //  向きを反転
    private void _setdir()
    {
        // Inspector button handler: it flips between 1 and -1, and a Dir of 0 goes to 1.
        if ( Dir > 0 )
        {
            SetDir( -1 );
        }
        else
        {
            SetDir( 1 );
        }
    }

    /// <summary>
    /// A Dir of 0 passes through the clamp unchanged. Each car is then turned with the clamped
    /// value.
    /// </summary>
    public void SetDir( int dir )
    {
//---------------------------------------------------------------
//  方向
//---------------------------------------------------------------
        Dir = dir;
        if ( Dir > 1 ) {
            Dir = 1;
        }
        else if ( Dir < -1 )
        {
            Dir = -1;
        }
//---------------------------------------------------------------
//  反転
//---------------------------------------------------------------
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].ChangeDir(Dir);
        }
    }

    public void InitSpeedDown()
    {
        // UpdateInit calls this every frame, so speed-down added by AddSpeedDown lasts only until
        // the next frame starts.
        SpeedDownParam = 0.00005f;
    }

    public void AddSpeedDown( float p )
    {
        // Averages the new value with the current one instead of adding them. For example, 0.00005
        // and p 0.00015 give 0.0001.
        SpeedDownParam = (SpeedDownParam + p) / 2f;
    }

    public float GetDriftFrame()
    {
        return m_DriftAddFrame;
    }

    /// <summary>
    /// When a PlayerOrg is set and that formation is under control (NOTCONTROLL clear), its value
    /// is returned instead, so this formation follows the lead formation's drift boost.
    /// </summary>
    public float DriftAddPer()
    {
        if (PlayerOrg != null)
        {
            if (!PlayerOrg.mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_NOTCONTROLL))
            {
                return PlayerOrg.DriftAddPer();
            }
        }
        return m_DriftAddPer.Get();
    }
    /// <summary>
    /// Same forwarding to PlayerOrg as DriftAddPer, for the second drift multiplier.
    /// </summary>
    public float Drift2Per()
    {
        if (PlayerOrg != null)
        {
            if (!PlayerOrg.mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_NOTCONTROLL))
            {
                return PlayerOrg.Drift2Per();
            }
        }
        return m_Drift2Per.Get();
    }
    public float LFullPer()
    {
        return LightningFullPer.Get();
    }

    /// <summary>
    /// The drift time built up in UpdateInit is clamped to 0.1 to 5 and scaled by per. It is then
    /// passed with D_Add and 1.0 to m_DriftAddPer in eAdd mode. For example, 7 becomes 5, and 0.02
    /// becomes 0.1.
    /// </summary>
    public void SetDrift( float per )
    {
        float frame = GetDriftFrame();

        if (frame >= 5f)
        {
            frame = 5f;
        }
        if (frame < 0.1f)
        {
            frame = 0.1f;
        }

        frame *= per;
        m_DriftAddPer.Set(cInter.eInter.eAdd, mBtlTrain.OrgInfo.pNotch_Info.D_Add, 1.0f, frame);
    }


    /// <summary>
    /// Same as SetDrift, but the time is capped at 2 and m_Drift2Per is eased toward D_Add2.
    /// </summary>
    public void SetDrift2(float per)
    {
        float frame = GetDriftFrame();

        if (frame >= 2f)
        {
            frame = 2f;
        }
        if (frame < 0.1f)
        {
            frame = 0.1f;
        }

        frame *= per;

        m_Drift2Per.Set(cInter.eInter.eAdd, mBtlTrain.OrgInfo.pNotch_Info.D_Add2, 1.0f, frame);
    }

    /// <summary>
    /// One-wheel version of SetDrift: same 0.1 to 5 clamp, but m_DriftAddPer is eased toward
    /// D_Add_OneWheele.
    /// </summary>
    public void SetOneDrift(float per)
    {
        float frame = GetDriftFrame();

        if (frame >= 5f)
        {
            frame = 5f;
        }
        if (frame < 0.1f)
        {
            frame = 0.1f;
        }

        frame *= per;

        m_DriftAddPer.Set(cInter.eInter.eAdd, mBtlTrain.OrgInfo.pNotch_Info.D_Add_OneWheele, 1.0f, frame);
    }

    /// <summary>
    /// The cap comes from the notch table's D_Add_OneWheeleTime instead of a constant. per scales
    /// both the time and the target D_Add_MaxOneWheele, so per 0.5 halves both.
    /// </summary>
    public void SetOneDrift_Max(float per)
    {
        float frame = GetDriftFrame();

        if (frame >= mBtlTrain.OrgInfo.pNotch_Info.D_Add_OneWheeleTime)
        {
            frame = mBtlTrain.OrgInfo.pNotch_Info.D_Add_OneWheeleTime;
        }
        if (frame < 0.1f)
        {
            frame = 0.1f;
        }

        frame *= per;

        m_Drift2Per.Set(cInter.eInter.eAdd, mBtlTrain.OrgInfo.pNotch_Info.D_Add_MaxOneWheele * per, 1.0f, frame);
    }

    //  ライト表示
    private void _SetLight()
    {
        // Toggles each car on its own: a headlight below full power fades to 1, and one at full
        // power fades to 0, both with t 1.0.
        for ( int i = 0; i < BodyList.Length; i++ )
        {
            //  消していたら表示
            if ( BodyList[i].mTrainBodyData.LightPow.GetLast() < 1.0f )
            {
                BodyList[i].mTrainBodyData.SetLight( 1.0f, 1.0f );
            }
            else
            {
                BodyList[i].mTrainBodyData.SetLight( 0.0f, 1.0f );
            }
        }
    }

    //  初期化用
    private void _SetInLight()
    {
        // Interior-light version of _SetLight, with the same per-car toggle.
        for ( int i = 0; i < BodyList.Length; i++)
        {
            //  消していたら表示
            if ( BodyList[i].mTrainBodyData.InLightPow.GetLast() < 1.0f)
            {
                BodyList[i].mTrainBodyData.SetInLight( 1.0f, 1.0f);
            }
            else
            {
                BodyList[i].mTrainBodyData.SetInLight( 0.0f, 1.0f);
            }
        }
    }

    //   アウトランチェンジ
    public void SetOutRunLight()
    {
        // Turns both lights off on every car with a time of 0.
        for ( int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].mTrainBodyData.SetInLight( 0.0f, 0.0f);
            BodyList[i].mTrainBodyData.SetLight( 0.0f, 0.0f);
        }
    }

    //  遠近法無視車両用
    private void _ChangeBlind( float t )
    {
        // Flips IsBlind and applies the new state. Visible cars go back to the normal and long
        // layers with lights on. Blind cars go to BlindScene with lights off and full rain
        // effects. Only the main layer is changed for blind cars, so the long layer keeps its
        // previous value.
        IsBlind = !IsBlind;

        int train_layer = LayerMask.NameToLayer( "TrainMdl" );
        int long_layer = LayerMask.NameToLayer( "LongScene" );

        int blind_layer = LayerMask.NameToLayer( "BlindScene" );


        for (int i = 0; i < BodyList.Length; i++)
        {
            if( !IsBlind )
            {
                BodyList[i].ChangeLayer(train_layer);
                BodyList[i].ChangeLongLayer(long_layer);

                BodyList[i].mTrainBodyData.SetInLight(1.0f, t);
                BodyList[i].mTrainBodyData.SetLight(1.0f, t);
            }
            else
            {
                BodyList[i].ChangeLayer( blind_layer );
                BodyList[i].mTrainBodyData.SetInLight(0.0f, t);
                BodyList[i].mTrainBodyData.SetLight(0.0f, t);

                BodyList[i].mTrainBodyData.SetRainRate(1);
                BodyList[i].mTrainBodyData.RateRainParticle(1, true);
                BodyList[i].mTrainBodyData.StartRainSplush();
            }

            // Each car's body data is told the new blind state after its layer and lights have
            // been set.
            BodyList[i].mTrainBodyData.BlindAtk( IsBlind );
        }
    }

    /// <summary>
    /// IsBlind is set to the opposite of flg because _ChangeBlind flips it, so IsBlind ends equal
    /// to flg. For example, flg true gives false, then true after the flip, and the cars turn
    /// blind.
    /// </summary>
    public void BlindAtk(bool flg, float t = 0.5f )
    {
        IsBlind = !flg;
        _ChangeBlind( t );
    }

    //  ライト点灯
    public void ShowLight( float t = 0.5f )
    {
        for ( int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].mTrainBodyData.SetLight( 1.0f, t);
        }
    }

    //   室内灯点灯
    public void ShowInLight( float t = 0.5f )
    {
        // Besides turning on the interior light, this moves every car back to the normal and long
        // layers, undoing HideInLight's layer change.
        int train_layer = LayerMask.NameToLayer("TrainMdl");
        int long_layer = LayerMask.NameToLayer("LongScene");

        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].ChangeLayer(train_layer);
            BodyList[i].ChangeLongLayer(long_layer);

            BodyList[i].mTrainBodyData.SetInLight(1.0f, t);
        }
    }

    //   ライト消灯
    public void HideLight( float t = 0.5f )
    {
        for ( int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].mTrainBodyData.SetLight( 0.0f, t);
        }
    }

    //   室内灯消灯
    public void HideInLight( float t = 0.5f )
    {
        // Moves only the main layer to BlindScene, without the rain effects that _ChangeBlind
        // adds.
        int blind_layer = LayerMask.NameToLayer( "BlindScene" );

        for ( int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].ChangeLayer( blind_layer );
            BodyList[i].mTrainBodyData.SetInLight( 0.0f, t);
        }
    }

    //  エフェクト用レイヤーに変更
    public void ChangeEffect()
    {
        int cam_layer = LayerMask.NameToLayer("EffectCam");

        int long_layer = LayerMask.NameToLayer("EffectCamLong");
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].ChangeLayer(cam_layer);
            BodyList[i].ChangeLongLayer(long_layer);
        }
    }

    /// <summary>
    /// A negative index changes every car. An index at or past the end changes nothing.
    /// </summary>
    public void ChangeEffect(int body_index) {
        if (body_index < 0) {
            ChangeEffect();
            return;
        }

        if (body_index < BodyList.Length) {
            int cam_layer = LayerMask.NameToLayer("EffectCam");

            int long_layer = LayerMask.NameToLayer("EffectCamLong");
            BodyList[body_index].ChangeLayer(cam_layer);
            BodyList[body_index].ChangeLongLayer(long_layer);
        }
    }

    //  普通のレイヤーに変更
    public void ChangeNormal()
    {
        int train_layer = LayerMask.NameToLayer( "TrainMdl" );
        int long_layer = LayerMask.NameToLayer( "LongScene" );

        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].ChangeLayer(train_layer);
            BodyList[i].ChangeLongLayer(long_layer);
        }
    }

    /// <summary>
    /// Unlike ChangeEffect(int), a negative index here changes nothing instead of every car.
    /// </summary>
    public void ChangeNormal(int body_index) {
        if (body_index >= 0 && body_index < BodyList.Length) {
            int train_layer = LayerMask.NameToLayer("TrainMdl");
            int long_layer = LayerMask.NameToLayer("LongScene");
            BodyList[body_index].ChangeLayer(train_layer);
            BodyList[body_index].ChangeLongLayer(long_layer);
        }
    }

    public void SetTrainCol( bool flg )
    {
        for ( int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].SetTrainCol( flg);
        }
    }

    public void SetWiper(bool flg)
    {
        // Only the top car has its wiper switched.
        GetTopTrainBody().SetWiper( flg);
    }

    public void SetRainEvent( EventChecker p )
    {
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].SetRainEvent( p );
        }
    }

    public void SetKatarin(  float to,float t,cInter.eInter inter )
    {
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].SetKatarin( to, t, inter );
        }
    }


    // ************************ ▽▽▽▽　ここからデファオルトメソッド　▽▽▽▽ *************************
    //--------------------------------------------------------------------------------------------------------------------------
    // 名　前： Awake   機　能：コンポーネント取得
    // 引　数： なし
    // 返り値： なし
    //--------------------------------------------------------------------------------------------------------------------------
    void Awake()
    {
        // StartUpdate and the late-update methods return early while this is false.
        IsCreateComp = false;

        // Last car index, -1 for an empty list.
        m_BtmTrain = BodyList.Length - 1;

        //  カメラシェイク作成
        CamShake.Create(4);
        // Four steps in eAddSub mode, each easing toward its target over the last argument. Only
        // Set_Sheake calls ReStart.
        CamShake.Set(0, cInter.eInter.eAddSub, 0f, -0.5f, 2f);
        CamShake.Set(1, cInter.eInter.eAddSub, 0f, 0.3f, 2f);
        CamShake.Set(2, cInter.eInter.eAddSub, 0f, -0.3f, 2f);
        CamShake.Set(3, cInter.eInter.eAddSub, 0f, 0f, 3f);
        CamShake.SetLoop(false);
        CamShake.SetEnd();

        // Drift multipliers start at 1 so they do not change the speed until a drift sets them.
        InitDriftParam();

        //  CPU加減速の割り (近距離の値から。0から始めると最初の割り算が0割りになる)
        CPUAddPer.Set(6f);
        CPUBreakePer.Set(4f);
    }
    //--------------------------------------------------------------------------------------------------------------------------
    // 名　前： OnDestroy   機　能：破棄時
    // 引　数： なし
    // 返り値： なし
    //--------------------------------------------------------------------------------------------------------------------------
    void OnDestroy()
    {
        Remove();
    }
// ************************ △△△△ ここまで　デファオルトメソッド　△△△△ *************************

//*************************************************************************************************
//  車体破棄
//*************************************************************************************************
    void Remove()
    {

    }

    void InitDriftParam()
    {
        // Resets both drift multipliers to 1 and clears the built-up drift time. InitPos calls
        // this again so a restarted run keeps no drift boost.
        m_DriftAddPer.Set(1.0f);
        m_DriftAddFrame = 0.0f;
        m_Drift2Per.Set(1.0f);
    }
//*************************************************************************************************
//  初期化
//*************************************************************************************************
    public void Init(int train_no, bool is_train_cam)
    {
//---------------------------------------------------------------------------
//  マテリアル新規作成
//---------------------------------------------------------------------------
        SearchBodyColor();
//---------------------------------------------------------------------------
//  車番
//---------------------------------------------------------------------------
        TrainNo = train_no;
//-----------------------------------------------------------------------------------
//	カメラ生成
//-----------------------------------------------------------------------------------
        if(mTrainCamPos == null && is_train_cam)
        {
            // The camera rig is created only when none exists and is_train_cam is set. It is built
            // from the first car's NormCamPos and then moved to local (0,0,-1).
            mTrainCamPos = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject( "Prefab/TrainCamPos" ,BodyList[0].NormCamPos).GetComponent< TrainCamPos >();
            mTrainCamPos.transform.localPosition = new Vector3( 0.0f,0.0f,-1.0f);
        }
//---------------------------------------------------------------------------
//  編成の長さ
//---------------------------------------------------------------------------
        mOneOrgLength = 0.0f;
//---------------------------------------------------------------------------
//  車体
//---------------------------------------------------------------------------
        for ( int i = 0; i < BodyList.Length; i++ )
        {
//----------------------------------------
//  車体設定
//----------------------------------------
            if ( i > 0 )
            {
                // Each car is initialised with its own index and the car in front of it, and the
                // first car gets null.
                BodyList[i].InitTrainBody(this, i, BodyList[i - 1]);
            }
            else
            {
                BodyList[i].InitTrainBody(this, i, null);
            }

//----------------------------------------
//  音の設定
//----------------------------------------
            BodyList[i].SetSound(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BtlSE_Hurange, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BtlSE_Breake);
//----------------------------------------
//  長さを決める
//----------------------------------------
            BodyList[i].MathLength();
            // The lengths must be calculated before BodyLength is added to the total.
            BodyList[i].MathTrackLength();
//----------------------------------------
//  編成の長さの足し算
//----------------------------------------
            mOneOrgLength += BodyList[i].BodyLength;
//----------------------------------------
//  プレイヤーは10
//----------------------------------------
            if (TrainNo == 0)
            {
                BodyList[i].SetBodyColLayer( 10 );
            }
//----------------------------------------
//  その他は28
//----------------------------------------
            else
            {
                BodyList[i].SetBodyColLayer( 28 );
            }
        }
//---------------------------------------------------------------------------
//  編成の長さ
//---------------------------------------------------------------------------
        mOneOrgLength /= BodyList.Length;
//---------------------------------------------------------------------------
//  カメラ位置
//---------------------------------------------------------------------------
        Transform[] pos = new Transform[5];

        // Camera slots in mode order: 0 and 2 are both the normal position, 1 is above the body, 3
        // is the driver position, and 4 is the rig's free position. They are assigned only when a
        // rig exists.
        pos[0] = BodyList[0].NormCamPos;
        pos[1] = BodyList[0].BodyUpCam;
        pos[2] = BodyList[0].NormCamPos;
        pos[3] = BodyList[0].DriverCamPos;
        // mTrainCamPos is created only when is_train_cam is set; without it the positions are not assigned.
        if (mTrainCamPos != null)
        {
            pos[4] = mTrainCamPos.FreeCamPos;
            mTrainCamPos.CamPos = pos;
        }

        // Brake notch counts depend on the formation type. See the note on SPBreakeCnt.
        if (mBtlTrain.OrgInfo.Org == Define.eOrg.E233) {
            BreakeCnt = 8;
            SPBreakeCnt = 9;
        }
        else
        {
            BreakeCnt = 4;
            SPBreakeCnt = 5;
        }

        // Resets FitPer to 1 on every Init.
        SetFitPer();
    }

    public void LoadAssetBundle() {
        // Collects each asset name once across all cars, in the order first seen, so the material
        // manager gets a single list without duplicates.
        List<string> asset_name = new List<string>();
        // アセットバンドル読み込み
        for (int i = 0; i < BodyList.Length; i++) {
            List<string> list = BodyList[i].GetAssetName();
            for (int j = 0; j < list.Count; j++) {
                if (asset_name.IndexOf(list[j]) < 0) {
                    asset_name.Add(list[j]);
                }
            }
        }
        SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.AddAssetBundle(asset_name);
    }

    /// <summary>
    /// Passes the same texture number to each car.
    /// </summary>
    public void ChangeForTex(int no)
    {
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].ChangeForTex(no);
        }
    }

    /// <summary>
    /// Runs the car-level KaisoToDuel on each car.
    /// </summary>
    public void KaisoToDuel()
    {
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].KaisoToDuel();
        }
    }

    //  前面開
    public void FrontDoor( bool is_open,float t,cInter.eInter inter)
    {
        // Only the first car has its front door animated.
        BodyList[0].FrontDoor( is_open, t, inter);
    }

    //  寝る
    public void Sleep(bool flg)
    {
        // Tail lights are cleared before the cars sleep or wake.
        ClearTail();
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].Sleep(flg);
        }
    }

    /// <summary>
    /// World position of the top car's BodyTopPos. The overload below adds a world-space offset.
    /// </summary>
    public Vector3 GetTop()
    {
        return GetTopTrainBody().BodyTopPos.position;
    }

    public Vector3 GetTop(Vector3 offset)
    {
        return GetTopTrainBody().BodyTopPos.position + offset;
    }

    public Transform GetTopT()
    {
        return GetTopTrainBody().BodyTopPos;
    }

//*************************************************************************************************
//  アップデート開始
//*************************************************************************************************
    public void StartUpdate( float update_speed)
    {
        // Nothing updates while the formation is out of control or before IsCreateComp is set.
        if (mBtlTrain.ChkFlg( Bit32_Btl.Btl_FLG_NOTCONTROLL ) || !IsCreateComp)
        {
            return;
        }

//---------------------------------------------------------------------------
//  稲妻軋音
//---------------------------------------------------------------------------
        if (RainHitSoundTime > 0f)
        {
            RainHitSoundTime -= update_speed;
        }

//---------------------------------------------------------------------------
//  サスペンション
//---------------------------------------------------------------------------
        if ( mBtlTrain.Break == 0 )
        {
            // The back suspension re-arms every 0.3 only while Break is 0. While braking, Breake
            // and BreakeSP drive the front suspension instead.
            BackSuspentionTime -= update_speed;
            if ( BackSuspentionTime <= 0f )
            {
                SetBackSuspention();
            }
        }
        if ( !FTrack_Suspention.IsStop() )
        {
            FTrack_Suspention.UpDate( update_speed);
        }
        if ( !BTrack_Suspention.IsStop() )
        {
            BTrack_Suspention.UpDate( update_speed);
        }

//---------------------------------------------------------------------------
//  保存
//---------------------------------------------------------------------------
        mBtlTrain.m_OldBreake_Frame = mBtlTrain.m_Breake_Frame;
//---------------------------------------------------------------------------
//  アップデート初期化
//---------------------------------------------------------------------------
        UpdateInit(update_speed);
//---------------------------------------------------------------------------
//  現在速度の更新
//---------------------------------------------------------------------------
        SpeedUpdate( update_speed );
//---------------------------------------------------------------------------
//  編成パラメータのアップデートをかける
//---------------------------------------------------------------------------
        mBtlTrain.UpDateBtlParam( update_speed);
//---------------------------------------------------------------------------
//  開始
//---------------------------------------------------------------------------
        for ( int i = 0; i < BodyList.Length; i++ )
        {
            StartUpdateTrainBody( BodyList[i], update_speed );
        }
//---------------------------------------------------------------------------
//	個別アップデートをかける
//---------------------------------------------------------------------------
        for ( int i = 0; i < BodyList.Length; i++ )
        {
            UpdateTrainBody( BodyList[i], update_speed );
        }

//---------------------------------------------------------------------------
//  編成の状態を次のフレームへ押し出す用
//---------------------------------------------------------------------------
        mBtlTrain.SetAddPer(BodyList[0].m_Add_Per, 0.1f);
        mBtlTrain.m_OldBreake_Frame = mBtlTrain.m_Breake_Frame;
    }

    public void SpeedUpdate( float update_speed )
    {
        // When BtlTrain asks for it, the train level is seeded from the first car's level times 5
        // and recalculated. UpdateNowSpeedPer must run before UpdateNowSpeed because the latter
        // reads now_speed_per and lv_per.
        if (mBtlTrain.IsUpDateLv())
        {
            mBtlTrain.InitTrainLv(BodyList[0].GetBodyLv() * 5f);
            mBtlTrain.MathLv();
        }
        UpdateNowSpeedPer(update_speed);
        UpdateNowSpeed();
    }

    /// <summary>
    /// Runs each car's SpeedSave in list order.
    /// </summary>
    public void SpeedSave()
    {
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].SpeedSave();
        }
    }

    /// <summary>
    /// Runs each car's unsynced parameter update. It has no control or creation guard, unlike the
    /// late-update methods.
    /// </summary>
    public void BodyUpdate_NoSync(float update_speed)
    {
        //1.フレーム前と同期をとらない更新処理
        for (int i = 0; i < BodyList.Length; i++)
        {
            UpDateBodyParam_NoSync(BodyList[i], update_speed);
        }
    }

    /// <summary>
    /// Same guard as StartUpdate, then each car's late update in list order.
    /// </summary>
    public void LateUpdateProc(float update_speed)
    {
        if (mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_NOTCONTROLL) || !IsCreateComp)
        {
            return;
        }

        //2.デバイスの出力処理
        for (int i = 0; i < BodyList.Length; i++)
        {
            LateUpdateTrainBody(BodyList[i], update_speed);
        }
    }

    /// <summary>
    /// Same guard, then each car's synced late update.
    /// </summary>
    public void LateUpdateProc_Sync(float update_speed)
    {
        if (mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_NOTCONTROLL) || !IsCreateComp)
        {
            return;
        }

        for (int i = 0; i < BodyList.Length; i++)
        {
            LateUpdate_Sync_TrainBody(BodyList[i], update_speed);
        }
    }

//*************************************************************************************************
//  アップデート初期化
//*************************************************************************************************
    private void UpdateInit( float update_speed)
    {
//-------------------------------------------------
//  状態クリア
//-------------------------------------------------
        mBtlTrain.SetFlg( ( Bit32_Btl.Btl_FLG_OUTRUN | Bit32_Btl.Btl_FLG_OLD_OUTRUN | Bit32_Btl.Btl_FLG_BRIDGE | Bit32_Btl.Btl_FLG_NO_BREAKE ), false);
        mBtlTrain.m_OutRunCnt = 0; //アウトラン車両数クリア

        ChkLastTrainNo();

//-------------------------------------------------
//  加速減少付加
//-------------------------------------------------
        InitSpeedDown();
//-------------------------------------------------
//  カメラシェイク
//-------------------------------------------------
        CamShake.UpDate( update_speed);
 
//-------------------------------------------------
//  土讃線ジャンプ
//-------------------------------------------------
        if ( m_Dosan_R_Frame > 0.0f )
        {
            m_Dosan_R_Frame -= update_speed;
        }
        if ( m_Dosan_L_Frame > 0.0f )
        {
            m_Dosan_L_Frame -= update_speed;
        }
//-------------------------------------------------
//  ブレーキ解除
//-------------------------------------------------
        if ( mBtlTrain.m_Breake_ReleaseFrame > 0 )
        {
            // The release window set by BreakeRelease counts down here and may go below zero. The
            // check in SpeedAdd only looks for values above zero.
            mBtlTrain.m_Breake_ReleaseFrame -= update_speed;
        }
//-------------------------------------------------
//  稲妻フルノッチタイマー
//-------------------------------------------------
        if ( mBtlTrain.mLightningFullNotchTime > 0 )
        {
            // When the lightning full-notch time runs out, the flag is cleared and
            // LightningFullPer eases back to 0 over 2, staying in the speed sum until it stops.
            mBtlTrain.mLightningFullNotchTime -= update_speed;

            if ( mBtlTrain.mLightningFullNotchTime <= 0.0f )
            {
                mBtlTrain.SetFlg(  Bit32_Btl.Btl_FLG_LIGHTNINGFULLNOTCH, false );
                LightningFullPer.MathChangeEnd(cInter.eInter.eAdd, 0f, 2f, false);
            }
        }
//-------------------------------------------------
//  CPU加速フレーム減らす
//-------------------------------------------------
        CPUAddPer.UpDate(update_speed);
        // Eases the CPU divisors toward the targets that CPUSpeedAdd and CPUBreake chose.
        CPUBreakePer.UpDate(update_speed);
//---------------------------------------------------------------------------
//	トレーラー乗降り止め
//---------------------------------------------------------------------------
        if (
            GetTopTrainBody().GetPrivateSpeedPer() <= 0.0f &&
            !GetTopTrainBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_STOP) &&
            !mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_NORUN) &&
            TrainNo < SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt &&
            !mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_NO_RUN))
        {
            // When the top car has stopped for a human-driven formation (TrainNo below HumanCnt),
            // the manager is told once. The NO_RUN flag blocks repeats and is cleared only by
            // InitPos. SpeedAdd refuses to accelerate while it is set.
            SingletonMonoBehaviour<cGameMgr>.Instance.NoRun();
            mBtlTrain.SetFlg(Bit32_Btl.Btl_FLG_NO_RUN, true);
        }
//-------------------------------------------------
//  圧縮タイマー
//-------------------------------------------------
        if ( mBtlTrain.CompFlg == true )
        {
            // Counts up while compression is active and clears CompFlg once it reaches CompPower.
            // BreakeRelease lowers m_Comp and can turn CompFlg back on.
            mBtlTrain.m_Comp += update_speed;
            if ( mBtlTrain.m_Comp >= mBtlTrain.OrgInfo.pNotch_Info.CompPower )
            {
                mBtlTrain.CompFlg = false;
            }
        }
//-------------------------------------------------
//  1輛目か2輛目がドリフト
//-------------------------------------------------
        if ( BodyList != null )
        {
            // The first car counts as drifting when it is in a normal or one-wheel drift and its
            // frame speed is above 1.
            if( ( BodyList[0].IsDrift() && BodyList[0].GetSpeedNoTimeScale_Frame() > 1f ) || BodyList[0].IsOneWheelDrift() && BodyList[0].GetSpeedNoTimeScale_Frame() > 1f )
            {
                is_drift = false;
//----------------------------------------------------------
//  共有トラック以上でドリフトしたとき
//----------------------------------------------------------
                if (
                    !BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_JMP_F_TRACK,TrainBody.eTrailBtlFlg.eTBF_JMP_B_TRACK))
                {
                    // Drift time builds up only on rails whose parent joint direction has a y
                    // value outside -1 to 1, checked on track 0 and then, if the car has one, on
                    // track 1. No rail is checked while either track is mid-jump.
                    if ( BodyList[0].pTrack( 0 ).FrontWheel.NowRail.Parent.JointDir.y > 1.0f || BodyList[0].pTrack( 0 ).FrontWheel.NowRail.Parent.JointDir.y < -1.0f )
                    {
                        is_drift = true;
                    }
                    else if (BodyList[0].m_Track.Length > 1) {
                        if (BodyList[0].pTrack(1).FrontWheel.NowRail.Parent.JointDir.y > 1.0f || BodyList[0].pTrack(1).FrontWheel.NowRail.Parent.JointDir.y < -1.0f)
                        {
                            is_drift = true;
                        }
                    }
                }

                if (is_drift)
                {
                    // Builds up in proportion to speed above 1. For example, frame speed 3 and
                    // update_speed 1 add 2. The matching multiplier is then eased using the
                    // clamped time.
                    m_DriftAddFrame += update_speed * (BodyList[0].GetSpeedNoTimeScale_Frame() - 1f);
                    if (BodyList[0].IsDrift())
                    {
                        SetDrift(1f);
                    }
                    else if (BodyList[0].IsOneWheelDrift())
                    {
                        SetOneDrift(1f);
                    }
                }
                else if (m_DriftAddFrame > 0.0f)
                {
                    // Drifting on a rail that does not qualify wears the built-up time down at the
                    // same rate.
                    m_DriftAddFrame -= update_speed * (BodyList[0].GetSpeedNoTimeScale_Frame() - 1f);
                }
            }
            else if ( m_DriftAddFrame > 0.0f )
            {
                // When not drifting, the time decays by speed above 1, or by 1 when the car is at
                // or below speed 1. For example, speed 0.5 decays by update_speed * 1. The
                // SetDrift family clamps any overshoot below zero to 0.1.
                float drift_sub = BodyList[0].GetSpeedNoTimeScale_Frame() - 1f;
                m_DriftAddFrame -= update_speed * (drift_sub > 0f ? drift_sub : 1f);
            }

            m_DriftAddPer.UpDate(update_speed);
            m_Drift2Per.UpDate(update_speed);

            // Through DriftAddPer and Drift2Per, this uses the lead formation's multipliers when
            // PlayerOrg applies.
            NowOutRun =
                mBtlTrain.OrgInfo.pNotch_Info.OutParam *
                DriftAddPer() *
                Drift2Per();
        }

        //--------------------------------------------------------
        //	初期化
        //--------------------------------------------------------
        for (int i = 0; i < BodyList.Length; i++)
        {
            // Per-car copies of formation state are cleared every frame and set again below from
            // the formation flags. Changing a formation flag therefore reaches the cars on the
            // next UpdateInit.
            BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BOOST, TrainBody.eTrailBtlFlg.eTBF_FIRE_BREAKE, TrainBody.eTrailBtlFlg.eTBF_CLASH, false);
            BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_TRACK_CAUTION, false);
            //-------------------------------------------------
            //  連結している後続車に対して停止
            //-------------------------------------------------
            for (int j = i + 1; j < BodyList.Length; j++)
            {
                // Every condition tests car i, so the loop finds the first later car not yet
                // marked and stops it. At most one follower per car changes each frame. For
                // example, with car 0 clash-stopped and car 1 already stopped, car 2 is stopped.
                // Nothing happens while the top car is STOP.
                if (!GetTopTrainBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_STOP))
                {
                    //  クラッシュ状態はあとの編成を止める
                    if (BodyList[i].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_STOP) &&
                        !BodyList[j].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_STOP))
                    {
                        BodyList[j].ClashStop();
                        break;
                    }
                    //  アウトランするまでのスピードになったら後の編成を止める
                    else if (BodyList[i].GetPrivateSpeedPer() <= 0.5f &&
                        !BodyList[j].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBG_FRONT_TRAIN_NO_RUN))  //前の車両でトレーラー走らせないビットが立っていなかったら
                    {
                        BodyList[j].ToStop_PrivateSpeed( true );
                        BodyList[j].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBG_FRONT_TRAIN_NO_RUN, true);
                        break;
                    }
                }
            }
//-------------------------------------------------
//  アウトラン禁止
//-------------------------------------------------
            if (  mBtlTrain.m_CPUProc.ChkFlg(1) )
            {
                // When the CPU process reports flag 1, cars cannot outrun, and any clash flight
                // already under way is cancelled.
                BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_NO_OUTRUN, true);
                //  出てるクラッシュをとめる
                if ( BodyList[i].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY) )
                {
                    BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY, false);
                }
            }
            else
            {
                BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_NO_OUTRUN, false);
            }
//-------------------------------------------------
//  減速中
//-------------------------------------------------
            if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_DOWN | Bit32_Btl.Btl_FLG_BOOST) )
            {
                BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BOOST, true);
            }
//-------------------------------------------------
//  空転状態
//-------------------------------------------------
            if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_KUUTEN) )
            {
                BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_KUTEN, true);
            }
//-------------------------------------------------
//  一輪ドリフト中解除
//-------------------------------------------------
            if (mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_CANCEL_ONEDRIFT))
            {
                BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_ONE_DRIFT_FALSE, true);
            }
//-------------------------------------------------
//  停止要求
//-------------------------------------------------
            if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_STOP) )
            {
                BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_STOP, true);
            }
//-------------------------------------------------
//  ブレーキ
//-------------------------------------------------
            if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_BREAK_S | Bit32_Btl.Btl_FLG_BREAKE) )
            {
                BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_FIRE_BREAKE, true);
            }
//-------------------------------------------------
//  クラッシュ
//-------------------------------------------------
            if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_CLASH) )
            {
                BodyList[i].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH, true);
            }
//-------------------------------------------------
//  アウトランフラグが立っている
//-------------------------------------------------
            if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_ONE_WEEL_START ) )
            {
                // One-wheel start is a one-frame pulse: each car gets SetDrift2 here, and the
                // formation flag is cleared after the loop.
                BodyList[i].SetDrift2( 1.0f );
            }
//-------------------------------------------------
//  アウトラン
//-------------------------------------------------
            if ( BodyList[ i ].IsOutRun() )
            {
                //-------------------------------------------------
                //  クラッシュ中にアウトランはクラッシュフラグを落とす
                //-------------------------------------------------
                if ( !BodyList[ i ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY) && BodyList[ i ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT))
                {
                    // An outrunning car that is drifting starts a clash flight. Cars after the
                    // first also lose their private speed through ToStop_PrivateSpeed(false).
                    BodyList[ i ].SetBtlFlg( TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY, true);
                    if (i > 0)
                    {
                        BodyList[i].ToStop_PrivateSpeed(false);
                    }
                }

                // Each outrunning car raises the count that Speed and SpeedAdd multiply by
                // OutRun_Other.
                mBtlTrain.AddOutRunCnt();

                // The top car raises OUTRUN. Any other car raises OLD_OUTRUN only while its
                // private speed rate is above 1.
                if ( i == GetTopBody() )
                {
                    mBtlTrain.SetFlg( Bit32_Btl.Btl_FLG_OUTRUN, true);
                }
                else
                {
                    if ( BodyList[ i ].GetPrivateSpeedPer() > 1.0f )
                    {
                        mBtlTrain.SetFlg( Bit32_Btl.Btl_FLG_OLD_OUTRUN, true);
                    }
                }
            }
            //-------------------------------------------------
            //  橋状態
            //-------------------------------------------------
            if (BodyList[i].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_BRIDGE ) && i == GetTopBody() )
            {
                mBtlTrain.SetFlg( Bit32_Btl.Btl_FLG_BRIDGE, true);
            }
            //-------------------------------------------------
            //  土讃線ドリフト状態
            //-------------------------------------------------
            if (BodyList[i].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_DOSAN_AREA ) )
            {
                // Inside a DOSAN_AREA, only the top car triggers the jump, and only while a
                // countdown is running.
                if (i == GetTopBody() && ( m_Dosan_R_Frame > 0f || m_Dosan_L_Frame > 0f))
                {
                    Dosan_Jump();
                }
            }
            else if( BodyList[ i ].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE) )
            {
                if (m_Dosan_R_Frame <= 0f && m_Dosan_L_Frame <= 0f)
                {
                    BodyList[ i ].SetBtlFlg( TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE, false);
                }
            }
//-------------------------------------------------
//  クラッシュジャンプ
//-------------------------------------------------
            if ( BodyList[ i ].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY ) )
            {
                //  追従開始速度
                if ( BodyList[ i ].GetPrivateSpeedPer() > 0.75f )
                {
                    // The flight continues only while the car keeps more than 0.75 of its private
                    // speed. Below that, the flag drops and the flight ends.
                    BodyList[ i ].Clash_Fly( 10.0f, 5.0f );
                }
                else
                {
                    BodyList[ i ].SetBtlFlg( TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY, false);
                }
            }
        }

//--------------------------------------------------------
//	先頭車両のフラグクリア
//--------------------------------------------------------

        //  クラッシュフラグクリア
        if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_CLASH) )
        {
            // The clash flag has been copied to every car, so it is cleared here and lasts one
            // frame.
            mBtlTrain.SetFlg(Bit32_Btl.Btl_FLG_CLASH, false);
        }

        //  ワンウィールドリフトフラグクリア
        if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_ONE_WEEL_START) )
        {
            mBtlTrain.SetFlg(Bit32_Btl.Btl_FLG_ONE_WEEL_START, false);
        }

        //  前にブレーキ掛けてなかったら破棄ノッチのフレームを減らさない
        if ( mBtlTrain.m_Breake_Frame == mBtlTrain.m_OldBreake_Frame )
        {
            // Resets the brake time when nothing has added to it since StartUpdate copied it.
            // Breake uses this time to choose between first and second brake strength.
            mBtlTrain.m_Breake_Frame = 0;
        }
    }

//*************************************************************************************************
//  個別アップデート
//*************************************************************************************************

    //  個人分
    private void StartUpdateTrainBody( TrainBody body, float t)
    {
        // Inactive cars skip their start step.
        if (!body.isActiveAndEnabled)
        {
            return;
        }

        body.StartTrainBodyUpdate(t);
    }

    //  個人分
    private void UpdateTrainBody( TrainBody body, float t)
    {
        if (!body.isActiveAndEnabled)
        {
            return;
        }

        // Hidden cars (NoBody) and cars with no private speed are not moved.
        if (body.NoBody || body.GetPrivateSpeedPer() <= 0)
        {
            return;
        }

        body.SetSpeed( mBtlTrain.GetAdd(), NowSpeedPer(), t);

        // The car with m_OrgNo 0 writes its adjusted acceleration back to the formation. Cars are
        // updated from index 0 upward, so later cars read that value in the same frame.
        if ( body.m_OrgNo == 0 )
        {
            mBtlTrain.SetAdd( body.m_Add, 0.0f );
        }

//-------------------------------------------------
//  個人分をアップデート
//-------------------------------------------------
        body.TrainBodyUpdate( t );
//-------------------------------------------------
//  前回のフラグをコピー
//-------------------------------------------------
        for (int i = 0; i < 2; i++)
        {
            // The copy is overwritten for each car, so after the loop it holds the flags of the
            // last car updated.
            m_OldTrainBtlFlg.Set(i, body.m_TrainBtlFlg.GetFlg(i));
        }

        body.OutRunProc(t);

    }

    private void UpDateBodyParam_NoSync(TrainBody body, float t)
    {
        body.UpDateBodyParam_NoSync(t);
    }

    private void LateUpdateTrainBody( TrainBody body, float t)
    {
        body.LateUpdateProc(t );
    }

    private void LateUpdate_Sync_TrainBody(TrainBody body, float t)
    {
        body.LateUpdateProc_Sync(t);
    }

//*************************************************************************************************
//  現在速度の更新
//*************************************************************************************************
    private void UpdateNowSpeedPer( float update_speed )
    {
        // The sign of the train level decides whether the uphill or the downhill factor scales it
        // into lv.
        lv_per = mBtlTrain.GetTrainLv();
        if ( lv_per > 0.0f )
        {
            lv = lv_per * mBtlTrain.OrgInfo.GetUpHill();
            if (BodyList[0].IsOneWheelDrift()) {
                lv_per *= 0.9f;
            }
            if (BodyList[0].mTrainBodyData.RainRate > 0) {
                lv_per *= mBtlTrain.OrgInfo.pNotch_Info.RainHill;
            }
        }
        else
        {
            lv = lv_per * mBtlTrain.OrgInfo.GetDownHill();
            if (BodyList[0].IsOneWheelDrift())
            {
                lv_per *= 1.03f;
            }
            if (BodyList[0].mTrainBodyData.RainRate > 0)
            {
                lv_per *= mBtlTrain.OrgInfo.pNotch_Info.RainDown;
            }
        }
        // Slope factor. For example, lv 5 gives 0.95, slowing the train, and lv -3 gives 1.03.
        lv_per = ( 1.0f - lv * 0.01f );
        // Product of the formation rate, speed-up, clash slow-down and both drift multipliers.
        now_speed_per = mBtlTrain.GetAddPer() * mBtlTrain.m_SpeedUpFrame.Get() * mBtlTrain.m_ClashDownFrame.Get() * DriftAddPer() * Drift2Per();
        //-------------------------------------------------
        //  稲妻フルノッチ
        //-------------------------------------------------
        if (mBtlTrain.ChkFlg( Bit32_Btl.Btl_FLG_LIGHTNINGFULLNOTCH ) )
        {
            // The part of the formation acceleration above LightningFullNotch_Speed, times 0.1 and
            // capped at LightningFullNotch_Per, is passed to LightningFullPer in eSub mode over
            // 0.1. For example, 120 against 100 gives 2, which a cap of 1.5 lowers to 1.5.
            spd_sub =
                ( mBtlTrain.m_TrainOrg_Add - mBtlTrain.OrgInfo.pNotch_Info.LightningFullNotch_Speed ) * 0.1f;
            if (spd_sub > 0f) {
                if ( spd_sub > mBtlTrain.OrgInfo.pNotch_Info.LightningFullNotch_Per )
                {
                    spd_sub = mBtlTrain.OrgInfo.pNotch_Info.LightningFullNotch_Per;
                }
                LightningFullPer.MathChangeEnd(cInter.eInter.eSub, spd_sub, 0.1f, false);
            }
        }
        // The bonus is added while the flag is set and also while LightningFullPer is still easing
        // after it ends.
        if (mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_LIGHTNINGFULLNOTCH) || !LightningFullPer.IsStop())
        {
            LightningFullPer.UpDate( update_speed);
            now_speed_per += LightningFullPer.Get();
        }
    }

    //  速度演算 機　能：速度を管理する
    public float NowSpeedPer()
    {
        return now_speed_per;
    }

    //  速度演算 機　能：速度を管理する
    public void UpdateNowSpeed()
    {
        // Combines formation acceleration, multiplier product and slope factor into the value
        // GetSpeed returns.
        now_speed = mBtlTrain.GetAdd() * NowSpeedPer() * lv_per;
    }
    //  速度演算 機　能：速度を管理する
    public float GetSpeed()
    {
        return now_speed;
    }

    public float GetNowLv()
    {
        return lv_per;
    }
    private void ChkLastTrainNo()
    {
        // Scanning stops at the first car with no private speed, so a stop in the middle hides
        // every car behind it. For example, rates 1, 1, 0, 1 give 1. When the first car is
        // stopped, the result stays 0.
        mLastTrain = 0;
        for (int i = 0; i < BodyList.Length; i++)
        {
            if (BodyList[i].GetPrivateSpeedPer() <= 0f)
            {
                break;
            }
            mLastTrain = i;
        }
    }

    //  尻尾ライトのクリア
    public void ClearTail()
    {
        //---------------------------------------------
        //  尻尾ライトオフ
        //---------------------------------------------
        for (int i = 0; i < BodyList.Length; i++)
        {
            // Cars without body data are skipped. Both trail line sets are cleared on the rest.
            if ( BodyList[i].mTrainBodyData != null)
            {
                for (int j = 0; j < BodyList[i].mTrainBodyData.TailLight.Length; j++)
                {
                    BodyList[i].mTrainBodyData.TailLight[j].Clear();
                }

                for( int j = 0; j < BodyList[i].mTrainBodyData.TailLightLocal.Length; j++)
                {
                    BodyList[i].mTrainBodyData.TailLightLocal[j].ClearMesh();
                }
            }
        }
    }

    //  編成初期位置
    public void InitPos()
    {
//----------------------------------------
//  レール戻す
//----------------------------------------
        if (!SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(2u))
        {
            // The acceleration is reset unless game manager flag 2u is set.
            mBtlTrain.InitAdd();
        }
        // NO_RUN is cleared only here, which lets the trailer stop in UpdateInit fire again after
        // a reset.
        mBtlTrain.SetFlg( ( Bit32_Btl.Btl_FLG_NO_RUN | Bit32_Btl.Btl_FLG_OUTRUN | Bit32_Btl.Btl_FLG_OLD_OUTRUN | Bit32_Btl.Btl_FLG_BRIDGE ), false);

        InitDriftParam();

        for ( int i = 0; i < BodyList.Length; i++ )
        {
            BodyList[i].InitRailBank();
        }

        RailPos pos = new RailPos(SetTopRail, SetRailPos);
        // Placement stops here, so no car moves and tail lights stay as they were.
        if ( pos.r == null )
        {
            Debug.LogError( "RailPos Err!!" );
            return;
        }

        //  拡がり値入れ
        if ( IsBlockCheker )
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.ResetRailMgrPos( pos.r.Parent.RailIndex );
        }

        // The first car goes exactly on the start position. Every later car is placed relative to
        // the car before it, so the order of the loop matters.
        BodyList[0].InitRailPos( pos, 0.0f, null,null );

        for (int i = 1; i < BodyList.Length; i++)
        {
            // Gap from the previous car's back joint to this car's front joint. For example, 2.5 +
            // 2.5 places this car 5 units further along -Dir from the previous car's rear
            // front-wheel neighbour. Joint positions are passed in so the cars stay coupled.
            float hs = BodyList[i - 1].BW_BJ + BodyList[i].FW_FJ;
            pos = BodyList[i - 1].m_Track[1].FrontWheel.PrevWheel.GetRailPos( -hs * Dir );
            BodyList[i].InitRailPos( pos, BodyList[i].FW_FJ, BodyList[i - 1].pTrack(1).JointPos, BodyList[i - 1].DriftTrack.JointPos );
        }

//----------------------------------------
//  車両ごとの尻尾クリア
//----------------------------------------
        ClearTail();

//----------------------------------------
//  拡がり更新
//----------------------------------------
        if ( IsBlockCheker )
        {
            // The block check runs after every car is on its rail.
            BlockCheck();
            SingletonMonoBehaviour<cGameMgr>.Instance.LightCam.InitFlashObjectWaitTime();
        }
    }

    //  おそ入りフラグ
    public bool IsBack()
    {
        // Rear-entry state. The drift rail choice in ChkLeft_Rail and ChkRight_Rail flips while it
        // is set.
        return mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_REAR_ENTRY );
    }

    public void SetActiveTrackSound( bool flg, bool is_top_track_only )
    {
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].SetActiveTrackSound( flg, is_top_track_only);
        }
    }

    public void SetUpTrackSound()
    {
        // Every car's track sound is turned off, then only the first car's top track is turned
        // back on.
        SetActiveTrackSound(false, false);
        BodyList[0].SetActiveTrackSound(true, true);
    }

    public void Speed( float update_speed )
    {
        if ( mBtlTrain.m_Controll != BtlTrain.eControll.eMT )
        {
            // Without manual (MT) control, the notch drops to 0 and the train coasts.
            mBtlTrain.Notch = 0;
        }

        //  停止するまで減速
        if ( GetSpeed() > 0.0f )
        {
            // GetSpeed returns now_speed from the last UpdateNowSpeed. Speed never recomputes it,
            // so these checks use the value from before this call's changes.
            mBtlTrain.SumAdd(-SpeedDownParam * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);
        }

        //  アウトランだったら加速を停止
        OldAdd = mBtlTrain.m_TrainOrg_Add;

        //  先頭だけアウトラン
        if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_OUTRUN ) )
        {
            mBtlTrain.SumAdd( -mBtlTrain.OrgInfo.pNotch_Info.OutRun_Top * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);
        }

        //  進行車もアウトラン
        if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_OLD_OUTRUN ) )
        {
            // The penalty grows with the number of outrunning cars. For example, OutRun_Other 0.2,
            // three cars and an FPS factor of 1 take off 0.6.
            mBtlTrain.SumAdd( -mBtlTrain.OrgInfo.pNotch_Info.OutRun_Other * mBtlTrain.m_OutRunCnt * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);
        }

        //  どちらか一つでも限界以下まで出る
        if (mBtlTrain.ChkFlg( Bit32_Btl.Btl_FLG_OUTRUN | Bit32_Btl.Btl_FLG_OLD_OUTRUN ))
        {
            // A train that was at or above OutRun_Speed is held at that speed instead of being
            // dropped below it.
            if ( OldAdd >= mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed && GetSpeed() < mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed )
            {
                mBtlTrain.SetAdd( mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed, 0.0f);
            }
        }
        // 速度を下回らないように
        if(GetSpeed() < 0)
        {
            mBtlTrain.SetAdd(0, 0);
        }
    }

    public void SpeedAdd( float update_speed )
    {
        // Calling SpeedAdd means no brake, so Break is cleared even when an early return follows.
        mBtlTrain.Break = 0;

        //  ブレーキ後のダッシュ
        if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_NO_RUN ) )
        {
            return;
        }
        //  止まってないか?
        if (BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE, TrainBody.eTrailBtlFlg.eTBF_DOSAN_SKY, TrainBody.eTrailBtlFlg.eTBF_DOSAN_BOUND_F) ||
            BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY, TrainBody.eTrailBtlFlg.eTBF_HI_JUMP, TrainBody.eTrailBtlFlg.eTBF_HI_JUMP_NOW ) || BodyList[ 0 ].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_LV_JUMP ) )
        {
            return;
        }

        // Automatic notching for MT and CPU control. Tlk is the torque demand, for example Weight
        // 100, speed 40 and NoneTlk 1 give 60. The notch goes up one step when the next notch's
        // torque beats it and down one step when the current notch's torque falls short. Notch
        // never drops below 1 here.
        if ( mBtlTrain.m_Controll == BtlTrain.eControll.eMT ||
             mBtlTrain.m_Controll == BtlTrain.eControll.eCONT_CPU )
        {
            Tlk = mBtlTrain.OrgInfo.pNotch_Info.Weight - GetSpeed() * mBtlTrain.OrgInfo.GetNoneTlk();

            //  1ステップ上けるか？
            if ( mBtlTrain.Notch < mBtlTrain.OrgInfo.Notch_Cnt && mBtlTrain.OrgInfo.Tlk( mBtlTrain.Notch + 1 ) > Tlk )
            {
                mBtlTrain.Notch++;
            }

            //  戻すか?
            if ( mBtlTrain.Notch > 1 && mBtlTrain.OrgInfo.Tlk( mBtlTrain.Notch ) < Tlk)
            {
                mBtlTrain.Notch--;
            }
        }

        NotchMaxSpeed = mBtlTrain.OrgInfo.GetFullSpeed( mBtlTrain.Notch ) * mBtlTrain.m_GasTarbinPower;

        //  高速で走ってるうえ、フルノッチ(四捨五入で100)だったら何もしない
        if ( mBtlTrain.m_TrainOrg_Add >= NotchMaxSpeed )
        {
            if ( mBtlTrain.m_Controll == BtlTrain.eControll.eMT)
            {
            }
        }
        else
        {
            //---------------------------------------------------
            //  クラッシュ中はスピードアップしない
            //---------------------------------------------------
            if (!BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH, TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY))
            {
                //  限界凍度から今の速度で減算
                NotchPer = (1.0f - mBtlTrain.m_TrainOrg_Add / NotchMaxSpeed);
                if (BodyList[0].mTrainBodyData.RainRate > 0)
                {
                    NotchPer *= mBtlTrain.OrgInfo.pNotch_Info.RainAdd;
                }
                mBtlTrain.SumAdd( mBtlTrain.OrgInfo.GetAddBest() * NotchPer * mBtlTrain.OrgInfo.GetAdd( mBtlTrain.Notch ) * mBtlTrain.m_GasTarbinPower * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);

                // Speeding above LightningFullNotch_Speed within the release window after
                // BreakeRelease starts the lightning full notch. The window is then zeroed, so one
                // release triggers it at most once.
                if (mBtlTrain.m_Breake_ReleaseFrame > 0 &&
                    !mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_LIGHTNINGFULLNOTCH) &&
                    mBtlTrain.m_TrainOrg_Add > mBtlTrain.OrgInfo.pNotch_Info.LightningFullNotch_Speed)
                {
                    mBtlTrain.mLightningFullNotchTime = mBtlTrain.OrgInfo.pNotch_Info.LightningFullNotch_Frame;
                    mBtlTrain.SetFlg(Bit32_Btl.Btl_FLG_LIGHTNINGFULLNOTCH, true);
                    mBtlTrain.m_Breake_ReleaseFrame = 0;

                    PlayLightningFullNotch();
                }
            }
        }

        // Same outrun penalties and clamp as Speed, but the check uses the formation acceleration
        // itself instead of GetSpeed.
        OldAdd = mBtlTrain.m_TrainOrg_Add;

        //  先頭だけアウトラン
        if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_OUTRUN ) )
        {
            mBtlTrain.SumAdd(-mBtlTrain.OrgInfo.pNotch_Info.OutRun_Top * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);
        }

        //  進行車もアウトラン
        if ( mBtlTrain.ChkFlg(Bit32_Btl.Btl_FLG_OLD_OUTRUN ) )
        {
            mBtlTrain.SumAdd(-mBtlTrain.OrgInfo.pNotch_Info.OutRun_Other * mBtlTrain.m_OutRunCnt * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);
        }

            //  アウトランだったら加速を停止
        if ( OldAdd >= mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed && mBtlTrain.m_TrainOrg_Add < mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed )
        {
            mBtlTrain.SetAdd( mBtlTrain.OrgInfo.pNotch_Info.OutRun_Speed, 0.0f);
        }
    }

    public void Breake(float update_speed, float min = 0f)
    {
        // No braking while the first car is in a jump, flight or Dosan state.
        if (BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE, TrainBody.eTrailBtlFlg.eTBF_DOSAN_SKY, TrainBody.eTrailBtlFlg.eTBF_DOSAN_BOUND_F) ||
         BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY, TrainBody.eTrailBtlFlg.eTBF_HI_JUMP, TrainBody.eTrailBtlFlg.eTBF_HI_JUMP_NOW ) || BodyList[ 0 ].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_LV_JUMP ) )
        {
            return;
        }

        //  ブレーキしたらスロットルは初期化
        mBtlTrain.Notch = 0;

        if ( mBtlTrain.m_Controll == BtlTrain.eControll.eMT ||
             mBtlTrain.m_Controll == BtlTrain.eControll.eCONT_CPU )
        {
            // Other control modes keep their current Break, which scales the deceleration below.
            mBtlTrain.Break = BreakeCnt;
        }

        if ( GetSpeed() != 0f )
        {
            mBtlTrain.SetFlg(Bit32_Btl.Btl_FLG_BREAKE, true);
        }

        // For the first 0.5 of brake time, First_Breake is used, then Second_Breake. Either is
        // scaled by Break * 0.25, which is 1 for Break 4 and 2 for Break 8.
        mBtlTrain.m_Breake_Frame += update_speed;
        if ( mBtlTrain.m_Breake_Frame < 0.5f )
        {
            breake_add = -mBtlTrain.OrgInfo.pNotch_Info.First_Breake * mBtlTrain.Break * 0.25f * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS;
        }
        else
        {
            breake_add = -mBtlTrain.OrgInfo.pNotch_Info.Second_Breake * mBtlTrain.Break * 0.25f  * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS;
        }
        if (BodyList[ 0 ].mTrainBodyData.RainRate > 0)
        {
            breake_add *= mBtlTrain.OrgInfo.pNotch_Info.RainBreake;
        }

        mBtlTrain.SumAdd(breake_add, 0.0f);
        // Speed is recomputed before the minimum check so the clamp sees the braked value.
        UpdateNowSpeed();

        if ( GetSpeed() < min )
        {
            mBtlTrain.SetAdd( min, 0.0f);
        }
        // While braking, the front suspension re-arms every 0.3.
        FrontSuspentionTime -= update_speed;           
        if ( FrontSuspentionTime <= 0f )
        {
            //  サスペンションストローク設定
            SetFrontSuspention();
        }
    }

    public void BreakeRelease( float update_speed,bool is_sp )
    {
        //  ブレーキ解除フレームセット
        mBtlTrain.m_Breake_ReleaseFrame = 0.6f * 1;
        // Both suspension offsets ease to 0 over 0.3. The timers are zeroed so the next brake or
        // coast re-arms them at once.
        FTrack_Suspention.Set( cInter.eInter.eSub, 0f, 0.3f );
        BTrack_Suspention.Set( cInter.eInter.eSub, 0f, 0.3f );
        FrontSuspentionTime = 0f;
        BackSuspentionTime = 0f;

        //  ブレーキ解除音
        PlayBreakeOut();

        mBtlTrain.SetFlg(Bit32_Btl.Btl_FLG_BREAK_S | Bit32_Btl.Btl_FLG_BREAKE, false);

        mBtlTrain.Break = 0;

        // Compression drops by 50 plus a random 50 to 80, so 100 to 130. After a special brake
        // (is_sp) it drops three times as much, 300 to 390. It stops at 0, and compression
        // restarts once it falls below 3.
        if ( is_sp )
        {
            mBtlTrain.m_Comp -= ( 50f + UnityEngine.Random.Range( 50.0f, 80.0f ) ) * 3f;
        }
        else
        {
            mBtlTrain.m_Comp -= 50.0f + UnityEngine.Random.Range( 50.0f, 80.0f );
        }

        if ( mBtlTrain.m_Comp < 0.0f )
        {
            mBtlTrain.m_Comp = 0.0f;
        }

        if ( mBtlTrain.m_Comp < 3.0f && !mBtlTrain.CompFlg )
        {
            mBtlTrain.CompFlg = true;
        }
    }

    public void BreakeSP(float update_speed )
    {
        //  止まってないか?
        if (BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE, TrainBody.eTrailBtlFlg.eTBF_DOSAN_SKY, TrainBody.eTrailBtlFlg.eTBF_DOSAN_BOUND_F) ||
         BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY, TrainBody.eTrailBtlFlg.eTBF_HI_JUMP, TrainBody.eTrailBtlFlg.eTBF_HI_JUMP_NOW) || BodyList[0].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_LV_JUMP))
        {
            return;
        }

        //  ブレーキしたらスロットルは初期化
        mBtlTrain.Notch = 0;

        if ( mBtlTrain.m_Controll == BtlTrain.eControll.eMT ||
             mBtlTrain.m_Controll == BtlTrain.eControll.eCONT_CPU )
        {
            // Uses the special brake count. The deceleration below does not use Break.
            mBtlTrain.Break = SPBreakeCnt;
        }

        if ( GetSpeed() != 0f )
        {
            mBtlTrain.SetFlg( Bit32_Btl.Btl_FLG_BREAK_S | Bit32_Btl.Btl_FLG_BREAKE, true);
        }

        // Fixed deceleration per call, with no time phases and no Break scaling, so it stays the
        // same however long the brake is held.
        breake_add = -mBtlTrain.OrgInfo.pNotch_Info.SpBreake * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS;
        if (BodyList[ 0 ].mTrainBodyData.RainRate > 0)
        {
            breake_add *= mBtlTrain.OrgInfo.pNotch_Info.RainBreake;
        }

        mBtlTrain.SumAdd(breake_add, 0.0f);

        // The zero clamp reads GetSpeed, which this method does not recompute.
        if ( GetSpeed() < 0f )
        {
            mBtlTrain.SetAdd( 0.0f, 0.0f);
        }
    FrontSuspentionTime -= update_speed;           
    if ( FrontSuspentionTime <= 0f )
    {
            //  サスペンションストローク設定
    SetFrontSuspention();
    }
    }

    public void CPUSpeedAdd( float update_speed,float max,float len )
    {
        // The target speed is converted by DSpeed before it is compared with the formation
        // acceleration.
        max = SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed( max );

        // The divisor gets smaller with distance: 6 under 300, 4 under 400, 2 beyond. For example,
        // an AddBest of 0.6 gives 0.1 per step up close and 0.3 far away.
        if ( len < 300f )
        {
            CPUAddPer.ChangeEnd( cInter.eInter.eAddSub, 6f, 1f );
            mBtlTrain.SumAdd(mBtlTrain.OrgInfo.GetAddBest() / CPUAddPer.Get() * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);

        }
        else if ( len < 400f )
        {
            CPUAddPer.ChangeEnd(cInter.eInter.eAddSub, 4f, 1f);
            mBtlTrain.SumAdd(mBtlTrain.OrgInfo.GetAddBest() / CPUAddPer.Get() * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);
        }
        else
        {
            CPUAddPer.ChangeEnd(cInter.eInter.eAddSub, 2f, 1f);
            mBtlTrain.SumAdd(mBtlTrain.OrgInfo.GetAddBest() / CPUAddPer.Get() * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);
        }

        //  速度オーバー防止
        if ( mBtlTrain.m_TrainOrg_Add > max )
        {
            mBtlTrain.SetAdd( max, 0.0f);
        }

    }

    public void CPUBreake(float update_speed, float min_spd,float len)
    {
        min_spd = SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed( min_spd );
        // Distance bands for braking: divisor 4 under 200, 3 under 300, 2 beyond. First_Breake is
        // divided by the eased divisor, so braking is strongest at long range.
        if ( len < 200f )
        {
            CPUBreakePer.ChangeEnd(cInter.eInter.eAddSub, 4f, 1f);
            mBtlTrain.SumAdd(-(mBtlTrain.OrgInfo.pNotch_Info.First_Breake / CPUBreakePer.Get()) * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);

        }
        else if ( len < 300f )
        {
            CPUBreakePer.ChangeEnd(cInter.eInter.eAddSub, 3f, 1f);
            mBtlTrain.SumAdd(-(mBtlTrain.OrgInfo.pNotch_Info.First_Breake / CPUBreakePer.Get()) * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);
        }
        else
        {
            CPUBreakePer.ChangeEnd(cInter.eInter.eAddSub, 2f, 1f);
            mBtlTrain.SumAdd(-(mBtlTrain.OrgInfo.pNotch_Info.First_Breake / CPUBreakePer.Get()) * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS, 0.0f);
        }

        //  速度下回り防止
        if ( mBtlTrain.m_TrainOrg_Add < min_spd )
        {
            mBtlTrain.SetAdd( min_spd, 0.0f);
        }

    }

    ///**********************************************************************************
    /// シェイク調整
    ///**********************************************************************************/
    private void Set_Sheake( float per )
    {
        // The shake starts from its current value, so a restart does not jump. per scales each
        // step's size.
        float now = CamShake.Get();
        CamShake.Set( 0, cInter.eInter.eSub2, now, -0.75f * per, 2.0f );
        CamShake.Set( 1, cInter.eInter.eAddSub, 0.5f * per, 2.0f );
        CamShake.Set( 2, cInter.eInter.eAddSub, -0.25f * per, 2.0f );
        CamShake.Set( 3, cInter.eInter.eAddSub, 0f, 2.0f );
        CamShake.SetLoop( false );
        CamShake.ReStart( );
    }

    ///**********************************************************************************
    /// 土讃線ジャンプ
    ///**********************************************************************************/
    private bool Dosan_R()
    {
        // Starts a 180 countdown that UpdateInit lowers. While it runs, the top car can trigger
        // the Dosan jump.
        m_Dosan_R_Frame = 180.0f;
        return true;
    }
    private bool Dosan_L()
    {
        m_Dosan_L_Frame = 180.0f;
        return true;
    }
    /// <summary>
    /// Sets both countdowns to the same value. 0 ends the Dosan window at once.
    /// </summary>
    private void Dosan( float f )
    {
        m_Dosan_R_Frame = f;
        m_Dosan_L_Frame = f;
    }

    /// <summary>
    /// Enables the Dosan state on every car. It always returns false.
    /// </summary>
    private bool Dosan_Jump()
    {
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].SetBtlFlg( TrainBody.eTrailBtlFlg.eTBF_DOSAN_ENABLE, true);
        }
        return false;
    }
    ///**********************************************************************************
    /// 左レールへ
    ///**********************************************************************************/
    public bool ChkLeft_Rail( int train_no ,float pad_y,bool no_speed = false,int drift_track = -1)
    {
        //  止まってないか?
        if ( !no_speed && IsSpeedMin( train_no ) )
        {
            return false;
        }
        //  切り替えか、ジャンプ中だったら切り替えない
        if ( BodyList[ train_no ].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_CNG_F_TRACK, TrainBody.eTrailBtlFlg.eTBF_CNG_B_TRACK ) ||  BodyList[ train_no ].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_JMP_F_TRACK, TrainBody.eTrailBtlFlg.eTBF_JMP_B_TRACK ) )
        {
            return false;
        }
        //  ワンシステムなら切り替えない
        if ( BodyList[train_no].IsOneWheelDrift() || pad_y < 0f )
        {
            OneWheelDrift_L( train_no, no_speed );
            return false;
        }

        int drift_rail_no = 0;

        //  ドリフトして後輪から外に出てるよ
        if ( BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT ) && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_L_MOVE ) )
        {
            drift_rail_no = 1;
        }

        //  列車の向きと列車の立ち位置を見て左右どちらのレールを求めるか
        //  おそいり
        if ( IsBack() && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT ) && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BL_MOVE ) )
        {
            drift_rail_no = 1;
        }
        else if ( !IsBack() && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT ) &&  BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BL_MOVE ) )
        {
            drift_rail_no = 0;
        }
        //  普通に進行しているとき
        else if ( IsBack() && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT ) &&  BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_L_MOVE ))
        {
            drift_rail_no = 0;
        }
        else if ( !IsBack() && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT ) && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_L_MOVE ))
        {
            drift_rail_no = 1;
        }
        else
        {

            //  入力があるとき
            if ( pad_y > 0f )
            {
                drift_rail_no = 1;
            }

            if ( drift_track >= 0 && drift_track <= 1 )
            {
                drift_rail_no = drift_track;
            }

            //  後向きだったら反転
            if ( IsBack() )
            {
                if ( drift_rail_no == 1 )
                {
                    drift_rail_no = 0;
                }
                else
                {
                    drift_rail_no = 1;
                }
            }
        }

        //  レールを内輪にとる
        if ( BodyList[ train_no ].ChkLeft_Rail( drift_rail_no) )
        {
            to_rail_pos = BodyList[ train_no ].ToDriftRailLine;

            bool is_drift2 = false;
            // Default move time is 80% of ChangeFrame. The top-track and drift-jump cases use the
            // full ChangeFrame.
            float change_frame = mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame * 0.8f;
            //  先頭レールだったら切り替え
            if ( drift_rail_no == GetTopTrack() )
            {
                //  先頭の車両だったらドリフト2
                if ( train_no == GetTopBody() )
                {
                    is_drift2 = true;
                    if (BodyList[train_no].IsOneWheelDrift())
                    {
                        BodyList[ train_no ].FrontMoveX(0f, change_frame, cInter.eInter.eFlat);
                    }
                }

                change_frame = mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame;

                //  先頭レールに移ってるよフラグをセット
                BodyList[ train_no ].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_L_MOVE, true);

                //  後ろ輪から移ってたら次の車にドリフト開始処理を伝達
                if ( BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BL_MOVE) )
                {
                    BodyList[ train_no ].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END, true);

                    //  多分後ろ向きだったときように..
                    if ( IsBack() )
                    {
                        if ( train_no > 0 )
                        {
                            SetTrainDrift( train_no - 1, 0, false, change_frame, 0.0f, true, 1, true );
                        }
                    }
                    else
                    {
                        if ( BodyList.Length > (train_no + 1 ) )
                        {
                            SetTrainDrift(train_no + 1, 1, false, change_frame, 0.0f, true, -1, true );
                        }
                    }
                }
            }
            //  ドリフトジャンプ
            else if ( pad_y > 0.0f )
            {
                is_drift2 = true;
                change_frame = mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame;

                //  後輪から移行したとき
                if ( BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BR_MOVE ))
                {
                    if (train_no == GetTopBody())
                    {
                        SetDrift2();
                    }

                    BodyList[ train_no ].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END, TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END, true);
                }
                else
                {
                    BodyList[ train_no ].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BL_MOVE, TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END, true);
                }

                //  多分後ろ向きだったときように..
                if ( IsBack() )
                {
                    if ( train_no > 0 )
                    {
                        SetTrainDrift( train_no - 1, 1, false, change_frame, 0.0f, false, 1, true );
                    }
                }
                else
                {
                    if ( BodyList.Length > ( train_no + 1 ) )
                    {
                        SetTrainDrift(train_no + 1, 0, false, change_frame, 0.0f, false, -1, true );
                    }
                }
            }
            else
            {
                // Plain move: the neighbour gets a back-track transfer unless this car came from
                // the back-right, which finishes both transfers instead.
                bool is_back = true;
                //  後輪から移行したとき
                if ( BodyList[ train_no ].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_BR_MOVE ) )
                {
                    is_back = false;
                    if (train_no == GetTopBody())
                    {
                        SetDrift2();
                    }

                    BodyList[ train_no ].SetBtlFlg( TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END, TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END, true);
                }

                //  多分後ろ向きだったときように..
                if ( IsBack() )
                {
                    if ( train_no > 0 )
                    {
                        SetTrainDrift( train_no - 1, 1, false, change_frame, 0.0f, is_back, 1, true );
                    }
                }
                else
                {
                    if ( BodyList.Length > ( train_no + 1 ) )
                    {
                        SetTrainDrift( train_no + 1, 0, false, change_frame, 0.0f, is_back, -1, true );
                    }
                }
            }

            if (train_no != GetTopBody())
            {
                // Cars other than the top car move faster. For example, a ChangeFrame of 10 gives
                // 7.5 in the top-track case and 10 * 0.8 * 0.75 = 6 in the plain case.
                change_frame *= 0.75f;
            }

            BodyList[ train_no ].ToDriftRailLine = to_rail_pos;
            // -1 marks a move to the left. ChkRight_Rail passes 1.
            BodyList[ train_no ].SetToRail( drift_rail_no, -1, is_drift2, change_frame, mBtlTrain.OrgInfo.pNotch_Info.Jump );
            return true;
        }

        return false;
    }

    //  編成分の右ドリフト					機　能：編成横移動処理
    public bool ChkRight_Rail(int train_no, float pad_y, bool no_speed = false, int drift_track = -1)
    {
        //  止まってないか?
        if (!no_speed && IsSpeedMin(train_no ) )
        {
            return false;
        }

        //  切り替えか、ジャンプ中だったら切り替えない
        if ( BodyList[ train_no ].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_CNG_F_TRACK, TrainBody.eTrailBtlFlg.eTBF_CNG_B_TRACK ) ||  BodyList[ train_no ].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_JMP_F_TRACK, TrainBody.eTrailBtlFlg.eTBF_JMP_B_TRACK ) )
        {
            return false;
        }

        //  ワンシステムなら切り替えない
        if ( BodyList[train_no].IsOneWheelDrift() || pad_y < 0f )
        {
            OneWheelDrift_R(train_no, no_speed);
            return false;
        }

        int drift_rail_no = 0;

        //  ドリフトして後輪から外に出てるよ
        if ( BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT ) && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_R_MOVE ) )
        {
            drift_rail_no = 1;
        }

        //  列車の向きと列車の立ち位置を見て左右どちらのレールを求めるか
        //  おそいりドリフト中って事で
        if ( IsBack() && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT ) &&  BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BR_MOVE ))
        {
            drift_rail_no = 1;
        }
        else if ( !IsBack() && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT ) &&  BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BR_MOVE ))
        {
            drift_rail_no = 0;
        }
        //  普通に進行しているとき
        else if ( IsBack() && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT ) &&  BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_R_MOVE ) )
        {
            drift_rail_no = 0;
        }
        else if ( !IsBack() && BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DRIFT ) &&  BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_R_MOVE ) )
        {
            drift_rail_no = 1;
        }
        else
        {

            //  入力があるとき
            if ( pad_y > 0f )
            {
                drift_rail_no = 1;
            }

            if ( drift_track >= 0 && drift_track <= 1 )
            {
                drift_rail_no = drift_track;
            }

            //  後向きだったら反転
            if ( IsBack() )
            {
                if ( drift_rail_no == 1 )
                {
                    drift_rail_no = 0;
                }
                else
                {
                    drift_rail_no = 1;
                }
            }
        }

        //  レールを内輪にとる			機　能：編成が内輪差に統一に曲がる様にする
        if ( BodyList[ train_no ].ChkRight_Rail( drift_rail_no) )
        {
            to_rail_pos = BodyList[ train_no ].ToDriftRailLine;

            bool is_drift2 = false;
            float change_frame = mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame * 0.8f;
            //  先頭レールだったら切り替え
            if ( drift_rail_no == GetTopTrack() )
            {
                //  先頭の車両だったらドリフト2
                if ( train_no == GetTopBody() )
                {
                    is_drift2 = true;

                    if (BodyList[train_no].IsOneWheelDrift())
                    {
                        BodyList[ train_no ].FrontMoveX(0f, change_frame, cInter.eInter.eFlat);
                    }
                }

                change_frame = mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame;

                //  先頭レールに移ってるよフラグをセット
                BodyList[ train_no ].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_R_MOVE, true);

                //  後ろ輪から移ってたら次の車にドリフト開始処理を伝達
                if ( BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BR_MOVE) )
                {
                    BodyList[ train_no ].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END, true);

                    //  多分後ろ向きだったときように..
                    if ( IsBack() )
                    {
                        if ( train_no > 0 )
                        {
                            SetTrainDrift( train_no - 1, 0, false, change_frame, 0.0f, true, -1, true );
                        }
                    }
                    else
                    {
                        if ( BodyList.Length > ( train_no + 1 ) )
                        {
                            SetTrainDrift(train_no + 1, 1, false, change_frame, 0.0f, true, 1, true );
                        }
                    }
                }
            }
            //  ドリフトジャンプ
            else if ( pad_y > 0.0f )
            {
                change_frame = mBtlTrain.OrgInfo.pNotch_Info.ChangeFrame;
                is_drift2 = true;

                //  後輪から移行したとき
                if ( BodyList[ train_no ].ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BL_MOVE ))
                {
                    if (train_no == GetTopBody())
                    {
                        SetDrift2();
                    }
                    BodyList[ train_no ].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END, TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END, true);
                }
                else
                {
                    BodyList[ train_no ].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_BR_MOVE, TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END, true);
                }

                //  多分後ろ向きだったときように..
                if ( IsBack() )
                {
                    if ( train_no > 0 )
                    {
                        SetTrainDrift( train_no - 1, 1, false, change_frame, 0.0f, false, -1, true );
                    }
                }
                else
                {
                    if ( BodyList.Length > ( train_no + 1 ) )
                    {
                        SetTrainDrift( train_no + 1, 0, false, change_frame, 0.0f, false, 1, true );
                    }
                }
            }
            else
            {
                bool is_back = true;
                //  後輪から移行したとき
                if ( BodyList[ train_no ].ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_BL_MOVE ) )
                {
                    is_back = false;
                    if (train_no == GetTopBody())
                    {
                        SetDrift2();
                    }

                    BodyList[ train_no ].SetBtlFlg( TrainBody.eTrailBtlFlg.eTBF_BR_COMP_TO_END, TrainBody.eTrailBtlFlg.eTBF_BL_COMP_TO_END, true);
                }

                //  多分後ろ向きだったときように..
                if ( IsBack() )
                {
                    if ( train_no > 0 )
                    {
                        SetTrainDrift( train_no - 1, 1, false, change_frame, 0.0f, is_back, -1, true );
                    }
                }
                else
                {
                    if ( BodyList.Length > ( train_no + 1 ) )
                    {
                        SetTrainDrift( train_no + 1, 0, false, change_frame, 0.0f, is_back, 1, true );
                    }
                }
            }

            if (train_no != GetTopBody())
            {
                change_frame *= 0.75f;
            }

            BodyList[ train_no ].ToDriftRailLine = to_rail_pos;
            BodyList[ train_no ].SetToRail( drift_rail_no, 1, is_drift2, change_frame, mBtlTrain.OrgInfo.pNotch_Info.Jump );
            return true;
        }

        return false;
    }

    //  ドリフト2の実行					機　能：ドリフト２演出を呼び出す
    private void SetDrift2()
    {
        // Sets the formation's one-wheel start pulse, which UpdateInit copies to every car and
        // clears. It also plays the back-drift sound.
        SetDrift2( 1.0f );
        mBtlTrain.SetFlg(Bit32_Btl.Btl_FLG_ONE_WEEL_START, true);
        PlayBackDrift();
    }

    //  編成分のワンシステムドリフト		機　能：編成横移動処理
    private bool OneWheelDrift_R( int train_no ,bool no_speed = false)
    {
        //  止まってないか?
        if ( IsSpeedMin(train_no ) )
        {
            return false;
        }

        return BodyList[ train_no ].OneWheelDrift_R();
    }

    private bool OneWheelDrift_L( int train_no, bool no_speed = false)
    {
        //  止まってないか?
        if ( IsSpeedMin( train_no ) )
        {
            return false;
        }

        return BodyList[ train_no ].OneWheelDrift_L();
    }

    private bool IsSpeedMin( int train_no )
    {
        // True when the saved speed is within GameSpeed of zero on either side, 0 included. For
        // example, with GameSpeed 1, both 0.5 and -0.5 count as stopped and 1 does not.
        if (( BodyList[ train_no ].SaveSpeed >= 0f && BodyList[ train_no ].SaveSpeed < SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed() ) || ( BodyList[ train_no ].SaveSpeed <= 0 && BodyList[ train_no ].SaveSpeed > -SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed()))
        {
            return true;
        }
        return false;
    }

    public void SetTrainLvJumpPer( float per ) {
        LvJumpPer = per;
    }

    public void EventJump(event_data p)
    {
//----------------------------------------
//  指定速度から割合て
//----------------------------------------
        if (LvJumpPer > 0f)
        {
            // A set LvJumpPer scales the event's height (param[2]) and time (param[3]) directly,
            // whatever the current speed.
            SetTrainJump(0, p.param[2] * LvJumpPer, p.param[3] * LvJumpPer);
            return;
        }
        float now = SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(GetSpeed());
        // At or below the event's lower speed (param[0], km/h) there is no jump.
        if (now <= p.param[0])
        {
            return;
        }

        // Position of the speed between param[0] and param[1], capped at 1.25. For example, 60 and
        // 100 with a speed of 90 give 0.75, and a speed of 120 gives 1.5, capped to 1.25.
        float per = (now - p.param[0]) / (  p.param[1] - p.param[0]);
        if (per > 1.25f) {
            per = 1.25f;
        }

//----------------------------------------
//  そのまま
//----------------------------------------
        SetTrainJump( 0, p.param[2] * per, p.param[3] * per );
    }

    public void SetTrainJump(int train_no, float jump_h, float jump_sec)
    {
        // LV_JUMP makes SpeedAdd, Breake and BreakeSP return early while the jump lasts. The back
        // of the car follows the front wheel's current rail and wheel length.
        BodyList[ train_no ].SetBtlFlg( TrainBody.eTrailBtlFlg.eTBF_LV_JUMP, true );
        BodyList[train_no].SetFrontJump(jump_h, jump_sec, true, true );

        BodyList[ train_no ].SetBackJumpRail( jump_h, jump_sec, BodyList[ train_no ].pTrack( 0 ).FrontWheel.NowRail, BodyList[ train_no ].pTrack( 0 ).FrontWheel.WheelLength );
    }

    public bool SetTrainDrift( int train_no, int track_no, bool jump_flg, float move_frame, float jump_h, bool is_back_track ,int dir, bool is_search)
    {
        // A track copying a parent track is not moved itself. Only a front track with a back-track
        // transfer turns its front drift into a back drift.
        if ( BodyList[ train_no ].pTrack( track_no ).CopyParentTrack != null )
        {
            if ( track_no == 0 & is_back_track)
            {
                BodyList[train_no].FrontDrift_To_BackDrift( 180.0f, jump_flg, move_frame, jump_h, is_back_track ,dir);
                return true;
            }
            return false;
        }

        bool is_drift = false;

        // The sign of dir picks the right or left check. A dir of 0 checks neither and counts as
        // no drift.
        if (dir > 0) { 
            is_drift = BodyList[train_no].ChkRight_Rail(track_no );
        }
        else if (dir < 0) {
            is_drift = BodyList[train_no].ChkLeft_Rail(track_no);
        }

        //  なんか振られてジャンプドリフトできるとき
        if ( is_drift )
        {
            //  そいつ1輪目だったら
            BodyList[train_no].SetToRail(track_no, dir, jump_flg, move_frame, jump_h );

            if ( track_no == 0 & is_back_track)
            {
                BodyList[train_no].FrontDrift_To_BackDrift(180.0f, jump_flg, move_frame, jump_h, is_back_track,dir);
                return true;
            }

            // A back-track transfer from a rear track passes to the next car, which searches from
            // its front track. The drift can thus run down the formation one car at a time.
            if ( track_no > 0 & is_back_track && train_no < BodyList.Length - 1 )
            {
                BodyList[train_no + 1].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT, true);
                BodyList[train_no + 1].SearchDrift( 0, 60f, jump_flg, move_frame, jump_h, is_back_track, dir );
            }

            return true;
        }

        //  ドリフトできないとき
        if ( is_search )
        {
            // When the rail is refused, is_search lets the car keep looking for a drift rail on
            // the same track.
            BodyList[train_no].SearchDrift( track_no, 60f, jump_flg, move_frame, jump_h, is_back_track, dir );
        }

        return false;
    }

    //  窓開け雨
    public void SetWindowRain( int rain_pow )
    {
        // Passes the rain strength on to each car.
        for ( int i = 0; i < BodyList.Length; i++ )
        {
            BodyList[ i ].SetWindowRain( rain_pow );
        }
    }
    public void SetRainRate(float rain_pow)
    {
        for (int i = 0; i < BodyList.Length; i++)
        {
            BodyList[i].SetRainRate(rain_pow);
        }
    }
    public void CamModeChange( int cam_index )
    {
        // Needs the camera rig, which Init creates only with is_train_cam.
        mTrainCamPos.CamModeChange( cam_index );
    }

    public void UpdateTrainCam( Camera scene_cam ) {
        // Always passes the first car and its CamTargetPos, not GetCamTargetBody.
        mTrainCamPos.UpdateTrainCam(scene_cam, BodyList[0].CamTargetPos, BodyList[0]);
    }

    public void PlayBackDrift()
    {
        // Outside the outside camera (OutCamFlg), sounds go through the formation's TrainSound.
        // Otherwise they play as a one-shot on the top car's front track. This method does not
        // check StopTrainSound.
        if ( !SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null )
        {
            mTrainSound.PlayBackDrift();
            return;
        }
        // バックドリフトの音
        if ( GetTopTrainBody().pTrack( 0 ).BodySound != null)
        {
            GetTopTrainBody().pTrack( 0 ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BackDrift );
        }
    }

    private void PlayBreakeOut()
    {
        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }
        if (!SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null)
        {
            mTrainSound.PlayBreakeOut();
            return;
        }
        // ランダム変数
        int random = UnityEngine.Random.Range( 0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BrakeOut.Length );

        // ブレーキ解除音
        if ( GetTopTrainBody().pTrack( 0 ).BodySound != null)
        {
            GetTopTrainBody().pTrack( 0 ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BrakeOut[ random ] );
        }
    }

    public void PlayOneWheel()
    {
        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }
        if (!SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null)
        {
            mTrainSound.PlayOneWheel();
            return;
        }
        // 一輪走行の音
        if ( GetTopTrainBody().pTrack( 0 ).BodySound != null)
        {
            GetTopTrainBody().pTrack( 0 ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneTrack );
        }
    }

    public void PlayClash( int org_no )
    {
        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }
        if ( !SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null )
        {
            // The value drops with the car's position. For example, car 1 of 4 gives 1 - 1/4 =
            // 0.75.
            mTrainSound.PlayClash( 1.0f - (float)org_no / (float)BodyList.Length );
            return;
        }
        // クラッシュの音
        if ( BodyList[ org_no ].pTrack( 0 ).BodySound != null )
        {
            int random = UnityEngine.Random.Range( 0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Clash.Length );
            BodyList[ org_no ].pTrack( 0 ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Clash[ random ] );
        }
    }

    public void PlayLightningFullNotch()
    {
        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }
        if ( !SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null )
        {
            mTrainSound.PlayLightningFullNotch();
            return;
        }
        // 稲妻フルノッチの音
        if ( BodyList[ 0 ].pTrack( 0 ).BodySound != null )
        {
            int random = UnityEngine.Random.Range( 0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LFull.Length );
            BodyList[ 0 ].pTrack( 0 ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LFull[ random ] );
        }
    }

    public void PlayOneClash()
    {
        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }
        if ( !SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null )
        {
            mTrainSound.PlayOneClash();
            return;
        }
        // 一輪クラッシュの音
        if ( BodyList[ 0 ].pTrack( 0 ).BodySound != null )
        {
            int random = UnityEngine.Random.Range( 0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneClash.Length );
            BodyList[ 0 ].pTrack( 0 ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneClash[ random ] );
        }
    }

    public void PlayBodyHit_S()
    {
        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }
        if ( !SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null )
        {
            mTrainSound.PlayBodyHit_S();
            return;
        }
        // 車体接触(小)の音
        if ( BodyList[ 0 ].pTrack( 0 ).BodySound != null )
        {
            int random = UnityEngine.Random.Range( 0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_s.Length );
            BodyList[ 0 ].pTrack( 0 ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_s[ random ] );
        }
    }

    public void PlayBodyHit_M( int org_no, int track_no = 0 )
    {
        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }

        // Only formation 0 uses TrainSound here. Other formations always play on the car's own
        // track source.
        if ( TrainNo == 0 && !SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null)
        {
            mTrainSound.PlayBodyHit_M( org_no );
            return;
        }
        // 車体接触(中)の音
        if ( BodyList[ org_no ].pTrack( 0 ).BodySound != null )
        {
            int random = UnityEngine.Random.Range( 0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_m.Length );
            BodyList[ org_no ].pTrack( track_no ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_m[ random ] );
        }
    }
    public void PlayRainHit( int org_no ) {

        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }

        // As in PlayBodyHit_M, only formation 0 goes through TrainSound.
        if (TrainNo == 0 && !SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null )
        {
            mTrainSound.PlayRainHit(org_no);
            return;
        }
        // 雨の当たる音
        if ( BodyList[ org_no ].pTrack( 0 ).BodySound != null )
        {
            int random = UnityEngine.Random.Range( 0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RainHit.Length );
            BodyList[ org_no ].pTrack( 0 ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RainHit[ random ] );
        }
    }

    public void PlayJump( int org_no, int track_no )
    {
        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }
        // Only the first car uses TrainSound. Other cars play on the given track's source.
        if ( org_no == 0 && !SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null )
        {
            mTrainSound.PlayJump(  );
            return;
        }
        if ( BodyList[ org_no ].pTrack( track_no ).BodySound != null )
        {
            BodyList[ org_no ].pTrack( track_no ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Jump );
        }
    }

    public void PlayLideOn( int org_no )
    {
        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }
        // Same routing as PlayJump, using each car's front track.
        if ( org_no == 0 && !SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null )
        {
            mTrainSound.PlayLideOn();
            return;
        }
        if ( BodyList[ org_no ].pTrack( 0 ).BodySound != null )
        {
            BodyList[ org_no ].pTrack( 0 ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LideOn );
        }
    }

    public void PlayOneLideOn( int org_no )
    {
        if ( SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound )
        {
            return;
        }
        // Same routing as PlayLideOn, with the one-wheel clip.
        if ( org_no == 0 && !SingletonMonoBehaviour<cGameMgr>.Instance.OutCamFlg && mTrainSound != null )
        { 
            mTrainSound.PlayOneLideOn();
            return;
        }
        if ( BodyList[ org_no ].pTrack( 0 ).BodySound != null )
        {
            BodyList[ org_no ].pTrack( 0 ).BodySound.PlayOneShot( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneLideOn );
        }
    }
    public void SetFrontSuspention()
    {
        // Offset grows with speed. For example, speed 20 eases to -2 over 0.3. The timer then
        // waits 0.3 before Breake sets it again.
        FTrack_Suspention.Set( cInter.eInter.eSub, -GetSpeed() * 0.1f, 0.3f );
        FrontSuspentionTime = 0.3f;
    }

    public void SetBackSuspention()
    {
        // The back offset is half the front's: speed 20 eases to -1.
        BTrack_Suspention.Set( cInter.eInter.eSub, -GetSpeed() * 0.05f, 0.3f );
        BackSuspentionTime = 0.3f;
    }

    public void To920()
    {
        if ( mBtlTrain.OrgInfo != null )
        {
            // Applies only to the H4050 type and needs at least five cars. It shows cars 1 and 2
            // and hides cars 3 and 4, and since UpdateTrainBody skips NoBody cars, they also stop
            // moving.
            if ( mBtlTrain.OrgInfo.Org == Define.eOrg.H4050 )
            {
                mBtlTrain.GasTarbin();

                BodyList[ 1 ].SetDraw( true );
                BodyList[ 2 ].SetDraw( true );

                BodyList[ 3 ].NoBody = true;
                BodyList[ 3 ].SetDraw(false);
                BodyList[ 4 ].NoBody = true;
                BodyList[ 4 ].SetDraw(false);
            }
        }
    }

    public void Ret4050()
    {
        if ( mBtlTrain.OrgInfo != null )
        {
            // Reverses To920 for the H4050: cars 1 and 2 are hidden, and cars 3 and 4 are shown
            // and move again.
            if ( mBtlTrain.OrgInfo.Org == Define.eOrg.H4050 )
            {
                mBtlTrain.GasTarbin();

                BodyList[ 1 ].SetDraw( false );
                BodyList[ 2 ].SetDraw( false );

                BodyList[ 3 ].NoBody = false;
                BodyList[ 3 ].SetDraw(true);
                BodyList[ 4 ].NoBody = false;
                BodyList[ 4 ].SetDraw(true);
            }
        }
    }
}
// ************************* △△△△▲　列車編成の実行クラス　▲△△△△▲ *************************
