/*
 * Shows a record window whose star icon advances by unscaled time, so it keeps moving when the
 * time scale is zero. Create prepares the star once. Show stores the close callback, sets the
 * texts and starts the animation. Closing plays a sound, waits 0.1f through UIBlockedCall, hides
 * the window, sets InqWait and then calls the stored callback.
 */
using System;
using UnityEngine;

/// <summary>
/// レコードをした時のウィンドウ
/// </summary>
public class RecordWnd : UIInputTree
{
	public UILabel WndLabel;
	public UILabel TimeLabel;
	public UILabel StarLabel;
	public TimeStar StarIcon;
	public UI_OverBtn CloseBtn;

	public GameObject LightTree;
	/// <summary>
	/// ツリーを作成する
	/// </summary>
	public void Create()
	{
		StarIcon.Create();
		StarIcon.Init();
	}
	System.Action close_cb;
	/// <summary>
	/// 表示する
	/// </summary>
	public void Show(System.Action cb)
	{
		close_cb = cb;
		
		StartMode();
		cGameMgr.Instance.PlayUIOpen();
		gameObject.SetActive(true);
		WndLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 170);
		CloseBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 13);
		CloseBtn.HoverChkPressEvent = OnClose;

		StarIcon.StarStart();
	}

	void OnClose()
	{
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f, _OnClose);
	}

	void _OnClose()
	{
		cGameMgr.Instance.PlayUIClose();
		gameObject.SetActive(false);
		cGameMgr.Instance.mComicMgr.mScriptEngine.InqWait = true;//特に待たせる必要ないが、強制終了につながるので。。。

		// close_cb is whatever the last Show passed in.
		close_cb();
	}

	public override bool OnReturn()
	{
		if (ChildTree != null)
		{
			return ChildTree.OnReturn();
		}
		else
		{
			//UIシステムに準拠
			if (!IsActiveMode()) return false;
			// Back acts like pressing Close; with no handler set yet, the press is still reported
			// as handled.
			if (CloseBtn.HoverChkPressEvent != null)
			{
				CloseBtn.HoverChkPressEvent();
				return true;
			}
			else
			{
				return true;
			}
		}
	}
	public void Update()
	{
		StarIcon.StarUpdate(Time.unscaledDeltaTime);
	}
}
