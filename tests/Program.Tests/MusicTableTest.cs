/*
 * Writes a one-row story table and a three-row music list into the booted folder, then checks each
 * track's type and story, the default choice kept for each story track, and that the LS track
 * opens only while the save's LS flag is set.
 */
using System.IO;
using Xunit;

/// <summary>
/// tbl/music_list read at boot: MusicTbl.Init joins each track to its type and its story.
/// </summary>
public class MusicTableTest
{
	[Fact]
	public void TracksGetTheirTypeAndStoryAndDiscTracksStayLockedUntilTheirDiscIsFound()
	{
		var player = Game.Boot(folder =>
		{
			// The row names story_a, which joins the first track to eE233.
			File.WriteAllText(Path.Combine(folder, "Demo_GameData/tbl/story_tbl.txt"),
				"eE233\tstage_e233\t1\tE233\t2\tstory_a\tstory_b\t0\t32\n");
			File.WriteAllText(Path.Combine(folder, "Demo_GameData/tbl/music_list.txt"),
				"SS\t0\tstory_a\tA\nLS\t1\tdisc_track\tB\nSS\t2\tstory_b\tC\n");
		});
		var mgr = cGameMgr.Instance;
		Assert.True(player.RunUntil(() => mgr.IsInit, 600));

		var list = mgr.mMusicList;
		Assert.Equal(3, list.Count);
		Assert.Equal(Define.eStory.eE233, list[0].Story);
		// No story row names disc_track, so it gets eStoryMax.
		Assert.Equal(Define.eStory.eStoryMax, list[1].Story);
		Assert.Equal(Define.MusicType.LS, list[1].MusicType);
		Assert.Equal(Define.MusicType.SS, list[2].MusicType);
		// one "stage default" choice per story track
		Assert.Equal(new uint[] { 10000, 10000 }, mgr.SaveMusicList.ToArray());

		Assert.True(list[0].IsOpenMusic());
		mgr.mSaveData.OpenLSMusic(false);
		Assert.False(list[1].IsOpenMusic());
		mgr.mSaveData.OpenLSMusic();
		Assert.True(list[1].IsOpenMusic());
	}
}
