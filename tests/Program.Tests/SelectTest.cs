using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

public class SelectTest
{
	static cGameMgr Mgr => cGameMgr.Instance;

	// a press, then the frames the menu takes to answer it
	internal static void Push(Player player, KeyCode key, int frames = 20)
	{
		player.Key(player.Frame + ":" + key);
		player.Run(player.Frame + frames);
	}

	// from the start to the menu with keys; the HX200 race gets scripts of its own: 1000 starts it, the goal's 1001
	// goes back to the menu
	internal static Player ToMenu()
	{
		var player = OpeningTest.ToLogo();
		var comic = Path.Combine(Game.Folder, "Demo_GameData", "comic");
		File.WriteAllBytes(Path.Combine(comic, "comic1000.bin"), Game.Script(Define.CMD_CTRL_BTL_START, Define.CMD_CTRL_END));
		File.WriteAllBytes(Path.Combine(comic, "comic1001.bin"), Game.Script(Define.CMD_CTRL_CHANGE_SCENE, Define.CMD_CTRL_END));
		return MenuTest.ToMenu(player);
	}

	static bool Racing() => Mgr.mTrainOrg != null && Mgr.FlgChk(cGameMgr.eFLG.ON_CONTROL);

	// the story's train select: the story cleared once (as its goal script does), then Story and its book
	static TrainSelect ToTrainSelect(Player player)
	{
		Mgr.ClearStory(Define.eStory.eHX200);
		Push(player, KeyCode.Return);
		Push(player, KeyCode.Return);
		var trains = Mgr.mMenuSceneMgr.mTrainSelect;
		Assert.True(trains.IsActiveMode());
		return trains;
	}

