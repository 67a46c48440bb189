/*
 * Drives the options menu. Its toggle buttons, volume sliders and two tree selectors take their
 * starting state from cGameMgr in Show. Each change is written straight back to cGameMgr or its
 * save data as it happens. Create must run once before Show: it stores the menu manager, fills all
 * label texts, creates the sub-windows and builds the two selector lists. Sub-windows open after a
 * short UIBlockedCall delay and are attached with SetChild, so OnReturn forwards back presses to
 * them until their close callback calls DelChild. What Save and Close do is left to the caller,
 * which passes both callbacks to Show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionWnd : UIInputTree
{
	public UILabel WndLabel;
	public UIScrollView Scroll;

	public UILabel LangLabel;
	public UI_TogleBtn LangBtn;
	public UILabel ResLabel;
	public UI_OverBtn ResBtn;
	public SelectWnd mSelectWnd;

	public UILabel FullScreenLabel;
	public UI_TogleBtn FullScreenBtn;

	public UILabel HDRLabel;
	public UI_TogleBtn HDRBtn;

	public UILabel RainLabel;
	public UI_TogleBtn RainBtn;

	public UILabel RefLabel;
	public UI_TogleBtn RefBtn;

	public UI_OverBtn MusicBtn;
	public CustomMusicWnd mCustomMusicWnd;
	public MusicSelWnd mMusicSelWnd;
	public MusiumWnd mMusiumWnd;

	public UI_OverBtn KeyConfigBtn;
	public KeyConfigUI mKeyConfigUI;

	public UILabel OPTrainLabel;
	public UI_TogleBtn OPTrainBtn;
	public UI_OverBtn VerChkBtn;

	public UI_TreeSel ResoRefSel;
	public UI_TreeSel DrawSel;

	public UI_OverBtn SaveBtn;
	public UI_OverBtn CloseBtn;

	//初期化
	public void Awake()
	{
		// Each toggle calls its handler on press; the handler flips the button itself and then
		// stores the new state.
		LangBtn.HoverChkPressEvent = OnLangToggle;
		FullScreenBtn.HoverChkPressEvent = OnFullScreenToggle;
		HDRBtn.HoverChkPressEvent = OnHDRToggle;
		RainBtn.HoverChkPressEvent = OnRainToggle;
		RefBtn.HoverChkPressEvent = OnRefToggle;
		OPTrainBtn.HoverChkPressEvent = OnOPTrainToggle;
		
		// The volume handlers read mMenuSceneMgr, which is only set in Create, so Create has to
		// run before any slider can change.
		EventDelegate.Add(BGMVol.onChange, OnBGMVol);
		EventDelegate.Add(SEVol.onChange, OnSEVol);
		EventDelegate.Add(RainVol.onChange, OnRainVol);
		EventDelegate.Add(OtherVol.onChange, OnOtherVol);
	}

	public UILabel BGMVolLabel;
	public UISlider BGMVol;
	public UI_OverBtn BGMVolBtn;
	public UILabel SEVolLabel;
	public UISlider SEVol;
	public UI_OverBtn SEVolBtn;
	public UILabel RainVolLabel;
	public UISlider RainVol;
	public UI_OverBtn RainVolBtn;
	public UILabel OtherVolLabel;
	public UISlider OtherVol;
	public UI_OverBtn OtherVolBtn;
	public AudioSource RainAudio;
	public AudioSource TalkAudio;

	/// <summary>
	/// Choices for the two tree selectors, filled by Create; each entry carries a single int in
	/// Param and its list position is the index the selector reports.
	/// </summary>
	public List<SelectEntity> ResoRefList = new List<SelectEntity>();
	public List<SelectEntity> DrawDistanceList = new List<SelectEntity>();

	/// <summary>
	/// Filled from Screen.resolutions on the first OpenReso and reused after that; each entry's
	/// Param holds width then height, read back as Param[0] and Param[1] in CloseResoWnd.
	/// </summary>
	public List<SelectEntity> ResoList = new List<SelectEntity>();

	/// <summary>
	/// Adds an entry with one Param value and no Label set here; call order fixes each entry's
	/// index.
	/// </summary>
	private void SetSelTree(List<SelectEntity> list, int param)
	{
		SelectEntity entity = new SelectEntity();
		entity.Param.Add(param);
		list.Add(entity);
	}

	public void Create(MenuSceneMgr p)
	{
		mMenuSceneMgr = p;

		ChangeLanguage();
		mSelectWnd.Create(mMenuSceneMgr);
		mCustomMusicWnd.Create(mMenuSceneMgr);
		mMusicSelWnd.Create(mMenuSceneMgr, false, true, true);
		mMusiumWnd.Create(mMenuSceneMgr);

		// Six entries, so in-range ResoRefIndex values are 0 to 5; Show falls back to index 2, the
		// entry holding 256.
		SetSelTree(ResoRefList, 64);
		SetSelTree(ResoRefList, 128);
		SetSelTree(ResoRefList, 256);
		SetSelTree(ResoRefList, 512);
		SetSelTree(ResoRefList, 1024);
		SetSelTree(ResoRefList, 2048);
		ResoRefSel.Create(ResoRefList);

		// Six entries as well; the index 2 fallback in Show picks the entry holding 1200.
		SetSelTree(DrawDistanceList, 500);
		SetSelTree(DrawDistanceList, 800);
		SetSelTree(DrawDistanceList, 1200);
		SetSelTree(DrawDistanceList, 1600);
		SetSelTree(DrawDistanceList, 2000);
		SetSelTree(DrawDistanceList, 2500);
		DrawSel.Create(DrawDistanceList);
	}
	/// <summary>
	/// Reads every visible string for the current language; OnLangToggle calls it again after
	/// SetLang, so the menu and its sub-windows relabel in place. Toggles get new on/off strings
	/// before ChangeLanguage so the text for their current state is refreshed.
	/// </summary>
	private void ChangeLanguage()
	{
		WndLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 14);
		LangLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 24);
		LangBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 26);
		LangBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 25);
		ResLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 27);

		FullScreenLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 22);
		FullScreenBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		FullScreenBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		FullScreenBtn.ChangeLanguage();

		HDRLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 8);
		HDRBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		HDRBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		HDRBtn.ChangeLanguage();

		RainLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 15);
		RainBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		RainBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		RainBtn.ChangeLanguage();

		RefLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 16);
		RefBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 9);
		RefBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 10);
		RefBtn.ChangeLanguage();

		BGMVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 28);
		SEVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 29);
		RainVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 30);
		OtherVolLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 31);

		MusicBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 17);
		VerChkBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 23);
		KeyConfigBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 34);

		SaveBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 12);
		CloseBtn.BtnLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 13);
		
		OPTrainLabel.text = cGameMgr.Instance.SearchSysMsgString(2, 166);
		OPTrainBtn.OnStr = cGameMgr.Instance.SearchSysMsgString(2, 168);
		OPTrainBtn.OffStr = cGameMgr.Instance.SearchSysMsgString(2, 167);
		OPTrainBtn.ChangeLanguage();

		mSelectWnd.ChangeLanguage();
		mCustomMusicWnd.ChangeLanguage();
		mMusicSelWnd.ChangeLanguage();
		ResoRefSel.ChangeLangage();
		DrawSel.ChangeLangage();
		mKeyConfigUI.ChangeLanguage();
		mMusiumWnd.ChangeLanguage();
	}
	/// <summary>
	/// Tears down the base tree first, then the sub-windows set up in Create.
	/// </summary>
	public override void Remove()
	{
		base.Remove();
		mSelectWnd.Remove();
		mCustomMusicWnd.Remove();
		mMusicSelWnd.Remove();
	}
	//言語変更
	void OnLangToggle()
	{
		
		// Flips the toggle, passing 0.3f where Show passes 0f. The second check reads the new
		// state: ON selects language 1, OFF language 0. This matches Show, which turns the button
		// on when Langage is 1.
		if (LangBtn.ToggleFlg)
		{
			LangBtn.Set(false, 0.3f);
		}
		else{
			LangBtn.Set(true, 0.3f);
		}

		if(LangBtn.ToggleFlg)
		{
			cGameMgr.Instance.SetLang(1);
		}
		else{
			cGameMgr.Instance.SetLang(0);
		}

		ChangeLanguage();
	}
	
	//フルスクリーン
	void OnFullScreenToggle()
	{
		// Same flip as the language toggle; the saved value is the state after the flip.
		if (FullScreenBtn.ToggleFlg)
		{
			FullScreenBtn.Set(false, 0.3f);
		}
		else
		{
			FullScreenBtn.Set(true, 0.3f);
		}
		cGameMgr.Instance.mSaveData.SetFullScreen(FullScreenBtn.ToggleFlg);
	}

	void OnHDRToggle()
	{
		if (HDRBtn.ToggleFlg)
		{
			HDRBtn.Set(false, 0.3f);
		}
		else{
			HDRBtn.Set(true, 0.3f);
		}
		cGameMgr.Instance.mSaveData.SetLightEffect(HDRBtn.ToggleFlg);
	}

	void OnRainToggle()
	{
		if (RainBtn.ToggleFlg)
		{
			RainBtn.Set(false, 0.3f);
		}
		else{
			RainBtn.Set(true, 0.3f);
		}
		cGameMgr.Instance.mSaveData.SetRain(RainBtn.ToggleFlg);
	}

	void OnRefToggle()
	{
		if (RefBtn.ToggleFlg)
		{
			RefBtn.Set(false, 0.3f);
		}
		else{
			RefBtn.Set(true, 0.3f);
		}
		cGameMgr.Instance.mSaveData.SetRef(RefBtn.ToggleFlg);
	}

	void OnOPTrainToggle()
	{
		if (OPTrainBtn.ToggleFlg)
		{
			OPTrainBtn.Set(false, 0.3f);
		}
		else{
			OPTrainBtn.Set(true, 0.3f);
		}
		cGameMgr.Instance.mSaveData.SetOpTrainRand(OPTrainBtn.ToggleFlg);
	}

	//BGMボリューム
	void OnBGMVol()
	{
		// Slider value runs 0 to 1 and the label shows it as a truncated percentage, e.g. 0.456
		// becomes 45. BGM and SE go through cInter.Set with 0.1f, while rain and talk volumes
		// below are assigned as plain fields.
		BGMVolBtn.BtnLabel.text = ((int)(BGMVol.value * 100f)).ToString();
		cGameMgr.Instance.MasterBGMVol.Set (cInter.eInter.eSub, BGMVol.value, 0.1f);
		cGameMgr.Instance.UpdateMasterVol(true);
	}
	void OnSEVol()
	{
		SEVolBtn.BtnLabel.text = ((int)(SEVol.value * 100f)).ToString();
		cGameMgr.Instance.MasterSEVol.Set(cInter.eInter.eSub, SEVol.value, 0.1f);
		cGameMgr.Instance.UpdateMasterVol(true);

		// Plays a sample so the new level can be heard. It plays only once option_sound_wait has
		// run out and only while the source is silent, so dragging the slider does not stack
		// sounds.
		if((mMenuSceneMgr.option_sound_wait <= 0f)&&(cGameMgr.Instance.SoundMgr.SE_Player.isPlaying == false))
		{
			cGameMgr.Instance.SoundMgr.SE_Player.PlayOneShot (cGameMgr.Instance.SoundMgr.UI_Select);
		}

	}
	void OnRainVol()
	{
		RainVolBtn.BtnLabel.text = ((int)(RainVol.value * 100f)).ToString();
		// Also applied to this window's own AudioSource, so the sample played below already uses
		// the new volume.
		cGameMgr.Instance.MasterRainVol = RainVol.value;
		RainAudio.volume = RainVol.value;
		cGameMgr.Instance.UpdateMasterVol(true);

		if((mMenuSceneMgr.option_sound_wait <= 0f) && (RainAudio.isPlaying == false))
		{
			RainAudio.PlayOneShot(cGameMgr.Instance.SoundMgr.UI_Select);
		}
	}
	void OnOtherVol()
	{
		OtherVolBtn.BtnLabel.text = ((int)(OtherVol.value * 100f)).ToString();
		// Same as rain: the window's talk source gets the value directly so its sample plays at
		// the new level.
		cGameMgr.Instance.MasterTalkVol = OtherVol.value;
		TalkAudio.volume = OtherVol.value;
		cGameMgr.Instance.UpdateMasterVol(true);

		if((mMenuSceneMgr.option_sound_wait <= 0f) && (TalkAudio.isPlaying == false))
		{
			TalkAudio.PlayOneShot(cGameMgr.Instance.SoundMgr.UI_Select);
		}
	}

	MenuSceneMgr mMenuSceneMgr;
	/// <summary>
	/// Each open re-reads the saved settings into the controls, passing 0f to the toggles, and
	/// replaces the Save and Close callbacks with the ones given.
	/// </summary>
	public void Show(System.Action yes_cb, System.Action no_cb)
	{
		StartMode();
		this.gameObject.SetActive(true);
		SaveBtn.HoverChkPressEvent = yes_cb;
		CloseBtn.HoverChkPressEvent = no_cb;
		// Shows the current screen size as width x height, e.g. 1920x1080.
		ResBtn.BtnLabel.text = Screen.width.ToString() + "x" + Screen.height.ToString();
		ResBtn.HoverChkPressEvent = OpenReso;
		MusicBtn.HoverChkPressEvent = OpenMusic;
		VerChkBtn.HoverChkPressEvent = OpenVerChk;
		KeyConfigBtn.HoverChkPressEvent = OpenKeyConfig;

		LangBtn.Set (cGameMgr.Instance.Langage == 1, 0f);
		FullScreenBtn.Set(Screen.fullScreen, 0f);
		HDRBtn.Set(cGameMgr.Instance.mSaveData.IsLightEffect(), 0f);
		RainBtn.Set(cGameMgr.Instance.mSaveData.IsRain(), 0f);
		RefBtn.Set(cGameMgr.Instance.mSaveData.IsRef(), 0f);
		OPTrainBtn.Set(cGameMgr.Instance.mSaveData.IsOpTrainRand(), 0f);
		
		BGMVol.value = cGameMgr.Instance.MasterBGMVol.Get() ;
		SEVol.value = cGameMgr.Instance.MasterSEVol.Get();
		RainVol.value = cGameMgr.Instance.MasterRainVol;
		OtherVol.value = cGameMgr.Instance.MasterTalkVol;
		
		// A stored index outside the selector's range, e.g. -1 or 6 with six entries, is reset to
		// 2 and written back to cGameMgr before Init uses it.
		if(cGameMgr.Instance.ResoRefIndex < 0 || cGameMgr.Instance.ResoRefIndex >= ResoRefSel.ClumBtnList.Count)
		{
			cGameMgr.Instance.ResoRefIndex = 2;
		}
		ResoRefSel.Init(OnChangeResoRef, cGameMgr.Instance.ResoRefIndex, cGameMgr.Instance.ResoRefIndex, 150, 32);
		if(cGameMgr.Instance.DrawDistanceIndex < 0 || cGameMgr.Instance.DrawDistanceIndex >= DrawSel.ClumBtnList.Count)
		{
			cGameMgr.Instance.DrawDistanceIndex = 2;
		}
		DrawSel.Init(OnChangeDrawDistance, cGameMgr.Instance.DrawDistanceIndex, cGameMgr.Instance.DrawDistanceIndex, 160, 33);

		cGameMgr.Instance.PlayUIOpen();
		Scroll.ResetPosition();
	}

	/// <summary>
	/// Applies the choice at once, then asks DynamicGI to refresh environment lighting.
	/// </summary>
	void OnChangeResoRef()
	{
		cGameMgr.Instance.ResoRefIndex = ResoRefSel.SelIndex;
		cGameMgr.Instance.UpdateResoRef();
		DynamicGI.UpdateEnvironment();
	}

	/// <summary>
	/// Only the index is stored here; no other setting is touched.
	/// </summary>
	void OnChangeDrawDistance()
	{
		cGameMgr.Instance.DrawDistanceIndex = DrawSel.SelIndex;
	}

	public void Hide()
	{
		// The close sound is skipped while a fade is running.
		if (cGameMgr.Instance.mFade.IsFade()==false)
		{
			cGameMgr.Instance.PlayUIClose();
		}
		DeActiveMode();
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Built only on the first open. Later opens show the same list even if the available
	/// resolutions have changed.
	/// </summary>
	void OpenReso()
	{
		if(ResoList.Count <= 0)
		{
			var resos = Screen.resolutions; 
			for(int i=0 ; i<resos.Length ; ++i)
			{
				SelectEntity entity = new SelectEntity();
				entity.Label = resos[i].width + "x" + resos[i].height;
				entity.Param.Add(resos[i].width);
				entity.Param.Add(resos[i].height);
				ResoList.Add(entity);
			}
		}
		cGameMgr.Instance.PlayUISelect();
		mSelectWnd.CreateList(ResoList);
		// The sub-window is attached after the 0.1f delay, not at once.
		cGameMgr.Instance.UIBlockedCall(0.1f, _OpenReso);
	}
	void _OpenReso()
	{
		SetChild(mSelectWnd);
		mSelectWnd.Show(CloseResoWnd, "");
	}

	/// <summary>
	/// A SelectIndex outside the list, e.g. -1, leaves the resolution as it is. The label is
	/// refreshed either way, and DelChild hands input back to this window.
	/// </summary>
	void CloseResoWnd()
	{
		if(mSelectWnd.SelectIndex >= 0 && mSelectWnd.SelectIndex < ResoList.Count )
		{
			Screen.SetResolution(ResoList[mSelectWnd.SelectIndex].Param[0],
			                     ResoList[mSelectWnd.SelectIndex].Param[1],
			                     Screen.fullScreen);
		}
		ResBtn.BtnLabel.text = Screen.width.ToString() + "x" + Screen.height.ToString();
		DelChild();
	}

	void OpenMusic()
	{
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f, _OpenMusic);
	}
	void _OpenMusic()
	{
		SetChild(mCustomMusicWnd);
		mCustomMusicWnd.Show(CloseMusicWnd);
	}

	void OpenKeyConfig()
	{
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f, _OpenKeyConfig);
	}
	void _OpenKeyConfig()
	{
		SetChild(mKeyConfigUI);
		mKeyConfigUI.Show(CloseKeyConfig);
	}
	/// <summary>
	/// Key bindings are saved on close, before input returns to this window.
	/// </summary>
	void CloseKeyConfig()
	{
		cGameMgr.Instance.SaveKeyconfig();
		DelChild();
	}
	void OpenVerChk()
	{
		cGameMgr.Instance.PlayUISelect();
		cGameMgr.Instance.UIBlockedCall(0.1f, _OpenVerChk);
	}
	/// <summary>
	/// Opens a fixed web page in the system browser; no child is attached, so there is nothing to
	/// close afterwards.
	/// </summary>
	void _OpenVerChk()
	{
		cGameMgr.Instance.PlayUIOpen();
		Application.OpenURL("http://www.gamestudio.example/");
	}

	void CloseMusicWnd()
	{
		DelChild();
	}


	/// <summary>
	/// While a sub-window is attached, back input goes to it; otherwise it acts as a press of
	/// Close, using the callback Show installed.
	/// </summary>
	public override bool OnReturn()
	{
		if (ChildTree != null)
		{
			return ChildTree.OnReturn();
		}
		else
		{
			//UIシステムに準拠
			CloseBtn.HoverChkPressEvent();
			return true;
		}
	}
}
