/*
 * Boots the game, presses Print once and checks that the capture has finished and that the
 * screenshot is a PNG with the screen's width and height.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

public class ScreenshotTest
{
	[Fact]
	public void PrintScreenWritesOnePngOfTheScreenIntoScreenShot()
	{
		var player = Game.Boot();
		Assert.True(player.RunUntil(() => cGameMgr.Instance.IsInit, 600));
		player.Key(player.Frame + ":Print");
		player.Run(player.Frame + 10);

		// Single fails on zero or on several files, so one press must write exactly one PNG.
		string shot = Directory.GetFiles(Path.Combine(Game.Folder, "ScreenShot"), "*.png").Single();
		Assert.False(cGameMgr.Instance.mScreeenCapture.IsCap);
		// a PNG a decoder reads, of the screen's size
		using (var png = new Bitmap(shot))
			Assert.Equal((UnityEngine.Screen.width, UnityEngine.Screen.height), (png.Width, png.Height));
	}
}
