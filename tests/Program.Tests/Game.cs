using System;
using System.IO;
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
