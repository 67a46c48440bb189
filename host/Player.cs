// Runs the frame loop for the start and for the tests: boots the scene, feeds scheduled keys, axes, mouse clicks, inspector presses and field sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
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

		// "FRAME:NAME:VALUE[:HOLD]": the axis NAME takes VALUE on FRAME and goes back to 0 HOLD frames later (default 1)
		public void Axis(string spec)
		{
			var p = spec.Split(':');
			int frame = int.Parse(p[0]);
			float value = float.Parse(p[2], CultureInfo.InvariantCulture);
			int hold = p.Length > 3 ? int.Parse(p[3]) : 1;
			At(frame, () => EngineLoop.SetAxis(p[1], value));
			At(frame + hold, () => EngineLoop.SetAxis(p[1], 0f));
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
		// then its fields; "field[i]" takes the element i of a list or array), found when the click comes
		public void Click(string spec)
		{
			int colon = spec.IndexOf(':');
			int frame = int.Parse(spec.Substring(0, colon));
			var names = spec.Substring(colon + 1).Split('.');
			At(frame, () => Click(Walk(names, names.Length) as Component));
		}

		// "FRAME:Component.field[.field...]=VALUE": sets the field or property that path names (as Click's, found when
		// the frame comes), VALUE converted to its type (a number, bool, string or enum name, invariant culture)
		public void Set(string spec)
		{
			int colon = spec.IndexOf(':'), eq = spec.IndexOf('=');
			int frame = int.Parse(spec.Substring(0, colon));
			var names = spec.Substring(colon + 1, eq - colon - 1).Split('.');
			string text = spec.Substring(eq + 1);
			At(frame, () =>
			{
				object o = Walk(names, names.Length - 1);
				var m = Member(o, names[names.Length - 1]);
				var field = m as FieldInfo;
				var type = field != null ? field.FieldType : ((PropertyInfo)m).PropertyType;
				object value = type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
				if (field != null) field.SetValue(o, value); else ((PropertyInfo)m).SetValue(o, value, null);
			});
		}

		// the object the first count steps of a path lead to: the scene's component the first names, then its fields
		static object Walk(string[] names, int count)
		{
			object o = UnityEngine.Object.FindObjectOfType(typeof(cGameMgr).Assembly.GetType(names[0], true));
			for (int i = 1; i < count && o != null; i++) o = Get(o, names[i]);
			return o;
		}

		// one step's value: a field or property, "name[i]" the element i of that list or array
		static object Get(object o, string step)
		{
			int b = step.IndexOf('[');
			var m = Member(o, b < 0 ? step : step.Substring(0, b));
			object v = m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o, null);
			return b < 0 || v == null ? v : ((IList)v)[int.Parse(step.Substring(b + 1, step.Length - b - 2))];
		}

		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static MemberInfo Member(object o, string name) => (MemberInfo)o.GetType().GetField(name, Any) ?? o.GetType().GetProperty(name, Any);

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
