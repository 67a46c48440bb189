/*
 * Builds a window that lists one row per entry of the game manager's music list, skipping entries
 * whose Story is eStoryMax, and lets the player choose a track for each row. Create runs once: it
 * clones a hidden row template into mGrid and sets every label. Remove destroys the rows and the
 * template so that Create can run again. Show opens the window and stores the callback that
 * closing invokes. Picking a row opens the music-select window as a child, and that window's close
 * callback writes the chosen index into SaveMusicList. Only the Save button calls SaveMusic.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// While the music-select window is attached through SetChild, OnReturn passes return presses to it
/// instead of closing this window.
/// </summary>
public class CustomMusicWnd : UIInputTree {
  public UILabel WndLabel;
  public UI_OverBtn SaveBtn;
  public UI_OverBtn DefaultBtn;
  public UI_OverBtn CloseBtn;

  /// <summary>
  /// Hidden template under mScroll. While it is non-null, Create returns at once, so it also marks
  /// that the rows already exist.
  /// </summary>
  public MusicSelEntity mMusicPrefab;
  public List<MusicSelEntity> mMusicSelEntityList = new List<MusicSelEntity>();

  public UIGrid mGrid;
  public UIScrollView mScroll;

  MenuSceneMgr mMenuSceneMgr;
  MusicSelEntity SelectMusic;
  Action CloseCB;
	//=========================================================================
	//=========================================================================
  public void Awake() {
    SaveBtn.HoverChkPressEvent = OnSave;
    CloseBtn.HoverChkPressEvent = OnClose;
    DefaultBtn.HoverChkPressEvent = OnDefault;
  }
	//=========================================================================
	//=========================================================================
  public void Create( MenuSceneMgr _mgr ) {
    if ( mMusicPrefab != null ) return;
    mMenuSceneMgr = _mgr;
    mMusicPrefab = cGameMgr.Instance.CreateObject("prefab/MusicSelEntity",mScroll.transform).GetComponent<MusicSelEntity>();
    mMusicPrefab.gameObject.SetActive(false);

    for( int i = 0; i < cGameMgr.Instance.mMusicList.Count; ++i) {
      // A skipped entry still uses up its index, because ui.Create receives i rather than the
      // row's list position; with entry 2 skipped, the rows are created with 0, 1 and 3.
      if ( cGameMgr.Instance.mMusicList[i].Story == Define.eStory.eStoryMax ) continue;
      var ui = cGameMgr.Instance.MgrInstantiate<MusicSelEntity>(mMusicPrefab);
      cGameMgr.Instance.InitTransform(mGrid.transform,ui.transform);
      ui.Create(i,mMenuSceneMgr);
      ui.gameObject.SetActive(true);
      mMusicSelEntityList.Add(ui);
    }
    InitList();
    mGrid.Reposition();
    ChangeLanguage();
  }
	//=========================================================================
	//=========================================================================
  public override void Remove()
  {
    // The != null test uses Unity's equality, so rows already destroyed elsewhere are skipped
    // rather than destroyed twice.
    base.Remove();
    for( int i = 0;  i < mMusicSelEntityList.Count; ++i ) {
      if ( mMusicSelEntityList[i] != null ) {
        DestroyImmediate(mMusicSelEntityList[i].gameObject);
        mMusicSelEntityList[i] = null;
      }
    }
    mMusicSelEntityList.Clear();
    // Remove may come before Create (the menu torn down while it is still being built).
    if ( mMusicPrefab != null ) DestroyImmediate(mMusicPrefab.gameObject);
    mMusicPrefab = null;
  }
	//=========================================================================
	//=========================================================================
  public void ChangeLanguage() {
    SaveBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString((int)Define.eSysMsgType.MenuMsg,12);
    CloseBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString((int)Define.eSysMsgType.MenuMsg,13);
    DefaultBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString((int)Define.eSysMsgType.MenuMsg,18);
    WndLabel.text = cGameMgr.Instance.SearchSysMsgString((int)Define.eSysMsgType.MenuMsg,20);
    for( int i = 0; i < mMusicSelEntityList.Count; ++i ) {
      mMusicSelEntityList[i].ChangeLanguage();
    }
  }
	//=========================================================================
	//=========================================================================
  void InitList() {
    for( int i = 0; i < mMusicSelEntityList.Count; ++i ) {
      mMusicSelEntityList[i].UpdateLabel();
    }
  }
	//=========================================================================
	//=========================================================================
  public void OnMusic(MusicSelEntity p) {
    // SelectMusic is stored before the 0.1 second blocked delay because the child window's close
    // callback reads it.
    cGameMgr.Instance.PlayUISelect();
    SelectMusic = p;
    cGameMgr.Instance.UIBlockedCall(0.1f, _OnMusic);
  }
  void _OnMusic() {
    mMenuSceneMgr.mOptionWnd.mMusicSelWnd.Show(CloseMusicSelWnd);
    SetChild(mMenuSceneMgr.mOptionWnd.mMusicSelWnd);
  }
  void CloseMusicSelWnd() {
    // A SelectIndex of 10000 or more leaves the slot as it was. Otherwise, SelectIndex 3 on a row
    // with ListIndex 5 sets SaveMusicList[5] to 3. SaveMusic is not called here.
    if ( mMenuSceneMgr.mOptionWnd.mMusicSelWnd.SelectIndex < 10000 ) {
      cGameMgr.Instance.SaveMusicList[SelectMusic.ListIndex] = (uint)mMenuSceneMgr.mOptionWnd.mMusicSelWnd.SelectIndex;
    }
    SelectMusic.UpdateLabel();
    DelChild();
    SelectMusic = null;
  }
	//=========================================================================
	//=========================================================================
  public void Show(Action close_cb) {
    cGameMgr.Instance.PlayUIOpen();
    SelectMusic = null;
    CloseCB = close_cb;
    // CloseCB must be set before any close, since _OnClose invokes it with no null check.
    this.gameObject.SetActive(true);
    mScroll.ResetPosition();
  }
  void OnClose() {
    cGameMgr.Instance.PlayUISelect();
    cGameMgr.Instance.UIBlockedCall(0.1f, _OnClose);
  }
  void _OnClose() {
    cGameMgr.Instance.PlayUIClose();
    this.gameObject.SetActive(false);
    CloseCB.Invoke();
  }
  void OnDefault() {
    cGameMgr.Instance.PlayUISave();
    // Resets the list and relabels the rows without calling SaveMusic; message 201 and the save
    // sound follow every time.
    cGameMgr.Instance.InitMusicList();
    InitList();
    cGameMgr.Instance.SetMsg(Define.eSysMsgType.MenuMsg,201);
  }
  void OnSave() {
    if ( cGameMgr.Instance.SaveMusic() ) {
      cGameMgr.Instance.PlayUISave();
      cGameMgr.Instance.SetMsg(Define.eSysMsgType.MenuMsg,200);
    }
    else {
      cGameMgr.Instance.PlayUIBeep();
      cGameMgr.Instance.SetMsg(Define.eSysMsgType.MenuMsg,202);
    }
  }
	//=========================================================================
	//=========================================================================
  public override bool OnReturn()
  {
    //子がいるとき
    if ( ChildTree != null ) return ChildTree.OnReturn();
    OnClose();
    return true;
  }
}
