/*
 * Runs the main menu scene: the Create coroutine builds the LED texture, mode icons, book
 * selector, option window and train selector in a fixed order, then fades in and sets IsInit. Each
 * frame, Update reads pad and keyboard input for player 1 and forwards one action per press to
 * MenuModeSelect, which drives the selectors and calls back into SelectMode, PrevMode,
 * toTrainSelect, NoTrainSelect and SelectTrain. Those callbacks swap the button hints and LED text
 * and finally hand the chosen mode, story and trains to cGameMgr before it moves to battle or the
 * museum. The flags IsEnd, IstoBtl and IstoMusium stop input once a transition has begun. Remove
 * releases the textures, sprites and overlay window that Create made.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MenuSceneMgr : ClassBase
{
    // レコード検査用メニュー
    [Button("search_record", "レコード検索", new object[0])]
    public int _search_rec;
    /// <summary>
    /// Full paths of the .rec files that search_record found; each search clears it first.
    /// </summary>
    private List<string> RecordList = new List<string>();
    [Button("read_record", "レコード読み込み", new object[0])]
    public int _read_rec;
    /// <summary>
    /// Path passed as-is to cGameMgr.LoadRecord by read_record.
    /// </summary>
    public string RecName;
    //==================================
    public GameObject CamTree;      // カメラ
    public GameObject MusiumCamTree;
    public MsgWnd_Over mMsgWndOver;
    public Transform StageRot;
    /// <summary>
    /// Scaled by cGameMgr.MgrUpdate each LateUpdate, so the stage turns StageRotSpeed times that
    /// factor per frame.
    /// </summary>
    public float StageRotSpeed = 10.0f;
    /// <summary>
    /// Stage models that are hidden while the museum is shown and reactivated by EndMusium.
    /// </summary>
    public GameObject[] MdlTree;
    public UIPanel mUIPanel;

    public TrainSelect mTrainSelect;

    /// <summary>
    /// Render target for LEDCam, made in Create and released in Remove.
    /// </summary>
    public RenderTexture LEDTex;
    public MenuModeSelect mMenuMode;
    public BookSelect mBookSelect;
    public MenuLED mLED;
    public Camera LEDCam;

    /// <summary>
    /// Input latch: each action handler clears it, and Update sets it again only once every axis
    /// and key it checks reads zero. A held stick or key therefore fires one step, not one per
    /// frame.
    /// </summary>
    private bool ChkPad = true;

    public List<ModeSel2DIcon> mModeSelList = new List<ModeSel2DIcon>();
    public List<Sprite> MenuMode2DSprite = new List<Sprite>();
    public string menu_bgm_name = "midnight_shuffle";

    /// <summary>
    /// Registered with cGameMgr as flash objects and flash canvases during Create.
    /// </summary>
    public FlashObject[] FlashList;

    /// <summary>
    /// Set true only at the end of Create; Update ignores input until then.
    /// </summary>
    public bool IsInit = false;
    /// <summary>
    /// Set when Exit is chosen; blocks Update, SelectMode, PrevMode and the touch handlers
    /// afterwards.
    /// </summary>
    public bool IsEnd = false;

    public PlayMsg mPlayMsg;
    public YNWnd IsEndWnd;
    public OptionWnd mOptionWnd;

    public UI_OverBtn LeftBtn;
    public UI_OverBtn RightBtn;
    public UI_Button DragBtn;

    public ModeSel2DIcon ModeSelIconPrefab;
    public UIGrid ModeSelGrid;

    /// <summary>
    /// Index into MenuModeSelect._MenuMode, or -1 after Create until a mode is chosen.
    /// </summary>
    public int SelectedMode;
    /// <summary>
    /// eStoryMax after Create means no story has been picked yet.
    /// </summary>
    public Define.eStory SelectedStory;

    /// <summary>
    /// True between MusiumCreateComp and EndMusium; switches Update to MusiumSelProc and LateUpdate
    /// to the museum camera.
    /// </summary>
    public bool MusiumMode = false;
    public MusiumCamera mMusiumCamera;
    public SimpleSpectrum mSimpleSpectrum;

    /// <summary>
    /// Null until LoadEndBGM has started playback, so MenuBGMVol checks it.
    /// </summary>
    private BGMPlayer MenuBGMPlayer;
    /// <summary>
    /// Seconds left on a short wait started by OpenOption at 0.3 and counted down in LateUpdate; it
    /// can end slightly below zero.
    /// </summary>
    public float option_sound_wait;
    /// <summary>
    /// Both flags mark a scene change in progress; while either is set Update returns early and
    /// repeat calls to ToMusium or ToBtl are ignored.
    /// </summary>
    public bool IstoMusium;
    public bool IstoBtl;

    /// <summary>
    /// Directory.GetFiles searches subfolders too and throws DirectoryNotFoundException when the
    /// Record folder does not exist.
    /// </summary>
    private void search_record()
    {
        RecordList.Clear();
        string[] files = Directory.GetFiles(SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/Record/", "*.rec", SearchOption.AllDirectories);
        if (files != null)
        {
            RecordList.AddRange(files);
        }
    }

    private void read_record()
    {
        // The -1 values are only what gets logged if LoadRecord succeeds without writing every
        // output.
        int min = -1; float sec = -1; int train = -1;
        if (SingletonMonoBehaviour<cGameMgr>.Instance.LoadRecord(RecName, ref min, ref sec, ref train))
        {
            Debug.Log("train:" + train + " min:" + min + " sec:" + sec.ToString());
        }
        else
        {
            Debug.LogError(RecName + " Err!!");
        }
    }

    /// <summary>
    /// Starts building the museum view and hides the spinning stage models so they do not show
    /// through it.
    /// </summary>
    public void CreateMusium()
    {
        mPlayMsg.AllHide();
        mMusiumCamera.CreateMusium();
        // モデルを非表示に
        for (int i = 0; i < MdlTree.Length; i++)
        {
            MdlTree[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Completes the switch into the museum: clearing IstoMusium lets Update run again, now through
    /// MusiumSelProc because MusiumMode is set. The first entry of BodyColor is what the museum
    /// camera receives.
    /// </summary>
    public void MusiumCreateComp()
    {
        MusiumMode = true;
        IstoMusium = false;
        mOptionWnd.mMusiumWnd.Show();
        mMusiumCamera.MusiumCreateComp(mTrainSelect.BodyColor[0]);
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mYakei != null)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Undoes MusiumCreateComp: restores the train-select hints, leaves museum mode, puts the main
    /// camera back under CamTree, reshows the stage models and hides mYakei if there is one.
    /// </summary>
    public void EndMusium()
    {
        TrainSelMsg();
        MusiumMode = false;
        mOptionWnd.mMusiumWnd.Hide();
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd != null)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetMenuMode();
        }

        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(CamTree.transform, SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.mMainCamera.transform);
        for (int i = 0; i < MdlTree.Length; i++)
        {
            MdlTree[i].gameObject.SetActive(true);
        }
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mYakei != null)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.gameObject.SetActive(false);
        }
    }

    IEnumerator CreateModeSelIcon()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(2.5f, 0.10f);
        AssetBundle menu_ab = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle("menu_ui");
        float nstime = Time.realtimeSinceStartup;
        if (ModeSelIconPrefab == null)
        {
            ModeSelIconPrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/ModeSel2DIcon").GetComponent<ModeSel2DIcon>();
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(ModeSelGrid.transform, ModeSelIconPrefab.transform);
        }

        ModeSelIconPrefab.gameObject.SetActive(false);

        if ((Time.realtimeSinceStartup - nstime) > 0.016f)
        {
            yield return null;
            nstime = Time.realtimeSinceStartup;
        }
        for (int i = 0; i <= (int)MenuModeSelect._MenuMode.ExitMode; i++)
        {
            ModeSel2DIcon tmp = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<ModeSel2DIcon>(ModeSelIconPrefab);

            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(ModeSelGrid.transform, tmp.transform);
            Sprite sp = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(menu_ab, "menu_" + i.ToString(), FilterMode.Bilinear);
            MenuMode2DSprite.Add(sp);
            tmp.IconSprite.sprite2D = sp;
            tmp.IconSprite.MakePixelPerfect();
            tmp.gameObject.SetActive(true);
            mModeSelList.Add(tmp);
        }

        //テキストの設定
        ChangeLanguage();

        ModeSelGrid.Reposition();

        //時間平均化測定用
        if ((Time.realtimeSinceStartup - nstime) > 0.016f)
        {
            yield return null;
            nstime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Refreshes text that depends on the language: the three IsEndWnd button labels, each mode
    /// icon label (icon i takes message i of group 2) and the LED line. The PlayMsg hints are left
    /// untouched.
    /// </summary>
    public void ChangeLanguage()
    {
        IsEndWnd.ChangeBtnText
            (SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 6)
            , SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 7)
            , SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 43)
            );//2Dボタンの文言

        for (int i = 0; i < mModeSelList.Count; i++)
        {
            mModeSelList[i].Label.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, i);
        }

        ChangeLanguageLED();
    }

    /// <summary>
    /// Wires the touch buttons in Awake so their handlers exist before any press. Left and right
    /// fire on release, while drag and click go to OnCenterDrag and OnCenterPress.
    /// </summary>
    void Awake()
    {
        LeftBtn.PressEvent = OnLeftBtn;
        RightBtn.PressEvent = OnRightBtn;
        DragBtn.DragEvent = OnCenterDrag;
        DragBtn.ClickEvent = OnCenterPress;
    }

    /// <summary>
    /// Releases what Create and the selectors made. The overlay window is detached from the message
    /// window before it is destroyed, so the message window keeps no reference to it.
    /// </summary>
    public void Remove()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(MenuMode2DSprite);
        SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(LEDTex);
        mTrainSelect.Remove();
        mBookSelect.Remove();
        mMenuMode.Remove();

        mOptionWnd.Remove();
        SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetOver(null);
        if (mMsgWndOver != null) DestroyImmediate(mMsgWndOver.gameObject);
    }

    /// <summary>
    /// Order matters here. It waits for cGameMgr to finish its own init, starts the BGM load early
    /// so it runs while the rest is built, and makes the LED target before the mode icons and LED
    /// text use it. train_flash can only be registered after CreateTrainSelect. Progress goes to
    /// the loading bar at 0.1, 0.2, 0.3, 0.4 and then 1.
    /// </summary>
    public IEnumerator Create()
    {
        // Clear every state flag so a menu reused after a battle or museum visit does not stay
        // blocked in Update.
        IsInit = false;
        IstoBtl = false;
        IsEnd = false;
        IstoMusium = false;

        if (SingletonMonoBehaviour<cGameMgr>.Instance == null) yield return null;
        while (!SingletonMonoBehaviour<cGameMgr>.Instance.IsInit) yield return null;
        SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.HideBG();
        // The overlay window is created once and reused on later Create calls; it starts hidden.
        if (mMsgWndOver == null)
        {
            mMsgWndOver = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/MsgWnd_Over", SingletonMonoBehaviour<cGameMgr>.Instance.SceneUITree.transform).GetComponent<MsgWnd_Over>();
            mMsgWndOver.gameObject.SetActive(false);
        }
        SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetOver(mMsgWndOver);
        SingletonMonoBehaviour<cGameMgr>.Instance.Stop3D(false);

        SingletonMonoBehaviour<cGameMgr>.Instance.mLineWork.Hide();


        mPlayMsg.AllHide();
        IsEndWnd.Hide();
        float nstime = Time.realtimeSinceStartup;
        SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(0.1f, 0.10f);

        menu_bgm_name = "midnight_shuffle";
        LoadStartBGM(menu_bgm_name);//非同期ロード開始

        // Spends at most one extra frame if this first setup took 0.016 s or more of real time.
        if ((Time.realtimeSinceStartup - nstime) >= 0.016f)
        {
            yield return null;
            nstime = Time.realtimeSinceStartup;
        }
        SingletonMonoBehaviour<cGameMgr>.Instance.mMenuSceneMgr = this;
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(CamTree.transform
            , SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.mMainCamera.transform);

        SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(0.2f, 0.10f);

        // A 256x512 ARGB32 target; LEDCam draws into its color and depth buffers.
        LEDTex = SingletonMonoBehaviour<cGameMgr>.Instance.CreateRenderTex(256, 512, 0, RenderTextureFormat.ARGB32);
        LEDTex.Create();
        LEDCam.SetTargetBuffers(LEDTex.colorBuffer, LEDTex.depthBuffer);

        // Icons must exist before InitLEDMsg and StartMode work on the mode list.
        yield return StartCoroutine(mMenuMode.CreateIcon());

        InitLEDMsg();
        mMenuMode.StartMode();

        ModeSelMsg();

        SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(0.3f, 0.10f);

        yield return StartCoroutine(mBookSelect.CreateIcon(7));

        SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(0.4f, 0.10f);
        mOptionWnd.Create(this);
        mOptionWnd.Hide();
        yield return StartCoroutine(mTrainSelect.CreateTrainSelect());
        for (int i = 0; i < FlashList.Length; i++)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.AddFlashObject(FlashList[i]);
            SingletonMonoBehaviour<cGameMgr>.Instance.AddFlashCanvas(FlashList[i]);
        }
        for (int i = 0; i < mTrainSelect.train_flash.Count; i++)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.AddFlashObject(mTrainSelect.train_flash[i]);
            SingletonMonoBehaviour<cGameMgr>.Instance.AddFlashCanvas(mTrainSelect.train_flash[i]);
        }


        SetAudioVisual();
        ChangeLanguage();
        SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Set(1f, 0.10f);
        SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(1f, 0.10f);

        if (SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr != null) SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mPanel.gameObject.SetActive(true);

        // Set after ChangeLanguage, so that call still used the previous SelectedMode for the LED
        // line.
        SelectedMode = -1;
        SelectedStory = Define.eStory.eStoryMax;
        yield return null;

        // IsInit is set only after the fade begins and the loading bar is hidden, so no input is
        // accepted during loading.
        FadeIn(1f, false);
        SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Hide();
        SingletonMonoBehaviour<cGameMgr>.Instance.mFade.HideLoading();

        IsInit = true;
    }

    /// <summary>
    /// Points the spectrum display at the looping source of the first BGM player and rebuilds it.
    /// </summary>
    void SetAudioVisual()
    {
        mSimpleSpectrum.audioSource = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BGM_Player[0].Loop_Player;
        mSimpleSpectrum.RebuildSpectrum();
    }

    /// <summary>
    /// Callback for the BGM load that Create starts. It unsubscribes itself, so it runs once per
    /// subscription. Only a load whose name matches menu_bgm_name replaces SoundMgr.MenuBGM and its
    /// bundle; playback always uses whatever SoundMgr.MenuBGM holds.
    /// </summary>
    public override void LoadEndBGM(string bgm_name, BGM bgm)
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp -= LoadEndBGM;
        if (bgm_name == menu_bgm_name)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.MenuBGM = bgm;
            SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.MenuBGMAB = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle(menu_bgm_name);
            SingletonMonoBehaviour<cGameMgr>.Instance.Loader.OutofAssetList(menu_bgm_name);
        }

        MenuBGMPlayer = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.PlayBGM(5000
            , SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.MenuBGM, true
            , 100f, -1f);
    }

    /// <summary>
    /// Does nothing before LoadEndBGM has started the menu BGM.
    /// </summary>
    public void MenuBGMVol(float vol)
    {
        if (MenuBGMPlayer != null)
        {
            MenuBGMPlayer.Vol(vol, 0.5f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs the menu's or the museum's input step, then re-arms ChkPad. The re-arm check
        // follows the input step, so input that fired this frame still reads non-zero and ChkPad
        // stays cleared until release.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsInit == false) return;

        if (IsInit == false || IsEnd == true || IstoBtl || IstoMusium)
        {

            return;
        }
        if (MusiumMode)
        {
            MusiumSelProc();
        }
        else
        {
            SelProc();
        }

        if (ChkPad == false
            && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Digital.x == 0
            && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Left.x == 0
            && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Right.x == 0

            && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Digital.y == 0
            && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Left.y == 0
            && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Right.y == 0

            && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordX == 0
            && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordY == 0
            && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Escape == 0
            && SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Enter == 0
            )
        {
            ChkPad = true;
        }
    }

    /// <summary>
    /// Runs without the guards in Update, so the stage keeps turning and option_sound_wait keeps
    /// counting down during loading and transitions.
    /// </summary>
    void LateUpdate()
    {
        if (MusiumMode)
        {
            mMusiumCamera.MusiumUpdate();
        }
        else
        {
            StageRot.Rotate(0, StageRotSpeed * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate, 0);
        }

        if (option_sound_wait > 0f) option_sound_wait -= SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime;
    }

    //選択プロセス
    void SelProc()
    {
        // Directions are checked in the order left, right, down, up, so on a diagonal the
        // horizontal step wins. Pad y and KeyBordY have opposite signs for the same direction: pad
        // y of +1 or KeyBordY of -1 both call OnDown. The Enter, Return and button checks form a
        // separate chain and can fire in the same frame as a direction.
        if (ChkPad == true)
        {
            if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Digital.x < 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Left.x < 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Right.x < 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordX < 0
                )
            {
                OnLeft();
            }
            else if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Digital.x > 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Left.x > 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Right.x > 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordX > 0
                )
            {
                OnRight();
            }
            else if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Digital.y > 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Left.y > 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Right.y > 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordY < 0
                )
            {
                OnDown();
            }
            else if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Digital.y < 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Left.y < 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[(int)Define.ePlayerNo.p1P].Right.y < 0
                || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBordY > 0
                )
            {
                OnUp();
            }
            if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[(int)Define.ePlayerNo.p1P].SpeedUp) || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Enter > 0)
            {
                OnEnter();
            }
            else if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[(int)Define.ePlayerNo.p1P].Breake) || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Escape > 0)
            {
                OnReturn();
            }
            else if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[(int)Define.ePlayerNo.p1P].EBreake))
            {
                OnBtn(2);
            }
            else if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[(int)Define.ePlayerNo.p1P].LDrift))
            {
                OnBtn(3);
            }
            else if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[(int)Define.ePlayerNo.p1P].RDrift))
            {
                OnBtn(4);
            }
        }
    }
    //ミュージアムプロセス
    void MusiumSelProc()
    {
        // In the museum only Return is handled; OnReturn then leaves museum mode through cGameMgr.
        if (ChkPad == true)
        {
            if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[(int)Define.ePlayerNo.p1P].Breake) || SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Escape > 0)
            {
                OnReturn();
            }
        }
    }

    //モードの選択(中央にもってきた)
    public void SelectMode(int mode)
    {
        // Story and Line modes both open the book selector and differ only in their hint text.
        // Train mode opens the train selector with its default cursor. Options open after a 0.1 s
        // UI block. Exit sets IsEnd before GameEnd so no further input runs.
        if (IsEnd) return;
        SelectedMode = mode;

        if (SelectedMode == (int)MenuModeSelect._MenuMode.StoryMode)
        {
            mMenuMode.SetChild(mBookSelect);
            StorySelMsg();
            mBookSelect.ShowBook();
            SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
        }
        else if (SelectedMode == (int)MenuModeSelect._MenuMode.LineMode)
        {
            mMenuMode.SetChild(mBookSelect);
            LineSelMsg();
            mBookSelect.ShowBook();
            SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
        }
        else if (SelectedMode == (int)MenuModeSelect._MenuMode.TrainMode)
        {
            mMenuMode.SetChild(mTrainSelect);
            TrainSelMsg();

            mTrainSelect.HideTrainMdl();
            mTrainSelect.SetCurPos();

            //ひとまず
            mTrainSelect.Show();
            SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
        }
        else if (SelectedMode == (int)MenuModeSelect._MenuMode.OptionMode)
        {
            mPlayMsg.AllHide();
            SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
            SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, OpenOption);
        }
        else if (SelectedMode == (int)MenuModeSelect._MenuMode.ExitMode)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
            IsEnd = true;
            SingletonMonoBehaviour<cGameMgr>.Instance.GameEnd();
        }

        ChangeLanguageLED();
    }
    /// <summary>
    /// Starts the 0.3 s option_sound_wait and shows the window with the save and close callbacks.
    /// </summary>
    void OpenOption()
    {
        option_sound_wait = 0.3f;
        mOptionWnd.Show(_SaveOption, _CloseOption);
    }

    void ChangeLanguageLED()
    {
        // Only a SelectedMode below 5 refreshes its LED line; a larger value leaves the LED as it
        // is.
        if (SelectedMode < 5) mLED.ChangeText(SelectedMode, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(3, SelectedMode));
    }

    //↓v3以前から、フォント画像化のためPlayMsg経由に。PlayMsgのChangeLanguageは手動で
    void ModeSelMsg()
    {
        // Every hint setter calls AllHide first, so slots 3 to 5 left over from TrainSelMsg do not
        // stay visible. Slots 1 and 2 use the same two messages in every hint set; only slot 0
        // changes.
        mPlayMsg.AllHide();
        mPlayMsg.SetText(0, PlayMsg.eMsgImg.key_le, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 0));
        mPlayMsg.SetText(1, PlayMsg.eMsgImg.btn_a, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 4));
        mPlayMsg.SetText(2, PlayMsg.eMsgImg.btn_b, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 5));
        mPlayMsg.Show();
    }
    //ブック選択時
    void StorySelMsg()
    {
        mPlayMsg.AllHide();
        mPlayMsg.SetText(0, PlayMsg.eMsgImg.key_le, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 1));
        mPlayMsg.SetText(1, PlayMsg.eMsgImg.btn_a, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 4));
        mPlayMsg.SetText(2, PlayMsg.eMsgImg.btn_b, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 5));
        mPlayMsg.Show();
    }
    void LineSelMsg()
    {
        mPlayMsg.AllHide();
        mPlayMsg.SetText(0, PlayMsg.eMsgImg.key_le, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 2));
        mPlayMsg.SetText(1, PlayMsg.eMsgImg.btn_a, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 4));
        mPlayMsg.SetText(2, PlayMsg.eMsgImg.btn_b, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 5));
        mPlayMsg.Show();
    }
    void TrainSelMsg()
    {
        mPlayMsg.AllHide();
        // Train selection uses six slots; slot 4 is the literal "/" shown beside the L button
        // icon.
        mPlayMsg.SetText(0, PlayMsg.eMsgImg.key_all, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 3));
        mPlayMsg.SetText(1, PlayMsg.eMsgImg.btn_a, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 4));
        mPlayMsg.SetText(2, PlayMsg.eMsgImg.btn_b, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 5));
        mPlayMsg.SetText(3, PlayMsg.eMsgImg.btn_c, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 6));
        mPlayMsg.SetText(4, PlayMsg.eMsgImg.btn_l, "/");
        mPlayMsg.SetText(5, PlayMsg.eMsgImg.btn_r, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(6, 7));
        mPlayMsg.Show();
    }

    // PrevMode's argument: Select (1) steps back inside the book selector
    public enum eMenu { Select = 1 }
    /// <summary>
    /// With mode 1 in Story or Line mode, only the book selector steps back and the hints return to
    /// that mode's set. Any other value, such as the 2 sent by __CloseOption, restores every LED
    /// line and the mode hints and steps MenuModeSelect back.
    /// </summary>
    public void PrevMode(int mode)
    {
        if (IsEnd) return;
        if (mode == 1) //戻るの時
        {
            if (SelectedMode == (int)MenuModeSelect._MenuMode.StoryMode)
            {
                StorySelMsg();
                mBookSelect.PrevMode();
                return;
            }
            else if (SelectedMode == (int)MenuModeSelect._MenuMode.LineMode)
            {
                LineSelMsg();
                mBookSelect.PrevMode();
                return;
            }
        }
        InitLEDMsg();
        ModeSelMsg();
        mMenuMode.PrevMode();
    }
    //情報文字を戻す
    void InitLEDMsg()
    {
        // Loop runs up to and including ExitMode, so LED line i gets message i of group 3 for
        // every mode.
        for (int i = 0; i < (int)MenuModeSelect._MenuMode.ExitMode + 1; i++)
        {
            mLED.ChangeText(i, SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(3, i));
        }
    }

    //トレインセレクトの指定列車
    //目的の駅のトレインセレクトに辿り着いたとき
    public void toTrainSelect(Define.eStory select_story)
    {
        // In Story mode the cursor starts from the story's TrainList and is shown; if
        // SearchStoryTbl returns null the cursor is left where it was. Other modes use SetCurPos's
        // defaults.
        mTrainSelect.HideTrainMdl();
        mBookSelect.SetChild(mTrainSelect);
        SelectedStory = select_story;
        if (SelectedMode == (int)MenuModeSelect._MenuMode.StoryMode)
        {
            StoryTbl story_tbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl(SelectedStory);
            if (story_tbl != null) mTrainSelect.SetCurPos(story_tbl.TrainList, is_show: true);
        }
        else
        {
            mTrainSelect.SetCurPos();
        }

        TrainSelMsg();
        mTrainSelect.Show();
    }

    /// <summary>
    /// Skips train choice: the story is stored and the cursor is placed from its TrainList without
    /// showing it, then the battle transition starts.
    /// </summary>
    public void NoTrainSelect(Define.eStory select_story)
    {
        SelectedStory = select_story;
        SingletonMonoBehaviour<cGameMgr>.Instance.SetStory((MenuModeSelect._MenuMode)SelectedMode, SelectedStory);
        StoryTbl story_tbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl(SelectedStory);
        if (story_tbl != null) mTrainSelect.SetCurPos(story_tbl.TrainList, is_show: false);

        ToBtl();
    }

    //トレインセレクトでストーリーで行き先選んで、この駅にしますするとここ
    public void SelectTrain()
    {
        // In Story mode each call moves CurNow one step through the story's TrainList and starts
        // the battle once CurNow reaches its count. With 3 trains, CurNow going from 2 to 3
        // triggers ToBtl; smaller values wait for the next pick. A null story table does nothing,
        // Line mode goes straight to battle and Train mode goes to the museum.
        SingletonMonoBehaviour<cGameMgr>.Instance.SetStory((MenuModeSelect._MenuMode)SelectedMode, SelectedStory);
        if (SelectedMode == (int)MenuModeSelect._MenuMode.StoryMode)
        {
            StoryTbl story_tbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl(SelectedStory);
            if (story_tbl != null)
            {
                mTrainSelect.CurNow++;
                if (mTrainSelect.CurNow >= story_tbl.TrainList.Count)
                {
                    ToBtl();
                    return;
                }
            }
        }
        else if (SelectedMode == (int)MenuModeSelect._MenuMode.LineMode)
        {
            ToBtl();
        }
        else if (SelectedMode == (int)MenuModeSelect._MenuMode.TrainMode)
        {
            ToMusium();
        }
    }
    /// <summary>
    /// Negative cursor slots are skipped. For Cur {3, -1, 5}, SelTrain becomes {3, 5} cast to eOrg.
    /// </summary>
    void SetSelTrain()
    {
        List<Define.eOrg> org_list = new List<Define.eOrg>();
        for (int i = 0; i < mTrainSelect.Cur.Length; i++)
        {
            if (mTrainSelect.Cur[i] >= 0) org_list.Add((Define.eOrg)mTrainSelect.Cur[i]);
        }
        SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain = org_list.ToArray();
        SingletonMonoBehaviour<cGameMgr>.Instance.SelTrainColor = mTrainSelect.BodyColor;
    }
    //ミュージアムへ
    void ToMusium()
    {
        // SetSelTrain runs after InitStageData, the same order _ToBtl uses.
        if (IstoMusium) return;
        SingletonMonoBehaviour<cGameMgr>.Instance.InitStageData();
        SetSelTrain();
        SingletonMonoBehaviour<cGameMgr>.Instance.ToMusium();
        IstoMusium = true;
    }

    /// <summary>
    /// The IstoBtl guard keeps a second call from starting another _ToBtl, and setting it also
    /// stops Update.
    /// </summary>
    void ToBtl()
    {
        if (IstoBtl) return;
        mTrainSelect.DeActiveMode();
        IstoBtl = true;
        StartCoroutine(_ToBtl());
    }

    IEnumerator _ToBtl()
    {
        // Waits 0.5 s of real time, so a paused or scaled game clock does not stretch the delay.
        float nstime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - nstime < 0.5f) yield return null;
        SingletonMonoBehaviour<cGameMgr>.Instance.InitStageData();
        SetSelTrain();

        SingletonMonoBehaviour<cGameMgr>.Instance.ToBtl();
    }

    //ボタン
    void OnLeftBtn(int btn_no, bool press)
    {
        // Touch arrows act on release and are ignored once IsEnd is set.
        if (IsEnd) return;
        if (press == false) OnLeft();
    }
    /// <summary>
    /// Each step handler clears ChkPad so pad input stays idle until every axis and key is
    /// released.
    /// </summary>
    void OnLeft()
    {
        ChkPad = false;
        mMenuMode.OnLeft();
    }
    void OnRightBtn(int btn_no, bool press)
    {
        if (IsEnd) return;
        if (press == false) OnRight();
    }
    void OnRight()
    {
        ChkPad = false;
        mMenuMode.OnRight();
    }
    void OnUp()
    {
        ChkPad = false;
        mMenuMode.OnUp();
    }
    void OnDown()
    {
        ChkPad = false;
        mMenuMode.OnDown();
    }
    void OnCenterDrag(int btn_no, Vector2 delta)
    {
        if (IsEnd) return;
        // A horizontal drag beyond 80 either way is sent to both the book selector and the mode
        // selector; smaller drags do nothing.
        if (delta.x > 80)
        {
            mBookSelect.OnRight();
            mMenuMode.OnRight();
        }
        else if (delta.x < -80)
        {
            mBookSelect.OnLeft();
            mMenuMode.OnLeft();
        }
    }
    void OnCenterPress(int btn_no)
    {
        if (IsEnd) return;
    }
    void OnEnter()
    {
        // ChkPad is cleared before the fade and UI block check, so a press made while blocked is
        // still consumed and must be released before it can act.
        ChkPad = false;
        if (!SingletonMonoBehaviour<cGameMgr>.Instance.mFade.IsFadeStop() || SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockTime > 0) return;
        mMenuMode.OnEnter();
    }
    void OnReturn()
    {
        ChkPad = false;
        if (!SingletonMonoBehaviour<cGameMgr>.Instance.mFade.IsFadeStop() || SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockTime > 0) return;
        // Priority order: museum exit first, then the option window if it is active, then the mode
        // selector.
        if (MusiumMode)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.EndMusiumMode();
        }
        else if (mOptionWnd.IsActiveMode())
        {
            mOptionWnd.OnReturn();
            return;
        }
        else
        {
            mMenuMode.OnReturn();
        }
    }
    void OnBtn(int btn_index)
    {
        ChkPad = false;
        if (!SingletonMonoBehaviour<cGameMgr>.Instance.mFade.IsFadeStop() || SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockTime > 0) return;
        mMenuMode.OnBtn(btn_index);
    }

    /// <summary>
    /// Steps MenuModeSelect back without resetting the LED text or hints, unlike PrevMode.
    /// </summary>
    public void CloseKeyConfig()
    {
        mMenuMode.PrevMode();
    }

    //オプションの保存
    void _SaveOption()
    {
        // Existing comments give the meaning of messages 203 and 202; success plays the save sound
        // and failure plays the beep.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.SaveOption())
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISave();
            SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 203/*設定を保存しました*/);
        }
        else
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIBeep();
            SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 202/*設定の保存に失敗しました*/);
        }

    }
    /// <summary>
    /// Plays the select sound and delays __CloseOption behind a 0.1 s UI block, matching how
    /// OpenOption is opened.
    /// </summary>
    public void _CloseOption()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
        SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, __CloseOption);
    }
    void __CloseOption()
    {
        mOptionWnd.Hide();
        // 2 is not the value 1 that PrevMode treats as a step back, so this returns fully to mode
        // selection with the LED text and hints restored.
        PrevMode(2);

    }
}
