/*
 * Runs the main menu's mode carousel. CreateIcon is a coroutine that builds one icon per mode on a
 * ring under Rot, spreads the work over frames and loads the per-mode message sprites. Left and
 * right input step ModeSelCur with wrap-around and start a spin of Rot by one slot, which Update
 * advances each frame. Enter hands the chosen mode to mMenuMgr and ends input here. Return opens
 * the manager's end window as a child input tree, and its callbacks either call GameEnd, call
 * MenuToOP, or close the window and hand input back to the ring.
 */
using System.Collections.Generic;

using UnityEngine;

public class MenuModeSelect : UIInputTree
{
    /// <summary>
    /// Values 0 to 4 are also used as indexes into SelIconList and MsgOverSprite, and as the
    /// message id in group 2 of SearchSysMsgString used by SetMsg.
    /// </summary>
    public enum _MenuMode
    {
        eStory,
        eFreeRun,
        eMusium,
        eOption,
        eEnd,
        // Names MenuSceneMgr uses for the same modes
        StoryMode = eStory,
        LineMode = eFreeRun,
        TrainMode = eMusium,
        OptionMode = eOption,
        ExitMode = eEnd,
    }
    /// <summary>
    /// One sprite per created mode, loaded as "menu_" plus the slot index in CreateIcon and picked
    /// by ModeSelCur in SetMsg; Remove destroys them.
    /// </summary>
    public List<Sprite> MsgOverSprite = new List<Sprite>();
    public MenuSceneMgr mMenuMgr;
    /// <summary>
    /// Icons in creation order, so entry i sits at angle times i around Rot and matches mode value
    /// i.
    /// </summary>
    public List<ModeSelIcon> SelIconList = new List<ModeSelIcon>();
    /// <summary>
    /// Holds a box only for the first four slots.
    /// </summary>
    public List<MenuLEDBox> MenuLEDBoxList = new List<MenuLEDBox>();
    /// <summary>
    /// Current Y rotation of Rot in degrees; AddCur retargets it and Update applies it while it
    /// runs.
    /// </summary>
    cInter ModeRotY = new cInter();

    /// <summary>
    /// Number of slots on the ring; it sets the slot angle and the wrap point of ModeSelCur, and
    /// CreateIcon reads it.
    /// </summary>
    public int CreateModeCnt;

    public GameObject Rot;

    /// <summary>
    /// Target angle of the spin; AddCur folds it back by 360 once it passes either full turn.
    /// </summary>
    private float to;
    /// <summary>
    /// Degrees between neighbouring icons, 360 divided by CreateModeCnt; five modes give 72.
    /// </summary>
    private float angle;
    private bool IsInit;

    /// <summary>
    /// Index of the highlighted mode, kept in 0 to CreateModeCnt - 1 by AddModeSelCur.
    /// </summary>
    public int ModeSelCur;

    /// <summary>
    /// Hidden templates made once by CreateIcon and cloned for each slot; the null checks stop a
    /// second CreateIcon run from making them again.
    /// </summary>
    private ModeSelIcon _modesel_icon_book;
    private ModeSelIcon _modesel_icon;
    private MenuLEDBox _box;

    void Awake()
    {
        // Input starts off, so nothing is handled before the ring is built; the bundles registered
        // here are unloaded in Remove.
        DeActiveMode();
        ModeRotY.Set(0.0f);

        SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("book");
        SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("menu_ui");
    }

    public override void Remove()
    {
        base.Remove();

        SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(MsgOverSprite);

        SingletonMonoBehaviour<cGameMgr>.Instance.Loader.UnloadAssetBundle("book");
        SingletonMonoBehaviour<cGameMgr>.Instance.Loader.UnloadAssetBundle("menu_ui");
    }

    void Update()
    {
        // Nothing moves until the game manager reports it is initialised, and the rotation is only
        // rewritten while the spin is still running.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.IsInit == false) return;

        if (ModeRotY.IsStop() == false)
        {
            ModeRotY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
            Rot.transform.localRotation = Quaternion.Euler(0.0f, ModeRotY.Get(), 0.0f);
        }
    }

