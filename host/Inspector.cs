// Presses an inspector [Button] as Unity's inspector does: finds the component and calls the method its ButtonAttribute names.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class Inspector
	{
		// "Component.Method[@object name]": the component on the object of that name, else an active one, else an
		// inactive one (the inspector shows those too); one that is not in the scene is put on a new object first
		public static object Press(string target)
		{
			string name = null;
			int at = target.IndexOf('@');
			if (at > 0) { name = target.Substring(at + 1); target = target.Substring(0, at); }
			int dot = target.LastIndexOf('.');
			var type = typeof(cGameMgr).Assembly.GetType(target.Substring(0, dot), true);
			string method = target.Substring(dot + 1);
			var button = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.SelectMany(f => f.GetCustomAttributes<ButtonAttribute>())
				.FirstOrDefault(b => b.Function == method);
			if (button == null) throw new ArgumentException("no [Button] calls " + target);
			var all = EngineLoop.FindSceneObjects(type, false, true).Cast<Component>().ToArray();
			var comp = name != null ? all.FirstOrDefault(c => c.gameObject.name == name)
				: all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
			if (comp == null) comp = new GameObject(type.Name).AddComponent(type);
			// the overload that takes the button's parameters
			var m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.First(x => x.Name == method && x.GetParameters().Length == button.Parameters.Length);
			Debug.Log("Press " + target);
			return m.Invoke(comp, button.Parameters.Length == 0 ? null : button.Parameters);
		}
	}
}
