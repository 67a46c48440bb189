// Presses an inspector [Button] as Unity's inspector does: finds the component and calls the method its ButtonAttribute names.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class Inspector
	{
		// "Component.Method"; a component that is not in the scene is put on a new object first
		public static object Press(string target)
		{
			int dot = target.LastIndexOf('.');
			var type = typeof(cGameMgr).Assembly.GetType(target.Substring(0, dot), true);
			string method = target.Substring(dot + 1);
			var button = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.SelectMany(f => f.GetCustomAttributes<ButtonAttribute>())
				.FirstOrDefault(b => b.Function == method);
			if (button == null) throw new ArgumentException("no [Button] calls " + target);
			var comp = UnityEngine.Object.FindObjectOfType(type) ?? new GameObject(type.Name).AddComponent(type);
			// the overload that takes the button's parameters
			var m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.First(x => x.Name == method && x.GetParameters().Length == button.Parameters.Length);
			Debug.Log("Press " + target);
			return m.Invoke(comp, button.Parameters.Length == 0 ? null : button.Parameters);
		}
	}
}
