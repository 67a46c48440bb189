using UnityEngine;

/// <summary>
/// Overlay shown while the museum (train viewer) runs. Its close button leaves the museum the same
/// way the return key does.
/// </summary>
public class MusiumWnd : UIInputTree
{
	public UI_OverBtn CloseBtn;

	MenuSceneMgr mMenuSceneMgr;

	public void Awake()
	{
		CloseBtn.HoverChkPressEvent = OnClose;
	}

	public void Create(MenuSceneMgr p)
	{
		mMenuSceneMgr = p;
		ChangeLanguage();
	}

	public void ChangeLanguage()
	{
		CloseBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString((int)Define.eSysMsgType.MenuMsg, 13);
	}

	public void Show()
	{
		StartMode();
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		DeActiveMode();
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Ignored while a fade runs, like the return key in MenuSceneMgr (the button has already blocked the UI for
	/// its own press).
	/// </summary>
	void OnClose()
	{
		if (!IsActiveMode() || !mMenuSceneMgr.MusiumMode) return;
		if (!cGameMgr.Instance.mFade.IsFadeStop()) return;
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.EndMusiumMode();
	}
}
