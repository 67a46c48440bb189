using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu's option window (OptionWnd): its toggles, sliders and selectors, Save to Option.dat, and the next boot's
/// LoadOption. The window's buttons have no keys (Return closes it), so they are clicked as NGUI sends a click.
/// </summary>
public class OptionTest
{
	static cGameMgr Mgr => cGameMgr.Instance;
	static OptionWnd Wnd => Mgr.mMenuSceneMgr.mOptionWnd;

	// from the start to the option window with keys: skip the opening to its logo, push into the menu, two slots
	// right to Options, enter
	public static Player ToOptions(Player player = null)
	{
		player = MenuTest.ToMenu(player);
		SelectTest.Push(player, KeyCode.RightArrow, 40);
		SelectTest.Push(player, KeyCode.RightArrow, 40);
		SelectTest.Push(player, KeyCode.Return, 1);
		Assert.True(player.RunUntil(() => Wnd.IsActiveMode(), 60));
		player.Run(player.Frame + 20);
		return player;
	}

	// a click on a button of the option window, then time for the UI block it sets to run out
	public static void Click(Player player, string field)
	{
		player.Click(player.Frame + ":MenuSceneMgr.mOptionWnd." + field);
		player.Run(player.Frame + 20);
	}

	// a click on a button the windows made themselves (a row of a list)
	public static void Click(Player player, Component button)
	{
		player.Click(player.Frame, button);
		player.Run(player.Frame + 20);
	}

	// a notice the game gave (SetMsg -> InfoMsgMgr: shown in a free slot, else queued)
	public static bool Shown(int msg)
	{
		string text = Mgr.SearchSysMsgString((int)Define.eSysMsgType.MenuMsg, msg);
		return Mgr.mInfoMsgMgr.InfoList.Any(i => i.Label.text == text) || Mgr.mInfoMsgMgr.Que.Any(q => q.str == text);
	}

	[Fact]
	public void TheWindowsChangesApplyAtOnceSaveWritesOptionDatAndTheNextBootReadsItBack()
	{
		string log = Game.Logged(() =>
		{
			var player = ToOptions();
			var save = Mgr.mSaveData;
			// light, rain and reflection on by default; the opening's train list turned random OP trains on (cGameMgr.cs:4557)
			Assert.True(save.IsLightEffect() && save.IsRain() && save.IsRef() && save.IsOpTrainRand());
			Click(player, "LangBtn");
			Assert.Equal(1, Mgr.Langage);
			Assert.Equal("Options", Wnd.WndLabel.text);
			Click(player, "FullScreenBtn");
			Assert.True(Screen.fullScreen);
			Click(player, "HDRBtn");
			Click(player, "RainBtn");
			Click(player, "RefBtn");
			Click(player, "OPTrainBtn");
			Assert.Equal(0u, save.OptionFlg.GetFlg());
			// a slider dragged: NGUI sets its value, which calls onChange
			Wnd.BGMVol.value = 0.4f;
			Wnd.SEVol.value = 0.5f;
			Wnd.RainVol.value = 0.3f;
			Wnd.OtherVol.value = 0.2f;
			Assert.Equal("40", Wnd.BGMVolBtn.BtnLabel.text);
			Assert.Equal(0.2f, Mgr.SoundMgr.VoPlayer[0].volume);
			Click(player, "ResoRefSel.Right");
			Assert.Equal(3, Mgr.ResoRefIndex);
			Assert.Equal(512, RenderSettings.defaultReflectionResolution);
			Assert.Equal("512", Wnd.ResoRefSel.LabelA.text);
			Click(player, "DrawSel.Left");
			Assert.Equal(1, Mgr.DrawDistanceIndex);
			// the resolution list: the screen's modes in a select window; the second row sets 1920x1080
			Click(player, "ResBtn");
			Assert.Same(Wnd.mSelectWnd, Wnd.ChildTree);
			Click(player, Wnd.mSelectWnd.mGrid.transform.GetChild(1).GetComponent<SelWndEntity>().mBtn);
			Assert.Equal(1920, Screen.width);
			Assert.Equal("1920x1080", Wnd.ResBtn.BtnLabel.text);
			Assert.Null(Wnd.ChildTree);

			Click(player, "SaveBtn");
			Assert.True(Shown(203));
			Assert.Equal(800f, Mgr.mSceneMgr.MainCam.farClipPlane);
			var r = new BinaryReader(new MemoryStream(File.ReadAllBytes(Path.Combine(Game.Folder, "Option.dat"))));
			r.ReadBytes(24);
			Assert.Equal(1, r.ReadInt32());
			Assert.Equal(1, r.ReadInt32());
			Assert.Equal(0u, r.ReadUInt32());
			Assert.Equal(new[] { 40, 50, 30, 20, 3, 1 }, Enumerable.Range(0, 6).Select(_ => r.ReadInt32()));

			// Return closes the window and gives the keys back to the ring
			SelectTest.Push(player, KeyCode.Escape);
			Assert.False(Wnd.gameObject.activeSelf);
			Assert.True(Mgr.mMenuSceneMgr.mMenuMode.IsActiveMode());

			string saved = Game.Folder;
			player = Game.Boot(folder => File.Copy(Path.Combine(saved, "Option.dat"), Path.Combine(folder, "Option.dat")));
			Assert.True(player.RunUntil(() => Mgr.IsInit, 600));
			Assert.Equal(1, Mgr.Langage);
			Assert.Equal(0u, Mgr.mSaveData.OptionFlg.GetFlg());
			Assert.Equal(0.4f, Mgr.MasterBGMVol.Get());
			Assert.Equal(0.3f, Mgr.MasterRainVol);
			Assert.Equal(0.2f, Mgr.SoundMgr.VoPlayer[0].volume);
			Assert.Equal(3, Mgr.ResoRefIndex);
			Assert.Equal(1, Mgr.DrawDistanceIndex);
			Assert.Equal(800f, Mgr.mSceneMgr.MainCam.farClipPlane);
		});
		// the screen is the engine's, not the boot's: back to the window it was
		Screen.SetResolution(1280, 720, false);
		Assert.DoesNotMatch("(?m)^Exception:", log);
	}

	// OptionWnd.Show set the reflection toggle from the rain flag: with rain off and reflection on, the toggle
	// showed off, and pressing it "turned on" what was already on
	[Fact]
	public void TheReflectionToggleShowsTheReflectionFlagNotTheRain()
	{
		var player = ToOptions();
		Click(player, "RainBtn");
		SelectTest.Push(player, KeyCode.Escape);
		SelectTest.Push(player, KeyCode.Return, 1);
		Assert.True(player.RunUntil(() => Wnd.IsActiveMode(), 60));
		player.Run(player.Frame + 20);
		Assert.False(Wnd.RainBtn.ToggleFlg);
		Assert.True(Wnd.RefBtn.ToggleFlg);
		Click(player, "RefBtn");
		Assert.False(Mgr.mSaveData.IsRef());
	}
}
