/*
 * Provides a key-rebinding window for the actions stored in cGameMgr.mKeyData. Each action button
 * stores a slot number 1 to 6 in GetKey and opens an input sub-window. While GetKey is positive,
 * Update polls the controller each frame. Mouse buttons are skipped, Escape cancels, and any other
 * key is written to the matching field of mKeyData[GetPad]. The labels are then refreshed and the
 * sub-window closes. Show starts with pad 0 and keeps the callback that _OnClose runs when the
 * window shuts.
 */
using UnityEngine;
using System;


public class KeyConfigUI : UIInputTree{
	public UILabel WndLabel;
	public UI_OverBtn CloseBtn;
	public UI_OverBtn DefaultBtn;
	public UI_OverBtn ABtn;
	public UI_OverBtn BBtn;
	public UI_OverBtn CBtn;
	public UI_OverBtn LBtn;
	public UI_OverBtn RBtn;
	
	public UI_OverBtn SkipBtn;
	
	public UILabel InputLabel;
	public UI_OverBtn InputCloseBtn;
	
	public UILabel ABtnLabel;
	public UILabel BBtnLabel;
	public UILabel CBtnLabel;
	public UILabel LBtnLabel;
	public UILabel RBtnLabel;
	public UILabel SkipBtnLabel;
	
	public GameObject InputTree;
	
