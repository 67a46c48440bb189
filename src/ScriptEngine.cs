/*
 * Runs the scripts held by ParentMgr. Each frame UpdateScript polls input, then Put steps every
 * loaded, started and unfinished ScriptLine through its ScriptCmdList by calling UpDateScript,
 * which runs one command and returns false to go on to the next command in the same frame or true
 * to stop until the next frame. Inq is the one step that advances a line by a single command and
 * resets its per-command wait state, while GotoLabel, ReturnLabel, SearchCmdNext and NextChkPoint
 * move PutScliptNo for jumps. Commands act on trains, cameras, lights, sound, rails and UI mostly
 * through the cGameMgr singleton and mScriptCam, and the blur, background alpha, blind level and
 * ambient box alpha are cInter values that UpdateScript advances after the lines have run. Awake
 * must create the checker managers before UpdateScript uses them, and End removes the script
 * trains, resets the camera and destroys the front effect object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps all shared runtime state for script execution in one component: input latches,
/// interpolated visual values, the trains whose speed a script overrides, and the camera-mode
/// flags. Every line in ParentMgr.ComicList is stepped here, so a field written by one line's
/// command is seen by every other line in the same frame.
/// </summary>
public class ScriptEngine : ClassBase
{
    /// <summary>
    /// Supplies the lines to run (ComicList) and the event table (LoadComicList). UpdateScript
    /// returns at once while this or its ComicList is null, so no line advances and the
    /// interpolated values at the end of that method do not move either.
    /// </summary>
    public ComicMgr ParentMgr;
    /// <summary>
    /// Drives the view whenever ScCamTrain is negative: UpdateCam calls its UpdateCam, and the
    /// script camera commands reconfigure it.
    /// </summary>
    public ScriptCam mScriptCam;
    /// <summary>
    /// Created in Awake by CreateEventCheckMgr when not assigned. UpdateScript calls EventChkUpdate
    /// on it every frame once the battle has started and train 0 exists.
    /// </summary>
    public EventCheckerMgr mEventCheckerMgr;
    /// <summary>
    /// Receives train 0's top position each battle frame through StationChk.
    /// </summary>
    public StationCheckerMgr mStationCheckerMgr;
    /// <summary>
    /// A second instance of the EventCheckerMgr prefab, updated with CPUChkUpdate rather than
    /// EventChkUpdate.
    /// </summary>
    public EventCheckerMgr mCpuCheckerMgr;
    /// <summary>
    /// A third instance of the EventCheckerMgr prefab, updated with RainChkUpdate.
    /// </summary>
    public EventCheckerMgr mRainCheckerMgr;
    /// <summary>
    /// Interpolated alpha for BG. UpdateScript copies it to BG.alpha only while it is still moving,
    /// so the BG commands also write BG.alpha directly when they set it.
    /// </summary>
    public cInter BGAlpha = new cInter();
    /// <summary>
    /// Slots that SET_RAIL_BUFF_POS fills with a rail line's transform, indexed by a script
    /// parameter. The fixed-camera position commands read a slot, and ResetTransform re-initialises
    /// every slot when End runs.
    /// </summary>
    public Transform[] RailBuffPos;
    /// <summary>
    /// Parallel to RailBuffPos: holds the rail that owns the line stored in the same slot, whose
    /// BlockNo SET_KOTEI_CAM_POS uses. Both arrays must be at least as long as the highest slot
    /// index a script uses.
    /// </summary>
    public Rail[] BuffPosRail;

    /// <summary>
    /// Set on the frame the SpeedUp key goes down and kept until InitBtnWait. While it is set,
    /// UpdateScript waits for the release rather than another press.
    /// </summary>
    public bool PushWait;
    /// <summary>
    /// True only on the frame SpeedUp is released after PushWait. WAIT_PUSH, the BTN_GOTO jump and
    /// WAIT_PLAY_SE read it inside Put, and UpdateScript clears it after every line has run, so
    /// each line sees the same release in that frame.
    /// </summary>
    public bool PushBtn;
    /// <summary>
    /// Release of the StartKey this frame. When it is true, SkipProc runs and the push latch is not
    /// evaluated in that frame.
    /// </summary>
    public bool SkipBtn;
    /// <summary>
    /// Every Inq sets this to false, and WAIT_INQ blocks until it is true, so it only helps a
    /// waiting line if it is set after that line has advanced onto WAIT_INQ.
    /// </summary>
    public bool InqWait;
    /// <summary>
    /// Set by Inq when SpeedUp is still held as a line reaches WAIT_PUSH, or a WAIT_PLAY_SE whose
    /// Respons parameter is 0. The next release is then swallowed, so a press held over from the
    /// previous prompt does not also answer this one.
    /// </summary>
    public bool BtnNutoralWait;
    /// <summary>
    /// Index into mTrainOrg whose own camera UpdateCam uses. A value of -1 hands the view to
    /// mScriptCam, and only TRAIN_CAM sets any other value.
    /// </summary>
    public int ScCamTrain = -1;
    /// <summary>
    /// Trains whose added speed a CHG_SPEED command drives. Each frame UpdateScript advances every
    /// entry's speed value and applies it with SetAdd, and it drops an entry once that entry is
    /// null or its train has left script-speed mode.
    /// </summary>
    public List<ScriptTrain> mScriptTrainList = new List<ScriptTrain>();

    /// <summary>
    /// CompWaitLine is the line blocked on BTL_TRAIN until LoadTrainComp runs. The Inq call that
    /// advances that line clears it back to null.
    /// </summary>
    public ScriptLine CompWaitLine;
    /// <summary>
    /// Bit set built from the SCF_ constants, changed with SetFlg and tested with ChkFlg.
    /// </summary>
    public ulong ScriptEngineFlg;

    /// <summary>
    /// Full-screen background sprite. Awake shows it at alpha 1, and BG_ON_OFF, BG_IN_OUT and
    /// BG_COLOR change it.
    /// </summary>
    public UI2DSprite BG;
    //ブラー
    cInter BluerPow = new cInter();

    /// <summary>
    /// Copy of mSceneMgr.IsStartRain, taken when SET_SURPRISE_EFF_TIME hands rain control to the
    /// script (parameter 0 or positive).
    /// </summary>
    public bool Bk_Scene_Rain;

    /// <summary>
    /// Alpha of AMB_BOX_Color, which UpdateAMBBox sends to the sky object camera. Awake starts it
    /// at 0.
    /// </summary>
    cInter AMBBlackBoxAlpha = new cInter();
    /// <summary>
    /// Colour passed to mSkyObjectCam.SetColor. Only its alpha is ever changed, so its RGB stays
    /// the zero RGB of Color.clear.
    /// </summary>
    Color AMB_BOX_Color = Color.clear;
    //ダメージ
    public cInter BlindAtkPer = new cInter();
    //////////////////

    public int AudioTrainNo = -1;
    /// <summary>
    /// Plays one-shot clips for PLAY_TRAIN_AUDIO. While AudioTrainNo is a valid train index,
    /// UpdateScript moves this source to that train's top body position every battle frame.
    /// </summary>
    public AudioSource mScriptAudio;

    /// <summary>
    /// Written by TRAIN_OUTRUN: x from parameter 2, y from parameter 3, and z left at 0.
    /// </summary>
    public Vector3 SCOutrunPos;
    /// <summary>
    /// Written by TRAIN_OUTRUN: only z is set, from parameter 4.
    /// </summary>
    public Vector3 SCOutrunRot;
    /// <summary>
    /// Created lazily by CreateTakmis. UpdateCam keeps it at the camera's pose each frame, and End
    /// destroys it.
    /// </summary>
    public CamFrontTakmis mCamFrontTakmis;

    // Script engine flags
    const ulong SCF_CAM_OUT = 8ul;
    /// <summary>
    /// SCF_CAM_OUT and SCF_CAM_SCRIPT are separate single bits, so one SetFlg call with their OR
    /// clears both, as the OUT_CAM off branch and EndScriptCam do.
    /// </summary>
    const ulong SCF_CAM_SCRIPT = 8192ul;

    // Script commands handled here
    const int CMD_CHK_TRAIN_RAIL_BONE = 188;
    /// <summary>
    /// Command numbers handled in UpDateScript's switch alongside the Define.CMD_CTRL_ values. Case
    /// labels in a single switch must be distinct, so a new number here cannot equal any Define
    /// value already used as a case.
    /// </summary>
    const int CMD_STOP_TRAIN_UPDATE = 477;
    const int CMD_SET_MGR_FLAG = 412;
    const int CMD_OUT_CAM = 58;
    const int CMD_SET_SCRIPT_CAM = 315;
    const int CMD_SET_SCRIPT_CAM_EX = 272;
    const int CMD_SET_KOTEI_CAM = 282;
    const int CMD_SET_KOTEI_BLEND = 478;
    const int CMD_SET_CAM_PER = 274;
    const int CMD_SET_CAM_TARGET_PER = 275;
    const int CMD_SET_TARGET_TRACK = 483;
    const int CMD_CHANGE_CAM = 501;
    const int CMD_CHANGE_CAM_BODY = 537;
    const int CMD_BLIND_ATK = 468;
    const int CMD_SHOW_IN_LIGHT = 490;
    const int CMD_SHOW_LIGHT = 489;
    const int CMD_HIDE_LIGHT = 517;
    const int CMD_SET_LIGHT_MODE = 453;
    const int CMD_SHOW_D37_DECAL = 484;
    const int CMD_SHOW_D39_DECAL = 485;
    const int CMD_D39_FIRE = 494;
    const int CMD_D37_FIRE = 554;
    const int CMD_TO_920 = 535;
    const int CMD_PLAY_TRAIN_AUDIO = 496;
    const int CMD_STOP_TRAIN_AUDIO = 497;
    const int CMD_STOP_TRAIN_SOUND = 502;
    const int CMD_DECAL_SMOKE = 486;
    const int CMD_ADD_BTL_POINT = 157;
    const int CMD_CHK_BTL_POINT = 158;
    const int CMD_CHK_TRAIN_ACTION = 312;
    const int CMD_CHK_INPUT_DIR = 488;
    const int CMD_CREATE_TQ5000 = 529;
    const int CMD_SET_FLAGMENT_EFFECT = 530;
    const int CMD_CHG_TQ5000_FLAG_POS = 531;
    const int CMD_CREATE_EFFECT_CAM = 512;
    const int CMD_CHANGE_EFFECT = 513;
    const int CMD_CHANGE_NORMAL = 534;
    const int CMD_CHANGE_EFFECT_NO = 533;
    const int CMD_SET_POS_UPDATE = 542;
    const int CMD_EFFECT_FOG_DENSITY = 514;
    const int CMD_EFFECT_FOG_COLOR = 515;
    const int CMD_EFFECT_CAM_ALPHA = 516;
    const int CMD_USE_EFFECT_CAM = 518;
    const int CMD_USE_EFFECT_CAM_RGB = 519;
    const int CMD_EFFECT_CAM_RGB_SCALE = 520;
    const int CMD_EFFECT_CAM_NOISE = 526;
    const int CMD_EFFECT_GLITCH = 527;
    const int CMD_EFFECT_CAM_BLOCK_NOISE = 528;
    const int CMD_BLIND_FOG_DENSITY = 491;
    const int CMD_RAIL_NEXT_SORT = 487;
    const int CMD_TRAIN_CAM = 472;
    const int CMD_CAM_LENGTH = 276;
    const int CMD_CAM_OFFSET = 277;
    const int CMD_CAM_TARGET_OFFSET = 301;
    const int CMD_SET_RAIL_BUFF_POS = 248;
    const int CMD_SET_KOTEI_CAM_POS = 316;
    const int CMD_BLOCK_SET = 506;
    const int CMD_MOVE_BLOCK = 543;
    const int CMD_INIT_FLASH_WAIT = 507;
    const int CMD_SET_KOTEI_CAM_TARGET_POS = 250;

    /// <summary>
    /// True when the script camera's CamType is eCam_2Train.
    /// </summary>
    public bool Is2TrainCam()
    {
        return (mScriptCam.CamType == ScriptCam._eCamType.eCam_2Train);
    }
    /// <summary>
    /// Adds flg's bits when b is true and removes them otherwise. For example, with ScriptEngineFlg
    /// at 8200 (8 | 8192), SetFlg(8, false) leaves 8192.
    /// </summary>
    public void SetFlg(ulong flg, bool b = true)
    {
        if (b)
        {
            ScriptEngineFlg |= flg;
        }
        else
        {
            ScriptEngineFlg &= ~flg;
        }
    }
    /// <summary>
    /// True if any bit of flg is set, so a combined mask reports true when only one of its bits is
    /// on.
    /// </summary>
    public bool ChkFlg(ulong flg)
    {
        return ((ScriptEngineFlg & flg) != 0);
    }
    public void HideBG()
    {
        BG.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates the front effect object from its prefab under this transform, leaves it inactive,
    /// and does this only once; later calls return early.
    /// </summary>
    void CreateTakmis()
    {
        if (mCamFrontTakmis != null)
        {
            return;
        }
        mCamFrontTakmis = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/CamFrontEffectTak", transform).GetComponent<CamFrontTakmis>();
        mCamFrontTakmis.gameObject.SetActive(false);
    }
    /// <summary>
    /// Creates the object on demand first, so an alpha command works even before EFF_TAKMIS01 has
    /// run. The arguments are reordered into SetAlpha(inter, a, t).
    /// </summary>
    void SetTakmisAlpha(float a, float t, cInter.eInter inter)
    {
        if (mCamFrontTakmis == null)
        {
            CreateTakmis();
        }
        mCamFrontTakmis.SetAlpha(inter, a, t);
    }
    /// <summary>
    /// Uses the same lazy creation as SetTakmisAlpha, then forwards the mode, position and time.
    /// </summary>
    void SetTakmisPos(cInter.eInter inter, float x, float y, float z, float t)
    {
        if (mCamFrontTakmis == null)
        {
            CreateTakmis();
        }
        mCamFrontTakmis.SetPos(inter, x, y, z, t);
    }

    [Button("_Takmis", "タクミサイル")]
    public int _takmis;
    /// <summary>
    /// Editor hook that sets the front effect alpha to 1 over 1 with eSub, creating the object if
    /// needed.
    /// </summary>
    private void _Takmis()
    {
        SetTakmisAlpha(1f, 1f, cInter.eInter.eSub);
    }

    /// <summary>
    /// Resets runtime state in a fixed order. It clears the script train list, shows BG at alpha 1,
    /// creates the four checker managers (the station one also asks for the station name manager),
    /// then applies the starting blind level and ambient box alpha so the render settings are
    /// correct before any script runs.
    /// </summary>
    void Awake()
    {
        mScriptTrainList.Clear();

        BG.gameObject.SetActive(true);
        BGAlpha.Set(1f);

        CreateEventCheckMgr();

        CreateRainCheckMgr();

        CreateStationCheckMgr();
        CreateCPUCheckMgr();

        // Must be false before UpdateBlindAtk below, so the applied level comes from BlindAtkPer.
        is_out_cam = false;

        BlindAtkPer.Set(1f);
        UpdateBlindAtk();

        AMBBlackBoxAlpha.Set(0f);
        UpdateAMBBox();

        AudioTrainNo = -1;
    }
    /// <summary>
    /// Removes script-driven state: drops the speed overrides, ends the script camera, resets the
    /// buffer transforms, and then destroys the front effect object immediately if it exists.
    /// </summary>
    public void End()
    {
        RemoveScriptTrain();
        ResetTransform();

        if (mCamFrontTakmis != null)
        {
            DestroyImmediate(mCamFrontTakmis.gameObject);
        }
    }
    public void ResetTransform()
    {
        // EndScriptCam on the camera runs first. Then InitTransform is called with this engine's
        // transform and each RailBuffPos slot in turn.
        mScriptCam.EndScriptCam();
        for (int i = 0; i < RailBuffPos.Length; i++)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, RailBuffPos[i].transform);
        }
    }
    /// <summary>
    /// Empties the speed override list. The trains keep whatever add value SetAdd last gave them,
    /// because nothing in this method touches their BtlTrain.
    /// </summary>
    public void RemoveScriptTrain()
    {
        for (int i = 0; i < mScriptTrainList.Count; i++)
        {
            if (mScriptTrainList[i] != null)
            {
                mScriptTrainList[i] = null;
            }
        }
        mScriptTrainList.Clear();
    }

    ////////////////////////////
    public void StartBlindAtk(float t)
    {
        // StartBlindAtk sets BlindAtkPer toward 0 over t with eSub. UpdateScript then applies the
        // changing value through UpdateBlindAtk every frame until it stops.
        BlindAtkPer.Set(cInter.eInter.eSub, 0f, t);
    }
    public void EndBlindAtk(float t)
    {
        // EndBlindAtk sets BlindAtkPer back toward 1 over t.
        BlindAtkPer.Set(cInter.eInter.eSub, 1f, t);
    }

    public void ChangeAMBBkBox(float to, float t)
    {
        // Sets the target and time, then applies the current value at once so the sky camera
        // colour also updates in this frame.
        AMBBlackBoxAlpha.Set(cInter.eInter.eSub, to, t);
        UpdateAMBBox();
    }

    /// <summary>
    /// Each Create*CheckMgr method spawns its prefab under this transform only while its field is
    /// null, so calling it again keeps the existing instance.
    /// </summary>
    public void CreateEventCheckMgr()
    {
        if (mEventCheckerMgr == null)
        {
            mEventCheckerMgr = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/EventCheckerMgr", transform).GetComponent<EventCheckerMgr>();
        }
    }
    public void CreateCPUCheckMgr()
    {
        if (mCpuCheckerMgr == null)
        {
            mCpuCheckerMgr = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/EventCheckerMgr", transform).GetComponent<EventCheckerMgr>();
        }
    }

    public void CreateRainCheckMgr()
    {
        if (mRainCheckerMgr == null)
        {
            mRainCheckerMgr = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/EventCheckerMgr", transform).GetComponent<EventCheckerMgr>();
        }
    }

    
    public void CreateStationCheckMgr()
    {
        // Runs before the null check, so the station name manager is requested on every call.
        SingletonMonoBehaviour<cGameMgr>.Instance.CreateStationNameMgr();

        if (mStationCheckerMgr == null)
        {
            mStationCheckerMgr = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/StationChkMgr", transform).GetComponent<StationCheckerMgr>();
        }
    }
    /// <summary>
    /// Per-frame driver. The order is: checker updates, input latches, stepping every running line
    /// with Put, clearing the press, script train speeds, then the timed visual values. Commands
    /// run this frame therefore see this frame's input, and values they set are updated later in
    /// the same call.
    /// </summary>
    public void UpdateScript(float t)
    {
        //============================
        // パラメータチェック
        if (null == ParentMgr ||
            null == ParentMgr.ComicList)
        {
            return;
        }
        //============================


        if (
           SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(cGameMgr.FLG_BTL_START) &&
           SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0) != null
           )
        {
            // Battle-only work runs only after FLG_BTL_START is set and train 0 exists, because
            // the station check reads train 0's top position.
            mEventCheckerMgr.EventChkUpdate(t);
            mStationCheckerMgr.StationChk(t, SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0).GetTop());

            mRainCheckerMgr.RainChkUpdate(t);
            mCpuCheckerMgr.CPUChkUpdate(t);

            // The bounds check against mTrainOrg stops the default -1 and out-of-range indices
            // from being followed. With AudioTrainNo at 1 and two trains, the source is placed on
            // train 1's top body.
            if (AudioTrainNo >= 0 && AudioTrainNo < SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length)
            {
                mScriptAudio.transform.position = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(AudioTrainNo).GetTopTrainBody().BodyPos.transform.position;
            }
        }

        // Input is read only when RateCnt is 0 and key data for player 0 exists. Otherwise
        // PushWait, PushBtn and SkipBtn keep their previous values for this frame.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.RateCnt == 0 &&
            SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData != null &&
            SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData.Length > 0 &&
            SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0] != null
            )
        {
            // A StartKey release takes priority over the push latch: SkipProc moves the skippable
            // lines before the normal Put pass runs.
            SkipBtn = Input.GetKeyUp(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0].StartKey);
            if (SkipBtn)
            {
                SkipProc(t);
            }
            else if (PushWait)
            {
                // Second half of a press: PushBtn becomes true on the release that follows
                // PushWait. If Inq set BtnNutoralWait, this release is consumed instead: PushBtn
                // drops and PushWait stays true, so the following release is the one that counts.
                PushBtn = Input.GetKeyUp(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0].SpeedUp);
                if (PushBtn && BtnNutoralWait)
                {
                    BtnNutoralWait = false;
                    PushBtn = false;
                }
            }
            else
            {
                // First half of a press: the SpeedUp key going down in this frame.
                PushWait = Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0].SpeedUp);
            }
        }

        // Only lines whose script is loaded, that have started and have not ended are stepped. A
        // line SkipProc already stepped this frame is stepped again here.
        for (int i = 0; i < ParentMgr.ComicList.Count; i++)
        {
            if (ParentMgr.ComicList[i].sc != null &&
                ParentMgr.ComicList[i].sc.IsLoad &&
                ParentMgr.ComicList[i].IsStart &&
                !ParentMgr.ComicList[i].IsEnd
                )
            {
                Put(ParentMgr.ComicList[i], t);
            }
        }

        // Clearing here, not inside a command, lets every line react to the same release. Commands
        // that consume the press also call InitBtnWait themselves.
        if (PushBtn)
        {
            InitBtnWait();
        }

        // Null entries and trains no longer in script-speed mode are removed, and i-- keeps the
        // index on the element that moved into the removed slot. A stopped speed is still applied
        // with SetAdd every frame, so the last value holds.
        for (int i = 0; i < mScriptTrainList.Count; i++ )
        {
            if (mScriptTrainList[i] != null && mScriptTrainList[i].org.mBtlTrain.IsScriptSpeed())
            {
                if (!mScriptTrainList[i].speed.IsStop())
                {
                    mScriptTrainList[i].speed.UpDate(t);
                }
                mScriptTrainList[i].org.mBtlTrain.SetAdd(
                    mScriptTrainList[i].speed.Get(),
                    0);
            }
            else
            {
                mScriptTrainList.RemoveAt(i);
                i--;
            }
        }

        // Each timed value is advanced and applied only while it has not stopped, so an idle value
        // leaves alone whatever was last written.
        if (!BluerPow.IsStop())
        {
            BluerPow.UpDate(t);
            UpdateBluer();
        }

        if(!BGAlpha.IsStop())
        {
            BGAlpha.UpDate(t);
            BG.alpha = BGAlpha.Get();
        }

        if (!BlindAtkPer.IsStop())
        {
            BlindAtkPer.UpDate(t);
            UpdateBlindAtk();
        }

        if (!AMBBlackBoxAlpha.IsStop())
        {
            AMBBlackBoxAlpha.UpDate(t);
            UpdateAMBBox();
        }
    }

    /// <summary>
    /// Sends the blur value to the light camera's MBPower and ten times that value to the line
    /// work. A BluerPow of 0.5 gives MBPower 0.5 and Per 5.
    /// </summary>
    void UpdateBluer()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.LightCam.MBPower = BluerPow.Get();
        SingletonMonoBehaviour<cGameMgr>.Instance.mLineWork.Per = BluerPow.Get()*10f;
    }
    ////////////////////////////
    void SkipProc(float t)
    {
        // For each running line marked IsSkip, jumps to the first CMD_CTRL_SKIP at or after its
        // current command and steps the line at once; that SKIP command then clears IsSkip and
        // continues. A line with no SKIP ahead only logs an error and does not move.
        for (int i = 0; i < ParentMgr.ComicList.Count; i++)
        {
            if (ParentMgr.ComicList[i].sc != null &&
                ParentMgr.ComicList[i].sc.IsLoad &&
                ParentMgr.ComicList[i].IsStart &&
                !ParentMgr.ComicList[i].IsEnd &&
                ParentMgr.ComicList[i].IsSkip
                )
            {
                int no = SearchCmdNext(ParentMgr.ComicList[i], Define.CMD_CTRL_SKIP);
                if (no >= 0)
                {
                    ParentMgr.ComicList[i].PutScliptNo = no;
                    Put(ParentMgr.ComicList[i], t);
                }
                else
                {
                    Debug.LogError(ParentMgr.ComicList[i].name + " NoSkipPoint!!");
                }
            }
        }
        // The latch only applied to this frame's skip.
        SkipBtn = false;
    }

    public void UpdateScriptCam(float t)
    {
        mScriptCam.CamUpdate(t);
    }

    /////////////////////////////////
    // 制御メソッド
    void Put(ScriptLine sc_line, float t)
    {
        // Runs at most 100 commands for one line per call. An earlier true from UpDateScript
        // (waiting, ended, or out of range) ends the loop, and the cap limits the work in a frame
        // when commands keep returning false.
        for (int i = 0; i < 100; i++)
        {
            //===========================
            // エラーキャッチ
            try
            {
                if (UpDateScript(sc_line, t)) break;
            }
            catch (System.Exception e)
            {
                // On an exception, the failing command's index is logged, together with its cmd
                // when the index is inside the list. The line is then ended so it does not throw
                // again on every frame.
                int Sno = sc_line.PutScliptNo;
                if (Sno < sc_line.sc.ScriptCmdList.Length)
                {
                    Debug.LogError(sc_line.name + "cmd:" +
                        Sno + " " +
                        sc_line.sc.ScriptCmdList[Sno].cmd.ToString() + " " +
                        e);
                }
                else
                {
                    Debug.LogError(sc_line.name + "cmd:" +
                        Sno + " " + e);
                }
				sc_line.End();
                break;
            }
        }
        // The line's own update runs on every call, whether the command loop ended by waiting, by
        // reaching the cap, or by an error.
        sc_line.UpdateScript(t);
    }
    /// <summary>
    /// The single step that moves a line forward by one command. It first resets everything a
    /// waiting command keeps on the line (WaitTime to 0, the SE flags and audio player, the awaited
    /// script, and Play_FVT to -1) so the next command starts fresh, and it releases CompWaitLine
    /// if this line held it.
    /// </summary>
    void Inq(ScriptLine sc_line)
    {
        // An advance by any line clears InqWait.
        InqWait = false;
        if (CompWaitLine == sc_line)
        {
            CompWaitLine = null;
        }

        sc_line.WaitTime = 0f;
        sc_line.WaitSkipFlg = false;
        sc_line.PlaySEFlg = false;
        sc_line.ChkAudioPlayer = null;
        sc_line.EndWaitScript = null;
        sc_line.Play_FVT = -1;

        sc_line.PutScliptNo++;
        // Drops any hit recorded during the previous command, so CHK_BODY only sees hits reported
        // after it became the current command.
        InitHitBody();

        // Stepping past the last command leaves PutScliptNo equal to the list length, and
        // UpDateScript then treats the line as having nothing to run.
        if( sc_line.PutScliptNo < 0 ||
            sc_line.sc == null ||
            sc_line.PutScliptNo >= sc_line.sc.ScriptCmdList.Length )
        {
            return;
        }

        // If SpeedUp is still held as the line lands on a prompt that waits for a press,
        // BtnNutoralWait makes UpdateScript swallow the coming release. This requires mKeyData[0]
        // to exist.
        if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0].SpeedUp))
        {
            ScriptCmdData sc = sc_line.sc.ScriptCmdList[sc_line.PutScliptNo];
            if (sc.cmd == Define.CMD_CTRL_WAIT_PUSH ||
                (sc.cmd == Define.CMD_CTRL_WAIT_PLAY_SE && (int)sc.cmd_param[(int)Define.CWP.Respons] == 0))
            {
                BtnNutoralWait = true;
            }
        }
    }
    /// <summary>
    /// Ends the current press. Both halves of the latch drop, so the next press needs a new
    /// key-down and release.
    /// </summary>
    void InitBtnWait()
    {
        PushWait = false;
        PushBtn = false;
    }

    /// <summary>
    /// Scratch value holding the top rail read by the rail and body checks. It only means something
    /// during the command that wrote it.
    /// </summary>
    int rail;

    /// <summary>
    /// Executes the current command of sc_line. It returns false when the line should continue with
    /// its next command in the same frame (after Inq or a jump), and true when the line must wait,
    /// has ended, or has no valid command.
    /// </summary>
    bool UpDateScript(ScriptLine sc_line, float t)
    {        
        // A negative index, a missing script, or an index at or past the end all mean there is
        // nothing to run.
        if (sc_line.PutScliptNo < 0 ||
            sc_line.sc == null ||
            sc_line.PutScliptNo >= sc_line.sc.ScriptCmdList.Length)
        {
            return true;
        }

        ScriptCmdData sc = sc_line.sc.ScriptCmdList[sc_line.PutScliptNo];
        
        // A pending BTN_GOTO target takes priority over the current command when a press arrives.
        // The line jumps to that label and forgets it; if the label is followed by WAIT_PUSH, that
        // command is passed and the press consumed so it is not answered twice. BtnGotoNo must be
        // above 0 to count, so label 0 cannot be a target here.
        if (PushBtn && sc_line.BtnGotoNo > 0)
        {
            GotoLabel(sc_line, sc_line.BtnGotoNo.ToString());
            sc_line.BtnGotoNo = -1;
            if (sc_line.sc.ScriptCmdList[sc_line.PutScliptNo].cmd == Define.CMD_CTRL_WAIT_PUSH)
            {
                Inq(sc_line);
                InitBtnWait();
            }
            // Read again because the jump changed PutScliptNo.
            sc = sc_line.sc.ScriptCmdList[sc_line.PutScliptNo];
        }

        // Most cases act, call Inq and return false, so a run of instant commands finishes in one
        // frame. Cases that wait return true without Inq and are entered again next frame with the
        // same line state.
        switch (sc.cmd)
        {
            //===============================================
            case Define.CMD_CTRL_END:
                // Ends the line. The break leads to the final return true, which stops the Put
                // loop.
                sc_line.End();
                break;

            case Define.CMD_CTRL_BTL_START:
                SingletonMonoBehaviour<cGameMgr>.Instance.BtlStart();
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_BTL_END:
                SingletonMonoBehaviour<cGameMgr>.Instance.BtlEnd();
                Inq(sc_line);
                return false;

            //===============================================
            case Define.CMD_CTRL_STOP_ALL_BGM:
                // In story mode this starts the script registered for the GoalEvent event type; in
                // other modes it only advances. When no such event is loaded, SearchScriptType
                // returns -1, and StartScript then finds no line and only logs.
                if(SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode())
                {
                    StartScript(SearchScriptType(Define.eEventType.GoalEvent));
                }
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_START_BGM:
                // Parameter 0 selects the stage BGM. The timed variant below passes parameter 1
                // unchanged as the second argument.
                SingletonMonoBehaviour<cGameMgr>.Instance.PlayStageBGM((int)sc.cmd_param[0]);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_START_BGM_TIME:
                SingletonMonoBehaviour<cGameMgr>.Instance.PlayStageBGM((int)sc.cmd_param[0], sc.cmd_param[1]);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CHG_BGM_VOL:
                // Volume is parameter 0 divided by 100 and time is parameter 1 divided by 60.
                // Parameters (80, 30, 1) request volume 0.8 on track 1 over 0.5.
                SingletonMonoBehaviour<cGameMgr>.Instance.ChangeStageBGMVol((int)sc.cmd_param[2], sc.cmd_param[0] / 100f, sc.cmd_param[1] / 60f);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_PAUSE_BGM_VOL:
                SingletonMonoBehaviour<cGameMgr>.Instance.PauseBGMVol((int)sc.cmd_param[0], (int)sc.cmd_param[1]);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CHG_SE_VOL:
                // Uses the same percentage and divide-by-60 scaling as CHG_BGM_VOL, with parameter
                // 2 cast to the interpolation mode.
                SingletonMonoBehaviour<cGameMgr>.Instance.ChangeSEVol(sc.cmd_param[0] / 100f, sc.cmd_param[1] / 60f, (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CHG_HUMIKIRI_VOL:
                // Same scaling, but the argument order differs: mode first, then volume, then
                // time.
                SingletonMonoBehaviour<cGameMgr>.Instance.SetHumikiriVol((cInter.eInter)(int)sc.cmd_param[2], sc.cmd_param[0] / 100f, sc.cmd_param[1] / 60f);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_STOP_BGM:
                // Parameter 1 divided by 60 is the stop time, so 120 gives 2.
                SingletonMonoBehaviour<cGameMgr>.Instance.StopStageBGM((int)sc.cmd_param[0], sc.cmd_param[1] / 60f);
                Inq(sc_line);
                return false;

            //===============================================
            case Define.CMD_CTRL_WAIT_FRAME:
                // A WaitTime at or below 0 means the wait has not started, so it is set to
                // parameter 0 / 60 (90 gives 1.5). A parameter of 0 or less advances at once
                // without waiting.
                if (sc_line.WaitTime <= 0)
                {
                    sc_line.WaitTime = sc.cmd_param[0] / 60f;
                    if (sc_line.WaitTime <= 0)
                    {
                        Inq(sc_line);
                        return false;
                    }
                }
                // Each call removes t / GameSpeed. With t at 0.008 and GameSpeed at 0.5, 0.016 is
                // removed. When WaitTime reaches 0, the line advances in the same frame.
                if (sc_line.WaitTime >= 0)
                {
                    sc_line.WaitTime -= t / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();
                    if (sc_line.WaitTime <= 0)
                    {
                        Inq(sc_line);
                        return false;
                    }
                }
                break;
            case Define.CMD_CTRL_CHANGE_SPEED:
                // Parameter 1 is divided by 60; parameters 0 and 2 pass unchanged.
                SingletonMonoBehaviour<cGameMgr>.Instance.ChangeSpeed(
                    sc.cmd_param[0], 
                    sc.cmd_param[1] / 60f, 
                    sc.cmd_param[2]);
                Inq(sc_line);
                return false;
            case Define.CMD_CTRL_TIME_UI:
                {
                    // Sets FLG_TIME_UI, then shows the train UI when parameter 0 is positive and
                    // hides it otherwise, in both cases over parameter 1 / 60.
                    SingletonMonoBehaviour<cGameMgr>.Instance.SetMgrFlg(cGameMgr.FLG_TIME_UI, true);
                    float t1 = sc.cmd_param[1] / 60f;
                    if (sc.cmd_param[0] > 0f)
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.TrainUI.ShowUI(t1);
                    }
                    else
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.TrainUI.HideUI(t1);
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_SHOW_RECORD:
                // Shows the record UI and advances only while the record UI is inactive. If it is
                // already active, the case breaks to return true, so the line stays on this
                // command and checks again next frame.
                if (!SingletonMonoBehaviour<cGameMgr>.Instance.TrainUI.RecordUITree.activeSelf)
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.TrainUI.ShowRecord();
                    Inq(sc_line);
                }
                break;

            //--------
            case Define.CMD_CTRL_RAIN_CAM:
                {
                    // Also sets FLG_TIME_UI. If any train exists, train 0 is put into
                    // CAMERA_MODE_SCRIPT and its camera is applied to the main camera at once.
                    SingletonMonoBehaviour<cGameMgr>.Instance.SetMgrFlg(cGameMgr.FLG_TIME_UI, true);
                    if (
                        (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg != null) &&
                        (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length > 0)
                        )
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].CamModeChange(TrainOrg.CAMERA_MODE_SCRIPT);

                        SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].UpdateTrainCam(SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.mMainCamera.ThisCam);
                    }
                }
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_TRAIN_OUTRUN:
                {
                    // The position keeps z at 0 and the rotation keeps x and y at 0. The outrun
                    // light is set whenever the train exists, but the body index in parameter 1 is
                    // checked against BodyList before that body's flag is set.
                    SCOutrunPos = Vector3.zero;
                    SCOutrunPos.x = sc.cmd_param[2];
                    SCOutrunPos.y = sc.cmd_param[3];

                    SCOutrunRot = Vector3.zero;
                    SCOutrunRot.z = sc.cmd_param[4];

                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.SetOutRunLight();

                        int no = (int)sc.cmd_param[1];
                        if (no < org.BodyList.Length)
                        {
                            org.BodyList[no].SetBtlFlg(TrainBody.eTrailBtlFlg.eTBF_SCRIPT_OUTRUN, true);
                        }
                    }
                }
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_WIPER_FOLD:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.SetWiper(false);
                    }
                }
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_SET_MAP_UI:
                // FLG_NO_MAP is turned on for a positive parameter and off otherwise.
                SingletonMonoBehaviour<cGameMgr>.Instance.SetMgrFlg(
                    cGameMgr.FLG_NO_MAP,
                    (sc.cmd_param[0] > 0)
                    );
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SET_3D:
                SingletonMonoBehaviour<cGameMgr>.Instance.Stop3D(
                    (sc.cmd_param[0] > 0)
                    );
                Inq(sc_line);
                return false;
            //--------
            case Define.CMD_CTRL_BLUR:
                // Resets the blur to 0 immediately and applies it.
                BluerPow.Set(0);
                UpdateBluer();
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CHG_BLUR:
                // Parameter 1 is divided by 10, so 5 gives a target of 0.5 (and Per 5 in
                // UpdateBluer). Time is parameter 2 / 60, and the mode is parameter 3.
                BluerPow.Set(
                    (cInter.eInter)(int)sc.cmd_param[3],
                    sc.cmd_param[1] / 10f,
                    sc.cmd_param[2] / 60f);
                UpdateBluer();
                Inq(sc_line);
                return false;
            //--------
            case Define.CMD_CTRL_BLACK_IN_OUT:
                // Passes parameters 0 to 2 to the line's SetSceneTx. The OUT_IN variant below
                // passes -1 for both trailing values.
                sc_line.SetSceneTx((int)sc.cmd_param[0], 
                    sc.cmd_param[1], 
                    sc.cmd_param[2]
                    );
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_BLACK_OUT_IN:
                sc_line.SetSceneTx((int)sc.cmd_param[0], -1,-1);
                Inq(sc_line);
                return false;
            //--------
            case Define.CMD_CTRL_SC_FLG_ON:
                // Sets FLG_READ_MODE on the train in parameter 0 when parameter 1 is positive, and
                // clears it otherwise.
                SingletonMonoBehaviour<cGameMgr>.Instance.SetTrainFlg((int)sc.cmd_param[0], TrainOrg.FLG_READ_MODE, (sc.cmd_param[1] > 0f));
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SLEEP:
                {
                    // Sets FLG_SLEEP through the manager and also calls Sleep on the train itself,
                    // both following the sign of parameter 1.
                    SingletonMonoBehaviour<cGameMgr>.Instance.SetTrainFlg((int)sc.cmd_param[0], TrainOrg.FLG_SLEEP, (sc.cmd_param[1] > 0f));
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.Sleep(sc.cmd_param[1] > 0f);
                    }
                    Inq(sc_line);
                }
                return false;

            //--------
            case Define.CMD_CTRL_BTL_TRAIN:
                // Only the first line to reach BTL_TRAIN starts a load, and the callback
                // LoadTrainComp advances whichever line is stored in CompWaitLine. The case
                // returns true without Inq, so this line stays here until then. Another line that
                // reaches BTL_TRAIN in the meantime waits without starting a load.
                if (CompWaitLine == null)
                {
                    CompWaitLine = sc_line;
                    SingletonMonoBehaviour<cGameMgr>.Instance.LoadBtlTrain(
                        (Define.eOrg)(int)sc.cmd_param[1],
                        (int)sc.cmd_param[0],
                        LoadTrainComp
                        );
                }
                return true;

            case Define.CMD_CTRL_CHG_TRAIN_COLOR:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.SetBodyColor((int)sc.cmd_param[1]);
                    }
                    Inq(sc_line);
                }
                return false;

            //--------
            case Define.CMD_CTRL_SC_CRASH:
                // Sets FLG_CUTT on the train from the sign of parameter 1.
                SingletonMonoBehaviour<cGameMgr>.Instance.SetTrainFlg((int)sc.cmd_param[0], TrainOrg.FLG_CUTT, (sc.cmd_param[1] > 0f));
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CHG_FIT:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.SetFitPer(sc.cmd_param[1]);
                    }
                    Inq(sc_line);
                }
                return false;

            //--------
            case Define.CMD_CTRL_MOVE_TRAIN:                
                // The position argument comes from parameter 3 only when there are at least four
                // parameters; shorter commands place the train at 0.
                if (sc.cmd_param.Length >= 4)
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.ToRail(
                        (int)sc.cmd_param[(int)Define.CMT.TrainNo],
                        (int)sc.cmd_param[(int)Define.CMT.RailNo],
                        (int)sc.cmd_param[(int)Define.CMT.BoneNo],
                        sc.cmd_param[3]);
                }
                else
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.ToRail(
                        (int)sc.cmd_param[(int)Define.CMT.TrainNo],
                        (int)sc.cmd_param[(int)Define.CMT.RailNo],
                        (int)sc.cmd_param[(int)Define.CMT.BoneNo],
                        0f);
                }
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CHG_SPEED:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // If the train already has an override entry, its speed is retargeted from
                        // the train's current speed to DSpeed(parameter 1) over parameter 2 / 60
                        // with mode parameter 3, and applied at once. Otherwise a new ScriptTrain
                        // with the same setup is added. In both cases UpdateScript keeps applying
                        // the value every frame.
                        for (int i = 0; i < mScriptTrainList.Count; i++)
                        {
                            if (mScriptTrainList[i].org.TrainNo == org.TrainNo)
                            {
                                mScriptTrainList[i].speed.Set((cInter.eInter)(int)sc.cmd_param[3],
                                    org.GetSpeed(),
                                    SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(sc.cmd_param[1]),
                                    sc.cmd_param[2] / 60f);
                                mScriptTrainList[i].org.mBtlTrain.SetAdd(
                                    mScriptTrainList[i].speed.Get(),
                                    0);

                                Inq(sc_line); return false;
                            }
                        }
                        ScriptTrain scs = new ScriptTrain(org);
                        scs.speed.Set((cInter.eInter)(int)sc.cmd_param[3],
                            org.GetSpeed(),
                            SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(sc.cmd_param[1]),
                            sc.cmd_param[2] / 60f);
                        mScriptTrainList.Add(scs);

                        scs.org.mBtlTrain.SetAdd(
                            scs.speed.Get(),
                            0);
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_END_CHG_SPEED:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // Removes every entry for this train, then clears eCF_NOT_ADD on it.
                        for (int i = 0; i < mScriptTrainList.Count; i++)
                        {
                            if (mScriptTrainList[i].org.TrainNo == org.TrainNo)
                            {
                                mScriptTrainList.RemoveAt(i);
                                i--;
                            }
                        }
                        org.mBtlTrain.SetCPUFlg((uint)BtlTrain.eCpuFlg.eCF_NOT_ADD, false);
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_CHK_TRAIN_SPEED_U:
                {
                    // Advances once ToKm of train parameter 1's speed is above parameter 2. The
                    // timeout in parameter 3 only runs while the train is missing: after parameter
                    // 3 / 60 of t, the line jumps to the END_CHK_TRAIN_SPEED_U whose parameter 0
                    // matches this command's parameter 0, and passes it.
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[1]);
                    if (org != null)
                    {
                        if (SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(org.GetSpeed()) > sc.cmd_param[2])
                        {
                            Inq(sc_line);
                            return false;
                        }
                    }
                    else
                    {
                        if (sc.cmd_param[3] > 0)
                        {
                            if (sc_line.WaitTime <= 0f)
                            {
                                sc_line.WaitTime = sc.cmd_param[3] / 60f;
                            }
                            sc_line.WaitTime -= t;
                            if (sc_line.WaitTime <= 0)
                            {
                                float[] p = { sc.cmd_param[0] };
                                int no = SearchCmdNext(sc_line, Define.CMD_CTRL_END_CHK_TRAIN_SPEED_U, p);
                                if (no >= 0)
                                {
                                    sc_line.PutScliptNo = no;
                                    Inq(sc_line);
                                    return false;
                                }
                                else
                                {
                                    Debug.LogError("END_CHK_TRAIN_SPEED_U Err");
                                }
                            }
                        }

                    }
                    // Still waiting; the same command runs next frame.
                    return true;
                }

            case Define.CMD_CTRL_CHK_TRAIN_SPEED_D:
                {
                    // Mirror of SPEED_U: advances once the speed falls below parameter 2, with the
                    // same missing-train timeout and a search for END_CHK_TRAIN_SPEED_D.
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[1]);
                    if (org != null)
                    {
                        if (SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(org.GetSpeed()) < sc.cmd_param[2])
                        {
                            Inq(sc_line);
                            return false;
                        }
                    }
                    else
                    {
                        if (sc.cmd_param[3] > 0)
                        {
                            if (sc_line.WaitTime <= 0f)
                            {
                                sc_line.WaitTime = sc.cmd_param[3] / 60f;
                            }
                            sc_line.WaitTime -= t;
                            if (sc_line.WaitTime <= 0)
                            {
                                float[] p = { sc.cmd_param[0] };
                                int no = SearchCmdNext(sc_line, Define.CMD_CTRL_END_CHK_TRAIN_SPEED_D, p);
                                if (no >= 0)
                                {
                                    sc_line.PutScliptNo = no;
                                    Inq(sc_line);
                                    return false;
                                }
                                else
                                {
                                    Debug.LogError("END_CHK_TRAIN_SPEED_D Err");
                                }
                            }
                        }
                        
                    }
                    return true;
                    
                }

            //--------
            case Define.CMD_CTRL_END_CHK_TRAIN_SPEED_U:
                // Reached after a successful check or through the timeout jump. It is only a
                // marker and advances.
                Inq(sc_line);
                return false;
            case Define.CMD_CTRL_END_CHK_TRAIN_SPEED_D:
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_SC_TRAIN_DIR:
                {
                    // Besides setting the train's own direction, a command for train 0 also turns
                    // the rain: a positive direction resets RainDirTree, and any other value turns
                    // it 180 degrees about Y. This happens even when train 0 is missing.
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.SetDir((int)sc.cmd_param[1]);
                    }
                    if ((int)sc.cmd_param[0] == 0)
                    {
                        if ((int)sc.cmd_param[1] > 0)
                        {
                            SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.RainDirTree.localRotation = Quaternion.identity;
                        }
                        else
                        {
                            SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.RainDirTree.localRotation = Quaternion.Euler(0,180,0);
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_SC_RAIL_RED:
                {
                    // Moves train parameter 1 onto train parameter 0's rail, bone and position,
                    // then copies the first train's add value and add percentage onto it.
                    TrainOrg org1 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org1 != null)
                    {
                        RailPos body_rl = org1.GetPos();
                        SingletonMonoBehaviour<cGameMgr>.Instance.ToRail(
                            (int)sc.cmd_param[1],
                            body_rl.r.Parent.RailIndex,
                            body_rl.r.BoneNo,
                            body_rl.p);
                        TrainOrg org2 = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[1]);
                        if (org2 != null)
                        {
                            org2.GetSpeed();
                            org2.mBtlTrain.SetAdd(
                                org1.mBtlTrain.GetAdd(),
                                0);
                            org2.mBtlTrain.SetAddPer(
                                org1.mBtlTrain.GetAddPer(),
                                0.1f);
                        }
                    }
                    Inq(sc_line);
                }
                return false;
            //--------
            case Define.CMD_CTRL_CHG_TRAIN_COL:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.SetTrainCol(sc.cmd_param[1] > 0);
                    }
                    Inq(sc_line);
                }
                return false;
            //--------
            case Define.CMD_CTRL_SC_CPU:
                // Makes train parameter 0 the CPU root's train and, if found, switches its control
                // to eCONT_CPU. With no CPU root, nothing changes.
                if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null)
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mCPUTrain =
                        SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mCPUTrain != null)
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mCPUTrain.mBtlTrain.m_Controll = BtlTrain.eControll.eCONT_CPU;
                    }
                }
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CHK_TRAIN_NO:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    // Branches on the train's Org value: a match jumps to the label in parameter
                    // 2, and anything else, including a missing train, goes to parameter 3.
                    if (org != null && (int)org.mBtlTrain.OrgInfo.Org == (int)sc.cmd_param[1])
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[2]).ToString());
                        return false;
                    }
                    else
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[3]).ToString());
                        return false;
                    }
                }

            case Define.CMD_CTRL_SC_LOCKON:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // A positive parameter 1 turns CPU lock on and no-lock off, a negative one
                        // does the reverse, and zero clears both.
                        if (sc.cmd_param[1] > 0)
                        {
                            org.mBtlTrain.SetCPUFlg((uint)BtlTrain.eCpuFlg.eCF_NO_CPU_LOCK, false);
                            org.mBtlTrain.SetCPUFlg((uint)BtlTrain.eCpuFlg.eCF_CPU_LOCK, true);
                        }
                        else if (sc.cmd_param[1] < 0)
                        {
                            org.mBtlTrain.SetCPUFlg((uint)BtlTrain.eCpuFlg.eCF_NO_CPU_LOCK, true);
                            org.mBtlTrain.SetCPUFlg((uint)BtlTrain.eCpuFlg.eCF_CPU_LOCK, false);
                        }
                        else
                        {
                            org.mBtlTrain.SetCPUFlg((uint)BtlTrain.eCpuFlg.eCF_NO_CPU_LOCK, false);
                            org.mBtlTrain.SetCPUFlg((uint)BtlTrain.eCpuFlg.eCF_CPU_LOCK, false);
                        }
                    }
                }
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SC_TRACK:
                // SC_TRACK does nothing here but advance.
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CHG_TRAIN_TEX:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.ChangeForTex((int)sc.cmd_param[1]);
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_KAISOU_TO_DUEL:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.KaisoToDuel();
                    }
                    Inq(sc_line);
                }
                return false;

                //--------
            case Define.CMD_CTRL_EFF_TAKMIS01:
                // Only makes sure the front effect object exists.
                CreateTakmis();
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SET_TAKMIS_POS:
                // Parameters 0 to 2 are the position, 3 is the time and 4 is the mode. The time is
                // passed without the divide-by-60 most commands use.
                SetTakmisPos((cInter.eInter)(int)sc.cmd_param[4], sc.cmd_param[0], sc.cmd_param[1], sc.cmd_param[2], sc.cmd_param[3]);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SET_TAKMIS_ALPHA:
                // Parameter 0 is the alpha, 1 the time (again not divided by 60), and 2 the mode.
                SetTakmisAlpha(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;
            //--------
            case Define.CMD_CTRL_FRONT_DOOR:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // Passes the sign of parameter 1 as FrontDoor's flag, parameter 2
                        // unchanged as the time, and parameter 3 as the mode.
                        org.FrontDoor((int)sc.cmd_param[1] > 0, sc.cmd_param[2], (cInter.eInter)(int)sc.cmd_param[3]);
                    }
                    Inq(sc_line);
                }
                return false;
            //--------
            case Define.CMD_CTRL_SC_AUTO_DRIVE:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // Sets eCF_AUTO_DRIVE from the sign of parameter 1.
                        org.mBtlTrain.SetCPUFlg((uint)BtlTrain.eCpuFlg.eCF_AUTO_DRIVE, (sc.cmd_param[1] > 0f));
                    }
                    Inq(sc_line);
                }
                return false;

            //--------
            case Define.CMD_CTRL_CHK_TRAIN_RAIL_U:
                // Advances once train parameter 0 (or any of trains 0, 1 and 2 when it is
                // negative) has its top body on rail parameter 1, whatever the bone. With
                // parameter 2 above 0, after parameter 2 / 60 of t the line jumps to the
                // END_CHK_TRAIN_RAIL whose parameter 0 matches and passes it; if no such marker
                // exists, the line simply advances.
                if (WaitRail((int)sc.cmd_param[0], (int)sc.cmd_param[1], -1))
                {
                    Inq(sc_line);
                    return false;
                }
                if (sc.cmd_param[2] > 0)
                {
                    if (sc_line.WaitTime <= 0f)
                    {
                        sc_line.WaitTime = sc.cmd_param[2] / 60f;
                    }
                    sc_line.WaitTime -= t;
                    if (sc_line.WaitTime <= 0)
                    {
                        float[] p = { sc.cmd_param[0] };
                        int no = SearchCmdNext(sc_line, Define.CMD_CTRL_END_CHK_TRAIN_RAIL, p);
                        if (no >= 0)
                        {
                            sc_line.PutScliptNo = no;
                        }
                        Inq(sc_line);
                        return false;
                    }
                }
                return true;

            case Define.CMD_CTRL_CHK_TRAIN_RAIL:
                {
                    // Waits until the train's top rail equals one of parameters 1 to 4. The
                    // timeout in parameter 5 only runs while the train is missing, so when the
                    // train exists and no rail matches, the line waits with no timeout.
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        rail = org.GetTopTrainBody().GetTopRail();
                        if (rail == (int)sc.cmd_param[1] ||
                            rail == (int)sc.cmd_param[2] ||
                            rail == (int)sc.cmd_param[3] ||
                            rail == (int)sc.cmd_param[4])
                        {
                            Inq(sc_line);
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (sc.cmd_param[5] > 0)
                        {
                            if (sc_line.WaitTime <= 0f)
                            {
                                sc_line.WaitTime = sc.cmd_param[5] / 60f;
                            }
                            sc_line.WaitTime -= t;
                            if (sc_line.WaitTime <= 0)
                            {
                                float[] p = { sc.cmd_param[0] };
                                int no = SearchCmdNext(sc_line, Define.CMD_CTRL_END_CHK_TRAIN_RAIL, p);
                                if (no >= 0)
                                {
                                    sc_line.PutScliptNo = no;
                                }
                                Inq(sc_line);
                                return false;
                            }
                        }
                    }
                    return true;
                }

            case Define.CMD_CTRL_CHK_TRAIN_RAIL_B:
                {
                    // Six rail and label pairs are tested in order (parameters 1 and 2, 3 and 4,
                    // up to 11 and 12), and the first match jumps to its label. For example, a top
                    // rail equal to parameter 5 jumps to label parameter 6. Unlike CHK_TRAIN_RAIL,
                    // the timeout in parameter 13 runs whether or not the train exists.
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        rail = org.GetTopTrainBody().GetTopRail();
                        if (rail == (int)sc.cmd_param[1])
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[2]).ToString());
                            return false;
                        }
                        else if (rail == (int)sc.cmd_param[3])
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[4]).ToString());
                            return false;
                        }
                        else if (rail == (int)sc.cmd_param[5])
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[6]).ToString());
                            return false;
                        }
                        else if (rail == (int)sc.cmd_param[7])
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[8]).ToString());
                            return false;
                        }
                        else if (rail == (int)sc.cmd_param[9])
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[10]).ToString());
                            return false;
                        }
                        else if (rail == (int)sc.cmd_param[11])
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[12]).ToString());
                            return false;
                        }
                    }
                    if (sc.cmd_param[13] > 0)
                    {
                        if (sc_line.WaitTime <= 0f)
                        {
                            sc_line.WaitTime = sc.cmd_param[13] / 60f;
                        }
                        sc_line.WaitTime -= t;
                        if (sc_line.WaitTime <= 0)
                        {
                            float[] p = { sc.cmd_param[0] };
                            int no = SearchCmdNext(sc_line, Define.CMD_CTRL_END_CHK_TRAIN_RAIL, p);
                            if (no >= 0)
                            {
                                sc_line.PutScliptNo = no;
                            }
                            Inq(sc_line);
                            return false;
                        }
                    }
                    return true;
                }

            case CMD_CHK_TRAIN_RAIL_BONE:
                // Works like CHK_TRAIN_RAIL_U but also requires the top rail line's BoneNo to
                // equal parameter 2. The timeout is parameter 3.
                if (WaitRail((int)sc.cmd_param[0], (int)sc.cmd_param[1], (int)sc.cmd_param[2]))
                {
                    Inq(sc_line);
                    return false;
                }
                if (sc.cmd_param[3] > 0)
                {
                    if (sc_line.WaitTime <= 0f)
                    {
                        sc_line.WaitTime = sc.cmd_param[3] / 60f;
                    }
                    sc_line.WaitTime -= t;
                    if (sc_line.WaitTime <= 0)
                    {
                        float[] p = { sc.cmd_param[0] };
                        int no = SearchCmdNext(sc_line, Define.CMD_CTRL_END_CHK_TRAIN_RAIL, p);
                        if (no >= 0)
                        {
                            sc_line.PutScliptNo = no;
                        }
                        Inq(sc_line);
                        return false;
                    }
                }
                return true;

            //--------
            case Define.CMD_CTRL_END_CHK_TRAIN_RAIL:
                // Marker reached after a successful rail check or through a timeout jump; it only
                // advances.
                Inq(sc_line);
                return false;
            //--------
            case Define.CMD_CTRL_CREATE_TRAIN_AURA:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.CreateTrainAura();                        
                    }
                    Inq(sc_line);
                }
                return false;
            //--------
            case Define.CMD_CTRL_CHG_TRAIN_AURA:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.SetTrainAura(sc.cmd_param[1], sc.cmd_param[2]);
                    }
                    Inq(sc_line);
                }
                return false;
            //--------
            case Define.CMD_CTRL_SET_TRAIN_JUMP:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // The first argument is fixed at 0; parameters 1 and 2 pass through.
                        org.SetTrainJump(0, sc.cmd_param[1], sc.cmd_param[2]);
                    }
                    Inq(sc_line);
                }
                return false;
            //--------
            case Define.CMD_CTRL_SET_TRAIN_LV_JUMP:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.SetTrainLvJumpPer(sc.cmd_param[1]);
                    }
                    Inq(sc_line);
                }
                return false;
            //--------
            case Define.CMD_CTRL_TRAIN_UP_DOWN:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // Applies the same up/down value from parameter 1 to every body of the
                        // train.
                        for (int i = 0; i < org.BodyList.Length; i++)
                        {
                            org.BodyList[i].Set_UpDown(
                                sc.cmd_param[1],
                                false);
                        }
                    }
                    Inq(sc_line);

                }
                return false;
            //--------
            case Define.CMD_CTRL_WHEEL_FIRE:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // Sets both left and right wheel fire to parameter 1 on every body.
                        for (int i = 0; i < org.BodyList.Length; i++)
                        {
                            org.BodyList[i].SetWheelFire_L(sc.cmd_param[1]);
                            org.BodyList[i].SetWheelFire_R(sc.cmd_param[1]);
                        }
                    }
                    Inq(sc_line);

                }
                return false;
            //--------
            case Define.CMD_CTRL_KATARIN:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // Parameter 2 divided by 60 is the time, and parameter 3 is the mode.
                        org.SetKatarin(sc.cmd_param[1], sc.cmd_param[2] / 60f, (cInter.eInter)(int)sc.cmd_param[3]);
                    }
                    Inq(sc_line);

                }
                return false;
            //--------
            case Define.CMD_CTRL_SET_TRAIN_NORMAL_LEFT:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // Calls ChkLeft_Rail with fixed arguments (0, 0, true, -1). The RIGHT
                        // variant does the same on the other side.
                        org.ChkLeft_Rail(0, 0, true, -1);
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_SET_TRAIN_NORMAL_RIGHT:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.ChkRight_Rail(0, 0, true, -1);
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_SET_TRAIN_NORMALIZE:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // A positive parameter 1 calls ChkRight_Rail and a negative one calls
                        // ChkLeft_Rail, both with 1 as the second argument. Zero does nothing but
                        // advance.
                        if ((int)sc.cmd_param[1] > 0)
                        {
                            org.ChkRight_Rail(0, 1, true, -1);
                        }
                        else if ((int)sc.cmd_param[1] < 0)
                        {
                            org.ChkLeft_Rail(0, 1, true, -1);
                        }
                    }
                    Inq(sc_line);
                }
                return false;
            //--------
            case Define.CMD_CTRL_MENU_TO_920:
                // MENU_TO_920 only advances here.
                Inq(sc_line);
                return false;

            //--------
            case CMD_STOP_TRAIN_UPDATE:
                // A parameter of 0 keeps TrainUpdate on; any other value turns it off.
                SingletonMonoBehaviour<cGameMgr>.Instance.TrainUpdate = sc.cmd_param[0] == 0f;
                Inq(sc_line);
                return false;

            case CMD_SET_MGR_FLAG:
                // Sets or clears manager flag 8u from the sign of parameter 0.
                SingletonMonoBehaviour<cGameMgr>.Instance.SetMgrFlg(8u, (sc.cmd_param[0] > 0f));
                Inq(sc_line);
                return false;

            //-------- カメラ
            case CMD_OUT_CAM:
                // A positive parameter marks the camera as outside, lowers the rain volume to 0.75
                // over 0.5 with eFlat, and switches to the outside view. Otherwise both camera
                // flags are cleared, the rain volume returns to 1, and the inside view is
                // restored.
                if (sc.cmd_param[0] > 0f)
                {
                    SetFlg(SCF_CAM_OUT, true);
                    SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set(cInter.eInter.eFlat, 0.75f, 0.5f);
                    OutCam();
                }
                else
                {
                    SetFlg(SCF_CAM_OUT | SCF_CAM_SCRIPT, false);
                    SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set(cInter.eInter.eFlat, 1f, 0.5f);
                    InCam();
                }
                Inq(sc_line);
                return false;

            case CMD_SET_SCRIPT_CAM:
                // The three script camera commands share one setup: rain volume 0.75, the outside
                // view, ScCamTrain -1 so UpdateCam uses mScriptCam, SCF_CAM_OUT off and
                // SCF_CAM_SCRIPT on. They differ only in how mScriptCam is configured.
                SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set(cInter.eInter.eFlat, 0.75f, 0.5f);
                OutCam();
                ScCamTrain = -1;
                SetFlg(SCF_CAM_OUT, false);
                SetFlg(SCF_CAM_SCRIPT, true);
                mScriptCam.SetCam((int)sc.cmd_param[0], (int)sc.cmd_param[1]);
                Inq(sc_line);
                return false;

            case CMD_SET_SCRIPT_CAM_EX:
                SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set(cInter.eInter.eFlat, 0.75f, 0.5f);
                OutCam();
                ScCamTrain = -1;
                SetFlg(SCF_CAM_OUT, false);
                SetFlg(SCF_CAM_SCRIPT, true);
                // Parameters 0 and 5 are passed as ints, 1 and 6 as floats, and 2 to 4 and 7 to 9
                // as two vectors. The last two arguments are fixed at 0.5 and 0.
                mScriptCam.SetCam(
                    (int)sc.cmd_param[0],
                    (int)sc.cmd_param[5],
                    sc.cmd_param[1],
                    sc.cmd_param[6],
                    new Vector3(sc.cmd_param[2], sc.cmd_param[3], sc.cmd_param[4]),
                    new Vector3(sc.cmd_param[7], sc.cmd_param[8], sc.cmd_param[9]),
                    0.5f,
                    0f);
                Inq(sc_line);
                return false;

            case CMD_SET_KOTEI_CAM:
                SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set(cInter.eInter.eFlat, 0.75f, 0.5f);
                OutCam();
                ScCamTrain = -1;
                SetFlg(SCF_CAM_OUT, false);
                SetFlg(SCF_CAM_SCRIPT, true);
                mScriptCam.SetKoteiCam();
                Inq(sc_line);
                return false;

            case CMD_SET_KOTEI_BLEND:
                // Parameter 1 / 60 is the time and parameter 2 the mode.
                mScriptCam.SetKoteiBlend(sc.cmd_param[0], sc.cmd_param[1] / 60f, (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            case CMD_SET_CAM_PER:
                // Here the mode is parameter 1 and the value is parameter 0, with the time in
                // parameter 2 / 60. TARGET_PER below uses the same layout.
                mScriptCam.SetCamPer((cInter.eInter)(int)sc.cmd_param[1], sc.cmd_param[0], sc.cmd_param[2] / 60f);
                Inq(sc_line);
                return false;

            case CMD_SET_CAM_TARGET_PER:
                mScriptCam.SetCamTargetPer((cInter.eInter)(int)sc.cmd_param[1], sc.cmd_param[0], sc.cmd_param[2] / 60f);
                Inq(sc_line);
                return false;

            case CMD_SET_TARGET_TRACK:
                mScriptCam.SetTargetTrack((int)sc.cmd_param[0], (int)sc.cmd_param[1], (int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            case CMD_CHANGE_CAM:
                mScriptCam.ChangeCam((int)sc.cmd_param[0], (int)sc.cmd_param[1]);
                Inq(sc_line);
                return false;

            case CMD_CHANGE_CAM_BODY:
                mScriptCam.ChangeCamBody((int)sc.cmd_param[0], (int)sc.cmd_param[1]);
                Inq(sc_line);
                return false;

            //-------- ライト
            case CMD_BLIND_ATK:
                {
                    // The train's own BlindAtk runs whenever the train exists. Only a command for
                    // train 0 also changes the screen-wide BlindAtkPer: toward 0 when parameter 1
                    // is positive, back toward 1 otherwise, over parameter 2.
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.BlindAtk(sc.cmd_param[1] > 0f, sc.cmd_param[2]);
                    }
                    if ((int)sc.cmd_param[0] == 0)
                    {
                        if (sc.cmd_param[1] > 0f)
                        {
                            StartBlindAtk(sc.cmd_param[2]);
                        }
                        else
                        {
                            EndBlindAtk(sc.cmd_param[2]);
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_SHOW_IN_LIGHT:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.ShowInLight(sc.cmd_param[1]);
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_SHOW_LIGHT:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.ShowLight(sc.cmd_param[1]);
                    }
                    // Showing the light also starts returning BlindAtkPer to 1 over the same time,
                    // whichever train is named.
                    EndBlindAtk(sc.cmd_param[1]);
                    Inq(sc_line);
                }
                return false;

            case CMD_HIDE_LIGHT:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.HideLight(sc.cmd_param[1]);
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_SET_LIGHT_MODE:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // Mode 0 hides both lights, 1 hides the main light and shows the in light,
                        // and 2 shows both. Any other value changes nothing.
                        if ((int)sc.cmd_param[1] == 0)
                        {
                            org.HideLight(sc.cmd_param[2]);
                            org.HideInLight(sc.cmd_param[2]);
                        }
                        else if ((int)sc.cmd_param[1] == 1)
                        {
                            org.HideLight(sc.cmd_param[2]);
                            org.ShowInLight(sc.cmd_param[2]);
                        }
                        else if ((int)sc.cmd_param[1] == 2)
                        {
                            org.ShowLight(sc.cmd_param[2]);
                            org.ShowInLight(sc.cmd_param[2]);
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            //-------- デカール
            case CMD_SHOW_D37_DECAL:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    // Only body 0's D37 decal is shown, and a missing decal object is skipped.
                    if (org != null && org.BodyList[0].mTrainBodyData.D37_Decal != null)
                    {
                        org.BodyList[0].mTrainBodyData.D37_Decal.SetActive(true);
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_SHOW_D39_DECAL:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null && org.BodyList[0].mTrainBodyData.D39_Decal != null)
                    {
                        org.BodyList[0].mTrainBodyData.D39_Decal.SetActive(true);
                        // When body 0 has a D39 smoke object, the hit particle is moved there and
                        // played, and ChkFireStop is set to 0.1.
                        if (org.BodyList[0].mTrainBodyData.D39_Smoke != null)
                        {
                            org.BodyList[0].mTrainBodyData.BodyHitParticle.transform.position = org.BodyList[0].mTrainBodyData.D39_Smoke.transform.position;
                            org.BodyList[0].mTrainBodyData.BodyHitParticle.Play();
                            org.BodyList[0].ChkFireStop = 0.1f;
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_D39_FIRE:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // On: set IsD39Fire, enable FireLight if present, reset FireTree relative
                        // to the fire particle's transform, and play the fire particle. Off: clear
                        // the flag and the light, stop the fire particle, and play the hit
                        // particle at the D39 smoke point when it exists.
                        if ((int)sc.cmd_param[1] > 0)
                        {
                            org.BodyList[0].mTrainBodyData.IsD39Fire = true;
                            if (org.BodyList[0].mTrainBodyData.FireLight != null)
                            {
                                org.BodyList[0].mTrainBodyData.FireLight.enabled = true;
                            }
                            if (org.BodyList[0].mTrainBodyData.FireTree != null)
                            {
                                SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(org.BodyList[0].mTrainBodyData.FireTree, org.BodyList[0].mTrainBodyData.BodyFireParticle.transform);
                            }
                            org.BodyList[0].mTrainBodyData.PlayFireParticle();
                        }
                        else
                        {
                            org.BodyList[0].mTrainBodyData.IsD39Fire = false;
                            if (org.BodyList[0].mTrainBodyData.FireLight != null)
                            {
                                org.BodyList[0].mTrainBodyData.FireLight.enabled = false;
                            }
                            org.BodyList[0].mTrainBodyData.StopFireParticle();
                            if (org.BodyList[0].mTrainBodyData.D39_Smoke != null)
                            {
                                org.BodyList[0].mTrainBodyData.BodyHitParticle.transform.position = org.BodyList[0].mTrainBodyData.D39_Smoke.transform.position;
                                org.BodyList[0].mTrainBodyData.BodyHitParticle.Play();
                                org.BodyList[0].ChkFireStop = 0.1f;
                            }
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_D37_FIRE:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // Same as D39_FIRE, including the IsD39Fire flag, except that the off
                        // branch plays the hit particle at D37_Smoke.
                        if ((int)sc.cmd_param[1] > 0)
                        {
                            org.BodyList[0].mTrainBodyData.IsD39Fire = true;
                            if (org.BodyList[0].mTrainBodyData.FireLight != null)
                            {
                                org.BodyList[0].mTrainBodyData.FireLight.enabled = true;
                            }
                            if (org.BodyList[0].mTrainBodyData.FireTree != null)
                            {
                                SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(org.BodyList[0].mTrainBodyData.FireTree, org.BodyList[0].mTrainBodyData.BodyFireParticle.transform);
                            }
                            org.BodyList[0].mTrainBodyData.PlayFireParticle();
                        }
                        else
                        {
                            org.BodyList[0].mTrainBodyData.IsD39Fire = false;
                            if (org.BodyList[0].mTrainBodyData.FireLight != null)
                            {
                                org.BodyList[0].mTrainBodyData.FireLight.enabled = false;
                            }
                            org.BodyList[0].mTrainBodyData.StopFireParticle();
                            if (org.BodyList[0].mTrainBodyData.D37_Smoke != null)
                            {
                                org.BodyList[0].mTrainBodyData.BodyHitParticle.transform.position = org.BodyList[0].mTrainBodyData.D37_Smoke.transform.position;
                                org.BodyList[0].mTrainBodyData.BodyHitParticle.Play();
                                org.BodyList[0].ChkFireStop = 0.1f;
                            }
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_TO_920:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.To920();
                    }
                    Inq(sc_line);
                }
                return false;

            //-------- 音
            case CMD_PLAY_TRAIN_AUDIO:
                // The train index is stored so UpdateScript moves the audio source with that
                // train. The clip is entry parameter 1 of this script's SEList.
                AudioTrainNo = (int)sc.cmd_param[0];
                mScriptAudio.PlayOneShot(sc_line.sc.SEList[(int)sc.cmd_param[1]]);
                Inq(sc_line);
                return false;

            case CMD_STOP_TRAIN_AUDIO:
                // Setting -1 stops the source from following any train.
                AudioTrainNo = -1;
                mScriptAudio.Stop();
                Inq(sc_line);
                return false;

            case CMD_STOP_TRAIN_SOUND:
                // StopTrainSound is on for a positive parameter.
                SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound = sc.cmd_param[0] > 0f;
                Inq(sc_line);
                return false;

            case CMD_DECAL_SMOKE:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // Plays the smoke for each decal that is active in the hierarchy; a train
                        // can have both.
                        if (org.BodyList[0].mTrainBodyData.D39_Decal != null && org.BodyList[0].mTrainBodyData.D39_Decal.activeInHierarchy)
                        {
                            org.BodyList[0].mTrainBodyData.D39_Smoke.Play();
                        }
                        if (org.BodyList[0].mTrainBodyData.D37_Decal != null && org.BodyList[0].mTrainBodyData.D37_Decal.activeInHierarchy)
                        {
                            org.BodyList[0].mTrainBodyData.D37_Smoke.Play();
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            //-------- バトルポイント
            case CMD_ADD_BTL_POINT:
                SingletonMonoBehaviour<cGameMgr>.Instance.AddBtlPoint((int)sc.cmd_param[0], (int)sc.cmd_param[1]);
                Inq(sc_line);
                return false;

            case CMD_CHK_BTL_POINT:
            case Define.CMD_CTRL_CHK_POINT_M:
                // Advances when ChkBtlPoint passes. Otherwise NextChkPoint moves to the next
                // CHK_POINT_P, CHK_POINT_M or CHK_POINT_PM with the same parameter 0, and the loop
                // runs that command. If there is none, the line waits here.
                if (SingletonMonoBehaviour<cGameMgr>.Instance.ChkBtlPoint((int)sc.cmd_param[0], (int)sc.cmd_param[1]))
                {
                    Inq(sc_line);
                    return false;
                }
                if (NextChkPoint(sc, sc_line))
                {
                    return false;
                }
                return true;

            case Define.CMD_CTRL_CHK_POINT_PM:
                // CHK_POINT_PM only serves as a target for NextChkPoint, and it advances.
                Inq(sc_line);
                return false;

            //-------- 操作チェック
            case CMD_CHK_TRAIN_ACTION:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // The timeout is parameter 2 / 60, set on the first pass, and only when
                        // the train exists.
                        if (sc_line.WaitTime <= 0f)
                        {
                            sc_line.WaitTime = sc.cmd_param[2] / 60f;
                        }
                        // Action kind 4 succeeds while the top body has any of the track-change or
                        // drift flags, 8 while it has eTBF_1WHEEL_DRIFT_R, and 9 while it has
                        // neither jump flag. Success jumps to label parameter 3.
                        if ((int)sc.cmd_param[1] == 4 &&
                            org.GetTopTrainBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CNG_F_TRACK, TrainBody.eTrailBtlFlg.eTBF_CNG_B_TRACK, TrainBody.eTrailBtlFlg.eTBF_DRIFT))
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[3]).ToString());
                            return false;
                        }
                        if ((int)sc.cmd_param[1] == 8 &&
                            org.GetTopTrainBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R))
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[3]).ToString());
                            return false;
                        }
                        if ((int)sc.cmd_param[1] == 9 &&
                            !org.GetTopTrainBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_JMP_F_TRACK) &&
                            !org.GetTopTrainBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_JMP_B_TRACK))
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[3]).ToString());
                            return false;
                        }
                        // The timeout jumps to label parameter 4; a missing train goes there at
                        // once.
                        sc_line.WaitTime -= t;
                        if (sc_line.WaitTime <= 0)
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[4]).ToString());
                            return false;
                        }
                    }
                    else
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[4]).ToString());
                        return false;
                    }
                    return true;
                }

            case CMD_CHK_INPUT_DIR:
                // A parameter 0 below 0 looks for leftward input (x below 0) on the digital pad,
                // either stick or the keyboard, and one above 0 looks for rightward input; a match
                // jumps to label parameter 2. With parameter 0 at 0, no direction is tested. With
                // parameter 1 above 0, the wait times out to label parameter 3; with no timeout
                // and no input, the line waits indefinitely.
                if (sc.cmd_param[0] < 0)
                {
                    if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[0].Digital.x < 0f ||
                        SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[0].Left.x < 0f ||
                        SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[0].Right.x < 0f ||
                        SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordX < 0)
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[2]).ToString());
                        return false;
                    }
                }
                else if (sc.cmd_param[0] > 0)
                {
                    if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[0].Digital.x > 0f ||
                        SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[0].Left.x > 0f ||
                        SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[0].Right.x > 0f ||
                        SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordX > 0)
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[2]).ToString());
                        return false;
                    }
                }
                if (sc.cmd_param[1] > 0)
                {
                    if (sc_line.WaitTime <= 0f)
                    {
                        sc_line.WaitTime = sc.cmd_param[1] / 60f;
                    }
                    sc_line.WaitTime -= t;
                    if (sc_line.WaitTime <= 0)
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[3]).ToString());
                        return false;
                    }
                }
                return true;

            //-------- エフェクト
            case CMD_CREATE_TQ5000:
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.CreateTQ5000Prefab();
                Inq(sc_line);
                return false;

            case CMD_SET_FLAGMENT_EFFECT:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.SetFlagmentEffect();
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_CHG_TQ5000_FLAG_POS:
                // Time is parameter 1 / 60 and the mode is parameter 2.
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeTQ5000FlagPos(sc.cmd_param[0], sc.cmd_param[1] / 60f, (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            case CMD_CREATE_EFFECT_CAM:
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.CreateEffectCamera();
                Inq(sc_line);
                return false;

            case CMD_CHANGE_EFFECT:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.ChangeEffect();
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_CHANGE_NORMAL:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.ChangeNormal();
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_CHANGE_EFFECT_NO:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.ChangeEffect((int)sc.cmd_param[1]);
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_SET_POS_UPDATE:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.IsPosUpdate = sc.cmd_param[1] > 0f;
                    }
                    Inq(sc_line);
                }
                return false;

            case CMD_EFFECT_FOG_DENSITY:
                // Parameters 0 and 1 pass unchanged, unlike most timed commands, and parameter 2
                // is the mode. The other effect camera commands below use the same layout.
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectFogDensity(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            case CMD_EFFECT_FOG_COLOR:
                // Colour channels given from 0 to 255 are mapped to Unity's 0 to 1 range: 255,
                // 128, 0 gives 1, about 0.502, 0.
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.mMainCamera.EffectFogColor = new Color(
                    sc.cmd_param[0] / 255f,
                    sc.cmd_param[1] / 255f,
                    sc.cmd_param[2] / 255f);
                Inq(sc_line);
                return false;

            case CMD_EFFECT_CAM_ALPHA:
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamAlpha(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            case CMD_USE_EFFECT_CAM:
                // A positive parameter starts the effect camera; anything else ends it.
                if (sc.cmd_param[0] > 0f)
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.UseEffectCamera();
                }
                else
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.EndEffectCamera();
                }
                Inq(sc_line);
                return false;

            case CMD_USE_EFFECT_CAM_RGB:
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.UseEffectCameraRGB(sc.cmd_param[0] > 0f);
                Inq(sc_line);
                return false;

            case CMD_EFFECT_CAM_RGB_SCALE:
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamRGBScale(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            case CMD_EFFECT_CAM_NOISE:
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamNoise(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            case CMD_EFFECT_GLITCH:
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectGritch(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            case CMD_EFFECT_CAM_BLOCK_NOISE:
                SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.ChangeEffectCamBlockNoise(sc.cmd_param[0], sc.cmd_param[1], (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            case CMD_BLIND_FOG_DENSITY:
                SingletonMonoBehaviour<cGameMgr>.Instance.ChangeBlindFogDensity(sc.cmd_param[0], sc.cmd_param[1]);
                Inq(sc_line);
                return false;

            //-------- レール
            case CMD_RAIL_NEXT_SORT:
                // Reorders the next rails of the rail in parameter 0 using parameter 1. A missing
                // rail manager or rail skips the call, but the line still advances.
                if (SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr != null)
                {
                    Rail rl = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail((int)sc.cmd_param[0]);
                    if (rl != null)
                    {
                        rl.NextSort((int)sc.cmd_param[1]);
                    }
                }
                Inq(sc_line);
                return false;

            case CMD_TRAIN_CAM:
                // Switches to the inside view and hands the camera to train parameter 0, so
                // UpdateCam follows mTrainOrg[ScCamTrain]. An index past the train array ends the
                // whole line. Parameter 1 of 0 selects camera mode 0, 1 selects
                // CAMERA_MODE_SCRIPT, and other values leave the mode unchanged.
                SingletonMonoBehaviour<cGameMgr>.Instance.RainVol.Set(cInter.eInter.eFlat, 1f, 0.5f);
                InCam();
                SetFlg(SCF_CAM_OUT, false);
                SetFlg(SCF_CAM_SCRIPT, true);
                ScCamTrain = (int)sc.cmd_param[0];
                if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg == null ||
                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length <= ScCamTrain)
                {
                    Debug.Log("TrainErr!!");
                    sc_line.End();
                    return true;
                }
                if ((int)sc.cmd_param[1] == 0)
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[ScCamTrain].CamModeChange(0);
                }
                else if ((int)sc.cmd_param[1] == 1)
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[ScCamTrain].CamModeChange(TrainOrg.CAMERA_MODE_SCRIPT);
                }
                Inq(sc_line);
                return false;

            case CMD_CAM_LENGTH:
                // Parameter 3 is cast to int before the division by 60, so 30.7 becomes 30 and
                // then 0.5.
                mScriptCam.ChangeLength((int)sc.cmd_param[0], (cInter.eInter)(int)sc.cmd_param[2], (int)sc.cmd_param[1], (int)sc.cmd_param[3] / 60f);
                Inq(sc_line);
                return false;

            case CMD_CAM_OFFSET:
                // The offset vector comes from parameters 1 to 3, the mode is parameter 4, and the
                // time is parameter 5 / 60. TARGET_OFFSET below uses the same layout.
                mScriptCam.SetOffset((int)sc.cmd_param[0], (cInter.eInter)(int)sc.cmd_param[4],
                    new Vector3(sc.cmd_param[1], sc.cmd_param[2], sc.cmd_param[3]),
                    sc.cmd_param[5] / 60f);
                Inq(sc_line);
                return false;

            case CMD_CAM_TARGET_OFFSET:
                mScriptCam.SetTargetOffset((int)sc.cmd_param[0], (cInter.eInter)(int)sc.cmd_param[4],
                    new Vector3(sc.cmd_param[1], sc.cmd_param[2], sc.cmd_param[3]),
                    sc.cmd_param[5] / 60f);
                Inq(sc_line);
                return false;

            case CMD_SET_RAIL_BUFF_POS:
                // Copies the rail line chosen by parameters 0 and 1 into RailBuffPos slot
                // parameter 2 and records its parent rail in BuffPosRail at the same slot, for
                // later SET_KOTEI_CAM_POS and TARGET_POS commands. Errors are logged, but the line
                // still advances.
                if (SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr != null)
                {
                    RailLine line = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRailLine((int)sc.cmd_param[0], (int)sc.cmd_param[1]);
                    if (line != null)
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(line.transform, RailBuffPos[(int)sc.cmd_param[2]]);
                        BuffPosRail[(int)sc.cmd_param[2]] = line.Parent;
                    }
                    else
                    {
                        Debug.LogError("RailLine None!!");
                    }
                }
                else
                {
                    Debug.LogError("RailMgr Null!!");
                }
                Inq(sc_line);
                return false;

            case CMD_SET_KOTEI_CAM_POS:
                {
                    // Places the fixed camera relative to buffer slot parameter 0, then changes
                    // rail blocks around that slot's rail using the direction of the running
                    // train. That train is train 0, or train 1 when train 0 sleeps, falling back
                    // to train 0; if neither exists the direction is 1.
                    mScriptCam.SetKoteiCamPos((cInter.eInter)(int)sc.cmd_param[5],
                        new Vector3(sc.cmd_param[1], sc.cmd_param[2], sc.cmd_param[3]),
                        sc.cmd_param[4] / 60f,
                        RailBuffPos[(int)sc.cmd_param[0]]);
                    int dir = 1;
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0);
                    if (org != null && org.mBtlTrain.ChkFlg(TrainOrg.FLG_SLEEP))
                    {
                        org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(1);
                    }
                    if (org == null)
                    {
                        org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0);
                    }
                    if (org != null)
                    {
                        dir = org.Dir;
                    }
                    // Requires SET_RAIL_BUFF_POS to have filled BuffPosRail at the same slot, and
                    // a rail manager to exist.
                    SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.mRailBlockMgr.ChangeBlock(dir, BuffPosRail[(int)sc.cmd_param[0]].BlockNo, -1, 1, 3);
                    Inq(sc_line);
                }
                return false;

            case CMD_BLOCK_SET:
                // A parameter 1 above 0 turns the block in parameter 0 on.
                SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.mRailBlockMgr.BlockSet((int)sc.cmd_param[0], (int)sc.cmd_param[1] > 0);
                Inq(sc_line);
                return false;

            case CMD_MOVE_BLOCK:
                SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.mRailBlockMgr.MoveBlock((int)sc.cmd_param[0], (cInter.eInter)(int)sc.cmd_param[1],
                    sc.cmd_param[2], sc.cmd_param[3], sc.cmd_param[4], sc.cmd_param[5]);
                Inq(sc_line);
                return false;

            case CMD_INIT_FLASH_WAIT:
                SingletonMonoBehaviour<cGameMgr>.Instance.LightCam.InitFlashObjectWaitTime();
                Inq(sc_line);
                return false;

            case CMD_SET_KOTEI_CAM_TARGET_POS:
                mScriptCam.SetKoteiCamTargetPos((cInter.eInter)(int)sc.cmd_param[5],
                    new Vector3(sc.cmd_param[1], sc.cmd_param[2], sc.cmd_param[3]),
                    sc.cmd_param[4] / 60f,
                    RailBuffPos[(int)sc.cmd_param[0]]);
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_PLAY_COL_SE:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        // The rain SE volume is parameter 1 / 100 and the time parameter 2 / 60.
                        if (org.mTrainSound != null)
                        {
                            org.mTrainSound.RainSE(
                                sc.cmd_param[1] / 100f,
                                sc.cmd_param[2] / 60f
                                );
                        }
                    }
                    Inq(sc_line);
                }
                return false;
            //--------
            case Define.CMD_CTRL_SET_SURPRISE_EFF_TIME:
                // A negative parameter gives rain control back to the scene: IsScriptRain goes
                // off, and rain is started or stopped to match IsStartRain. Zero stores the scene
                // state, stops the rain, and takes script control; a positive value stores it,
                // starts the rain, and takes control.
                if (sc.cmd_param[0] < 0)
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsScriptRain = false;
                    if (SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsStartRain)
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StartRain();
                    }
                    else
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StopRain();
                    }
                }
                else if (sc.cmd_param[0] == 0)
                {
                    Bk_Scene_Rain = SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsStartRain;
                    SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StopRain();
                    SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsScriptRain = true;
                }
                else
                {
                    Bk_Scene_Rain = SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsStartRain;
                    SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StartRain();
                    SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsScriptRain = true;
                }
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_SET_AMB_MODE:
                // FLG_AMB_SKY follows the sign of parameter 0. Only when the save data reports
                // rain are the particles of the active ambient entries started or stopped to
                // match.
                SingletonMonoBehaviour<cGameMgr>.Instance.SetMgrFlg(cGameMgr.FLG_AMB_SKY, (sc.cmd_param[0] > 0));
                if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain())
                {
                    if (sc.cmd_param[0] > 0)
                    {
                        for (int i = 0; i < SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList.Count; i++)
                        {
                            if (SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList[i].gameObject.activeInHierarchy)
                            {
                                SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList[i].StartParticle();
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList.Count; i++)
                        {
                            if (SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList[i].gameObject.activeInHierarchy)
                            {
                                SingletonMonoBehaviour<cGameMgr>.Instance.mAmbMgr.AmbList[i].StopParticle();
                            }
                        }
                    }
                }
                Inq(sc_line);
                return false;

            //-------- 列車当たってるか
            case Define.CMD_CTRL_BODYCHK_MODE:
                {
                    // Sets IsBlockCheker from parameter 1 and runs BlockCheck at once when it is
                    // turned on.
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.IsBlockCheker = (int)sc.cmd_param[1] > 0;
                        if (org.IsBlockCheker)
                        {
                            org.BlockCheck();
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_CHK_BODY:
                {
                    //timeout input wait
                    if (sc_line.WaitTime <= 0)
                    {
                        sc_line.WaitTime = sc.cmd_param[2] / 60f;
                    }
                    // The timeout removes t / GameSpeed, as in WAIT_FRAME. When it expires, or
                    // when the train's top rail equals parameter 3, the line jumps to label
                    // parameter 8.
                    sc_line.WaitTime -= t / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();
                    if (sc_line.WaitTime <= 0)
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[8]).ToString());
                        return false;
                    }

                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        rail = org.GetTopTrainBody().GetTopRail();
                        if (rail == (int)sc.cmd_param[3])
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[8]).ToString());
                            return false;
                        }
                    }

                    // The hit pair is filled by BodyHit and cleared by Inq, so only hits reported
                    // while this command is current are seen. A hit on another train (parameter 0)
                    // or another OrgNo (parameter 1) is discarded, and waiting continues.
                    if (AmbHitTrainBody == null || AmbHitTrainBodyCol == null)
                    {
                        return true;
                    }

                    if (AmbHitTrainBody.mParentOrg.TrainNo != (int)sc.cmd_param[0])
                    {
                        InitHitBody();
                        return true;
                    }
                    if (AmbHitTrainBody.m_OrgNo != (int)sc.cmd_param[1])
                    {
                        InitHitBody();
                        return true;
                    }
                    // The collider type picks the label: Back goes to parameter 7, Right to 6,
                    // Left to 5, Top to 4. Any other type keeps waiting and keeps the hit.
                    if (AmbHitTrainBodyCol.ColliderType == TrainBody.eTrainCollider.Back)
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[7]).ToString());
                        return false;
                    }
                    if (AmbHitTrainBodyCol.ColliderType == TrainBody.eTrainCollider.Right)
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[6]).ToString());
                        return false;
                    }
                    if (AmbHitTrainBodyCol.ColliderType == TrainBody.eTrainCollider.Left)
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[5]).ToString());
                        return false;
                    }
                    if (AmbHitTrainBodyCol.ColliderType == TrainBody.eTrainCollider.Top)
                    {
                        GotoLabel(sc_line, ((int)sc.cmd_param[4]).ToString());
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

            //-------- BGM操作
            case Define.CMD_CTRL_START_SCRIPT_BGM:
                {
                    // BGM ids are ScriptNo * 100 + index, so track 3 of script 12 is 1203; ids of
                    // different scripts stay apart while indices are below 100. The bool argument
                    // is true when parameter 1 is negative, and parameter 2 passes through.
                    int i1 = (int)sc.cmd_param[0];

                    ScriptBGM bgm = sc_line.sc.GetBGM(i1);
                    if (bgm != null)
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.PlayBGM(
                            (sc_line.sc.ScriptNo * 100) + i1, bgm.BGMData, (sc.cmd_param[1] < 0), sc.cmd_param[2], -1f
                            );
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_STOP_SCRIPT_BGM_TIME:
                {
                    int i1 = (int)sc.cmd_param[0];
                    // Uses the same id scheme, with volume parameter 1 / 100 and time parameter 2
                    // / 60.
                    SingletonMonoBehaviour<cGameMgr>.Instance.ChangeBGMVol(
                        (sc_line.sc.ScriptNo * 100) + i1, sc.cmd_param[1] / 100f, sc.cmd_param[2] / 60f
                        );
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_STOP_SCRIPT_BGM:
                {
                    int i1 = (int)sc.cmd_param[0];
                    SingletonMonoBehaviour<cGameMgr>.Instance.StopBGM(
                        (sc_line.sc.ScriptNo * 100) + i1, sc.cmd_param[1] / 60f
                        );
                    Inq(sc_line);
                }
                return false;
            //--------
            case Define.CMD_CTRL_START_ANOTHER_SCRIPT_BGM:
                {
                    int sno = (int)sc.cmd_param[0];
                    // The ANOTHER variants look up a different line by script number and use its
                    // ScriptNo in the id, so one script can control another script's tracks. If
                    // the script is not found, SearchScript only logs and this line advances.
                    ScriptLine line = SearchScript(sno);
                    if (line != null)
                    {
                        int i1 = (int)sc.cmd_param[1];

                        ScriptBGM bgm = line.sc.GetBGM(i1);
                        if (bgm != null)
                        {
                            SingletonMonoBehaviour<cGameMgr>.Instance.PlayBGM(
                                (line.sc.ScriptNo * 100) + i1, bgm.BGMData, (sc.cmd_param[2] < 0), sc.cmd_param[3], -1f
                                );
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_START_ANOTHER_SCRIPT_BGM_TRACK:
                {
                    int sno = (int)sc.cmd_param[0];
                    ScriptLine line = SearchScript(sno);
                    if (line != null)
                    {
                        int i1 = (int)sc.cmd_param[1];

                        ScriptBGM bgm = line.sc.GetBGM(i1);
                        if(bgm != null)
                        {
                            // Same as START_ANOTHER_SCRIPT_BGM, but passes parameter 4 as the last
                            // argument instead of -1.
                            SingletonMonoBehaviour<cGameMgr>.Instance.PlayBGM(
                                (line.sc.ScriptNo * 100) + i1, 
                                bgm.BGMData, 
                                (sc.cmd_param[2] < 0), 
                                sc.cmd_param[3], 
                                sc.cmd_param[4]
                                );
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_ANOTHER_CHG_BGM_VOL:
                {
                    int sno = (int)sc.cmd_param[0];
                    ScriptLine line = SearchScript(sno);
                    if (line != null)
                    {
                        int i1 = (int)sc.cmd_param[1];
                        SingletonMonoBehaviour<cGameMgr>.Instance.ChangeBGMVol(
                            (line.sc.ScriptNo * 100) + i1, sc.cmd_param[2] / 100f, sc.cmd_param[3] / 60f
                            );
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_ANOTHER_STOP_BGM:
                {
                    int sno = (int)sc.cmd_param[0];
                    ScriptLine line = SearchScript(sno);
                    if (line != null)
                    {
                        int i1 = (int)sc.cmd_param[1];
                        SingletonMonoBehaviour<cGameMgr>.Instance.StopBGM(
                            (line.sc.ScriptNo * 100) + i1, sc.cmd_param[2] / 60f
                            );
                    }
                    Inq(sc_line);
                }
                return false;

                //--------
            case Define.CMD_CTRL_WAIT_PLAY_SE:
                // An index outside SEList logs an error and advances instead of waiting.
                if (sc_line.sc.SEList == null || sc_line.sc.SEList.Count <= (int)sc.cmd_param[0])
                {
                    Debug.LogError(sc_line.sc.ScriptNo + " PlayComicSE!!");
                    Inq(sc_line);
                    return false;
                }

                // The first pass plays the clip and, when parameter 3 is 0, advances at once. On
                // later passes, with parameter 4 at 0, a press stops the clip and advances, also
                // passing an immediately following WAIT_PUSH so the same press is not used twice.
                // With parameter 3 above 0, the line advances once the clip is no longer playing.
                if (!sc_line.PlaySEFlg)
                {
                    sc_line.PlaySEFlg = true;
                    ParentMgr.PlaySE(sc_line.sc.ScriptNo, (int)sc.cmd_param[0], sc_line.sc.SEList[(int)sc.cmd_param[0]]);
                    if ((int)sc.cmd_param[3] == 0)
                    {
                        Inq(sc_line);
                        return false;
                    }
                }
                else
                {
                    if ((int)sc.cmd_param[4] == 0 && PushBtn)
                    {
                        ParentMgr.StopSE(sc_line.sc.ScriptNo, (int)sc.cmd_param[0]);
                        Inq(sc_line);
                        if (sc_line.sc.ScriptCmdList[sc_line.PutScliptNo].cmd == Define.CMD_CTRL_WAIT_PUSH)
                        {
                            Inq(sc_line);
                        }
                        InitBtnWait();
                        return false;
                    }

                    if ((int)sc.cmd_param[3] > 0)
                    {
                        if (sc_line.ChkAudioPlayer == null)
                        {
                            // The first check asks ParentMgr for the player and stores it on the
                            // line; later frames poll that player's isPlaying directly. Inq clears
                            // the stored player.
                            if (!ParentMgr.IsSEPlay(sc_line.sc.ScriptNo, (int)sc.cmd_param[0], out sc_line.ChkAudioPlayer))
                            {
                                Inq(sc_line);
                                return false;
                            }
                        }
                        else if (!sc_line.ChkAudioPlayer.Player.isPlaying)
                        {
                            Inq(sc_line);
                            return false;
                        }
                    }
                }
                return true;
            //--------
            case Define.CMD_CTRL_END_COMIC_SE:
                ParentMgr.StopSE(sc_line.sc.ScriptNo, (int)sc.cmd_param[0]);
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_END_ALL_COMIC_SE:
                ParentMgr.StopAllSE();     
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_NO_KEY_PUSH:
                // A positive parameter makes the line skippable with the StartKey; SKIP clears it
                // when reached.
                sc_line.IsSkip = sc.cmd_param[0] > 0;
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SKIP:
                sc_line.IsSkip = false;
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_CHANGE_BK:
                {
                    // A negative value selects the manager's background fade sprite. Otherwise the
                    // sprite name is built from the number, so 4 becomes "fade_d4".
                    if (sc.cmd_param[0] < 0)
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.ChangeFadeBKSprite();
                    }
                    else
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.ChangeFadeSprite("fade_d" + ((int)sc.cmd_param[0]).ToString());
                    }
                    Inq(sc_line);
                }
                return false;

            //--------
            case Define.CMD_CTRL_FADE_INOUT:
                {
                    // The colour channels are used as given, without the /255 scaling of BG_COLOR,
                    // and alpha is 1. FT_FADE_IN fades in and any other type fades out, over
                    // parameter 4 / 60.
                    Color col = new Color(
                        sc.cmd_param[1],
                        sc.cmd_param[2],
                        sc.cmd_param[3],
                        1f);
                    if ((int)sc.cmd_param[0] == (int)Define.eFADE_TYPE.FT_FADE_IN)
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.FadeIn(col, cInter.eInter.eFlat, sc.cmd_param[4] / 60f);
                    }
                    else
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.FadeOut(col, cInter.eInter.eFlat, sc.cmd_param[4] / 60f);
                    }
                    Inq(sc_line);
                }
                return false;

            //--------
            case Define.CMD_CTRL_CHANGE_SCENE:
                // Starts the ChangeScene coroutine and advances at once; the switch to the menu
                // happens later, when the fade has stopped.
                StartCoroutine(ChangeScene());
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_WAIT_PUSH:
                // Waits until a release is latched, then clears any pending BTN_GOTO, advances,
                // and consumes the press.
                if (PushBtn)
                {
                    sc_line.BtnGotoNo = -1;
                    Inq(sc_line);
                    InitBtnWait();
                    return false;
                }
                else
                {
                    return true;
                }

            case Define.CMD_CTRL_BTN_GOTO:
                // Stores the label number to jump to on the next press. The jump is taken at the
                // top of UpDateScript while later commands run, until WAIT_PUSH or CLEAR_GOTO
                // resets it.
                sc_line.BtnGotoNo = (int)sc.cmd_param[0];
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_WAIT_INQ:
                if (InqWait)
                {
                    Inq(sc_line);
                    return false;
                }
                else
                {
                    return true;
                }

            //--------
            case Define.CMD_CTRL_COMIC_WINDOW:
                // The eye position comes from parameters 0 and 1 with z at 0; the time is
                // parameter 2 / 60 and the mode parameter 3.
                sc_line.SetEyePos(new Vector3(sc.cmd_param[0], sc.cmd_param[1], 0f), sc.cmd_param[2] / 60f, (cInter.eInter)(int)sc.cmd_param[3]);
                Inq(sc_line);
                return false;
            case Define.CMD_CTRL_COMIC_WINDOW_SCALE:
                sc_line.SetZoom(sc.cmd_param[0], sc.cmd_param[1] / 60f, (cInter.eInter)(int)sc.cmd_param[2]);
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_SET_COMIC:
                sc_line.SetComic((int)sc.cmd_param[0], (int)sc.cmd_param[1]);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SET_COMIC_POS:
                sc_line.SetComicPos((int)sc.cmd_param[0], sc.cmd_param[1], sc.cmd_param[2],
                    sc.cmd_param[3] / 60f, (cInter.eInter)(int)sc.cmd_param[4]);                
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SET_COMIC_ALPHA:
                // Parameters 1 and 2 are scaled from 0 to 255 down to 0 to 1 (255 gives 1); the
                // time is parameter 3 / 60.
                sc_line.SetComicAlpha((int)sc.cmd_param[0],
                    sc.cmd_param[1] / 255f, 
                    sc.cmd_param[2] / 255f,
                    sc.cmd_param[3] / 60f, (cInter.eInter)(int)sc.cmd_param[4]);                
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SET_COMIC_SCALE:
				sc_line.SetComicScale((int)sc.cmd_param[0],
					sc.cmd_param[1],
                    sc.cmd_param[2],
					sc.cmd_param[3] / 60f, (cInter.eInter)(int)sc.cmd_param[4]);
				Inq(sc_line);
				return false;
            case Define.CMD_CTRL_SET_COMIC_SHAKE:
                sc_line.SetComicShake((int)sc.cmd_param[0], sc.cmd_param[1] > 0);
                Inq(sc_line);
                return false;
            //--------
            case Define.CMD_CTRL_SET_KOMA_DEPTH:
                sc_line.KomaOffsetDepth = (int)(sc.cmd_param[0]);
                Inq(sc_line);
                return false;
            //--------
            case Define.CMD_CTRL_SET_NO_TIME:
                sc_line.SetNoTimeScale((int)sc.cmd_param[0],
                    sc.cmd_param[1] > 0);
				Inq(sc_line);
				return false;
            //--------
            case Define.CMD_CTRL_SET_LIGHT:
                // A parameter 2 at or below 0 uses SetLight and one above 0 uses SetLightOver;
                // both take the index and the sign of parameter 1.
                if ( (int)sc.cmd_param[2] <= 0)
                {
                    sc_line.SetLight((int)sc.cmd_param[0],
                        sc.cmd_param[1] > 0);
                }
                else
                {
                    sc_line.SetLightOver((int)sc.cmd_param[0],
                        sc.cmd_param[1] > 0);                    
                }
                Inq(sc_line);
                return false;
            //--------
            case Define.CMD_CTRL_CRATE_COMIC_LIGGHT:
                ParentMgr.CreateComicLightParticle();
                Inq(sc_line);
                return false;
            case Define.CMD_CTRL_SET_COMIC_LIGGHT:
                sc_line.SetComicParticle((int)sc.cmd_param[0],
                    sc.cmd_param[1] > 0f);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SET_COMIC_KAKAPO:
                // Length and angle each take a value, a time and a mode (parameters 0 to 2 and 3
                // to 5), with the mode passed before the time.
                ParentMgr.SetKakapo_Len(sc.cmd_param[0], (cInter.eInter)(int)sc.cmd_param[2], sc.cmd_param[1]);
                ParentMgr.SetKakapo_Angle(sc.cmd_param[3], (cInter.eInter)(int)sc.cmd_param[5], sc.cmd_param[4]);
                Inq(sc_line);
                return false;
            case Define.CMD_CTRL_SET_COMIC_KAKAPO_SHOW:
                sc_line.SetComicKakapo((int)sc.cmd_param[0],
                    sc.cmd_param[1] > 0f);
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_WAIT_COMIC_ANIM:
                // Waits until ChkKomaAnime reports true for index parameter 0.
                if (sc_line.ChkKomaAnime((int)sc.cmd_param[0]))
                {
                    Inq(sc_line);
                    return false;
                }
                else
                {
                    return true;
                }
                //--------
            case Define.CMD_CTRL_HIDE_ALL_COMIC:
                sc_line.HideAllComic();
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_IS_STORY:
                // Story mode jumps to label parameter 1 and any other mode to parameter 0.
                // IS_FREE_RUN below uses the opposite order.
                if (SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode())
                {
                    GotoLabel(sc_line, ((int)sc.cmd_param[1]).ToString());
                    return false;
                }
                else
                {
                    GotoLabel(sc_line, ((int)sc.cmd_param[0]).ToString());
                    return false;
                }

            case Define.CMD_CTRL_IS_BTL:
                // Always takes label parameter 1 after logging.
                Debug.LogError("NoUse!! IS_BTL_MODE");
                GotoLabel(sc_line, ((int)sc.cmd_param[1]).ToString());
                return false;

            case Define.CMD_CTRL_IS_FREE_RUN:
                if (SingletonMonoBehaviour<cGameMgr>.Instance.IsFreeRunMode())
                {
                    GotoLabel(sc_line, ((int)sc.cmd_param[0]).ToString());
                    return false;
                }
                else
                {
                    GotoLabel(sc_line, ((int)sc.cmd_param[1]).ToString());
                    return false;
                }

            //--------
            case Define.CMD_CTRL_CHK_WIN:
                {
                    // When the winner matches parameter 0, the line enters the following block.
                    // Otherwise it jumps to the first END_CHK_WIN_LOSE at or after this command
                    // and passes it.
                    if(SingletonMonoBehaviour<cGameMgr>.Instance.WinTrain == (int)sc.cmd_param[0])
                    {
                        Inq(sc_line);
                        return false;
                    }
                    else
                    {
                        int no = SearchCmdNext(sc_line, Define.CMD_CTRL_END_CHK_WIN_LOSE);
                        if (no >= 0)
                        {
                            sc_line.PutScliptNo = no;
                            Inq(sc_line);
                        }
                        return false;
                    }

                }

            case Define.CMD_CTRL_END_CHK_WIN_LOSE:
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CREAR_STORY:
                // The float parameter is cast straight to the story enum.
                SingletonMonoBehaviour<cGameMgr>.Instance.OpenStory(
                    (Define.eStory)sc.cmd_param[0],
                    false
                    );
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CLEAR_STORY:
                SingletonMonoBehaviour<cGameMgr>.Instance.ClearStory(
                    (Define.eStory)sc.cmd_param[0]);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_USE_TRAIN:
                SingletonMonoBehaviour<cGameMgr>.Instance.UseTrain(
                    (Define.eOrg)sc.cmd_param[0],
                    false
                    );
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_SAVE:
                SingletonMonoBehaviour<cGameMgr>.Instance.Save();
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_BG_ON_OFF:
                // Shows or hides BG from the sign of parameter 0 and sets its alpha to 1 at once,
                // replacing any fade in progress.
                BG.gameObject.SetActive(sc.cmd_param[0] > 0);
                BGAlpha.Set(1f);
                BG.alpha = BGAlpha.Get();
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_BG_IN_OUT:
                // Activates BG and sets its alpha toward parameter 0 / 255 over parameter 1 / 60
                // with mode parameter 2; values 128 and 30 aim at about 0.502 over 0.5.
                // UpdateScript applies the changing value in later frames.
                BG.gameObject.SetActive(true);
                BGAlpha.Set(
                    (cInter.eInter)(int)sc.cmd_param[2],
                    sc.cmd_param[0] / 255f, 
                    sc.cmd_param[1] / 60f);
                BG.alpha = BGAlpha.Get();
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_WAIT_BG_IN_OUT:
                // Waits until the BG_IN_OUT fade has stopped.
                if (BGAlpha.IsStop())
                {
                    Inq(sc_line);
                    return false;
                }
                else
                {
                    return true;
                }

            //--------
            case Define.CMD_CTRL_START_SCRIPT:
                StartScript((int)sc.cmd_param[0]);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_GOTO_SCRIPT:
                // A jump by label to this script's own number is refused with a log, and the line
                // stays on this command. Any other number is used as a label name within this
                // line.
                if(sc_line.sc.ScriptNo == (int)sc.cmd_param[0])
                {
                    Debug.LogError("自身を呼び出し");
                    return true;
                }
                GotoLabel(sc_line, ((int)sc.cmd_param[0]).ToString());
                return false;

            case Define.CMD_CTRL_RETURN_LABEL:
                // Searches backward from this command. The float parameter is turned into text
                // with ToString, so 5 gives "5".
                ReturnLabel(sc_line, sc.cmd_param[0].ToString());
                return false;

            case Define.CMD_CTRL_WAIT_SCRIPT_END:
                // The awaited line is looked up once and kept on sc_line (Inq clears it). This
                // line advances when that line has ended or has not started; if it cannot be
                // found, the lookup is repeated on each pass and the line waits.
                if (sc_line.EndWaitScript == null)
                {
                    sc_line.EndWaitScript = SearchScript((int)sc.cmd_param[0]);
                }

                if ((sc_line.EndWaitScript != null &&
                    sc_line.EndWaitScript.IsEnd) ||
                    (sc_line.EndWaitScript != null &&
                    !sc_line.EndWaitScript.IsStart))
                {
                    Inq(sc_line);
                    return false;
                }
                return true;

            case Define.CMD_CTRL_END_SCRIPT:
                EndScript((int)sc.cmd_param[0]);
                Inq(sc_line);
                return false;

            //-------------------------
            //-------------------------
            case Define.CMD_CTRL_START_TIME_LINE:
                // Stores the current real time on the line; WAIT_TIME_LINE measures elapsed time
                // from this mark.
                StartTimeLine(sc_line);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_WAIT_TIME_LINE:
                // GetTimeLine returns elapsed real seconds times 60, so a parameter of 90 passes
                // 1.5 seconds after START_TIME_LINE.
                if (GetTimeLine(sc_line) >= sc.cmd_param[0])
                {
                    Inq(sc_line);
                    return false;
                }
                else
                {
                    return true;
                }

            case Define.CMD_CTRL_BG_COLOR:
                {
                    Color col = new Color(
                        sc.cmd_param[0] / 255f,
                        sc.cmd_param[1] / 255f,
                        sc.cmd_param[2] / 255f);
                    BG.color = col;
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_START_FVT:
                // On the first pass, the FVT is stored on the line and started (with parameter 1
                // as the previous one), and the line waits. Later passes wait for IsStopFVT, then
                // call StopFVT with flag true and advance; Inq resets Play_FVT to -1.
                if (sc_line.Play_FVT < 0)
                {
                    sc_line.Play_FVT = (int)sc.cmd_param[0];
                    PlayFVT(
                        sc_line.Play_FVT,
                        (int)sc.cmd_param[1]);
                    return true;
                }
                else
                {
                    if (IsStopFVT(sc_line.Play_FVT))
                    {
                        if (sc_line.WaitTime < 0)
                        {
                            sc_line.WaitTime = 0.5f;
                            return true;
                        }
                        sc_line.WaitTime -= t / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();
                        if (sc_line.WaitTime <= 0)
                        {
                            StopFVT(sc_line.Play_FVT, true);
                            Inq(sc_line);
                            return false;
                        }
                    }
                    return true;
                }

            case Define.CMD_CTRL_NOWAIT_START_FVT:
                // Starts FVT parameter 0 with no previous one and continues without waiting;
                // WAIT_END_FVT can wait for it later.
                PlayFVT(
                    (int)sc.cmd_param[0],
                    -1);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_WAIT_END_FVT:
                if (IsStopFVT((int)sc.cmd_param[0]))
                {
                    Inq(sc_line);
                    return false;
                }
                return true;

            case Define.CMD_CTRL_NOWAIT_STOP_FVT:
                // The two stop variants differ only in the flag given to StopFVT: false here, true
                // for STOP_FVT2.
                StopFVT((int)sc.cmd_param[0], false);
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_NOWAIT_STOP_FVT2:
                StopFVT((int)sc.cmd_param[0], true);
                Inq(sc_line);
                return false;
            //---
            case Define.CMD_CTRL_FVT_NO_TIME:
                SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.SetNoTimeScale((int)sc.cmd_param[0]);
                Inq(sc_line);
                return false;

            //-------------------------
            // Window Move
            case Define.CMD_CTRL_CLOSE_MSG_WND:
                SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Hide();
                Inq(sc_line);
                return false;

            //--------
            case Define.CMD_CTRL_SET_ENE_ODATE:
                Debug.LogError("未使用コマンド");
                Inq(sc_line);
                return false;
            //-------------------------
            case Define.CMD_CTRL_SET_ENE_BOSSMODE:
                {
                    // Parameter 1 is the CPU mode and the CHG_MAX parameters from index 2 onward
                    // are the change values. Every train from index HumanCnt to the end of
                    // mTrainOrg receives them.
                    Define.eCPU st = (Define.eCPU)(int)sc.cmd_param[1] ;
                    float[] chg = new float[BtlTrain.CHG_MAX];
                    for (int i = 0; i < BtlTrain.CHG_MAX; i++)
                    {
                        chg[i] = sc.cmd_param[2 + i] ;
                    }
                    for (int i = SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt; i < SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length; i++)
                    {
                        TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(i);
                        if (org != null)
                        {
                            org.mBtlTrain.SetCPUMode(st, chg);
                        }
                    }
                    Inq(sc_line);
                }
                return false;

            //-------------------------
            case Define.CMD_CTRL_SET_CPU_SPD_MAX:
                // Checks both mControll and mCPURoot; parameters 0 and 1 pass unchanged.
                if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll != null &&
                    SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null)
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.SetSpdMax(
                        sc.cmd_param[0], sc.cmd_param[1]
                    );
                }
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_CPU_BREAK_D:
                {
                    TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg((int)sc.cmd_param[0]);
                    if (org != null)
                    {
                        org.mBtlTrain.SetCpuBreake(sc.cmd_param[1]);
                    }
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_IF_CPU_POS:
                // The timeout, parameter 2 / 60, is set on entry. Parameter 0 of 0 advances when
                // the CPU position is eTP_Btm, and 1 when it is eTP_TOP. On timeout the line jumps
                // to the END_IF_CPU_POS whose parameter 0 equals this command's parameter 1, and
                // passes it.
                if (sc_line.WaitTime <= 0)
                {
                    sc_line.WaitTime = sc.cmd_param[2] / 60f;
                }

                if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null)
                {
                    if(sc.cmd_param[0] == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mTrainPos == Define.eTrainBtlPos.eTP_Btm)
                    {
                        Inq(sc_line);
                        return false;
                    }
                    else if(sc.cmd_param[0] == 1 && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mTrainPos == Define.eTrainBtlPos.eTP_TOP)
                    {
                        Inq(sc_line);
                        return false;
                    }
                }

                if (sc_line.WaitTime >= 0)
                {
                    sc_line.WaitTime -= t;
                    if (sc_line.WaitTime <= 0)
                    {
                        float[] p = { sc.cmd_param[1] };
                        int no = SearchCmdNext(sc_line, Define.CMD_CTRL_END_IF_CPU_POS, p);
                        if (no >= 0)
                        {
                            sc_line.PutScliptNo = no;
                            Inq(sc_line);
                            return false;
                        }
                    }
                }
                return true;

            case Define.CMD_CTRL_IF_CPU_POS2:
                if (sc_line.WaitTime <= 0)
                {
                    sc_line.WaitTime = sc.cmd_param[2] / 60f;
                }

                // Advances when the CPU's train_len is below parameter 0. The timeout and the
                // END_IF_CPU_POS2 jump work as in IF_CPU_POS.
                if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null &&
                    SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.train_len < sc.cmd_param[0])
                {
                    Inq(sc_line);
                    return false;
                }

                if (sc_line.WaitTime >= 0)
                {
                    sc_line.WaitTime -= t;
                    if (sc_line.WaitTime <= 0)
                    {
                        float[] p = { sc.cmd_param[1] };
                        int no = SearchCmdNext(sc_line, Define.CMD_CTRL_END_IF_CPU_POS2, p);
                        if (no >= 0)
                        {
                            sc_line.PutScliptNo = no;
                            Inq(sc_line);
                            return false;
                        }
                    }
                }
                return true;

            case Define.CMD_CTRL_SET_CPU_BASE:
                {
                    // Only parameter 1 is used here.
                    SingletonMonoBehaviour<cGameMgr>.Instance.SetStation((int)sc.cmd_param[1]);
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_SHOW_STATION:
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.ShowStation((int)sc.cmd_param[0]);
                    Inq(sc_line);
                }
                return false;

            case Define.CMD_CTRL_CREATE_STAFF_ROLL:
                SingletonMonoBehaviour<cGameMgr>.Instance.CreateStaffroll();
                Inq(sc_line);
                return false;
            case Define.CMD_CTRL_SHOW_STAFF_ROLL:
                if (SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll!=null)
                {
                    // A value of 0 creates the staff roll, 1 shows it, and 2 shows the logo.
                    // Without a staff roll object nothing happens, and the line still advances.
                    if((int)sc.cmd_param[0] == 0)
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll.Create();
                    }
                    else if((int)sc.cmd_param[0] == 1)
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll.Show();
                    }
                    else if ((int)sc.cmd_param[0] == 2)
                    {
                        SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll.ShowLogo();
                    }
                }
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_STAFF_ROLL_ANIM:
                // Waits until the staff roll reports it has ended; without a staff roll object the
                // line waits indefinitely.
                if(SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll != null &&
                    SingletonMonoBehaviour<cGameMgr>.Instance.mStaffRoll.IsEnd())
                {
                    Inq(sc_line);
                    return false;
                }
                else
                {
                    return true;
                }
            //-------------------------
            // 他
            case Define.CMD_CTRL_END_IF_CPU_POS2:
            // END markers for the CPU position checks only advance.
            case Define.CMD_CTRL_END_IF_CPU_POS: Inq(sc_line); return false;

            //--------
            case Define.CMD_CTRL_CLEAR_GOTO:
                // Clears the pending jump only if it targets this label number, so a newer
                // BTN_GOTO is kept.
                if ((int)sc.cmd_param[0] == sc_line.BtnGotoNo)
                {
                    sc_line.BtnGotoNo = -1;
                }
                Inq(sc_line);
                return false;

            case Define.CMD_CTRL_ADD_POINT:
                // Adds parameter AP.point to this line's own score.
                sc_line.AddPoint((int)sc.cmd_param[(int)Define.AP.point]);
                Inq(sc_line);
                return false;
            case Define.CMD_CTRL_IF_POINT:
                {
                    // Compares another line's ScPoint with the threshold: at or above it jumps to
                    // the hit label, below it to the miss label. If that line is missing, this
                    // line just advances.
                    ScriptLine line = SearchScript((int)sc.cmd_param[(int)Define.IP.sno]);
                    if (line != null)
                    {
                        if (line.ScPoint >= (int)sc.cmd_param[(int)Define.IP.chk])
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[(int)Define.IP.hit]).ToString());
                        }
                        else
                        {
                            GotoLabel(sc_line, ((int)sc.cmd_param[(int)Define.IP.mis]).ToString());
                        }
                        return false;
                    }
                    Inq(sc_line);
                }
                return false;

            //====================================

            default: Inq(sc_line);
                // Unknown commands are passed with Inq, but returning true ends the loop, so each
                // unknown command takes one frame.
                return true;
        }
        // Reached through break from END, from SHOW_RECORD, and from a WAIT_FRAME that is still
        // counting.
        return true;
    }

    
    /// <summary>
    /// A negative train number tests trains 0 and 1, and train 2 when there are more than two
    /// trains, returning true for the first one on rail_no. For a single train, a bone_no below 0
    /// matches any bone; otherwise the top rail line's BoneNo must also equal it.
    /// </summary>
    bool WaitRail(int train_no, int rail_no, int bone_no)
    {
        if(train_no < 0)
        {
            if(WaitRail(0,rail_no,bone_no))
            {
                return true;
            }
            if(WaitRail(1,rail_no,bone_no))
            {
                return true;
            }
            if(SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length>2)
            {
                if(WaitRail(2, rail_no, bone_no))
                {
                    return true;
                }
            }
            return false;
        }

        TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(train_no);
        if(org != null)
        {
            if (org.GetTopTrainBody().GetTopRail() == rail_no)
            {
                if(bone_no < 0)
                {
                    return true;
                }
                else if (bone_no >= 0)
                {
                    if (org.GetTopTrainBody().GetTopRailLine().BoneNo == bone_no)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Last hit reported through BodyHit; only CHK_BODY reads it.
    /// </summary>
    TrainBody AmbHitTrainBody;
    TrainCollision AmbHitTrainBodyCol;

    void InitHitBody()
    {
        AmbHitTrainBody = null;
        AmbHitTrainBodyCol = null;
    }
    /// <summary>
    /// Records the body and collider pair, and always returns false.
    /// </summary>
    public bool BodyHit(TrainBody body, TrainCollision hit_body)
    {
        AmbHitTrainBody = body;
        AmbHitTrainBodyCol = hit_body;
        return false;
    }

    /// <summary>
    /// Returns the event_no of the first loaded event with the given type, or -1 with an error log.
    /// </summary>
    public int SearchScriptType(Define.eEventType event_type)
    {
        for (int i = 0; i < ParentMgr.LoadComicList.Count; i++)
        {
            if (ParentMgr.LoadComicList[i].event_type == (int)event_type)
            {
                return ParentMgr.LoadComicList[i].event_no;
            }
        }
        Debug.LogError("SearchScriptType!! " + event_type);
        return -1;
    }

    /// <summary>
    /// Returns the loaded event entry with that number, or null.
    /// </summary>
    public event_data SearchEventData(int script_no)
    {
        for (int i = 0; i < ParentMgr.LoadComicList.Count; i++)
        {
            if (ParentMgr.LoadComicList[i].event_no == script_no)
            {
                return ParentMgr.LoadComicList[i]; 
            }
        }
        return null;
    }
    /// <summary>
    /// Last line found by SearchScript. Repeated lookups for the same script number return it
    /// without scanning ComicList.
    /// </summary>
    public ScriptLine SearchedSC;
    public ScriptLine SearchScript(int script_no)
    {
        // SearchedSC.sc is read without a null check, so a cached line must keep its script.
        if (SearchedSC != null && SearchedSC.sc.ScriptNo == script_no)
        {
            return SearchedSC;
        }
        // The scan matches on sc.ScriptNo and skips lines without a script; a miss logs an error
        // and returns null.
        for (int i = 0; i < ParentMgr.ComicList.Count; i++)
        {
            if (ParentMgr.ComicList[i].sc != null && ParentMgr.ComicList[i].sc.ScriptNo == script_no)
            {
                SearchedSC = ParentMgr.ComicList[i];
                return ParentMgr.ComicList[i];
            }
        }
        Debug.LogError("SearchScript!! " + script_no);
        return null;
    }

    /// <summary>
    /// StartScript and EndScript do nothing beyond SearchScript's log when the number is not found.
    /// </summary>
    public void StartScript(int script_no)
    {
        ScriptLine sc = SearchScript(script_no);
        if (sc != null)
        {
            sc.StartScript();
        }
    }

    public void EndScript(int script_no)
    {
        ScriptLine sc = SearchScript(script_no);
        if (sc != null)
        {
            sc.End();
        }
    }
    /// <summary>
    /// Clears both camera flags; ScCamTrain and the camera objects are left as they are.
    /// </summary>
    public void EndScriptCam()
    {
        SetFlg(SCF_CAM_OUT | SCF_CAM_SCRIPT, false);
    }
    /// <summary>
    /// Searches forward from the command after the current one for a point check with the same id,
    /// and moves there.
    /// </summary>
    bool NextChkPoint(ScriptCmdData sc, ScriptLine sc_line)
    {
        // The scan starts after the current command, so the failing check never matches itself.
        // PutScliptNo is set to the match without Inq, so the found check runs next.
        for (int i = sc_line.PutScliptNo + 1; i < sc_line.sc.ScriptCmdList.Length; i++)
        {
            if ((sc_line.sc.ScriptCmdList[i].cmd == Define.CMD_CTRL_CHK_POINT_P && sc_line.sc.ScriptCmdList[i].cmd_param[0] == (int)sc.cmd_param[0]) ||
                (sc_line.sc.ScriptCmdList[i].cmd == Define.CMD_CTRL_CHK_POINT_M && sc_line.sc.ScriptCmdList[i].cmd_param[0] == (int)sc.cmd_param[0]) ||
                (sc_line.sc.ScriptCmdList[i].cmd == Define.CMD_CTRL_CHK_POINT_PM && sc_line.sc.ScriptCmdList[i].cmd_param[0] == (int)sc.cmd_param[0])
                )
            {
                sc_line.PutScliptNo = i;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Scans forward from the current command for a CMD_CTRL_LABEL whose first string equals label,
    /// moves there, and calls Inq so the command after the label runs next. Labels earlier in the
    /// list are not found; a miss only logs and leaves PutScliptNo unchanged.
    /// </summary>
    void GotoLabel(ScriptLine sc_line, string label)
    {
        for (int i = sc_line.PutScliptNo; i < sc_line.sc.ScriptCmdList.Length; i++)
        {
            if (sc_line.sc.ScriptCmdList[i].cmd == Define.CMD_CTRL_LABEL &&
                sc_line.sc.ScriptCmdList[i].pStr[0] == label
                )
            {
                sc_line.PutScliptNo = i;
                Inq(sc_line);
                return;
            }
        }
        Debug.LogError(sc_line.sc.ScriptNo + " No Label!!" + label);
    }

    void ReturnLabel(ScriptLine sc_line, string label)
    {
        // Works like GotoLabel but scans backward from the current command down to 0, so it can
        // reach labels earlier in the list.
        for (int i = sc_line.PutScliptNo; i >= 0; i--)
        {
			if (i < 0)
			{
				break;
			}
            if (sc_line.sc.ScriptCmdList[i].cmd == Define.CMD_CTRL_LABEL &&
                sc_line.sc.ScriptCmdList[i].pStr[0] == label
                )
            {
                sc_line.PutScliptNo = i;
                Inq(sc_line);
                return;
            }
        }
        Debug.LogError(sc_line.sc.ScriptNo + " No Label!!" + label);
    }

    int SearchCmdNext(ScriptLine sc_line, int cmd, float[] p = null)
    {
        // Finds the first command at or after the current one with the given cmd; when p is given,
        // that command's first p.Length parameters must equal p exactly. Returns -1 if none
        // matches. Callers pass p = { id } so a timeout reaches the END marker with the same id;
        // for example, { 3 } passes over END markers for id 2.
        for (int i = sc_line.PutScliptNo; i < sc_line.sc.ScriptCmdList.Length; i++)
        {
            if (sc_line.sc.ScriptCmdList[i].cmd == cmd)
            {
                if (p == null)
                {
                    return i;
                }
                else
                {
                    bool flg = true;
                    for (int j = 0; j < p.Length; j++)
                    {
                        if (sc_line.sc.ScriptCmdList[i].cmd_param[j] != p[j])
                        {
                            flg = false;
                            break;
                        }
                    }
                    if (flg)
                    {
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    /////////////////////////////////
    public void UpdateCam(Camera cam)
    {
        // When ScCamTrain is 0 or above, that train's camera drives cam; otherwise the script
        // camera does.
        if (ScCamTrain >= 0)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[ScCamTrain].UpdateTrainCam(cam);
        }
        else
        {
            mScriptCam.UpdateCam(cam);
        }

        // The front effect object is moved to the camera's pose after the camera has been updated,
        // so it follows the final view of this frame.
        if(mCamFrontTakmis != null)
        {
            mCamFrontTakmis.transform.position = cam.transform.position;
            mCamFrontTakmis.transform.rotation = cam.transform.rotation;
            mCamFrontTakmis.TakUpdate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
        }

    }
    /////////////////////////////////
    // Time
    void StartTimeLine(ScriptLine sc_line)
    {
        // realtimeSinceStartup is used, so the mark is not affected by Time.timeScale.
        sc_line.mTimeLine = Time.realtimeSinceStartup;
    }

    float GetTimeLine(ScriptLine sc_line)
    {
        // Elapsed real seconds times 60: two seconds after the mark it returns 120.
        return ((Time.realtimeSinceStartup - sc_line.mTimeLine) * 60f);
    }
    /////////////////////////////////
    // FVT
    void PlayFVT(int fvt_no, int prev = -1)
    {
        // The FVT helpers forward to the manager's FVTMgr.
        SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.StartFVT(fvt_no, prev);
    }
    void StopFVT(int fvt_no, bool flg)
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.StopFVT(fvt_no, flg);
    }
    bool IsStopFVT(int fvt_no)
    {
        return SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.IsStop(fvt_no);
    }

    //================================================
    //================================================

    //================================================
    bool is_out_cam;

    /// <summary>
    /// InCam and OutCam set is_out_cam first, so UpdateBlindAtk sees the new view before the
    /// manager switches cameras.
    /// </summary>
    void InCam()
    {
        is_out_cam = false;
        UpdateBlindAtk();
        SingletonMonoBehaviour<cGameMgr>.Instance.InCam();
    }
    void OutCam()
    {
        is_out_cam = true;
        UpdateBlindAtk();
        SingletonMonoBehaviour<cGameMgr>.Instance.OutCam();
    }
    /// <summary>
    /// Last blind level applied; it is recomputed on every UpdateBlindAtk.
    /// </summary>
    float blind_per;
    /// <summary>
    /// Applies a blind level p: outside views always use 1, inside views use BlindAtkPer. Ambient
    /// and reflection intensity equal p; the bloom threshold is 0.02 + 0.38p, intensity 1.2 - 0.45p
    /// and blur size 1 - 0.75p. So p = 1 gives 0.40, 0.75 and 0.25, and p = 0 gives 0.02, 1.2 and
    /// 1.
    /// </summary>
    void UpdateBlindAtk()
    {
        if (!is_out_cam)
        {
            blind_per = BlindAtkPer.Get();
        }
        else
        {
            blind_per = 1f;
        }
        RenderSettings.ambientIntensity = blind_per;
        RenderSettings.reflectionIntensity = blind_per;
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.mLightCamera.bloom.threshold = 0.02f + blind_per * 0.38f;
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.mLightCamera.bloom.intensity = 1.2f - blind_per * 0.45f;
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.mLightCamera.bloom.blurSize = 1f - blind_per * 0.75f;
    }

    /// <summary>
    /// Writes the current alpha into the colour sent to the sky object camera.
    /// </summary>
    void UpdateAMBBox()
    {
        AMB_BOX_Color.a = AMBBlackBoxAlpha.Get();
        SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.mSkyObjectCam.SetColor(AMB_BOX_Color);
    }

    /// <summary>
    /// Fades out over 1, waits frame by frame until the fade alpha stops, then returns to the menu.
    /// </summary>
    IEnumerator ChangeScene()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.FadeOut(1f);

        while (!SingletonMonoBehaviour<cGameMgr>.Instance.mFade.FadeAlpha.IsStop())
        {
            yield return null;
        }

        SingletonMonoBehaviour<cGameMgr>.Instance.toMenu();
    }

    /// <summary>
    /// Callback from LoadBtlTrain. It resets the train set, finds the flash for the loaded index,
    /// puts the new train to sleep, and finally advances the waiting line, whose Inq also clears
    /// CompWaitLine.
    /// </summary>
    void LoadTrainComp(int train_index)
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.ResetTrainOrg();
        SingletonMonoBehaviour<cGameMgr>.Instance.SearchTrainFlash(train_index);
        TrainOrg org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(train_index);
        if (org != null)
        {
            org.Sleep(true);
        }
        Inq(CompWaitLine);
    }
}
