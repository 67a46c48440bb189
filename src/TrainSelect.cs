/*
 * Runs a train and character selection menu with up to four player slots. CreateTrainSelect reads
 * the "select_list" table, loads the icon textures and the name and portrait sprites, and then
 * runs CreateTrainIcon. CreateTrainIcon lays out one icon for each opened row and builds two sets
 * of 3D models, one under TrainPos[0] and one under TrainPos[1]. The cursor state lives in the
 * four-entry arrays Cur, OldCur, IsRev and BodyColor, indexed by CurNow. The input overrides
 * forward to ChildTree when it is set; otherwise they move the slot's cursor by Line and LineIndex
 * and refresh its icon mark, marker, portrait and model. InitCur or SetCurPos must run before any
 * input, and Update does nothing until creation has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainSelect : UIInputTree
{
    public MenuSceneMgr			mMenuMgr;
    public GameObject			TrainIconTree;
    public GameObject			TrainIconPrefab;

    /// <summary>
    /// Filled by LoadTrainList with one entry per table row. A row number is an icon's Index, a box
    /// number in CreateTrainIcon, and the position in NameList, P1List and P2List.
    /// </summary>
    public TrainIconList[]		    mTrainIconList;
    public IconUser			IconUserPrefab;
    public Texture2D			PlayerTex;
    public Texture2D			CPUTex;
	public Texture2D			NPCTex;

    public CharaSelChara[] mCharaSelChara;

    /// <summary>
    /// Holds one icon per opened row, in table order. Each SelectTrainMgr.TrainList is filled in
    /// the same order, so both lists share positions.
    /// </summary>
    public List<IconRot> IconList = new List<IconRot>();
    /// <summary>
    /// Holds four markers, one per slot, added in this order: player, CPU, and two NPC markers.
    /// </summary>
    public List<IconUser> IconUserList = new List<IconUser>();
    /// <summary>
    /// Only two managers are created, for slots 0 and 1, so slots 2 and 3 have no models.
    /// </summary>
    public List<SelectTrainMgr> TrainSelectList = new List<SelectTrainMgr>();
    //選択開始列車情報
    public List<Define.eOrg> StoryTrainList = new List<Define.eOrg>();


    /// <summary>
    /// Interpolators whose values Update writes to the local z of TrainPos[0] and TrainPos[1].
    /// </summary>
    public cInter TrainPosZ_1P = new cInter();
    public cInter TrainPosZ_2P = new cInter();
    /// <summary>
    /// Only z is ever assigned, so the train roots stay at x and y zero.
    /// </summary>
    private Vector3 train_z1P = Vector3.zero;
    private Vector3 train_z2P = Vector3.zero;
    /// <summary>
    /// Pairs of row number and icon texture. CreateTrainIcon searches them by index, not by
    /// position.
    /// </summary>
    private List<IndexTex> TexList = new List<IndexTex>();
    private List<Sprite> NameList = new List<Sprite>();
    private List<Sprite> P1List = new List<Sprite>();
    private List<Sprite> P2List = new List<Sprite>();
    /// <summary>
    /// Set at the end of CreateTrainIcon. It stays false if no train is open, and Update then never
    /// moves the trains.
    /// </summary>
    bool IsCreate = false;

    /// <summary>
    /// The slot that input currently edits. OnReturn lowers it, and no method in this class raises
    /// it.
    /// </summary>
    public int CurNow = 0;
    /// <summary>
    /// Each slot's chosen row, with -1 meaning none. SearchTrainIcon returns null for -1 without
    /// logging an error.
    /// </summary>
    public int[] Cur = null;    //Iconindexidx
    /// <summary>
    /// The slot's previous row. Show(int) uses it to hide the old model, and MoveIconY uses it to
    /// step back.
    /// </summary>
    public int[] OldCur = null;    //Iconindexidx
    /// <summary>
    /// When this is nonzero, the slot's portrait is taken from P2List instead of P1List.
    /// </summary>
    public int[] IsRev = null;
    /// <summary>
    /// The slot's body color index, kept within the model's color count by ChkBodyColorIndex.
    /// </summary>
    public int[] BodyColor = null;
    const int MaxSel = 4;

    public List<FlashObject> train_flash = new List<FlashObject>();
    public Transform[] CharaPos;
    public Transform[] TrainPos;
    [Button("Show1P", "1P車両")]
    public int show_1P;
    [Button("Show2P", "2P車両")]
    public int show_2P;

    public void HideChara()
    {
        for(int i=0;i< mCharaSelChara.Length; i++)
        {
            mCharaSelChara[i].Hide();
        }
    }
    public void HideTrainMdl()
    {
        for (int i = 0; i < TrainSelectList.Count; i++)
        {
            TrainSelectList[i].Hide();
        }
    }

    /// <summary>
    /// Resets the selection: it empties StoryTrainList, hides every marker, resets icon flags and
    /// gives every slot -1 cursors, no reversal and color 0. New arrays are allocated, so a caller
    /// still holding the old arrays sees no change.
    /// </summary>
    public void InitCur()
    {
        StoryTrainList.Clear();

        for (int i = 0; i < IconUserList.Count; i++)
        {
            IconUserList[i].gameObject.SetActive(false);
        }

        for (int i=0;i< IconList.Count; i++)
        {
            IconList[i].InitFlg();
        }

        CurNow = 0;
        
        if(Cur != null)
        {
            Cur = null;
        }
        if (OldCur != null)
        {
            OldCur = null;
        }
        if (IsRev != null)
        {
            IsRev = null;
        }
        if (BodyColor != null)
        {
            BodyColor = null;
        }

        Cur = new int[MaxSel];
        OldCur = new int[MaxSel];
        IsRev = new int[MaxSel];
        BodyColor = new int[MaxSel];

        for (int i=0;i<MaxSel; i++)
        {
            Cur[i] = -1;
            OldCur[i] = -1;
            IsRev[i] = 0;
            BodyColor[i] = 0;
        }

    }

    /// <summary>
    /// Puts slot 0 on row 0 and shows it. If row 0 has no icon, SearchTrainIcon logs an error and
    /// Cur[0] stays -1.
    /// </summary>
    public void SetCurPos()
    {
        DisableIcon();
        InitCur();
        HideChara();

        IconRot icon = SearchTrainIcon(0);
        if(icon != null)
        {
            Cur[0] = icon.Index;
            Show1P(Cur[0]);
        }
    }
    /// <summary>
    /// Places slots 0 to 3 on the rows listed in p, and ignores any entries past the fourth. p must
    /// have at least one entry because p[0] is always read. When is_show is false, only Cur is set,
    /// and icons, markers and models are left untouched.
    /// </summary>
    public void SetCurPos(List<Define.eOrg> p, bool is_show = true)
    {
        if(is_show)
        {
            for (int i = 0; i < IconUserList.Count; i++)
            {
                IconUserList[i].gameObject.SetActive(false);
            }
            DisableIcon();
        }
       
        InitCur();
        HideChara();

        // Keeps a reference to p, not a copy. OnEnter compares slot choices against it.
        StoryTrainList = p;
        IconRot icon = SearchTrainIcon((int)p[0]);
        if (icon != null)
        {
            Cur[0] = icon.Index;
            if(is_show)
            {
                Show1P(Cur[0]);
            }
        }

        if(p.Count > 1)
        {
            icon = SearchTrainIcon((int)p[1]);
            if (icon != null)
            {
                Cur[1] = icon.Index;
                if(is_show)
                {
                    Show2P(Cur[1]);
                }
            }
        }
        if (p.Count > 2)
        {
            icon = SearchTrainIcon((int)p[2]);
            if (icon != null)
            {
                Cur[2] = icon.Index;
                if (is_show)
                {
                    Show3P(Cur[2]);
                }
            }
        }
        if (p.Count > 3)
        {
            icon = SearchTrainIcon((int)p[3]);
            if (icon != null)
            {
                Cur[3] = icon.Index;
                if (is_show)
                {
                    Show4P(Cur[3]);
                }
            }
        }
    }

    /// <summary>
    /// Does a linear search of IconList by table row. A negative row returns null silently, while a
    /// row that has no opened icon logs an error and returns null.
    /// </summary>
    public IconRot SearchTrainIcon(int index)
    {
        if(index < 0)
        {
            return null;
        }

        for (int i = 0; i < IconList.Count; i++)
        {
            if (IconList[i].Index == index)
            {
                return IconList[i];
            }
        }
        Debug.LogError("NoIconIndex!!");
        return null;
    }

    /// <summary>
    /// The place in IconList of the icon for a table row, which is also its model's place in each
    /// TrainList. -1 if no icon has that row.
    /// </summary>
    int SearchTrainNo(int index)
    {
        return IconList.IndexOf(SearchTrainIcon(index));
    }
    /// <summary>
    /// For dir &gt; 0, returns the first icon in the line with a larger LineIndex. Icons are added
    /// left to right, so this is the next one; at the right end it wraps to the line's first icon.
    /// For example, with LineIndex 0 to 4 and now at 4, it returns 0. For dir &lt; 0 it returns
    /// exactly LineIndex - 1, and at 0 it wraps to the last icon. dir 0 returns null.
    /// </summary>
    public IconRot SearchIconX(int now_line, int now_line_index, int dir)
    {
        #region null_retun
        IconRot ret = null;
        if (dir > 0)
        {
            for (int i = 0; i < IconList.Count; i++)
            {
                if (IconList[i].Line == now_line)
                {
                    if (ret == null)
                    {
                        ret = IconList[i];
                    }

                    if (IconList[i].LineIndex > now_line_index)
                    {
                        return IconList[i];
                    }
                }
            }
            return ret;
        }
        else if (dir < 0)
        {
            if (now_line_index <= 0)
            {
                return SearchIcon(now_line, -1);
            }

            for (int i = 0; i < IconList.Count; i++)
            {
                if (IconList[i].Line == now_line &&
                    IconList[i].LineIndex == now_line_index - 1)
                {
                    return IconList[i];
                }
            }
        }
        return ret;
        #endregion
    }

    /// <summary>
    /// Returns the icon in line now.Line + dir that is nearest by world distance. It returns null
    /// if that line is empty, so moving past the first or last line does nothing.
    /// </summary>
    public IconRot SearchIconY(IconRot now_icon, int dir)
    {
        int search_line = now_icon.Line + dir;

        List<IconRot> line_list = new List<IconRot>();
        for (int i = 0; i < IconList.Count; i++)
        {
            if (IconList[i].Line == search_line)
            {
                line_list.Add(IconList[i]);
            }
        }
        if (line_list.Count <= 0)
        {
            return null;
        }

        IconRot near_icon = null;
        // This starting value is replaced by the first candidate's distance. Only a strictly
        // smaller distance replaces the choice, so on a tie the earlier icon in IconList wins.
        float n = 9999f;
        for (int i = 0; i < line_list.Count; i++)
        {
            if (near_icon == null)
            {
                near_icon = line_list[i];
                n = Vector3.Distance(now_icon.transform.position, line_list[i].transform.position);
            }
            else
            {
                float d = Vector3.Distance(now_icon.transform.position, line_list[i].transform.position);
                if (d < n)
                {
                    n = d;
                    near_icon = line_list[i];
                }
            }
        }
        return near_icon;
    }

    /// <summary>
    /// When line_index is negative, returns the icon with the largest LineIndex in the line, which
    /// is how left moves wrap. Otherwise it returns an exact match, or null.
    /// </summary>
    public IconRot SearchIcon(int line, int line_index)
    {
        #region null_return
        IconRot ret = null;
        if (line_index < 0)
        {
            for (int i = 0; i < IconList.Count; i++)
            {
                if (IconList[i].Line == line)
                {
                    if (ret == null)
                    {
                        ret = IconList[i];
                    }
                    else if (IconList[i].LineIndex > ret.LineIndex)//見つけやすいように、常に方向に従う
                    {
                        ret = IconList[i];
                    }
                }
            }
            return ret;
        }

        for (int i = 0; i < IconList.Count; i++)
        {
            if (IconList[i].Line == line &&
                IconList[i].LineIndex == line_index)
            {
                return IconList[i];
            }
        }
        return null;
        #endregion
    }

    /// <summary>
    /// Called once CreateTrainSelect finishes. It turns input off, clears the cursors and hides
    /// every icon at once.
    /// </summary>
    public void Init()
    {
        DeActiveMode();

        InitCur();

        for (int i = 0; i < IconList.Count; i++)
        {
            IconList[i].HideNow();
        }
    }

    /// <summary>
    /// Frees the textures and sprites loaded in CreateTrainSelect and removes the three bundles it
    /// added, by the same names.
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(TexList);
        SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(NameList);
        SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(P1List);
        SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(P2List);
        SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle("select_icon");
        SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle("chara_img");
        SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle("chara_name");
    }

    /// <summary>
    /// Restarts the slot 0 interpolator, which Update then applies to TrainPos[0] until IsStop
    /// returns true. It also refreshes slot 0's portrait and model.
    /// </summary>
    public void Show1P()
    {
        TrainPosZ_1P.Set(cInter.eInter.eAddSub, -14, 8, 1);
        Show(0);
    }
    public void Show2P()
    {
        TrainPosZ_2P.Set(cInter.eInter.eAddSub, -14, 8, 1);
        Show(1);
    }
    /// <summary>
    /// Only slots 0 and 1 have portraits or models here. Cur[index] must be a row that has entries
    /// in the sprite lists. For example, with IconList holding rows 0, 2 and 5, Cur = 5 gives
    /// SearchTrainNo = 2, so TrainList[2] is activated. An OldCur of -1 gives -1, which the bounds
    /// check skips.
    /// </summary>
    void Show(int index)
    {
        // cur is an icon Index (a table row), which indexes the sprite lists. TrainList holds only
        // the open trains, so the model is found by the icon's place in IconList.
        int cur = Cur[index];
        int old = OldCur[index];

        if (index < 2)
        {
            if (IsRev[index] > 0)
            {
                mCharaSelChara[index].SetSprite(P2List[cur], NameList[cur]);
            }
            else
            {
                mCharaSelChara[index].SetSprite(P1List[cur], NameList[cur]);
            }
            cur = SearchTrainNo(cur);
            old = SearchTrainNo(old);
            if(old >= 0 && old < TrainSelectList[index].TrainList.Count)
            {
                TrainSelectList[index].TrainList[old].gameObject.SetActive(false);
            }
            if (cur >= 0 && cur < TrainSelectList[index].TrainList.Count)
            {
                TrainSelectList[index].TrainList[cur].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets the interpolator with no fourth argument and hides the slot's portrait. The model
    /// itself stays active.
    /// </summary>
    public void Hide1P()
    {
        TrainPosZ_1P.Set(cInter.eInter.eAddSub, -14, 0.5f);
        Hide(0);
    }
    public void Hide2P()
    {
        TrainPosZ_2P.Set(cInter.eInter.eAddSub, -14, 0.5f);
        Hide(1);
    }
    void Hide(int index)
    {
        mCharaSelChara[index].Hide();
    }

#region SELECT_TRAIN
    /// <summary>
    /// Finds a portrait sprite by name, searching P1List before P2List and skipping null entries.
    /// The first match wins.
    /// </summary>
    Sprite SearchCharaTex(string sp_name)
    {
        for(int i=0;i< P1List.Count; i++)
        {
            if(P1List[i] == null)
            {
                continue;
            }
            if(P1List[i].name.CompareTo(sp_name) == 0)
            {
                return P1List[i];
            }
        }
        for (int i = 0; i < P2List.Count; i++)
        {
            if (P2List[i] == null)
            {
                continue;
            }
            if (P2List[i].name.CompareTo(sp_name) == 0)
            {
                return P2List[i];
            }
        }
        return null;
    }
	/// <summary>
	/// A coroutine. LoadTrainList must run first because the loop below reads mTrainIconList. The
	/// bundles are unloaded only after every load, and CreateTrainIcon runs last because it needs
	/// TexList and hatena_tex.
	/// </summary>
	public IEnumerator CreateTrainSelect()
	{
        var handle = SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("select_icon");
        var img_handle = SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("chara_img");
        var name_handle = SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("chara_name");
        LoadTrainList();
        
        hatena_tex = new IndexTex(-1, SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadTex(handle, "ICON_HATENA"));
		// Reads rows 0 to 33, so the table must have at least 34 rows. Rows after 33 get no icon
		// texture and no sprites.
		for (int i = 0; i < 34; i++)
		{
			TexList.Add(new IndexTex(i, SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadTex(handle, mTrainIconList[i].icon)));
            NameList.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite(mTrainIconList[i].chara_name));
            // A name shorter than three characters adds null. This keeps each list's position
            // equal to its row number.
            if(mTrainIconList[i].image1P_name.Length >= 3)
            {
                P1List.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite(mTrainIconList[i].image1P_name));
            }
            else
            {
                P1List.Add(null);
            }
            if (mTrainIconList[i].image2P_name.Length >= 3)
            {
                P2List.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite(mTrainIconList[i].image2P_name));
            }
            else
            {
                P2List.Add(null);
            }
        }
        img_handle.Unload(false);
        name_handle.Unload(false);
        handle.Unload(false);

        yield return StartCoroutine(CreateTrainIcon());

        Init();
    }

    /// <summary>
    /// no must be the row of an opened icon, because its result is used without a null check. The
    /// call clears slot 0's mark from every icon, marks the new one, starts the model slide and
    /// snaps marker 0 onto the icon's ScaleTree.
    /// </summary>
    public void Show1P(int no)
    {
        DisableIcon(0);
        SearchTrainIcon(no).Select(0);
        Show1P();

        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(SearchTrainIcon(no).ScaleTree, IconUserList[0].transform);
        IconUserList[0].gameObject.SetActive(true);
    }
    public void Show2P(int no)
    {
        DisableIcon(1);
        SearchTrainIcon(no).Select(1);
        Show2P();

        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(SearchTrainIcon(no).ScaleTree, IconUserList[1].transform);
        IconUserList[1].gameObject.SetActive(true);
    }
    /// <summary>
    /// Like Show1P(int), but without a model or portrait update. Only the icon mark and marker 2
    /// change.
    /// </summary>
    public void Show3P(int no)
    {
        DisableIcon(2);
        SearchTrainIcon(no).Select(2);

        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(SearchTrainIcon(no).ScaleTree, IconUserList[2].transform);
        IconUserList[2].gameObject.SetActive(true);
    }
    public void Show4P(int no)
    {
        DisableIcon(3);
        SearchTrainIcon(no).Select(3);

        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(SearchTrainIcon(no).ScaleTree, IconUserList[3].transform);
        IconUserList[3].gameObject.SetActive(true);
    }
    /// <summary>
    /// Removes slot np's mark from every icon that reports it with IsChk.
    /// </summary>
    private void DisableIcon(int np)
    {
        for (int i = 0; i < IconList.Count; i++)
        {
            if (IconList[i].IsChk(np))
            {
                IconList[i].Select(np, false);
            }
        }
    }
    private void DisableIcon()
    {
        for (int i = 0; i < IconList.Count; i++)
        {
            IconList[i].DisableCur();
        }
    }
    /// <summary>
    /// Turns input on, hides the message window and shows the icons. Hide reverses all three steps.
    /// </summary>
    public void Show()
    {
        StartMode();

        SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Hide();
        for(int i=0;i< IconList.Count; i++)
        {
            IconList[i].Show();
        }
    }

    public void Hide()
    {
        DeActiveMode();

        SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Show();
        for (int i = 0; i < IconList.Count; i++)
        {
            IconList[i].Hide();
        }
    }

    /// <summary>
    /// Splits the "select_list" table into rows. Columns 0 to 3 are required: model, icon texture,
    /// name sprite and 1P image. Column 4 is optional and falls back to the 1P image, so reversing
    /// then shows the same portrait.
    /// </summary>
    public void LoadTrainList()
    {
        string code = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString("tbl", "select_list");

        var list = SingletonMonoBehaviour<cGameMgr>.Instance.GetTbl(code);

        mTrainIconList = new TrainIconList[list.Count];
        for (int i=0;i< list.Count; i++)
        {
            var tbl_column = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(list[i]);

            mTrainIconList[i] = new TrainIconList();

            mTrainIconList[i].mdl_name = tbl_column[0];
			mTrainIconList[i].icon = tbl_column[1];
			mTrainIconList[i].chara_name = tbl_column[2];
            mTrainIconList[i].image1P_name = tbl_column[3];

            if(tbl_column.Length > 4)
            {
                mTrainIconList[i].image2P_name = tbl_column[4];
            }
            else
            {
                mTrainIconList[i].image2P_name = mTrainIconList[i].image1P_name;
            }
        }
    }

    IndexTex hatena_tex;

    /// <summary>
    /// Waits until the manager is initialised and creation has finished. Then it advances each
    /// running interpolator by MgrUpdate and writes its value to the train root's local z.
    /// </summary>
    public void Update()
    {
        if(!SingletonMonoBehaviour<cGameMgr>.Instance.IsInit)
        {
            return;
        }

        if (IsCreate == false)
        {
            return;
        }
        if (TrainPosZ_1P.IsStop() == false)
        {
            TrainPosZ_1P.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
            train_z1P.z = TrainPosZ_1P.Get();
            TrainPos[0].localPosition = train_z1P;
        }
        if (TrainPosZ_2P.IsStop() == false)
        {
            TrainPosZ_2P.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
            train_z2P.z = TrainPosZ_2P.Get();
            TrainPos[1].localPosition = train_z2P;
        }
    }

    /// <summary>
    /// Icons per line: the open count, capped at 9.
    /// </summary>
    public int OneLineBoxCnt;
    /// <summary>
    /// Builds the grid and models in steps. It gets the open count, creates the templates, makes
    /// four markers and two managers, and places icons for slot 0's models. It then makes slot 1's
    /// models, collects flash objects, destroys the templates and sets IsCreate. A count of zero
    /// stops early with an error.
    /// </summary>
    public IEnumerator CreateTrainIcon()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.SetDefaultData();
        int cnt = SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.GetOpenTrainCnt();
        if (cnt <= 0)
        {
            Debug.LogError("CreateTrainIcon Err!!");
            yield break;
        }

        // The time of the last yield. Work past the time budget yields a frame, which spreads
        // loading over several frames.
        float r = Time.realtimeSinceStartup;


        int max_line = 9;

        OneLineBoxCnt = cnt;
        if (OneLineBoxCnt > max_line)
        {
            OneLineBoxCnt = max_line;
        }
        float offset = 1.6f;
        float offset_z = 1.6f;
        // Centres the first line using integer division. With 5 per line, left_pos is -1.6 * 2 =
        // -3.2, giving x positions -3.2 to 3.2. With 4 per line, left_pos is -3.2 + 0.8 = -2.4,
        // giving -2.4, -0.8, 0.8 and 2.4.
        float left_pos = -offset * (OneLineBoxCnt / 2);
        if (OneLineBoxCnt % 2 == 0)
        {
            left_pos += offset * 0.5f;
        }


        TrainIconPrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/IconBox");
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.transform, TrainIconPrefab.transform);

        var ts = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/SelectTrain").GetComponent<SelectTrain>();
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.transform, ts.transform);

        IconUserPrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/IconUser").GetComponent<IconUser>();
        IconUserPrefab.gameObject.SetActive(false);
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.transform, IconUserPrefab.transform);

       var p1 = CreateIconUser(PlayerTex, Color.yellow, -0.015f);
        var p2 = CreateIconUser(CPUTex, Color.cyan, 0f);
        var p3 = CreateIconUser(NPCTex, new Color(0, 0.3f, 1), 0.015f);
        var p4 = CreateIconUser(NPCTex, new Color(1, 0, 0), 0.030f);
        IconUserList.Add(p1);
        IconUserList.Add(p2);
        IconUserList.Add(p3);
        IconUserList.Add(p4);

        

        var tmgr = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/SelectTrainMgr").GetComponent<SelectTrainMgr>();
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(TrainPos[0], tmgr.transform);
        TrainSelectList.Add(tmgr);
        // Slot 1's manager is cloned from slot 0's and placed under TrainPos[1].
        var tmgr2P = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<SelectTrainMgr>(TrainSelectList[0]);
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(TrainPos[1], tmgr2P.transform);
        TrainSelectList.Add(tmgr2P);

        if (Time.realtimeSinceStartup - r >= 0.016f)
        {
            yield return null;
            r = Time.realtimeSinceStartup;
        }


        int index = 0;
        int line = 0;
        int line_index = 0;
        // Uses integer division, so cnt 25 gives 25 / 10 = 2 and a pos_z of -1.0. Each new line
        // then adds offset_z.
        float pos_z = -(cnt / (max_line + 1)) * 0.5f;

        #region train_icon_create

        int box = 0;
        while (box < mTrainIconList.Length)
        {
            // IsOpenTrain decides whether a row gets an icon. IsUseTrain picks the real texture,
            // or the hatena texture for a locked train.
            if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOpenTrain(box))
            {
                IconRot icon = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate(TrainIconPrefab).GetComponent<IconRot>();

                Texture2D tex = null;
                if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseTrain(box))
                {
                    for (int i = 0; i < TexList.Count; i++)
                    {
                        if (TexList[i].index == box)
                        {
                            tex = TexList[i].tex;
                            break;
                        }
                    }
                }
                else
                {
                    tex = hatena_tex.tex;
                }

                for (int i = 0; i < icon.Img.Length; i++)
                {
                    icon.Img[i].material.SetTexture(Define.Shader_EmissionMap, tex);
                }
                SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(TrainIconTree.transform, icon.transform);
                icon.transform.localPosition = new Vector3(left_pos + line_index * offset, 0, pos_z);


                icon.Index = box;
                icon.Line = line;
                icon.LineIndex = line_index;
                IconList.Add(icon);

                index++;
                line_index++;
                // When a line fills, moves to the next line and re-centres a shorter last line.
                // For example, with cnt 12 and 9 per line, index 9 leaves last_cnt 3, so left_pos
                // is -1.6 and the positions are -1.6, 0 and 1.6.
                if (line_index >= OneLineBoxCnt)
                {
                    line_index = 0;
                    line++;

                    pos_z += offset_z;

                    int last_cnt = cnt - index;
                    if (last_cnt < OneLineBoxCnt)
                    {
                        left_pos = -offset * (last_cnt / 2);
                        if(last_cnt % 2 == 0)
                        {
                            left_pos += offset * 0.5f;
                        }
                    }
                }

                //1P
                yield return StartCoroutine(AddTrain(tmgr.transform, ts, TrainSelectList[0], box));

                if (Time.realtimeSinceStartup - r > 0.05f)
                {
                    yield return null;
                    r = Time.realtimeSinceStartup;
                }
            }

            box++;
        }
        #endregion

        // A second pass over the same open rows in the same order gives slot 1's TrainList the
        // same positions.
        box = 0;
        //2P
        while (box < mTrainIconList.Length)
        {
            if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOpenTrain(box))
            {
                yield return StartCoroutine(AddTrain(tmgr2P.transform, ts, TrainSelectList[1], box));

                if (Time.realtimeSinceStartup - r > 0.05f)
                {
                    yield return null;
                    r = Time.realtimeSinceStartup;
                }
            }

            box++;
        }

        for(int j=0;j< TrainSelectList.Count; j++)
        {
            for (int i = 0; i < TrainSelectList[j].TrainList.Count; i++)
            {
                train_flash.AddRange(TrainSelectList[j].TrainList[i].Body.mTrainBodyData.mFlashObject);
            }
        }

        // Destroys the icon and SelectTrain templates. IconUserPrefab is kept, and it stays
        // inactive.
        Destroy(TrainIconPrefab.gameObject);
        Destroy(ts.gameObject);
        yield return null;
        IsCreate = true;
    }

    /// <summary>
    /// Clones an inactive marker under TrainIconTree. The texture is set as both main and emission
    /// map, and the color as both tint and emission. Each caller passes a different OffsetZ.
    /// </summary>
    IconUser CreateIconUser(Texture2D tex, Color col, float offset)
    {
        var p1 = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<IconUser>(IconUserPrefab);
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(TrainIconTree.transform, p1.transform);
        p1.OffsetZ = offset;
        p1.mMesh.material.SetTexture(Define.Shader_MainTex, tex);
        p1.mMesh.material.SetTexture(Define.Shader_EmissionMap, tex);
        p1.mMesh.material.SetColor(Define.Shader_Color, col);
        p1.mMesh.material.SetColor(Define.Shader_EmissionColor, col);
        return p1;
    }

    /// <summary>
    /// Clones the SelectTrain template, names it after the model and waits for CreateMenuTrain. It
    /// leaves the clone inactive so only Show(int) reveals it, puts locked trains on the
    /// "BlindScene" layer and appends the clone. SearchTrainNo relies on this append order.
    /// </summary>
    IEnumerator AddTrain(Transform tree, SelectTrain ts, SelectTrainMgr sel_mgr, int box)
	{
        var p = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<SelectTrain>(ts);
        p.name = mTrainIconList[box].mdl_name;
        SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(tree, p.transform);

        yield return StartCoroutine(SingletonMonoBehaviour<cGameMgr>.Instance.CreateMenuTrain(mTrainIconList[box].mdl_name, p));
        p.gameObject.SetActive(false);
        if(false == SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseTrain(box))
        {
            p.Body.ChangeLayer(LayerMask.NameToLayer("BlindScene"));
        }
        sel_mgr.TrainList.Add(p);
    }
#endregion
    /// <summary>
    /// Moves slot CurNow one icon left, wrapping within the line. It returns false and logs an
    /// error when the cursor or target icon is missing.
    /// </summary>
    public override bool OnLeft()
    {
        if(ChildTree != null)
        {
            return ChildTree.OnLeft();
        }

        if (IsActiveMode() == false)
        {
            return false;
        }


        IconRot now_icon = SearchTrainIcon(Cur[CurNow]);
        if (now_icon == null)
        {
            Debug.LogError("Icon None!!");
            return false;
        }

        IconRot next_icon = SearchIconX(now_icon.Line, now_icon.LineIndex, -1);
        if (next_icon == null)
        {
            Debug.LogError("Icon None!!");
            return false;
        }

        Show(now_icon, next_icon);
        SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
        return true;
    }
	public override bool OnRight()
	{
        if (ChildTree != null)
        {
            return ChildTree.OnRight();
        }
        if (IsActiveMode() == false)
		{
			return false;
		}
		IconRot now_icon = SearchTrainIcon(Cur[CurNow]);
		if (now_icon == null)
		{
			Debug.LogError("Icon None!!");
			return false;
		}

		IconRot next_icon = SearchIconX(now_icon.Line, now_icon.LineIndex, 1);
		if (next_icon == null)
		{
			Debug.LogError("Icon None!!");
			return false;
		}

		Show(now_icon, next_icon);
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
		return true;
	}

    /// <summary>
    /// Runs only while input is active. OldCur is written before Cur so the old model can be
    /// hidden. GetSelTrainColorIndex is read after Cur changes, so it reports the new train's
    /// color. The call is then passed to the slot's ShowNP.
    /// </summary>
    void Show(IconRot icon, IconRot next_icon)
    {
		if (IsActiveMode() == false)
		{
			return;
		}
		OldCur[CurNow] = icon.Index;
        Cur[CurNow] = next_icon.Index;

        BodyColor[CurNow] = GetSelTrainColorIndex();

        if (CurNow == 0)
        {
            Show1P(Cur[CurNow]);
        }
        else if (CurNow == 1)
        {
            Show2P(Cur[CurNow]);
        }
        else if (CurNow == 2)
        {
            Show3P(Cur[CurNow]);
        }
        else if (CurNow == 3)
        {
            Show4P(Cur[CurNow]);
        }
    }

    /// <summary>
    /// If the previous icon lies in the target line, returns to it, so up then down lands on the
    /// same icon even when nearest distance would pick another. Otherwise it takes the nearest icon
    /// in the adjacent line, and with no such line it does nothing and plays no sound.
    /// </summary>
    void MoveIconY(int dir)
    {
		if (IsActiveMode() == false)
		{
			return;
		}

		IconRot now_icon = SearchTrainIcon(Cur[CurNow]);
        if (now_icon == null)
        {
            Debug.LogError("Icon None!!");
            return;
        }

        IconRot next_icon = SearchTrainIcon(OldCur[CurNow]);//現在の列から抜けたいのか？
        if(next_icon != null)
        {
            if (next_icon.Line == now_icon.Line + dir)
            {
                Show(now_icon, next_icon);
                SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
                return;
            }
        }

        next_icon = SearchIconY(now_icon, dir);
		if (next_icon == null)
		{
			return;
		}
		
		Show(now_icon, next_icon);
        SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
    }
	/// <summary>
	/// Line numbers grow with pos_z, so up moves to Line + 1.
	/// </summary>
	public override bool OnUp()
	{
        if (ChildTree != null)
        {
            return ChildTree.OnUp();
        }
        if (IsActiveMode() == false)
		{
			return false;
		}
		MoveIconY(1);
		return true;
	}
	public override bool OnDown()
	{
        if (ChildTree != null)
        {
            return ChildTree.OnDown();
        }
        if (IsActiveMode() == false)
		{
			return false;
		}
        MoveIconY(-1);
        return true;
    }
	/// <summary>
	/// Plays the cancel sound. In a slot after the first it steps back one slot. In slot 0 it
	/// leaves the menu: input off, icons hidden, both trains slid back and portraits hidden, then
	/// it returns to the previous menu mode.
	/// </summary>
	public override bool OnReturn()
	{
        if (ChildTree != null)
        {
            return ChildTree.OnReturn();
        }
        if (IsActiveMode() == false)
		{
			return false;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayCanselSE();
		if (CurNow > 0)
		{
			CurNow--;
			return true;
		}

		DeActiveMode();
        Hide();
        Hide1P();
        Hide2P();
        mMenuMgr.PrevMode((int)MenuSceneMgr.eMenu.Select);
        return true;
	}

    /// <summary>
    /// A locked row (IsUseTrain false) is accepted only in a slot after the first, and only when it
    /// equals that slot's StoryTrainList entry. Otherwise it plays the assert sound and cancels the
    /// icon scale. The press is consumed in every case.
    /// </summary>
    public override bool OnEnter()
    {
        if (ChildTree != null)
        {
            return ChildTree.OnEnter();
        }
        if (IsActiveMode() == false)
        {
            return false;
        }

        IconRot ic = SearchTrainIcon(Cur[CurNow]);

        if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseTrain(Cur[CurNow]) == false)
        {
            if (CurNow > 0 && StoryTrainList.Count > CurNow)
            {
                if (StoryTrainList[CurNow] == (Define.eOrg)(Cur[CurNow]))
                {
                    SelectTrain(ic);
                    return true;
                }
            }

            SingletonMonoBehaviour<cGameMgr>.Instance.PlayAssertSE();
            if (ic != null)
            {
                ic.CanselScale();
            }
            return true;
        }

        SelectTrain(ic);
        return true;
    }

    /// <summary>
    /// Plays the enter sound, scales the icon up if there is one, and hands control to mMenuMgr.
    /// </summary>
    void SelectTrain(IconRot icon)
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();

        if (icon != null)
        {
            icon.EnterScale();
        }

        mMenuMgr.SelectTrain();
    }

    /// <summary>
    /// Button 2 toggles the slot's reversed portrait and redraws it. Buttons 3 and 4 step the body
    /// color down and up. Any other button only plays the select sound.
    /// </summary>
    public override bool OnBtn(int btn_index)
    {
        if (ChildTree != null)
        {
            return ChildTree.OnReturn();
        }
        if (IsActiveMode() == false)
        {
            return false;
        }

        SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
        if (btn_index == 2)
        {
            if (IsRev[CurNow] > 0)
            {
                IsRev[CurNow] = 0;
            }
            else
            {
                IsRev[CurNow] = 1;
            }
            Show(CurNow);
        }
        else if (btn_index == 3)
        {
            InqBodyColor(-1);
        }
        else if (btn_index == 4)
        {
            InqBodyColor(1);
        }
        return true;
    }

    /// <summary>
    /// Adds the step, wraps it into range, then applies it to the slot's model. Slots 2 and 3 have
    /// no manager and only log an error.
    /// </summary>
    void InqBodyColor(int add_body_color)
    {
        if (IsActiveMode() == false)
        {
            return;
        }

        BodyColor[CurNow] += add_body_color;
        ChkBodyColorIndex();

        if (CurNow < TrainSelectList.Count)
        {
            int no = SearchTrainNo(Cur[CurNow]);
            if (no < TrainSelectList[CurNow].TrainList.Count)
            {
                TrainSelectList[CurNow].TrainList[no].Body.mParentOrg.SetBodyColor(BodyColor[CurNow]);
            }
        }
        else
        {
            Debug.LogError("NoTrain");
        }
    }

    /// <summary>
    /// Wraps the index using the color count of the chosen row's model in TrainSelectList[0]. With
    /// ColorCnt 3, 3 becomes 0 and -1 becomes 2. A model with no BodyColor forces 0.
    /// </summary>
    void ChkBodyColorIndex()
    {
        if (IsActiveMode() == false)
        {
            return;
        }

        BodyColor b_col = TrainSelectList[0].TrainList[SearchTrainNo(Cur[CurNow])].Body.mParentOrg.mBodyColor;
        if (b_col != null)
        {
            if (BodyColor[CurNow] >= b_col.ColorCnt)
            {
                BodyColor[CurNow] = 0;
            }
            if (BodyColor[CurNow] < 0)
            {
                BodyColor[CurNow] = b_col.ColorCnt - 1;
            }
        }
        else
        {
            BodyColor[CurNow] = 0;
        }
    }
    /// <summary>
    /// Returns the color index stored on the slot's current model. It returns 0 when input is off
    /// or the slot has no model list.
    /// </summary>
    public int GetSelTrainColorIndex()
    {
        if (IsActiveMode() == false)
        {
            return 0;
        }

        int no = SearchTrainNo(Cur[CurNow]);
        if (CurNow < TrainSelectList.Count &&
            no < TrainSelectList[CurNow].TrainList.Count)
        {
            return TrainSelectList[CurNow].TrainList[no].Body.mParentOrg.BodyColorIndex;
        }
        return 0;
    }
}
