// Stand-in of the Unity engine (UnityEngine.Shader), written from the callers in src/.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

		Shader() { }

		// one Shader object per name (there are no shader sources to compile)
		public static Shader Find(string name)
		{
			if (name == null) return null;
			lock (s_Shaders)
			{
				if (!s_Shaders.TryGetValue(name, out var s) || s == null)
				{
					s = new Shader();
					s.name = name;
					s.m_IsAsset = true;
					s_Shaders[name] = s;
				}
				return s;
			}
		}

		// the same id for the same name, for the whole run
		public static int PropertyToID(string name)
		{
			name = name ?? "";
			lock (s_Ids)
			{
				if (!s_Ids.TryGetValue(name, out int id))
				{
					id = s_Ids.Count;
					s_Ids[name] = id;
				}
				return id;
			}
		}
	}
}
