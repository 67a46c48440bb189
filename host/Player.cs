// Runs the frame loop for the start and for the tests: boots the scene, feeds scheduled keys, mouse clicks and inspector presses.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public sealed class Player
	{
		readonly SortedDictionary<int, List<Action>> schedule = new SortedDictionary<int, List<Action>>();
		public int Frame { get; private set; }

		public Player(string gameFolder)
		{
			Scene.Boot(gameFolder);
		}

		public void At(int frame, Action action)
		{
			if (!schedule.TryGetValue(frame, out var list)) schedule[frame] = list = new List<Action>();
			list.Add(action);
		}

		// "FRAME:KEY[:HOLD]": the key goes down on FRAME and up HOLD frames later (default 1)
		public void Key(string spec)
		{
			var p = spec.Split(':');
			int frame = int.Parse(p[0]);
			var key = (KeyCode)Enum.Parse(typeof(KeyCode), p[1], true);
			int hold = p.Length > 2 ? int.Parse(p[2]) : 1;
			At(frame, () => EngineLoop.SetKey(key, true));
			At(frame + hold, () => EngineLoop.SetKey(key, false));
		}

		// "FRAME:Component.Method": presses the inspector [Button] that names Method
		public void Press(string spec)
		{
			int colon = spec.IndexOf(':');
			int frame = int.Parse(spec.Substring(0, colon));
			string target = spec.Substring(colon + 1);
			At(frame, () => Inspector.Press(target));
		}

		// "FRAME:Component.field[.field...]": a mouse click on the UI object that path names (the scene's component,
		// then its fields), found when the click comes
		public void Click(string spec)
		{
			int colon = spec.IndexOf(':');
			int frame = int.Parse(spec.Substring(0, colon));
			var names = spec.Substring(colon + 1).Split('.');
			At(frame, () =>
			{
				object o = UnityEngine.Object.FindObjectOfType(typeof(cGameMgr).Assembly.GetType(names[0], true));
				for (int i = 1; i < names.Length && o != null; i++)
					o = o.GetType().GetField(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
				Click(o as Component);
			});
		}

		// a mouse click on that object on FRAME
		public void Click(int frame, Component target) => At(frame, () => Click(target));

		// as NGUI's event camera sends it to an active object: hover and press now, release and click on the next frame
		void Click(Component target)
		{
			Send(target, "OnHover", true);
			Send(target, "OnPress", true);
			At(Frame + 1, () => { Send(target, "OnPress", false); Send(target, "OnClick"); });
		}

		static void Send(Component target, string message, params object[] args)
		{
			var go = target != null ? target.gameObject : null;
			if (go == null || !go.activeInHierarchy) return;
			foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>())
				if (mb.gameObject == go) EngineLoop.CallMessage(mb, message, args);
		}

		public void Step()
		{
			if (schedule.TryGetValue(Frame, out var list))
			{
				schedule.Remove(Frame);
				foreach (var a in list) a();
			}
			EngineLoop.Step();
			Frame++;
		}

		// runs until Application.Quit, or for the given number of frames (negative: no limit)
		public void Run(int frames)
		{
			while (!EngineLoop.QuitRequested && (frames < 0 || Frame < frames)) Step();
		}

		// runs until the condition holds; false if max frames pass or the game quits first
		public bool RunUntil(Func<bool> done, int max)
		{
			for (int i = 0; i < max && !EngineLoop.QuitRequested; i++)
			{
				if (done()) return true;
				Step();
			}
			return done();
		}
	}
}
