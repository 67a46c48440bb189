using Host;
using UnityEngine;
using Xunit;

public class MenuTest
{
	static cGameMgr Mgr => cGameMgr.Instance;

	static void Press(Player player, KeyCode key) => player.Key(player.Frame + ":" + key);

	// from the start to the menu as a player goes: skip the caution and the intro (or a player already at the
	// logo), push at the logo, wait for the fade
	internal static Player ToMenu(Player player = null)
	{
		player = player ?? OpeningTest.ToLogo();
		Press(player, Mgr.mKeyData[0].SpeedUp);
		Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr != null && Mgr.mMenuSceneMgr.IsInit, 900));
		// the menu fades in; entering and returning wait for the fade
		Assert.True(player.RunUntil(() => Mgr.mFade.IsFadeStop(), 120));
		return player;
	}

	[Fact]
	public void TheRingTurnsWithArrowsAndPadAndTheEndDialogsYesQuits()
	{
		var player = ToMenu();
		var menu = Mgr.mMenuSceneMgr;
		var ring = menu.mMenuMode;
		Assert.Equal((int)MenuModeSelect._MenuMode.StoryMode, ring.ModeSelCur);
		Press(player, KeyCode.RightArrow);
		player.Run(player.Frame + 10);
		Assert.Equal((int)MenuModeSelect._MenuMode.ExitMode, ring.ModeSelCur);   // wraps round from the first slot
		int f = player.Frame;
		player.At(f, () => EngineLoop.SetAxis("L_XAxis_1", -1f));
		player.At(f + 5, () => EngineLoop.SetAxis("L_XAxis_1", 0f));
		player.Run(f + 40);
		Assert.Equal((int)MenuModeSelect._MenuMode.StoryMode, ring.ModeSelCur);

		// Escape opens the end dialog and quits nothing by itself
		Press(player, KeyCode.Escape);
		player.Run(player.Frame + 90);
		Assert.True(menu.IsEndWnd.gameObject.activeSelf);
		Assert.Same(menu.IsEndWnd, ring.ChildTree);
		Assert.False(EngineLoop.QuitRequested);

		player.Click(player.Frame + ":MenuSceneMgr.IsEndWnd.YesBtn");
		Assert.True(player.RunUntil(() => EngineLoop.QuitRequested, 300));
	}

	[Fact]
	public void BreakeOpensTheEndDialogAndNoClosesIt()
	{
		var player = ToMenu();
		var menu = Mgr.mMenuSceneMgr;
		Press(player, Mgr.mKeyData[0].Breake);
		player.Run(player.Frame + 30);
		Assert.True(menu.IsEndWnd.gameObject.activeSelf);
		// the ring's keys go to the dialog while it is open
		Press(player, KeyCode.RightArrow);
		player.Run(player.Frame + 30);
		Assert.Equal((int)MenuModeSelect._MenuMode.StoryMode, menu.mMenuMode.ModeSelCur);

		player.Click(player.Frame + ":MenuSceneMgr.IsEndWnd.NoBtn");
		player.Run(player.Frame + 60);
		Assert.False(menu.IsEndWnd.gameObject.activeSelf);
		Assert.Null(menu.mMenuMode.ChildTree);
		Press(player, KeyCode.RightArrow);
		player.Run(player.Frame + 30);
		Assert.Equal((int)MenuModeSelect._MenuMode.ExitMode, menu.mMenuMode.ModeSelCur);
		Assert.False(EngineLoop.QuitRequested);
	}

	[Fact]
	public void TitleInTheEndDialogGoesBackToTheOpening()
	{
		var player = ToMenu();
		Press(player, KeyCode.Escape);
		player.Run(player.Frame + 30);
		player.Click(player.Frame + ":MenuSceneMgr.IsEndWnd.OtherBtn");
		Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr == null && Mgr.mOpening != null, 600));
		Assert.True(Mgr.IsOP);
		// the opening runs again from its caution
		Assert.True(player.RunUntil(() => Mgr.mOpening.Mode == 1, 900));
		Assert.False(EngineLoop.QuitRequested);
	}

	// ChkPad: one move a push, however long the direction is held
	[Fact]
	public void AHeldDirectionTurnsTheRingOnce()
	{
		var player = ToMenu();
		var ring = Mgr.mMenuSceneMgr.mMenuMode;
		int f = player.Frame;
		player.At(f, () => EngineLoop.SetAxis("DPad_XAxis_1", 1f));
		player.At(f + 60, () => EngineLoop.SetAxis("DPad_XAxis_1", 0f));
		player.Run(f + 70);
		Assert.Equal((int)MenuModeSelect._MenuMode.ExitMode, ring.ModeSelCur);
		player.At(f + 120, () => EngineLoop.SetAxis("DPad_XAxis_1", 1f));
		player.At(f + 125, () => EngineLoop.SetAxis("DPad_XAxis_1", 0f));
		player.Run(f + 140);
		Assert.Equal((int)MenuModeSelect._MenuMode.OptionMode, ring.ModeSelCur);
	}

	[Fact]
	public void SpeedUpOnTheExitSlotQuits()
	{
		var player = ToMenu();
		Press(player, KeyCode.RightArrow);
		player.Run(player.Frame + 40);
		Assert.Equal((int)MenuModeSelect._MenuMode.ExitMode, Mgr.mMenuSceneMgr.mMenuMode.ModeSelCur);
		Press(player, Mgr.mKeyData[0].SpeedUp);
		Assert.True(player.RunUntil(() => EngineLoop.QuitRequested, 300));
	}
}
