// Stand-in of the Unity engine (UnityEngine.GameObject), written from the callers in src/.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Dying;
		int m_Layer;
		string m_Tag = "Untagged";

		public GameObject(string name) : this(name, true) { }

		// register=false: used by Instantiate, which registers the finished tree itself
		internal GameObject(string name, bool register)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			if (register && !m_IsAsset) EngineLoop.RegisterGameObject(this);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			c.m_IsAsset = m_IsAsset;
			m_Components.Add(c);
		}

		public Transform transform => m_Transform;

		// a Transform of another kind (RectTransform) takes the place, values and links of the old one
		internal void ReplaceTransform(Transform t)
		{
			Transform old = m_Transform;
			m_Components[m_Components.IndexOf(old)] = t;
			t.m_GameObject = this;
			t.m_IsAsset = m_IsAsset;
			t.m_LocalPosition = old.m_LocalPosition;
			t.m_LocalRotation = old.m_LocalRotation;
			t.m_LocalScale = old.m_LocalScale;
			t.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
			t.m_Children.AddRange(old.m_Children);
			foreach (var c in t.m_Children) c.m_Parent = t;
			old.m_Children.Clear();
			old.m_Parent = null;
			old.m_Destroyed = true;
			m_Transform = t;
		}

		public GameObject gameObject => this;

		/// <summary>
		/// Any int is taken as a layer and any string as a tag here. Unity rejects layers outside 0
		/// to 31 and tags not defined in the project's tag list.
		/// </summary>
		public int layer { get => m_Layer; set => m_Layer = value; }
		public string tag { get => m_Tag; set => m_Tag = value; }
		public bool CompareTag(string t) => m_Tag == t;

		// ---------------------------------------------------------------- activity
		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			// A call on a destroyed object is silently ignored here, whereas Unity throws a
			// MissingReferenceException.
			if (m_Destroyed || m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) EngineLoop.OnActiveChanged(this, now);
		}

		// ---------------------------------------------------------------- components
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(m_Transform)) ReplaceTransform((Transform)Activator.CreateInstance(type, true));
				return m_Transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (!m_IsAsset) EngineLoop.OnComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t;
			return default(T);
		}

		internal Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			var l = new List<T>();
			Collect(this, false, l, true);
			return l.Count > 0 ? l[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Collect(this, includeInactive, l, false);
			return l.ToArray();
		}

		static bool Collect<T>(GameObject go, bool includeInactive, List<T> l, bool first)
		{
			if (!includeInactive && !go.activeInHierarchy) return false;
			foreach (var c in go.m_Components)
				if (c is T t && !c.m_Destroyed) { l.Add(t); if (first) return true; }
			foreach (var ch in go.m_Transform.m_Children)
				if (Collect(ch.m_GameObject, includeInactive, l, first) && first) return true;
			return false;
		}

		// ---------------------------------------------------------------- messages
		// Calls the named instance method (any visibility, declared on the class or its bases) on
		// every enabled MonoBehaviour of this GameObject, as Unity's messages do.
		internal void Message(string method, params object[] args)
		{
			if (m_Destroyed) return;
			foreach (var c in m_Components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed || !mb.m_Enabled) continue;
				EngineLoop.CallMessage(mb, method, args);
			}
		}
	}
}
