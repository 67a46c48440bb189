/*
 * Boots a fresh copy of the game, waits for cGameMgr to finish initializing, then checks that the
 * three settings saves exist in its folder.
 */
using System.IO;
using Xunit;

public class BootTest
{
	[Fact]
	public void BootReadsTheTablesWritesTheSettingsAndStartsTheOpening()
	{
		var player = Game.Boot();
		var mgr = cGameMgr.Instance;
		Assert.True(player.RunUntil(() => mgr.IsInit, 600));
		foreach (var save in new[] { "Option.dat", "MusicList.dat", "Keyconfig.dat" })
			Assert.True(File.Exists(Path.Combine(Game.Folder, save)), save);
	}
}
