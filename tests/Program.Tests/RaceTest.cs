using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class RaceTest
{
	static cGameMgr Mgr => cGameMgr.Instance;

	// boot, the menu, then the HX200 story's race (stage_hx200) as the menu starts it
	public static Player ToRace() => StartRace(ToMenu());

	// the stage's first ComicScript row, event 1000, is the script its race starts with, and 1001 the goal's. The
	// story's own scripts are not the race's, so the race is given two of its own: 1000 starts the race, 1001 ends.
	static Player ToMenu(Action<string> prepare = null)
	{
		return StoryTest.ToMenu(folder =>
		{
			prepare?.Invoke(folder);
			var comic = Path.Combine(folder, "Demo_GameData", "comic");
			File.WriteAllBytes(Path.Combine(comic, "comic1000.bin"), Game.Script(Define.CMD_CTRL_BTL_START, Define.CMD_CTRL_END));
			File.WriteAllBytes(Path.Combine(comic, "comic1001.bin"), Game.Script(Define.CMD_CTRL_END));
		});
	}

	static Player StartRace(Player player, Define.eStory story = Define.eStory.eHX200)
	{
		// as the menu starts a story: the story, its trains and colours (SetSelTrain), the stage data, then the race
		Mgr.SetStory(MenuModeSelect._MenuMode.StoryMode, story);
		Mgr.InitStageData();
		Mgr.SelTrain = Mgr.SearchStoryTbl(story).TrainList.ToArray();
		Mgr.SelTrainColor = new int[Mgr.SelTrain.Length];
		Mgr.ToBtl();
		Assert.True(player.RunUntil(() => Mgr.FlgChk(cGameMgr.eFLG.ON_CONTROL), 900));
		return player;
	}

	static RailLine FrontLine(TrainOrg t) => t.GetTopTrainBody().pTrack(0).FrontWheel.NowRail;

	[Fact]
	public void ARaceStartedAsTheMenuStartsOneRunsBothTrainsRoundTheRailsTheKeysDriveThePlayerAndTheGoalHasAWinner()
	{
		var player = ToMenu();
		string log = Game.Logged(() =>
		{
			StartRace(player);
			var keys = Mgr.mKeyData[0];
			TrainOrg me = Mgr.mTrainOrg[0], cpu = Mgr.mTrainOrg[1];
			Assert.Equal(Define.eOrg.H2000, me.mBtlTrain.OrgInfo.Org);
			Assert.Equal(BtlTrain.eControll.eCONT_CPU, cpu.mBtlTrain.m_Controll);
			// both start on rail 1 as the RailPos rows say, the player on line 0 and the CPU on line 1
			Assert.Equal(1, FrontLine(me).Parent.RailIndex);
			Assert.Equal(100, FrontLine(cpu).BoneNo);

			// the CPU takes its mode from the CPU row on its start rail and runs without a key
			player.Run(player.Frame + 30);
			Assert.Equal(Define.eCPU.eCPU_TOP_AND_SPEED, cpu.mBtlTrain.m_CPUProc.m_CPU);
			Assert.True(cpu.GetSpeed() > 0f);
			Assert.Equal(0f, me.GetSpeed());

			// SpeedUp notches up and drives the player along the rails
			var from = FrontLine(me);
			int f = player.Frame;
			player.At(f, () => EngineLoop.SetKey(keys.SpeedUp, true));
			player.Run(f + 60);
			Assert.True(me.mBtlTrain.Notch > 0);
			Assert.True(me.GetSpeed() > 0f);
			Assert.NotSame(from, FrontLine(me));
			// RDrift moves it over to the line on its right
			Assert.Equal(0, FrontLine(me).BoneNo / 100);
			player.Key(player.Frame + ":" + keys.RDrift + ":10");
			Assert.True(player.RunUntil(() => FrontLine(me).BoneNo / 100 == 1, 120));

			// the goal zone on rail 8 takes the first train whose head enters it
			Assert.True(player.RunUntil(() => Mgr.WinTrain >= 0, 1800));
			Assert.Contains(Mgr.WinTrain, new[] { 0, 1 });
			player.Run(player.Frame + 60);
		});
		Assert.DoesNotContain("Exception", log);
	}

	// E233 (story eE233's player train) brakes in nine steps: its race UI takes the nine-step notch frame and ten
	// brake ratios, where every other train has five steps
	[Fact]
	public void TheE233sRaceUiTakesTheNineStepBrakeFrameAndRatios()
	{
		var player = ToMenu();
		string log = Game.Logged(() => StartRace(player, Define.eStory.eE233));
		var ui = Mgr.TrainUI;
		Assert.Equal(Define.eOrg.E233, Mgr.mTrainOrg[0].mBtlTrain.OrgInfo.Org);
		Assert.Same(ui.Res_NotchFrame[3], ui.NotchFrameImage.sprite2D);
		Assert.Equal(10, ui.Breake_PerList.Length);
		Assert.Equal(1f, ui.Breake_PerList[9]);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void EscapeOpensThePauseWhichHoldsTheTrainsNoGoesOnAndYesLeavesForTheMenu()
	{
		var player = ToRace();
		var cpu = Mgr.mTrainOrg[1];
		player.Run(player.Frame + 30);
		var pause = Mgr.mPauseUI;
		Assert.False(pause.gameObject.activeSelf);

		player.Key(player.Frame + ":Escape");
		player.Run(player.Frame + 2);
		Assert.True(pause.gameObject.activeSelf);
		Assert.False(EngineLoop.QuitRequested);
		var held = cpu.GetTop();
		player.Run(player.Frame + 30);
		Assert.Equal(held, cpu.GetTop());

		player.Click(player.Frame + ":cGameMgr.mPauseUI.NoBtn");
		player.Run(player.Frame + 3);
		Assert.False(pause.gameObject.activeSelf);
		player.Run(player.Frame + 10);
		Assert.NotEqual(held, cpu.GetTop());

		player.Key(player.Frame + ":Escape");
		player.Run(player.Frame + 2);
		player.Click(player.Frame + ":cGameMgr.mPauseUI.YesBtn");
		Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr != null && Mgr.mMenuSceneMgr.IsInit, 900));
		Assert.Null(Mgr.mTrainOrg);
		Assert.False(EngineLoop.QuitRequested);
	}

	// on a rain story each train's bodies throw splashes (ObjLengthMgr) at the other train's checker; one that reaches
	// it rains on that train's windows and plays its hit sound
	[Fact]
	public void OnARainStoryTheSplashesThrownByOneTrainHitTheOther()
	{
		var player = StartRace(ToMenu(folder =>
		{
			string tbl = Path.Combine(folder, "Demo_GameData", "tbl", "story_tbl.txt");
			File.WriteAllText(tbl, File.ReadAllText(tbl).Replace("hx200_1\t0\t31", "hx200_1\t1\t31"));
		}));
		TrainOrg me = Mgr.mTrainOrg[0], cpu = Mgr.mTrainOrg[1];
		player.Run(player.Frame + 10);
		Assert.Equal(0f, me.RainHitSoundTime);

		foreach (var body in cpu.BodyList) body.mTrainBodyData.StartRainSplush();
		Assert.True(player.RunUntil(() => me.RainHitSoundTime > 0f, 60));
	}

	// the CPU's speed-up divisor eases from its near value; started from 0, its first step divided by zero and threw
	// the CPU to its top speed at once
	[Fact]
	public void TheCpusFirstSpeedUpIsAGentleStepNotAJumpToItsTopSpeed()
	{
		var player = ToRace();
		var cpu = Mgr.mTrainOrg[1];
		player.Run(player.Frame + 10);
		float before = cpu.mBtlTrain.m_TrainOrg_Add;
		cpu.CPUSpeedAdd(1f / 60f, 250f, 100f);
		float step = cpu.mBtlTrain.m_TrainOrg_Add - before;
		Assert.True(step > 0f);
		Assert.True(step < 0.1f, "step " + step);
	}

	// TrainUI.ShowRecord (the SHOW_RECORD command) writes Record/stage<story>_<time>.rec with two copies of the time and
	// train, each under its own key; LoadRecord takes it only when both copies agree
	[Fact]
	public void ARecordShownIsWrittenWithTwoCopiesAndReadBackUnlessACopyIsChanged()
	{
		var player = ToRace();
		var ui = Mgr.TrainUI;
		ui.Time_Min = 1;
		ui.Time_Sec = 23.456f;
		ui.ShowRecord();
		Assert.True(ui.RecordUITree.activeSelf);
		var files = Directory.GetFiles(Path.Combine(Game.Folder, "Record"), "stage0_*.rec");
		Assert.Single(files);
		string name = Path.GetFileName(files[0]);

		int min = 0, train = -1;
		float sec = 0f;
		Assert.True(Mgr.LoadRecord(name, ref min, ref sec, ref train));
		Assert.Equal(1, min);
		Assert.Equal(23.456f, sec, 3);
		Assert.Equal((int)Define.eOrg.H2000, train);

		// header 16, key 1, pad 7, three values 12, pad 7, key 1: the second copy's minutes start at 44
		var bytes = File.ReadAllBytes(files[0]);
		bytes[44] ^= 0x01;
		File.WriteAllBytes(files[0], bytes);
		Assert.False(Mgr.LoadRecord(name, ref min, ref sec, ref train));
	}
}
