using System;
using System.IO;
using System.Linq;
using Host;
using Xunit;

// the game's state is static, as in Unity: one boot at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the start does, on a copy of app/ in a folder of its own, so saves land there.
/// </summary>
public static class Game
{
	public static string Folder { get; private set; }

	public static Player Boot(Action<string> prepare = null)
	{
		Folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Copy(Path.Combine(RepoRoot(), "app"), Folder);
		prepare?.Invoke(Folder);
		return new Player(Folder);
	}

	/// <summary>what the game logged while run ran</summary>
	public static string Logged(Action run)
	{
		var old = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { run(); }
		finally { Console.SetOut(old); }
		return log.ToString();
	}

	/// <summary>a comic script in ComicMgr's layout, no media; each command its code, then its parameters</summary>
	public static byte[] Script(params float[][] cmds)
	{
		var s = new MemoryStream();
		var w = new BinaryWriter(s);
		w.Write(System.Text.Encoding.ASCII.GetBytes("DEND_COMICSCRIPT"));
		w.Write(new byte[6]);
		w.Write((short)cmds.Length);
		foreach (var c in cmds)
		{
			w.Write((short)c[0]);
			w.Write((byte)(c.Length - 1));
			for (int i = 1; i < c.Length; i++) w.Write(c[i]);
		}
		return s.ToArray();
	}

	/// <summary>the same, commands without parameters</summary>
	public static byte[] Script(params int[] codes) => Script(codes.Select(c => new float[] { c }).ToArray());

	static string RepoRoot()
	{
		var dir = AppDomain.CurrentDomain.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "app", "Demo_GameData"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		foreach (var d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
	}
}
