// Stand-in of the Unity engine (UnityEngine.Resources), written from the callers in src/.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// The project's Resources folder is not here: a path loads what the host registered for it
	// (EngineLoop.RegisterResource), or null like Unity for a missing asset.
	public static class Resources
	{
		static readonly Dictionary<string, Func<Object>> s_Factories = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static void Register(string path, Func<Object> factory)
		{
			s_Factories[path] = factory;
			s_Loaded.Remove(path);
		}

		internal static void Clear()
		{
			s_Factories.Clear();
			s_Loaded.Clear();
		}

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			if (!s_Loaded.TryGetValue(path, out var o) || o == null)
			{
				if (!s_Factories.TryGetValue(path, out var f)) return null;
				o = EngineLoop.BuildAsset(f);
				if (o == null) return null;
				o.m_IsAsset = true;
				s_Loaded[path] = o;
			}
			if (systemTypeInstance.IsInstanceOfType(o)) return o;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			return null;
		}

		// the asset is there in the next frame
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest(path, typeof(Object));

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}
}