    public override bool OnLeft()
    {
        // While a child tree such as the end window is open, input goes to it instead of the ring.
        if (ChildTree != null) return ChildTree.OnLeft();

        if (IsActiveMode() == false) return false;

        // Left adds one to the cursor and turns the ring by minus angle, so icon ModeSelCur,
        // placed at plus angle times its index, lines up with the ring's starting facing.
        AddCur(1);
        SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();

        return true;
    }
    public override bool OnRight()
    {
        if (ChildTree != null) return ChildTree.OnRight();

        if (IsActiveMode() == false) return false;

        // Mirror of OnLeft: the cursor goes down by one and the ring turns by plus angle.
        AddCur(-1);
        SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();

        return true;
    }
    /// <summary>
    /// Moves the cursor, then restarts ModeRotY from the current angle to the new target over 0.5;
    /// the rotation is written at once so this frame already shows the start value.
    /// </summary>
    void AddCur(int cur)
    {
        AddModeSelCur(cur);
        to -= angle * cur;

        float now = ModeRotY.Get();

        // Target and start are shifted together by 360, so the spin keeps its direction and looks
        // the same. With five modes, a sixth left step from -360 gives to -432, folded to -72, and
        // a start of -360 becomes 0.
        if (to < -360.0f)
        {
            to += 360.0f;
            now += 360.0f;
        }
        else if (to > 360.0f)
        {
            to -= 360.0f;
            now -= 360.0f;
        }

        ModeRotY.Set(cInter.eInter.eSub, now, to, 0.5f);
        Rot.transform.localRotation = Quaternion.Euler(0.0f, ModeRotY.Get(), 0.0f);
    }

    public override bool OnEnter()
    {
        if (ChildTree != null) return ChildTree.OnEnter();

        if (IsActiveMode() == false) return false;

        // The option and end entries get no push animation; the others call Select on their icon
        // before the manager starts the mode and input here is ended.
        if ((ModeSelCur != (int)_MenuMode.eOption) && (ModeSelCur != (int)_MenuMode.eEnd)) SelIconList[ModeSelCur].Select();
        mMenuMgr.SelectMode(ModeSelCur);
        EndMode();

        return true;
    }

