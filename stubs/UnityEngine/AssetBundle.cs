// Stand-in of the Unity engine (UnityEngine.AssetBundle), written from the callers in src/.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	// A bundle file (X.den) is a plain zip of its assets. An asset's name is its entry's file name
	// without extension, matched without case and without the folders inside the zip:
	// .png -> Texture2D (a Sprite when a Sprite is asked for), .wav -> AudioClip, anything else ->
	// TextAsset (text = UTF-8, bytes = raw).
	public class AssetBundle : Object
	{
		sealed class Entry { public string Path, Name, Ext; public byte[] Data; }

		readonly List<Entry> m_Entries = new List<Entry>();
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

		AssetBundle() { }

		public static AssetBundle LoadFromFile(string path)
		{
			if (path == null || !File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			var b = new AssetBundle();
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(File.ReadAllBytes(path)), ZipArchiveMode.Read))
					foreach (var z in zip.Entries)
					{
						if (z.FullName.EndsWith("/")) continue;
						var ms = new MemoryStream();
						using (var s = z.Open()) s.CopyTo(ms);
						string file = z.Name;
						int dot = file.LastIndexOf('.');
						b.m_Entries.Add(new Entry
						{
							Path = z.FullName.Replace('\\', '/'),
							Name = dot > 0 ? file.Substring(0, dot) : file,
							Ext = dot > 0 ? file.Substring(dot).ToLowerInvariant() : "",
							Data = ms.ToArray(),
						});
					}
			}
			catch (Exception e) when (e is InvalidDataException || e is IOException)
			{
				Debug.LogError("Failed to read data for the AssetBundle '" + path + "': " + e.Message);
				return null;
			}
			b.name = BundleName(path);
			return b;
		}

		// the bundle's name: its path under the data folder without extension, else the file name
		static string BundleName(string path)
		{
			string full = System.IO.Path.GetFullPath(path).Replace('\\', '/');
			string data = EngineLoop.DataPath == null ? null : System.IO.Path.GetFullPath(EngineLoop.DataPath).Replace('\\', '/').TrimEnd('/') + "/";
			string rel = data != null && full.StartsWith(data, StringComparison.OrdinalIgnoreCase) ? full.Substring(data.Length) : System.IO.Path.GetFileName(full);
			int dot = rel.LastIndexOf('.');
			if (dot > rel.LastIndexOf('/')) rel = rel.Substring(0, dot);
			return rel.ToLowerInvariant();
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(path);

		Entry Find(string n)
		{
			if (n == null) return null;
			string s = n.Replace('\\', '/');
			foreach (var e in m_Entries)
				if (string.Equals(e.Name, s, StringComparison.OrdinalIgnoreCase)) return e;
			foreach (var e in m_Entries)
				if (string.Equals(e.Name + e.Ext, s, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(AssetPath(e), s, StringComparison.OrdinalIgnoreCase)) return e;
			return null;
		}

		// Unity lists asset paths in lower case under "assets/"
		static string AssetPath(Entry e)
		{
			string p = e.Path.ToLowerInvariant();
			return p.StartsWith("assets/") ? p : "assets/" + p;
		}

		public bool Contains(string name) => !m_Destroyed && Find(name) != null;

		public string[] GetAllAssetNames()
		{
			var l = new string[m_Entries.Count];
			for (int i = 0; i < l.Length; i++) l[i] = AssetPath(m_Entries[i]);
			return l;
		}

		public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
		public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

		public Object LoadAsset(string name, Type type)
		{
			if (m_Destroyed) return null;
			var e = Find(name);
			return e == null ? null : Load(e, type);
		}

		public AssetBundleRequest LoadAllAssetsAsync()
		{
			return new AssetBundleRequest(() =>
			{
				var l = new List<Object>();
				if (!m_Destroyed)
					foreach (var e in m_Entries)
					{
						var o = Load(e, typeof(Object));
						if (o != null) l.Add(o);
					}
				return l.ToArray();
			});
		}

		// one object per entry and kind, as Unity gives the same asset on each load
		Object Load(Entry e, Type type)
		{
			bool sprite = e.Ext == ".png" && typeof(Sprite).IsAssignableFrom(type);
			string key = e.Path + (sprite ? "|sprite" : "");
			if (!m_Loaded.TryGetValue(key, out var o) || o == null)
			{
				if (sprite)
				{
					var tex = Load(e, typeof(Texture2D)) as Texture2D;
					o = tex == null ? null : Sprite.FromTexture(tex);
				}
				else if (e.Ext == ".png") o = Texture2D.FromPng(e.Name, e.Data);
				else if (e.Ext == ".wav") o = AudioClip.FromWav(e.Name, e.Data);
				else o = new TextAsset(e.Name, e.Data);
				if (o == null) return null;
				o.name = e.Name;
				o.m_IsAsset = true;
				m_Loaded[key] = o;
			}
			return type.IsInstanceOfType(o) ? o : null;
		}

		// destroys the bundle; with true, the assets loaded from it too
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (var o in m_Loaded.Values)
					if (o != null) o.m_Destroyed = true;
			m_Loaded.Clear();
			m_Entries.Clear();
			m_Destroyed = true;
		}
	}
}
