using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The option window's stage music (CustomMusicWnd, one row a story track) and its track picker (MusicSelWnd, one
/// row a track of tbl/music_list with a preview): Save writes MusicList.dat, the next boot's LoadMusic reads it and
/// InitStageData plays the chosen track on the stage.
/// </summary>
public class MusicTest
{
	static cGameMgr Mgr => cGameMgr.Instance;
	static OptionWnd Wnd => Mgr.mMenuSceneMgr.mOptionWnd;

	static uint[] SavedList(string folder)
	{
		var r = new BinaryReader(new MemoryStream(File.ReadAllBytes(Path.Combine(folder, "MusicList.dat"))));
		Assert.Equal(1u, r.ReadUInt32());
		return Enumerable.Range(0, r.ReadInt32()).Select(_ => r.ReadUInt32()).ToArray();
	}

	[Fact]
	public void ATrackChosenForAStageIsSavedToMusicListDatAndTheNextBootsStagePlaysIt()
	{
		string log = Game.Logged(() =>
		{
			var player = OptionTest.ToOptions();
			OptionTest.Click(player, "MusicBtn");
			var stages = Wnd.mCustomMusicWnd;
			Assert.Same(stages, Wnd.ChildTree);
			Assert.Equal(14, stages.mMusicSelEntityList.Count);
			var first = stages.mMusicSelEntityList[0];
			Assert.Equal("HX200 BGM 1", first.mTitle.text);
			Assert.Equal("hx200_0", first.mBtn.BtnLabel.text);

			// the first stage track's row opens the picker; a preview plays bgm/hx200_0.den on the track's channel
			OptionTest.Click(player, first.mBtn);
			var picker = Wnd.mMusicSelWnd;
			Assert.Same(picker, stages.ChildTree);
			Assert.Equal(14, picker.mMusicInfoList.Count);
			OptionTest.Click(player, picker.mMusicInfoList[0].PlayBtn);
			Assert.True(player.RunUntil(() => Mgr.SoundMgr.BGM_Player.Any(p => p.BGMNo == 0 && p.IsPlay()), 60));
			// picking hx200_1 closes the picker, stops the preview and names the track on the row
			OptionTest.Click(player, picker.mMusicInfoList[1].SelectBtn);
			Assert.False(picker.gameObject.activeSelf);
			Assert.Null(stages.ChildTree);
			Assert.Equal(1u, Mgr.SaveMusicList[0]);
			Assert.Equal("hx200_1", first.mBtn.BtnLabel.text);
			player.Run(player.Frame + 40);
			Assert.False(Mgr.SoundMgr.BGM_Player.Any(p => p.BGMNo == 0 && p.IsPlay()));

			OptionTest.Click(player, "mCustomMusicWnd.SaveBtn");
			Assert.True(OptionTest.Shown(200));
			Assert.Equal(new uint[] { 1 }.Concat(Enumerable.Repeat(10000u, 13)), SavedList(Game.Folder));
			// Default resets the rows in memory only: the file keeps the choice until the next Save
			OptionTest.Click(player, "mCustomMusicWnd.DefaultBtn");
			Assert.Equal(10000u, Mgr.SaveMusicList[0]);
			Assert.Equal(1u, SavedList(Game.Folder)[0]);
			// Return closes the stage music window back to the option window
			SelectTest.Push(player, KeyCode.Escape);
			Assert.False(stages.gameObject.activeSelf);
			Assert.Null(Wnd.ChildTree);
			Assert.True(Wnd.IsActiveMode());

			string saved = Game.Folder;
			player = Game.Boot(folder => File.Copy(Path.Combine(saved, "MusicList.dat"), Path.Combine(folder, "MusicList.dat")));
			Assert.True(player.RunUntil(() => Mgr.IsInit, 600));
			Assert.Equal(1u, Mgr.SaveMusicList[0]);
			Mgr.SetStory(MenuModeSelect._MenuMode.StoryMode, Define.eStory.eHX200);
			Mgr.InitStageData();
			Assert.Equal(new[] { "hx200_1", "hx200_1" }, Mgr.StageBGMName);
		});
		Assert.DoesNotMatch("(?m)^Exception:", log);
	}

	// the game ended while its menu is still being built: RemoveMenu removes the music windows before their Create
	[Fact]
	public void TheMenuTornDownWhileItIsBuiltRemovesItsMusicWindowsQuietly()
	{
		var player = OpeningTest.ToLogo();
		SelectTest.Push(player, Mgr.mKeyData[0].SpeedUp, 1);
		Assert.True(player.RunUntil(() => Mgr.mMenuSceneMgr != null, 900));
		Assert.False(Mgr.mMenuSceneMgr.IsInit);
		string log = Game.Logged(() => Game.Boot());
		Assert.DoesNotMatch("(?m)^Exception:", log);
	}

	// LoadMusic: a list of another length than the 14 story tracks, or a file cut short of the count it gives, is
	// reset to the stage defaults and rewritten, and the boot goes on
	[Theory]
	[InlineData(3, 3)]
	[InlineData(14, 3)]
	public void AMusicListDatOfAnotherLengthIsResetAndRewritten(int count, int written)
	{
		var player = Game.Boot(folder =>
		{
			var w = new BinaryWriter(File.Create(Path.Combine(folder, "MusicList.dat")));
			w.Write(1u);
			w.Write(count);
			foreach (uint v in Enumerable.Range(1, written)) w.Write(v);
			w.Close();
		});
		Assert.True(player.RunUntil(() => Mgr.IsInit, 600));
		Assert.Equal(Enumerable.Repeat(10000u, 14), Mgr.SaveMusicList);
		Assert.Equal(Enumerable.Repeat(10000u, 14), SavedList(Game.Folder));
	}

	// a second preview stops the one before it, whose clip the picker lets go
	[Fact]
	public void PreviewingAnotherTrackStopsThePreviewBeforeIt()
	{
		var player = OptionTest.ToOptions();
		OptionTest.Click(player, "MusicBtn");
		OptionTest.Click(player, Wnd.mCustomMusicWnd.mMusicSelEntityList[0].mBtn);
		var picker = Wnd.mMusicSelWnd;
		OptionTest.Click(player, picker.mMusicInfoList[0].PlayBtn);
		Assert.True(player.RunUntil(() => Mgr.SoundMgr.BGM_Player.Any(p => p.BGMNo == 0 && p.IsPlay()), 60));
		OptionTest.Click(player, picker.mMusicInfoList[2].PlayBtn);
		Assert.True(player.RunUntil(() => Mgr.SoundMgr.BGM_Player.Any(p => p.BGMNo == 2 && p.IsPlay()), 60));
		Assert.False(Mgr.SoundMgr.BGM_Player.Any(p => p.BGMNo == 0 && p.IsPlay()));
	}
}
