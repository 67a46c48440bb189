// The menu's prefabs (Prefab/MenuScene and the icons, books, LED boxes and windows its parts load) as blank
// placeholders carrying what MenuSceneMgr, MenuModeSelect and the selectors look up. The option window, the book
// ring and the train select are built in methods of their own, each to be handed to the job that owns it.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static partial void RegisterMenu()
		{
			EngineLoop.RegisterResource("Prefab/MenuScene", () =>
			{
				var menu = Blank.Make<MenuSceneMgr>("MenuScene", null);
				Blank.Wire(menu, @"CamTree StageRot MdlTree[1] FlashList[0] LEDCam mSimpleSpectrum
					LeftBtn.* RightBtn.* DragBtn mLED.DetailText[5] mPlayMsg.BG mPlayMsg.Sp[7] mPlayMsg.TextList[6].*
					IsEndWnd.WndLabel IsEndWnd.YesBtn.* IsEndWnd.NoBtn.* IsEndWnd.OtherBtn.* mMenuMode.Rot");
				menu.mMenuMode.mMenuMgr = menu;
				menu.mMenuMode.CreateModeCnt = (int)MenuModeSelect._MenuMode.ExitMode + 1;
				menu.mBookSelect = BookSelectTree(menu);
				menu.mTrainSelect = TrainSelectTree(menu);
				menu.mOptionWnd = OptionWndTree(menu);
				return menu.gameObject;
			});
			Add<MsgWnd_Over>("Prefab/MsgWnd_Over", "OverSprite");
			// the mode ring's icons: slot 0 the book (its two covers on materials 0 and 1), the others an icon on material 1
			EngineLoop.RegisterResource("Prefab/D7Book", () => ModeIcon("D7Book"));
			EngineLoop.RegisterResource("Prefab/ModeIcon", () => ModeIcon("ModeIcon"));
			Add<MenuLEDBox>("Prefab/MenuLEDBox", "TitleMesh DetailMesh HomeNo");
		}

		static GameObject ModeIcon(string name)
		{
			var icon = Blank.Make<ModeSelIcon>(name, null);
			Blank.Wire(icon, "Offset Icon[1]");
			icon.Icon[0].sharedMaterials = new[] { Blank.Mat(name + "0"), Blank.Mat(name + "1") };
			return icon.gameObject;
		}

		// ---- the book ring (story/line select, issue 8) ----
		static BookSelect BookSelectTree(MenuSceneMgr menu)
		{
			var books = Blank.Make<BookSelect>("BookSelect", menu.transform);
			Blank.Wire(books, "Rot");
			books.mMenuMgr = menu;
			EngineLoop.RegisterResource("Prefab/Book1", () => Book("Book1", false));
			EngineLoop.RegisterResource("Prefab/Book2", () => Book("Book2", true));
			return books;
		}

		static GameObject Book(string name, bool two)
		{
			var book = Blank.Make<BookIcon>(name, null);
			Blank.Wire(book, "Offset Rot PosY1 PosY2 ScaleObject[1] BookMesh[1] NoneMesh[1] ClearObject[1] Book2Mesh[" + (two ? 1 : 0) + "]");
			return book.gameObject;
		}

		// ---- the train select (issue 8) ----
		static TrainSelect TrainSelectTree(MenuSceneMgr menu)
		{
			var trains = Blank.Make<TrainSelect>("TrainSelect", menu.transform);
			Blank.Wire(trains, "TrainIconTree TrainPos[2] mCharaSelChara[2].*");
			trains.mMenuMgr = menu;
			Add<IconRot>("Prefab/IconBox", "Rot ScaleTree PosY1 PosY2 Img[1] Cur[4]");
			Add<SelectTrain>("Prefab/SelectTrain");
			Add<IconUser>("Prefab/IconUser", "Offset mMesh");
			Add<SelectTrainMgr>("Prefab/SelectTrainMgr");
			return trains;
		}

		// ---- the option window (J3-J5, the options job's; handed over as one piece) ----
		static OptionWnd OptionWndTree(MenuSceneMgr menu)
		{
			var wnd = Blank.Make<OptionWnd>("OptionWnd", menu.transform);
			Blank.Wire(wnd, @"* LangBtn.* ResBtn.* FullScreenBtn.* HDRBtn.* RainBtn.* RefBtn.* MusicBtn.* KeyConfigBtn.* OPTrainBtn.*
				VerChkBtn.* SaveBtn.* CloseBtn.* BGMVolBtn.* SEVolBtn.* RainVolBtn.* OtherVolBtn.*
				mSelectWnd.* mSelectWnd.CloseBtn.*
				mCustomMusicWnd.* mCustomMusicWnd.SaveBtn.* mCustomMusicWnd.CloseBtn.* mCustomMusicWnd.DefaultBtn.*
				mMusicSelWnd.* mMusicSelWnd.CloseBtn.* mMusicSelWnd.MoreMusicBtn.*
				mMusiumWnd.* mMusiumWnd.CloseBtn.*
				mKeyConfigUI.* mKeyConfigUI.CloseBtn.* mKeyConfigUI.DefaultBtn.* mKeyConfigUI.ABtn.* mKeyConfigUI.BBtn.* mKeyConfigUI.CBtn.*
				mKeyConfigUI.LBtn.* mKeyConfigUI.RBtn.* mKeyConfigUI.SkipBtn.* mKeyConfigUI.InputCloseBtn.*
				ResoRefSel.* ResoRefSel.Left.* ResoRefSel.Right.* ResoRefSel.ClumBtn.*
				DrawSel.* DrawSel.Left.* DrawSel.Right.* DrawSel.ClumBtn.*");
			Add<SelWndEntity>("prefab/SelEntity", "mBtn.*");
			Add<MusicSelEntity>("prefab/MusicSelEntity", "* mBtn.*");
			Add<MusicInfoEntity>("prefab/MusicInfoEntity", "* PlayBtn.* SelectBtn.* URLBtn.* BlockBtn.*");
			return wnd;
		}
	}
}
