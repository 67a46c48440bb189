// Blank placeholders for the scene's objects and the prefabs: objects that carry the component the game's code
// takes from them, with empty art, and nothing else.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class Blank
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static GameObject Obj(string name, Transform parent)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			return go;
		}

		public static T Make<T>(string name, Transform parent) where T : Component => (T)Make(typeof(T), name, parent);

		public static Component Make(Type type, string name, Transform parent)
		{
			var go = Obj(name, parent);
			if (type == typeof(Transform)) return go.transform;
			var c = go.AddComponent(type);
			// a renderer's art: one blank material
			if (c is Renderer r) r.sharedMaterial = Mat(name);
			return c;
		}

		// fills the fields named in spec (space-separated; "a.b" goes on into a's object; "a[3]" makes an array of
		// three, and "a.b" then goes into each) that are still null with blank objects of the field's type
		public static void Wire(Component owner, string spec) => Wire(owner, owner.transform, spec);

		// the same, with the top-level objects made under parent
		public static void Wire(Component owner, Transform parent, string spec)
		{
			foreach (var path in spec.Split(new[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries))
				Wire(owner, parent, path.Split('.'), 0);
		}

		static void Wire(object target, Transform under, string[] path, int i)
		{
			if (i == path.Length) return;
			string name = path[i];
			if (name == "*")
			{
				// every null serialized field of an object type that New can make
				foreach (var sf in Serialized(target.GetType()))
					if (sf.GetValue(target) as UnityEngine.Object == null && CanMake(sf.FieldType))
						sf.SetValue(target, New(sf.FieldType, sf.Name, under));
				return;
			}
			int count = -1, br = name.IndexOf('[');
			if (br > 0)
			{
				count = int.Parse(name.Substring(br + 1, name.Length - br - 2));
				name = name.Substring(0, br);
			}
			var f = Field(target.GetType(), name);
			if (count >= 0)
			{
				// an array or a List<T> of count blank elements
				var list = f.GetValue(target) as System.Collections.IList;
				if (list == null || list.Count == 0)
				{
					var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
					list = f.FieldType.IsArray ? Array.CreateInstance(et, count) : (System.Collections.IList)Activator.CreateInstance(f.FieldType);
					for (int n = 0; n < count; n++)
					{
						var e = New(et, name + n, under);
						if (f.FieldType.IsArray) list[n] = e; else list.Add(e);
					}
					f.SetValue(target, list);
				}
				foreach (var e in list) Wire(e, Under(e, under), path, i + 1);
				return;
			}
			var value = f.GetValue(target) as UnityEngine.Object;
			if (value == null)
			{
				value = New(f.FieldType, name, under);
				f.SetValue(target, value);
			}
			Wire(value, Under(value, under), path, i + 1);
		}

		static Transform Under(object o, Transform fallback) => (o as Component)?.transform ?? (o as GameObject)?.transform ?? fallback;

		static System.Collections.Generic.IEnumerable<FieldInfo> Serialized(Type t)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
		}

		// the engine's and the plug-ins' parts; the game's own scripts (often links back to a manager) and render
		// textures (the game makes its own) are left out
		static bool CanMake(Type t) => (typeof(Component).IsAssignableFrom(t) && t.Assembly != typeof(cGameMgr).Assembly)
			|| t == typeof(GameObject) || t == typeof(Material) || t == typeof(Texture) || t == typeof(Texture2D) || t == typeof(Sprite);

		static FieldInfo Field(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new MissingFieldException(name);
		}

		public static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

		// a blank value of a field's type
		public static UnityEngine.Object New(Type type, string name, Transform parent)
		{
			if (typeof(Component).IsAssignableFrom(type)) return Make(type, name, parent);
			if (type == typeof(GameObject)) return Obj(name, parent);
			if (type == typeof(Material)) return Mat(name);
			if (type == typeof(Shader)) return Shader.Find(name);
			if (type == typeof(RenderTexture)) return new RenderTexture(8, 8, 0) { name = name };
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(8, 8) { name = name };
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
			throw new NotSupportedException(type.Name + " " + name);
		}
	}
}
