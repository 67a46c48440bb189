// The menu's prefabs (Prefab/MenuScene and the icons, books, LED boxes and windows its parts load) as blank
// placeholders carrying what MenuSceneMgr, MenuModeSelect and the selectors look up. The option window, the book
// ring and the train select are built in methods of their own (Prefabs.Options.cs, Prefabs.Select.cs).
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
	}
}
