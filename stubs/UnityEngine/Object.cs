// Stand-in of the Unity engine (UnityEngine.Object), written from the callers in src/.
using System;

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_IsAsset;
		internal bool m_DontDestroy;
		HideFlags m_HideFlags;

		public Object()
		{
			if (EngineLoop.InAssetMode) m_IsAsset = true;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		public HideFlags hideFlags { get => m_HideFlags; set => m_HideFlags = value; }

		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string n) { m_Name = n ?? ""; }

		// A destroyed Object compares equal to null, like Unity's.
		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			var o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		/// <summary>
		/// The hash comes from reference identity here, while Unity's Object.GetHashCode returns
		/// the instance ID.
		/// </summary>
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		public override string ToString() => name + " (" + GetType().FullName + ")";

		// Clone of a non-GameObject object (Material, Texture...): a shallow copy named "(Clone)".
		internal virtual Object CloneAsset()
		{
			var c = (Object)MemberwiseClone();
			c.m_Destroyed = false;
			c.m_IsAsset = EngineLoop.InAssetMode;
			c.m_DontDestroy = false;
			c.m_Name = m_Name + "(Clone)";
			return c;
		}

		// ---------------------------------------------------------------- Instantiate
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);

		// ---------------------------------------------------------------- Destroy
		// at the end of the frame
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj.m_IsAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			EngineLoop.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			if (obj.m_IsAsset && !allowDestroyingAssets)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss. If you really want to remove an asset use DestroyImmediate (theObject, true);");
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			EngineLoop.DestroyNow(obj);
		}

		// Nothing is unloaded in the stand-in (one scene); the mark is kept.
		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A non-root object silently marks its root here, whereas Unity warns that
			// DontDestroyOnLoad only works for root GameObjects or components on them.
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
			else target.m_DontDestroy = true;
		}

		// ---------------------------------------------------------------- Find
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in EngineLoop.FindSceneObjects(type, true)) return o;
			return null;
		}
	}
}
