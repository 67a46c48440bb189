using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

public class StoryTest
{
	static cGameMgr Mgr => cGameMgr.Instance;
	static KeyData Keys => Mgr.mKeyData[0];

	// boot (prepare may change the copied data), the opening, then the menu (as the logo's script goes there)
	public static Player ToMenu(Action<string> prepare = null) => OpeningToMenu(Game.Boot(prepare));

	// a booted game's opening, once it has laid its stage and trains and loaded its scripts, then the menu
	public static Player OpeningToMenu(Player player)
	{
		Assert.True(player.RunUntil(() => Mgr.CreatedOPTrainCnt == 10 && !Mgr.WaitOP && Mgr.mComicMgr.ComicList.Count > 0, 900));
		Mgr.toMenu();
		Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr != null && Mgr.mMenuSceneMgr.IsInit, 900));
		return player;
	}

	public static Player ToStory(Action<string> prepare = null) => StartStory(ToMenu(prepare));

	// story eHX200's race started as the menu starts it; returns once the race's first script (ComicList[0],
	// comic1000) has started
	public static Player StartStory(Player player)
	{
		// MenuSceneMgr: SelectStory and GameMode (SetStory), the stage data, the trains and colours (SetSelTrain), the race
		Mgr.SetStory(MenuModeSelect._MenuMode.StoryMode, Define.eStory.eHX200);
		Mgr.InitStageData();
		Mgr.SelTrain = Mgr.SearchStoryTbl(Define.eStory.eHX200).TrainList.ToArray();
		Mgr.SelTrainColor = new int[Mgr.SelTrain.Length];
		Mgr.ToBtl();
		Assert.True(player.RunUntil(() => Mgr.mComicMgr.ComicList.Count > 0 && Mgr.mComicMgr.ComicList[0].IsStart, 900));
		return player;
	}

	public static ScriptLine Line(int no) => Mgr.mComicMgr.SearchScriptLine(no);

	public static int Cmd(ScriptLine line) => line.sc.ScriptCmdList[line.PutScliptNo].cmd;

	// runs until the line waits for a push
	public static void ToPushWait(Player player, ScriptLine line, int max = 600) =>
		Assert.True(player.RunUntil(() => line.IsStart && !line.IsEnd && Cmd(line) == Define.CMD_CTRL_WAIT_PUSH, max));

	public static void Push(Player player) => player.Key(player.Frame + ":" + Keys.SpeedUp);
	// SystemSS.dat: 24 bytes of header, then the uint bit arrays of opened stories, cleared stories, opened and usable trains
	static uint[][] Saved()
	{
		var r = new BinaryReader(new MemoryStream(File.ReadAllBytes(Path.Combine(Game.Folder, "SystemSS.dat"))));
		r.ReadBytes(24);
		var arrays = new uint[4][];
		for (int i = 0; i < 4; i++)
		{
			arrays[i] = new uint[r.ReadInt32()];
			for (int j = 0; j < arrays[i].Length; j++) arrays[i][j] = r.ReadUInt32();
		}
		return arrays;
	}

	static bool Bit(uint[] a, int i) => (a[i / 32] >> (i % 32) & 1) != 0;

	[Fact]
	public void TheStoryRacesScriptsTellItWithPanelsTextAndCutInsRunTheRaceThenSaveAndGoBackToTheMenu()
	{
		var player = ToMenu();
		string log = Game.Logged(() =>
		{
			StartStory(player);
			var start = Line(1000);
			Assert.Same(start, Mgr.mComicMgr.ComicList[0]);

			// panel 0 from the comic image bundle, the script's music, cut-in 1 with its face and its text in the window
			ToPushWait(player, start);
			var koma = start.sc.KomaList[0];
			Assert.True(koma.gameObject.activeSelf);
			Assert.Same(start.sc.SpriteList[0].texture, koma.Tex.mainTexture);
			Assert.Equal(1f, koma.Tex.alpha);
			Assert.Contains(Mgr.SoundMgr.BGM_Player, p => p.BGMNo == 1000 * 100 && p.IsPlay());
			Assert.Equal("horn.wav", start.sc.SEList[0].name);
			var cut1 = Mgr.FVTMgr.SearchFVT(1);
			Assert.True(cut1.gameObject.activeSelf);
			Assert.NotNull(cut1.FaceTex.mainTexture);
			Assert.True(Mgr.mMsgWnd.ShowFlg);
			Assert.Equal(cut1.Msg, Mgr.mMsgWnd.MsgText.text);
			Assert.False(Mgr.FlgChk(cGameMgr.eFLG.ON_CONTROL));

			// a push: panel 1 and the voiced cut-in 2
			Push(player);
			player.Run(player.Frame + 5);
			Assert.True(start.sc.KomaList[1].gameObject.activeSelf);
			ToPushWait(player, start);
			var cut2 = Mgr.FVTMgr.SearchFVT(2);
			Assert.True(cut2.gameObject.activeSelf);
			Assert.NotNull(cut2.Voise);
			Assert.Equal(cut2.Msg, Mgr.mMsgWnd.MsgText.text);

			// a push: the comic clears away and the race starts with the stage's music
			Push(player);
			Assert.True(player.RunUntil(() => Mgr.FlgChk(cGameMgr.eFLG.ON_CONTROL), 120));
			Assert.True(start.IsEnd);
			Assert.False(Mgr.mMsgWnd.ShowFlg);
			Assert.False(cut1.gameObject.activeSelf || cut2.gameObject.activeSelf);
			Assert.False(koma.gameObject.activeSelf);
			Assert.Contains(Mgr.SoundMgr.BGM_Player, p => p.BGMNo == 0 - 1000 && p.IsPlay());

			// the race to the goal on rail 8 (1001), whose goal script (1002) tells the winner
			player.Key(player.Frame + ":" + Keys.SpeedUp + ":200");
			Assert.True(player.RunUntil(() => Mgr.WinTrain >= 0, 1800));
			var goal = Line(1002);
			ToPushWait(player, goal);
			Assert.True(Line(1001).IsEnd);
			Assert.Equal(Mgr.FVTMgr.SearchFVT(Mgr.WinTrain == 0 ? 3 : 4).Msg, Mgr.mMsgWnd.MsgText.text);

			// a push: the story is cleared, the next one opened and saved; with no further push, back to the menu
			Push(player);
			Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr != null && Mgr.mMenuSceneMgr.IsInit, 600));
			Assert.Null(Mgr.mStaffRoll);
		});
		Assert.DoesNotContain("Exception", log);

		var saved = Saved();
		Assert.True(Bit(saved[0], (int)Define.eStory.eE233));
		Assert.True(Bit(saved[1], (int)Define.eStory.eHX200));
		Assert.False(Bit(saved[1], (int)Define.eStory.eE233));
		Assert.True(Bit(saved[3], (int)Define.eOrg.X200));
	}

	// a cut-in's text stops at a wait tag for its seconds, then goes on with the text after the tag
	[Fact]
	public void ACutInsTextPausesAtAWaitTagThenGoesOnWithTheTextAfterIt()
	{
		var player = ToStory(folder =>
		{
			string path = Path.Combine(folder, "Demo_GameData", "fvt", "fvt_data.txt");
			File.WriteAllText(path, File.ReadAllText(path).Replace("Last run of the night. The X200 waits on the next line.", "Last run.<WAIT001>Go!"));
		});
		Assert.True(player.RunUntil(() => Mgr.mMsgWnd.MsgText.text == "Last run.", 300));
		player.Run(player.Frame + 30);
		Assert.Equal("Last run.", Mgr.mMsgWnd.MsgText.text);
		Assert.True(player.RunUntil(() => Mgr.mMsgWnd.MsgText.text == "Last run.Go!", 120));
	}
}
