// The option window's prefabs (OptionWnd with its select, key config, custom music and music select windows, and
// the entities those windows list) as blank placeholders carrying what the windows look up.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static partial void RegisterOptions()
		{
			Add<SelWndEntity>("prefab/SelEntity", "mBtn.*");
			Add<MusicSelEntity>("prefab/MusicSelEntity", "* mBtn.*");
			Add<MusicInfoEntity>("prefab/MusicInfoEntity", "* PlayBtn.* SelectBtn.* URLBtn.* BlockBtn.*");
		}

		// ---- the option window, a part of Prefab/MenuScene ----
		static OptionWnd OptionWndTree(MenuSceneMgr menu)
		{
			var wnd = Blank.Make<OptionWnd>("OptionWnd", menu.transform);
			// the museum's overlay shows while the option window is hidden: it stands beside it, hidden until shown
			wnd.mMusiumWnd = Blank.Make<MusiumWnd>("MusiumWnd", menu.transform);
			wnd.mMusiumWnd.gameObject.SetActive(false);
			Blank.Wire(wnd, @"* LangBtn.* ResBtn.* FullScreenBtn.* HDRBtn.* RainBtn.* RefBtn.* MusicBtn.* KeyConfigBtn.* OPTrainBtn.*
				VerChkBtn.* SaveBtn.* CloseBtn.* BGMVolBtn.* SEVolBtn.* RainVolBtn.* OtherVolBtn.*
				mSelectWnd.* mSelectWnd.CloseBtn.*
				mCustomMusicWnd.* mCustomMusicWnd.SaveBtn.* mCustomMusicWnd.CloseBtn.* mCustomMusicWnd.DefaultBtn.*
				mMusicSelWnd.* mMusicSelWnd.CloseBtn.* mMusicSelWnd.MoreMusicBtn.* mMusicSelWnd.mFileCheker.mEncry
				mMusiumWnd.* mMusiumWnd.CloseBtn.*
				mKeyConfigUI.* mKeyConfigUI.CloseBtn.* mKeyConfigUI.DefaultBtn.* mKeyConfigUI.ABtn.* mKeyConfigUI.BBtn.* mKeyConfigUI.CBtn.*
				mKeyConfigUI.LBtn.* mKeyConfigUI.RBtn.* mKeyConfigUI.SkipBtn.* mKeyConfigUI.InputCloseBtn.*
				ResoRefSel.* ResoRefSel.Left.* ResoRefSel.Right.* ResoRefSel.ClumBtn.*
				DrawSel.* DrawSel.Left.* DrawSel.Right.* DrawSel.ClumBtn.*");
			return wnd;
		}
	}
}