    public override bool OnReturn()
    {
        if (ChildTree != null) return ChildTree.OnReturn();

        if (IsActiveMode() == false) return false;

        // The end window becomes the child tree, so later input is forwarded to it until one of
        // the callbacks runs DelChild.
        SetChild(mMenuMgr.IsEndWnd);

        // Button captions and the window text come from group 2 of the system messages, ids 6, 7,
        // 43 and 5.
        mMenuMgr.IsEndWnd.ChangeBtnText(
            SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 6),
            SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 7),
            SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 43));

        // OnEnd, OnNo and OnTitle each play the select sound, then run their action after a 0.1
        // blocked delay.
        mMenuMgr.IsEndWnd.Show(SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 5), OnEnd, OnNo, OnTitle);

        return true;
    }

    void OnEnd()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
        SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, ToEnd);
    }
    void ToEnd()
    {
        // Blocks UI input for 3.0 and turns this tree off before GameEnd, so no more menu input is
        // taken while the game ends.
        SingletonMonoBehaviour<cGameMgr>.Instance.SetUIBlockTime(3.0f);
        DelChild();
        DeActiveMode();
        SingletonMonoBehaviour<cGameMgr>.Instance.GameEnd();
    }

    void OnNo()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
        SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, CloseUNWnd);
    }
    /// <summary>
    /// Hides the end window and drops it as child, handing input back to the ring.
    /// </summary>
    void CloseUNWnd()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIClose();
        mMenuMgr.IsEndWnd.Hide();
        DelChild();
    }

    void OnTitle()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
        SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, ToTitle);
    }
    void ToTitle()
    {
        // Same steps as ToEnd, but it leaves through MenuToOP.
        SingletonMonoBehaviour<cGameMgr>.Instance.SetUIBlockTime(3.0f);
        DelChild();
        DeActiveMode();
        SingletonMonoBehaviour<cGameMgr>.Instance.MenuToOP();
    }

    /// <summary>
    /// Removes any child, turns input back on, refreshes the message and plays Return on the
    /// current icon.
    /// </summary>
    public void PrevMode()
    {
        DelChild();
        StartMode();
        SetMsg();
        SelIconList[ModeSelCur].Return();
    }

    /// <summary>
    /// Wraps at both ends: with five modes, 4 + 1 gives 0 and 0 - 1 gives 4. Only one step past an
    /// end is folded, which fits the plus or minus one passed by AddCur. The message is refreshed
    /// on every change.
    /// </summary>
    void AddModeSelCur(int add_cur)
    {
        ModeSelCur += add_cur;
        if (ModeSelCur < 0)
        {
            ModeSelCur = CreateModeCnt - 1;
        }
        else if (ModeSelCur >= CreateModeCnt)
        {
            ModeSelCur = 0;
        }
        SetMsg();
    }

    void ChkMode(int add_cur)
    {
        if (ModeSelCur == (int)_MenuMode.eFreeRun)
        {
            if (add_cur < 0) ModeSelCur--;
            else ModeSelCur++;

            ChkMode(add_cur);
        }
    }

    /// <summary>
    /// After each costly step it yields a frame once more than 0.016 of real time has passed since
    /// the last yield, so the load is spread over frames. CreateModeCnt and Rot must be set before
    /// it runs.
    /// </summary>
    public System.Collections.IEnumerator CreateIcon()
    {
        float time = Time.realtimeSinceStartup;

        if(_modesel_icon_book == null)
        {
            _modesel_icon_book = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/D7Book").GetComponent<ModeSelIcon>();
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Rot.transform, _modesel_icon_book.transform);
            _modesel_icon_book.gameObject.SetActive(false);
        }

        if(Time.realtimeSinceStartup - time > 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        if (_modesel_icon == null)
        {
            _modesel_icon = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/ModeIcon").GetComponent<ModeSelIcon>();
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Rot.transform, _modesel_icon.transform);
            _modesel_icon.gameObject.SetActive(false);
        }

        if (Time.realtimeSinceStartup - time > 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        if (_box == null)
        {
            _box = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/MenuLEDBox").GetComponent<MenuLEDBox>();
            SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Rot.transform, _box.transform);
            _box.gameObject.SetActive(false);
        }

        if (Time.realtimeSinceStartup - time > 0.016f)
        {
            yield return null;
            time = Time.realtimeSinceStartup;
        }

        float all_per = CreateModeCnt;

        // Slot i is turned to angle times i; index always equals i in this loop.
        angle = 360.0f / CreateModeCnt;
        int index = 0;
        for (int i = 0; i < CreateModeCnt; i++)
        {
            // Sub progress of the loading bar is i over the mode count; slot 2 of 5 gives 0.4.
            SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(i / all_per, 0.1f);

            // Slot 0 clones the book template and gets two textures, ds7 on material 0 and ds8 on
            // material 1; every other slot loads "icon" plus its index into its MatIndex material.
            if(i == 0)
            {
                var entity = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<ModeSelIcon>(_modesel_icon_book);
                SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Rot.transform, entity.transform);
                entity.transform.localRotation = Quaternion.Euler(0.0f, angle * index, 0.0f);
                entity.gameObject.SetActive(true);

                if (Time.realtimeSinceStartup - time > 0.016f)
                {
                    yield return null;
                    time = Time.realtimeSinceStartup;
                }

                yield return StartCoroutine(entity.ChangeIcon(0, "ds7"));
                yield return StartCoroutine(entity.ChangeIcon(1, "ds8"));

                SelIconList.Add(entity);
            }
            else
            {
                var entity = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<ModeSelIcon>(_modesel_icon);
                SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Rot.transform, entity.transform);
                entity.transform.localRotation = Quaternion.Euler(0.0f, angle * index, 0.0f);
                entity.gameObject.SetActive(true);

                if (Time.realtimeSinceStartup - time > 0.016f)
                {
                    yield return null;
                    time = Time.realtimeSinceStartup;
                }

                yield return StartCoroutine(entity.ChangeIcon(i));

                SelIconList.Add(entity);
            }

            // Always gives up one frame per slot after its textures are set.
            yield return null;

            // LED boxes are made only for slots 0 to 3.
            if(i < 4)
            {
                var box = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<MenuLEDBox>(_box);
                SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Rot.transform, box.transform);
                box.transform.localRotation = Quaternion.Euler(0.0f, angle * index, 0.0f);
                box.gameObject.SetActive(true);
                MenuLEDBoxList.Add(box);
            }

            // Sprite names follow the slot index, so MsgOverSprite stays aligned with SelIconList.
            MsgOverSprite.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite("menu_" + i, FilterMode.Bilinear));

            if (Time.realtimeSinceStartup - time > 0.016f)
            {
                yield return null;
                time = Time.realtimeSinceStartup;
            }
            index++;
        }

        // The first argument skips 1: boxes 0, 1, 2 and 3 get 0, 2, 3 and 4, while the last
        // argument keeps each box's list position.
        index = 0;
        for (int i = 0; i < MenuLEDBoxList.Count; i++)
        {
            if (i == 1) index++;

            MenuLEDBoxList[i].Init(index, mMenuMgr.LEDTex, i);

            if (Time.realtimeSinceStartup - time > 0.016f)
            {
                yield return null;
                time = Time.realtimeSinceStartup;
            }
            index++;
        }

        // The ring starts on the story entry, with the message and over sprite set to match.
        ModeSelCur = (int)_MenuMode.eStory;

        SetMsg();
        SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.HideSub();
    }

    /// <summary>
    /// Shows the text for ModeSelCur and its over sprite; MsgOverSprite must already hold that
    /// index, which CreateIcon fills before its own call here.
    /// </summary>
    private void SetMsg()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetMsg(SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, ModeSelCur));
        SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetEnd();

        // The message window's over element may be absent, in which case only the text changes.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.mOver != null)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.mOver.OverSprite.sprite2D = MsgOverSprite[ModeSelCur];
            SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.mOver.OverSprite.MakePixelPerfect();
        }
    }
}
