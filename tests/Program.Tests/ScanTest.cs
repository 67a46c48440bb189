using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using Xunit;

/// <summary>
/// "More music" in the track picker (FileCheker): the folder chosen in the folder dialog is scanned, what it holds
/// unlocks trains and music sets, the unlock is saved and SoundNNInfo.dat written; the next boot's SoundFileChk
/// keeps a file made for this game folder and deletes one that is not.
/// Tables in Demo_GameData/disk_info_ss.bin: disc i has two tracks of 60+i and 120+i seconds; the download sets are
/// type 1 (LS) sizes 1001, 1002; type 2 (BS) 2001, 2002; type 3 (CS) 3001, 3002; type 4 (RS) 4001, 4002.
/// </summary>
public class ScanTest
{
	static cGameMgr Mgr => cGameMgr.Instance;
	static OptionWnd Wnd => Mgr.mMenuSceneMgr.mOptionWnd;

	// a folder of files of the given names and sizes
	static string Folder(string name, params (string file, long size)[] files)
	{
		string dir = Path.Combine(Game.Folder, name);
		Directory.CreateDirectory(dir);
		foreach (var (file, size) in files)
			using (var s = File.Create(Path.Combine(dir, file))) s.SetLength(size);
		return dir;
	}

	// a .cda track file: track number at 0x16, seconds at 0x29, minutes at 0x2A
	static (string, byte[]) Cda(int track, int seconds)
	{
		var b = new byte[44];
		b[0x16] = (byte)track;
		b[0x29] = (byte)(seconds % 60);
		b[0x2A] = (byte)(seconds / 60);
		return ("Track" + track + ".cda", b);
	}

	static bool TrainsOpen(params Define.eOrg[] orgs) => orgs.All(o => Mgr.mSaveData.IsOpenTrain((int)o) && Mgr.mSaveData.IsUseTrain((int)o));

	// System.Windows.Forms, as the game references it (the tests reach it through the game)
	static Type Forms(string name) => Assembly.Load(typeof(FileCheker).Assembly.GetReferencedAssemblies()
		.First(a => a.Name == "System.Windows.Forms")).GetType("System.Windows.Forms." + name, true);

	// the folder dialog as a player uses it: in its tree, open the way down to the folder, select it, press OK
	// (a WinForms timer, so it ticks in the dialog's own modal loop)
	static void PickInDialog(string path)
	{
		dynamic timer = Activator.CreateInstance(Forms("Timer"));
		timer.Interval = 100;
		EventHandler tick = (s, e) =>
		{
			dynamic form = ((System.Collections.IEnumerable)Forms("Application").GetProperty("OpenForms").GetValue(null)).Cast<object>().FirstOrDefault();
			if (form == null) return;
			timer.Stop();
			dynamic tree = ((System.Collections.IEnumerable)form.Controls).Cast<object>().Single(c => Forms("TreeView").IsInstanceOfType(c));
			tree.SelectedNode = Find(tree.Nodes, path, true);
			// a folder not found is cancelled (nothing may throw inside the dialog's loop)
			(tree.SelectedNode != null ? form.AcceptButton : form.CancelButton).PerformClick();
		};
		Forms("Timer").GetEvent("Tick").AddEventHandler(timer, tick);
		timer.Start();
	}

	static object Find(System.Collections.IEnumerable nodes, string path, bool top)
	{
		foreach (dynamic n in nodes)
		{
			// the node's folder (the tree's nodes keep it in their RealPath); "My Computer" holds the file system
			string real = (((object)n).GetType().GetProperty("RealPath", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(n) as string ?? "").TrimEnd('/');
			if (real == path) return n;
			if (top || real == "MyComputer:" || path.StartsWith(real + "/"))
			{
				n.Expand();
				var found = Find(n.Nodes, path, false);
				if (found != null) return found;
			}
		}
		return null;
	}

