// The start: does Unity's part for the game's scripts (loads the first scene, runs frames, feeds input) and no more.
// Usage: Host.exe [game folder] [--frames N] [--key FRAME:KEY[:HOLD]]... [--axis FRAME:NAME:VALUE[:HOLD]]...
//   [--click FRAME:Component.field[i]...]... [--press FRAME:Component.Method]... [--set FRAME:Component.field[i]...=VALUE]...
// Keys (KeyCode names) may also come on standard input, one "FRAME:KEY[:HOLD]" a line.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string folder = "app";
			int frames = -1;
			var keys = new List<string>();
			var presses = new List<string>();
			var clicks = new List<string>();
			var axes = new List<string>();
			var sets = new List<string>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--frames") frames = int.Parse(args[++i]);
				else if (args[i] == "--key") keys.Add(args[++i]);
				else if (args[i] == "--press") presses.Add(args[++i]);
				else if (args[i] == "--click") clicks.Add(args[++i]);
				else if (args[i] == "--axis") axes.Add(args[++i]);
				else if (args[i] == "--set") sets.Add(args[++i]);
				else folder = args[i];
			}
			if (Console.IsInputRedirected)
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
					if (line.Trim().Length > 0) keys.Add(line.Trim());
			}
			var player = new Player(folder);
			foreach (var k in keys) player.Key(k);
			foreach (var a in axes) player.Axis(a);
			foreach (var s in sets) player.Set(s);
			foreach (var p in presses) player.Press(p);
			foreach (var c in clicks) player.Click(c);
			player.Run(frames);
			Console.WriteLine((EngineLoop.QuitRequested ? "Application.Quit at frame " : "Stopped at frame ") + player.Frame);
			return 0;
		}
	}
}
