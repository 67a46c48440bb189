/*
 * Shows a list of choices in a window: Create loads a hidden row template once, CreateList fills
 * rows from SelectEntity labels, and Show opens the window with a close callback. Picking a row or
 * closing sets SelectIndex (-1 when closed without a pick), then after a 0.1 second blocked wait
 * plays the close sound, calls the callback and hides the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectWnd : UIInputTree
{
    public UILabel WndLabel;
    public UI_OverBtn CloseBtn;
    public UIGrid mGrid;
    public UIScrollView mScroll;

    public int SelectIndex;

    private MenuSceneMgr mMenuSceneMgr;

    private List<SelWndEntity> SelWndEntityList = new List<SelWndEntity>();
    private SelWndEntity mSelWndEntityPrefab = null;

    private Action CloseCB;

    public void Create(MenuSceneMgr _mgr)
    {
        //セレクトエンティティ
        if (mSelWndEntityPrefab == null)
        {
            // The template sits hidden under the scroll view and is only cloned, never shown as a
            // row.
            mSelWndEntityPrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("prefab/SelEntity", mScroll.transform).GetComponent<SelWndEntity>();
            mSelWndEntityPrefab.gameObject.SetActive(false);
        }

        mMenuSceneMgr = _mgr;
        ChangeLanguage();

        //再配置
        mGrid.Reposition();
    }

    /// <summary>
    /// The rows and the template are destroyed here, so Create must run again before reuse.
    /// </summary>
    public override void Remove()
    {
        base.Remove();
        //オプションウィンドウのエントリはボタン管理なのでここで破棄、リストも同期破棄
        for (int i = 0; i < SelWndEntityList.Count; i++)
        {
            DestroyImmediate(SelWndEntityList[i].gameObject);
            SelWndEntityList[i] = null;
        }
        SelWndEntityList.Clear();

        //自分のプレハブ破棄
        if (mSelWndEntityPrefab != null)
        {
            DestroyImmediate(mSelWndEntityPrefab.gameObject);
            mSelWndEntityPrefab = null;
        }

    }

    //エントリーを作成して再配置する
    public void CreateList(List<SelectEntity> p)
	{
        //全部取り合えずオフにして
        for (int i = 0; i < SelWndEntityList.Count; i++)
        {
            // Hiding every row first keeps rows past p.Count hidden when the new list is shorter.
            SelWndEntityList[i].gameObject.SetActive(false);
        }

        //足りない分作る
        if( SelWndEntityList.Count < p.Count)
        {
            // The pool only grows, e.g. 3 existing rows and 5 entries add 2 rows; extra rows are
            // kept hidden for later.
            int v = p.Count - SelWndEntityList.Count;
            for (int i = 0; i < v; i++)
            {
                SelWndEntity e = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<SelWndEntity>(mSelWndEntityPrefab);
                SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(mGrid.transform, e.transform);
                SelWndEntityList.Add(e);
            }
        }

        int index = 0;
        for (int i = 0; i < p.Count; i++)
        {
            if (i < SelWndEntityList.Count)
            {
                // Create reactivates the row; index always equals i.
                SelWndEntityList[i].Create( index, p[i].Label, OnSelect);
            }
            index++;
        }

        mGrid.Reposition();

    }

    public void ChangeLanguage()
    {
        CloseBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 13);
    }

    public void Show(Action close_cb, string wnd_label)
    {
        CloseBtn.HoverChkPressEvent = OnClose;
        WndLabel.text = wnd_label;
        // -1 stays when the window is closed without picking a row.
        SelectIndex = -1;

        CloseCB = close_cb;
        gameObject.SetActive(true);

        mScroll.ResetPosition();

        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIOpen();
    }

    public void OnSelect(SelWndEntity p)
    {
        SelectIndex = p.ListIndex;
        OnClose();
    }
    public override bool OnReturn()
    {
        // An open child window gets the back input first and this window stays open.
        if (ChildTree != null)
        {
            return ChildTree.OnReturn();
        }

        OnClose();
        return true;
    }
    private void OnClose()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();

        SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, _OnClose);
    }
    private void _OnClose()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIClose();
        //閉じたやよん。
        CloseCB();

        gameObject.SetActive(false);
    }

}

[System.Serializable]
public class SelectEntity
{
    public string Label;
    public List<int> Param = new List<int>();
}