	[Fact]
	public void MoreMusicScansTheFolderChosenInTheDialogUnlocksItsSetAndTheNextBootKeepsItsSoundInfo()
	{
		string log = Game.Logged(() =>
		{
			var player = OptionTest.ToOptions();
			string tracks = Folder("tracks", ("01.mp3", 1001), ("02.mp3", 1002), ("cover.jpg", 1001));
			Assert.False(Mgr.mSaveData.IsLSMusic());
			OptionTest.Click(player, "MusicBtn");
			OptionTest.Click(player, Wnd.mCustomMusicWnd.mMusicSelEntityList[0].mBtn);
			PickInDialog(tracks);
			OptionTest.Click(player, "mMusicSelWnd.MoreMusicBtn");

			Assert.True(Mgr.mSaveData.IsLSMusic());
			Assert.True(OptionTest.Shown(205));
			string info = Path.Combine(Game.Folder, "Sound00Info.dat");
			var r = new BinaryReader(new MemoryStream(File.ReadAllBytes(info)));
			Assert.Equal("LS_Sound", new string(r.ReadChars(10)).TrimEnd('\0'));
			Assert.Equal(new[] { 2, 60, 120, 180 }, Enumerable.Range(0, 4).Select(_ => r.ReadInt32()));
			// the unlock went into Option.dat
			var o = new BinaryReader(new MemoryStream(File.ReadAllBytes(Path.Combine(Game.Folder, "Option.dat"))));
			o.ReadBytes(32);
			Assert.Equal(Define.OPTION_LS_MUSIC, o.ReadUInt32() & Define.OPTION_LS_MUSIC);

			// the same game folder boots again: LoadOption has the set open, SoundFileChk keeps its file
			player = new Player(Game.Folder);
			Assert.True(player.RunUntil(() => Mgr.IsInit, 600));
			Assert.True(Mgr.mSaveData.IsLSMusic());
			Assert.True(File.Exists(info));
		});
		Assert.DoesNotMatch("(?m)^Exception:", log);
	}

	// the scan of a chosen folder, from where the dialog hands over its path (FileCheker.OpenDir)
	[Fact]
	public void AGameFolderOpensItsTrainsADiscItsMusicAndASoundInfoFromAnotherFolderIsDeleted()
	{
		var player = OptionTest.ToOptions();
		var checker = Wnd.mMusicSelWnd.mFileCheker;
		bool Scan(string dir) => (bool)typeof(FileCheker).GetMethod("OpenDir", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(checker, new object[] { dir });

		// two executables of the LS release's size are not enough, three are
		Assert.False(TrainsOpen(Define.eOrg.K800, Define.eOrg.JR223));
		Scan(Folder("game2", ("a.exe", 413184), ("b.exe", 1412608)));
		Assert.False(TrainsOpen(Define.eOrg.K800));
		Assert.True(Scan(Folder("game3", ("a.exe", 413184), ("b.exe", 1412608), ("c.exe", 413184), ("readme.txt", 10))));
		Assert.True(TrainsOpen(Define.eOrg.K800, Define.eOrg.JR223, Define.eOrg.Arban21000R));
		// the RS trains need nothing in the folder (is_rs_cd >= 0: no RS release is counted), they come with any scan
		Assert.True(TrainsOpen(Define.eOrg.Pano, Define.eOrg.DRC));

		// a disc whose track times are disc 1's opens the BS music and writes Sound01Info.dat
		string disc = Path.Combine(Game.Folder, "disc");
		Directory.CreateDirectory(disc);
		foreach (var (name, bytes) in new[] { Cda(2, 121), Cda(1, 61) }) File.WriteAllBytes(Path.Combine(disc, name), bytes);
		Assert.False(Mgr.mSaveData.IsBSMusic());
		Scan(disc);
		Assert.True(Mgr.mSaveData.IsBSMusic());
		Assert.False(Mgr.mSaveData.IsLSMusic());
		Assert.True(File.Exists(Path.Combine(Game.Folder, "Sound01Info.dat")));

		// the saves carried to another game folder: the info file names another folder and is deleted at boot
		string from = Game.Folder;
		player = Game.Boot(folder =>
		{
			foreach (var f in new[] { "Option.dat", "Sound01Info.dat" }) File.Copy(Path.Combine(from, f), Path.Combine(folder, f));
		});
		Assert.True(player.RunUntil(() => Mgr.IsInit, 600));
		Assert.True(Mgr.mSaveData.IsBSMusic());
		Assert.False(File.Exists(Path.Combine(Game.Folder, "Sound01Info.dat")));
	}
}
