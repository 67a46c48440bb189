/*
 * A yes/no dialog built on the input tree. Show activates it, sets the message and binds the
 * callbacks to the buttons, while Hide deactivates it. The return key acts like pressing No.
 */
using UnityEngine;

public class YNWnd : UIInputTree 
{
	public UILabel WndLabel;

	public UI_OverBtn YesBtn;
	public UI_OverBtn NoBtn;

	public UI_OverBtn OtherBtn;

	public void ChangeBtnText(string y_str, string n_str, string other_str=null)
	{
		YesBtn.BtnLabel.text = y_str;
		NoBtn.BtnLabel.text = n_str;
		
		// The third button is optional; its label and callback are set only when it exists.
		if (OtherBtn != null) {
			OtherBtn.BtnLabel.text = other_str;
		}
	}
	
	public void Show(string msg, System.Action yes_cb, System.Action no_cb, System.Action other_cb=null)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIOpen();
		this.gameObject.SetActive(true);
		
		WndLabel.text = msg;
		
		YesBtn.HoverChkPressEvent = yes_cb;
		NoBtn.HoverChkPressEvent = no_cb;
		if (OtherBtn != null) {
			OtherBtn.HoverChkPressEvent = other_cb;
		}
	}

	public override bool OnReturn()
	{
		// An open child handles return first; an inactive dialog reports false, and an active one
		// reports true even without a No callback.
		if (ChildTree != null) return ChildTree.OnReturn();
		if (!IsActiveMode()) {
			return false;
		}
		
		if (NoBtn.HoverChkPressEvent != null) {
			NoBtn.HoverChkPressEvent();
			return true;
		}
		
		return true;
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
