using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using Xunit;

/// <summary>
/// Downloads: the game's host is the file server on loopback, reached through the framework's default proxy
/// setting. cGameMgr.GetFileList and DLProc have no caller in the game; the test starts them as the game would.
/// </summary>
public class DownloadTest
{
	[Fact]
	public void ListedFilesComeFromTheServerIntoTheDataFolderUnlessThere()
	{
		string served = Path.Combine(Path.GetTempPath(), "served-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(served, "d5", "bgm"));
		File.WriteAllText(Path.Combine(served, "d5", "file_list.txt"), "bgm\tbgm/extra\nop\top\ndl\tmissing\n");
		File.WriteAllBytes(Path.Combine(served, "d5", "bgm", "extra.den"), new byte[] { 1, 2, 3, 4 });
		File.WriteAllBytes(Path.Combine(served, "d5", "op.den"), new byte[] { 9 });

		var proxy = WebRequest.DefaultWebProxy;
		var server = new FileServer.Server(served);
		try
		{
			WebRequest.DefaultWebProxy = new WebProxy(server.Url);
			var player = Game.Boot();
			var mgr = cGameMgr.Instance;
			Assert.True(player.RunUntil(() => mgr.IsInit, 600));
			// the scene's downloader (an inspector field of cGameMgr), if the scene has none
			string data = mgr.DataPath;
			byte[] op = File.ReadAllBytes(data + "op.den");

			mgr.StartCoroutine(Routine(mgr, "GetFileList", ""));
			Assert.True(player.RunUntil(() => mgr.mDLTbl.DLTbl.Count == 3 && !mgr.mLoadURLMgr.IsLoading(), 600));
			bool done = false;
			mgr.StartCoroutine(Then(Routine(mgr, "DLProc"), () => done = true));
			Assert.True(player.RunUntil(() => done, 600));

			Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(data + "bgm/extra.den"));
			Assert.Equal(op, File.ReadAllBytes(data + "op.den"));     // already there: not fetched
			Assert.False(File.Exists(data + "missing.den"));          // 404: nothing written
		}
		finally
		{
			WebRequest.DefaultWebProxy = proxy;
			server.Dispose();
			Directory.Delete(served, true);
		}
	}

	static IEnumerator Routine(cGameMgr mgr, string name, params object[] args) =>
		(IEnumerator)typeof(cGameMgr).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mgr, args);

	static IEnumerator Then(IEnumerator routine, Action done)
	{
		yield return routine;
		done();
	}
}