	[Fact]
	public void StoryFromTheMenuRunsANeverClearedStorysRaceWithItsTrainsAndTheGoalLeadsBackToTheMenu()
	{
		var player = ToMenu();
		string log = Game.Logged(() =>
		{
			var menu = Mgr.mMenuSceneMgr;
			Push(player, KeyCode.Return);
			Assert.Equal((int)MenuModeSelect._MenuMode.StoryMode, menu.SelectedMode);
			Assert.True(menu.mBookSelect.IsActiveMode());
			Assert.Equal(Mgr.SearchSysMsgString((int)Define.eSysMsgType.BookName, 0), Mgr.mMsgWnd.MsgAll);

			// never cleared: no train select, the story's own trains race at once
			Push(player, KeyCode.Return);
			Assert.False(menu.mTrainSelect.IsActiveMode());
			Assert.True(player.RunUntil(Racing, 900));
			Assert.Equal(new[] { Define.eOrg.H2000, Define.eOrg.X200 }, Mgr.SelTrain);
			Assert.True(Mgr.IsStoryMode());
			Assert.Equal(Define.eOrg.X200, Mgr.mTrainOrg[1].mBtlTrain.OrgInfo.Org);

			// the trains run; the goal's script goes back to the menu
			player.Key(player.Frame + ":" + Mgr.mKeyData[0].SpeedUp + ":1800");
			player.Run(player.Frame + 60);
			Assert.True(Mgr.mTrainOrg[0].GetSpeed() > 0f && Mgr.mTrainOrg[1].GetSpeed() > 0f);
			Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr != null && Mgr.mMenuSceneMgr.IsInit, 2400));
			Assert.True(Mgr.WinTrain >= 0);
			Assert.Null(Mgr.mTrainOrg);
		});
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void ALockedStoryIsRefusedWithItsMessage()
	{
		var player = ToMenu();
		var books = Mgr.mMenuSceneMgr.mBookSelect;
		Push(player, KeyCode.Return);
		Push(player, KeyCode.LeftArrow, 40);
		Assert.Equal(Define.eStory.eE233, books.BookIconList[books.ModeSelCur].StoryIndex);
		Assert.False(Mgr.mSaveData.IsOpenStory(Define.eStory.eE233));

		Push(player, KeyCode.Return, 60);
		Assert.True(Mgr.mMsgWnd.gameObject.activeSelf);
		Assert.Equal(Mgr.SearchSysMsgString((int)Define.eSysMsgType.BookName, 1), Mgr.mMsgWnd.MsgAll);
		Assert.Contains("E233", Mgr.mMsgWnd.MsgAll);
		Assert.True(books.IsActiveMode());
		Assert.False(Mgr.mMenuSceneMgr.mTrainSelect.IsActiveMode());
		Assert.False(Mgr.mMenuSceneMgr.IstoBtl);
	}

	// slot 0 is the player's; a slot takes a locked train (not usable yet) only when the story puts it there
	[Fact]
	public void AClearedStoryOpensTheTrainSelectWhereALockedTrainIsRefusedUnlessTheStoryAssignsIt()
	{
		var player = ToMenu();
		var trains = ToTrainSelect(player);
		Assert.Equal(new[] { 0, 1, -1, -1 }, trains.Cur);
		Assert.Equal(0, trains.CurNow);

		// X200 is locked and the story gives it to slot 1, not the player's
		Push(player, KeyCode.RightArrow);
		Assert.Equal((int)Define.eOrg.X200, trains.Cur[0]);
		Assert.False(Mgr.mSaveData.IsUseTrain((int)Define.eOrg.X200));
		Push(player, KeyCode.Return);
		Assert.Equal(0, trains.CurNow);

		Push(player, KeyCode.LeftArrow);
		Push(player, KeyCode.Return);
		Assert.Equal(1, trains.CurNow);
		// slot 1: H4050 is locked and not the story's, X200 is
		Push(player, KeyCode.RightArrow);
		Assert.Equal((int)Define.eOrg.H4050, trains.Cur[1]);
		Push(player, KeyCode.Return);
		Assert.Equal(1, trains.CurNow);
		Assert.False(Mgr.mMenuSceneMgr.IstoBtl);
		Push(player, KeyCode.LeftArrow);
		Push(player, KeyCode.Return);
		Assert.True(player.RunUntil(Racing, 900));
		Assert.Equal(new[] { Define.eOrg.H2000, Define.eOrg.X200 }, Mgr.SelTrain);
	}

	// the drift buttons step the body colour through the train's body_color row (two colours for H2000), wrapping
	// both ways; the race's train wears the colour chosen
	[Fact]
	public void TheDriftButtonsStepTheBodyColourRoundAndTheRaceTrainWearsIt()
	{
		var player = ToMenu();
		var trains = ToTrainSelect(player);
		var keys = Mgr.mKeyData[0];
		var model = trains.TrainSelectList[0].TrainList[trains.Cur[0]].Body.mParentOrg;
		Assert.Equal(2, model.mBodyColor.ColorCnt);

		Push(player, keys.RDrift);
		Assert.Equal(1, trains.BodyColor[0]);
		Assert.Equal(1, model.BodyColorIndex);
		Assert.Equal("h2000_body_1", model.mOrgMat[0].GetTexture(Define.Shader_MainTex).name);
		Push(player, keys.RDrift);
		Assert.Equal(0, trains.BodyColor[0]);
		Push(player, keys.LDrift);
		Assert.Equal(1, trains.BodyColor[0]);

		// EBreake flips the slot's art to the 2P image
		Push(player, keys.EBreake);
		Assert.Equal(1, trains.IsRev[0]);

		Push(player, KeyCode.Return);
		Push(player, KeyCode.Return);
		Assert.True(player.RunUntil(Racing, 900));
		Assert.Equal(1, Mgr.mTrainOrg[0].BodyColorIndex);
		Assert.Equal("h2000_body_1", Mgr.mTrainOrg[0].mOrgMat[0].GetTexture(Define.Shader_MainTex).name);
	}

	// Line mode (the ring's next slot) shows the books' line texts (30 on), and goes to the train select even for a
	// story never cleared; one train is chosen and runs free
	[Fact]
	public void LineModeShowsTheLineTextsAndChoosesATrainEvenForANeverClearedStory()
	{
		var player = ToMenu();
		var menu = Mgr.mMenuSceneMgr;
		Push(player, KeyCode.LeftArrow, 40);
		Push(player, KeyCode.Return);
		Assert.Equal((int)MenuModeSelect._MenuMode.LineMode, menu.SelectedMode);
		Assert.Equal(Mgr.SearchSysMsgString((int)Define.eSysMsgType.BookName, 30), Mgr.mMsgWnd.MsgAll);

		Push(player, KeyCode.Return);
		Assert.True(menu.mTrainSelect.IsActiveMode());
		Assert.Equal(new[] { 0, -1, -1, -1 }, menu.mTrainSelect.Cur);
		Push(player, KeyCode.Return);
		Assert.True(player.RunUntil(() => Mgr.mTrainOrg != null, 900));
		Assert.True(Mgr.IsFreeRunMode());
		Assert.Equal(new[] { Define.eOrg.H2000 }, Mgr.SelTrain);
		// free run starts with the stage's fast-event script (2900)
		Assert.True(player.RunUntil(Racing, 900));
	}

	// the next boot's menu, then Line mode and its train select
	static Player NextBootsLineModeSelect()
	{
		var player = StoryTest.OpeningToMenu(new Player(Game.Folder));
		Assert.True(player.RunUntil(() => Mgr.mFade.IsFadeStop(), 120));
		Push(player, KeyCode.LeftArrow, 40);
		Push(player, KeyCode.Return);
		Push(player, KeyCode.Return);
		Assert.True(Mgr.mMenuSceneMgr.mTrainSelect.IsActiveMode());
		return player;
	}

	// a train opened by an unlock (the RS set, as the folder scan opens it) is in the train select the next boot's
	// menu builds, with its data and models: Pano, on the select's second row, is chosen in Line mode and runs free
	[Fact]
	public void AnUnlockedTrainIsInTheNextTrainSelectAndRunsFreeInLineMode()
	{
		ToMenu();
		Mgr.OpenRSChara();
		string log = Game.Logged(() =>
		{
			var player = NextBootsLineModeSelect();
			var menu = Mgr.mMenuSceneMgr;
			Push(player, KeyCode.UpArrow);
			Push(player, KeyCode.RightArrow);
			Push(player, KeyCode.RightArrow);
			Assert.Equal((int)Define.eOrg.Pano, menu.mTrainSelect.Cur[0]);
			Push(player, KeyCode.Return);
			Assert.True(player.RunUntil(Racing, 900));
			Assert.Equal(Define.eOrg.Pano, Mgr.mTrainOrg[0].mBtlTrain.OrgInfo.Org);
			player.Key(player.Frame + ":" + Mgr.mKeyData[0].SpeedUp + ":60");
			player.Run(player.Frame + 60);
			Assert.True(Mgr.mTrainOrg[0].GetSpeed() > 0f);
		});
		Assert.DoesNotMatch("Exception|Err!!|null!!|Notch Null", log);
	}

	// trains opened past a gap (the RS and LS sets, 22 open): on the third row the cursor reaches K80, row 29, whose
	// icon takes the marker and whose own model is the one shown
	[Fact]
	public void ATrainOpenedPastAGapTakesTheMarkerAndShowsItsOwnModel()
	{
		ToMenu();
		Mgr.OpenRSChara();
		Mgr.OpenLSChara();
		string log = Game.Logged(() =>
		{
			var player = NextBootsLineModeSelect();
			var select = Mgr.mMenuSceneMgr.mTrainSelect;
			foreach (var key in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow })
				Push(player, key);
			Assert.Equal((int)Define.eOrg.K80, select.Cur[0]);
			Assert.Same(select.SearchTrainIcon(select.Cur[0]).ScaleTree, select.IconUserList[0].transform.parent);
			var shown = Assert.Single(select.TrainSelectList[0].TrainList, train => train.gameObject.activeSelf);
			Assert.Equal(select.mTrainIconList[(int)Define.eOrg.K80].mdl_name, shown.name);
		});
		Assert.DoesNotMatch("Exception", log);
	}
}