	/// <summary>
	/// Labels come from system message group 2: ids 13 and 18 for the close and default buttons, 35
	/// for the title, and 36 to 42 for the action buttons and the input prompt.
	/// </summary>
	public void ChangeLanguage(){
		CloseBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,13);
		DefaultBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,18);
		
		WndLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,35);
		ABtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,36);
		BBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,37);
		CBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,38);
		LBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,39);
		RBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,40);
		
		SkipBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,41);
		
		InputLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,42);
	}
	
	void Awake(){
		CloseBtn.HoverChkPressEvent = OnClose;
		DefaultBtn.HoverChkPressEvent = OnDefault;
		ABtn.HoverChkPressEvent = OnSpeedBtn;
		BBtn.HoverChkPressEvent = OnBrakeBtn;
		CBtn.HoverChkPressEvent = OnEBrakeBtn;
		LBtn.HoverChkPressEvent = OnLDriftBtn;
		RBtn.HoverChkPressEvent = OnRDriftBtn;
		
		SkipBtn.HoverChkPressEvent = OnSkipBtn;
		
		InputCloseBtn.HoverChkPressEvent = CloseInputWnd;
	}
	
	/// <summary>
	/// Resets GetPad to 0 and GetKey to -1 (not waiting) before refreshing the labels, so every
	/// opening edits pad 0.
	/// </summary>
	public void Show(Action close_cb){
		GetPad = 0;
		GetKey = -1;
		UpdateText();
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIOpen();
		CloseCB = close_cb;
		this.gameObject.SetActive(true);
	}
	
	
	void UpdateText()
	{
		// Refuses a GetPad outside mKeyData, logging an error and leaving the labels unchanged.
		if(GetPad < 0 || GetPad >= SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData.Length){
			Debug.LogError("UpdateText Err!!");
			return;
		}
		
		KeyData data = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad];
		LBtnLabel.text = data.LDrift.ToString();
		RBtnLabel.text = data.RDrift.ToString();
		ABtnLabel.text = data.SpeedUp.ToString();
		BBtnLabel.text = data.Breake.ToString();
		CBtnLabel.text = data.EBreake.ToString();
		
		SkipBtnLabel.text = data.StartKey.ToString();
	}

    //-------------------------------------------------
	public int GetPad;
	/// <summary>
	/// -1 and 0 both mean idle. Values 1 to 6 name the action waiting for a key.
	/// </summary>
	public int GetKey = -1;
	private KeyCode get_keycode;
	
	void Update() {
		if(GetKey > 0){
			GetKeyMode();
		}
    }
	
	private void GetKeyMode()
	{
		get_keycode = SingletonMonoBehaviour<cGameMgr>.Instance.mControll.ChkInput();
		// Without this check, a click, such as one on InputCloseBtn, could be stored as the
		// binding.
		if(get_keycode >= KeyCode.Mouse0 && get_keycode <= KeyCode.Mouse6){
			//マウスボタンは除外
			return;
		}
		if(get_keycode != KeyCode.None){
			SetKey();
		}
	}
	
	private void SetKey()
	{
		if(GetPad < 0 || GetPad >= SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData.Length){
			Debug.LogError("UpdateText Err!!");
			GetKey = 0;
			return;
		}
		
		// Escape ends the wait and leaves the binding unchanged.
		if(get_keycode == KeyCode.Escape){
			EndKeyWait();
			return;
		}
		
		KeyData data = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad];
		
		// The slots map as 1 LDrift, 2 RDrift, 3 SpeedUp, 4 Breake, 5 EBreake and 6 StartKey. Any
		// other value changes nothing but still ends the wait.
		switch(GetKey){
		case 1:
			data.LDrift = get_keycode;
			break;
		case 2:
			data.RDrift = get_keycode;
			break;
		case 3:
			data.SpeedUp = get_keycode;
			break;
		case 4:
			data.Breake = get_keycode;
			break;
		case 5:
			data.EBreake = get_keycode;
			break;
		case 6:
			data.StartKey = get_keycode;
			break;
		}
		UpdateText();
		EndKeyWait();
	}
	
	/// <summary>
	/// GetKey briefly becomes 0, then CloseInputWnd sets it to -1, so after a key is stored GetKey
	/// ends at -1.
	/// </summary>
	private void EndKeyWait(){
		GetKey = 0;
		CloseInputWnd();
	}
	
	private System.Action CloseCallBack;
	
	/// <summary>
	/// The select sound plays now. Showing InputTree and the open sound are left to _OpenInput,
	/// which is passed to UIBlockedCall with 0.1.
	/// </summary>
	private void OpenInput(){
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, _OpenInput);
	}
	
	private void _OpenInput(){
		InputTree.SetActive(true);
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIOpen();
	}
	
	private void CloseInputWnd(){
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, _CloseInputWnd);
		// Cleared immediately so Update stops polling even before _CloseInputWnd hides the
		// sub-window.
		GetKey = -1;
	}
	
	private void _CloseInputWnd(){
		InputTree.SetActive(false);
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIClose();
	}
	
	System.Action CloseCB;
	void OnClose(){
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, _OnClose);
	}
	
	/// <summary>
	/// CloseCB is run after hiding, so Show must have set it first.
	/// </summary>
	void _OnClose(){
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIClose();
		this.gameObject.SetActive(false);
		CloseCB();
	}
	
	public override bool OnReturn () {
		// Return is swallowed while the input sub-window is open. Waiting ends only through SetKey
		// or InputCloseBtn.
		if(InputTree.activeInHierarchy){return true;}
		if(ChildTree!=null){return ChildTree.OnReturn();}
		OnClose();
		return true;
	}
	
	void OnLDriftBtn(){
		// Presses are ignored while another action is still waiting for its key.
		if(GetKey > 0){return;}
		GetKey = 1;
		OpenInput();
	}
	
	void OnRDriftBtn(){
		if(GetKey > 0){return;}
		GetKey = 2;
		OpenInput();
	}
	
	void OnSpeedBtn(){
		if(GetKey > 0){return;}
		GetKey = 3;
		OpenInput();
		
	}
	
	void OnBrakeBtn(){
		if(GetKey > 0){return;}
		GetKey = 4;
		OpenInput();
		
	}
	
	void OnEBrakeBtn(){
		if(GetKey > 0){return;}
		GetKey = 5;
		OpenInput();
	}
	
	void OnSkipBtn(){
		if(GetKey > 0){return;}
		GetKey = 6;
		OpenInput();
	}
	
	/// <summary>
	/// Restores the default bindings through InitKeyData, then refreshes the labels.
	/// </summary>
	void OnDefault(){
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		SingletonMonoBehaviour<cGameMgr>.Instance.InitKeyData();
		UpdateText();
	}
}
