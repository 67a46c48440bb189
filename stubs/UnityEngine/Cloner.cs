// Part of the Unity engine stand-in: Instantiate's cloning with Unity's serialization rules (internal plumbing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Cloner
	{
		sealed class RefEq : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) => ReferenceEquals(a, b);
			public int GetHashCode(Object o) => RuntimeHelpers.GetHashCode(o);
		}

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_Engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.CloneAsset();

			var map = new Dictionary<Object, Object>(new RefEq());
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, map, pairs);
			// Unity calls ISerializationCallbackReceiver hooks while Instantiate copies fields;
			// this copy calls none of them.
			foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);
			root.name = src.name + "(Clone)";

			// a root clone of a child object keeps the original's world placement
			Transform st = src.transform, rt = root.transform;
			if (st.m_Parent != null)
			{
				rt.m_LocalPosition = st.position;
				rt.m_LocalRotation = st.rotation;
				rt.m_LocalScale = st.lossyScale;
			}

			if (!root.m_IsAsset)
			{
				var all = new List<GameObject>();
				Collect(root, all);
				foreach (var g in all) EngineLoop.RegisterGameObject(g);
				foreach (var g in all)
					foreach (var c in g.m_Components)
						if (c is MonoBehaviour mb) EngineLoop.RegisterBehaviour(mb);
				if (root.activeInHierarchy) EngineLoop.OnActiveChanged(root, true);
			}
			return original is GameObject ? root : map[original];
		}

		static void Collect(GameObject g, List<GameObject> l)
		{
			l.Add(g);
			foreach (var ch in g.transform.m_Children) Collect(ch.m_GameObject, l);
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var dst = new GameObject(src.name, false);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.layer = src.layer;
			dst.tag = src.tag;
			map[src] = dst;
			foreach (var c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				Component d;
				if (ReferenceEquals(c, src.transform))
				{
					if (c.GetType() != typeof(Transform)) dst.ReplaceTransform((Transform)Activator.CreateInstance(c.GetType(), true));
					var s = (Transform)c;
					var dt = dst.transform;
					dt.m_LocalPosition = s.m_LocalPosition;
					dt.m_LocalRotation = s.m_LocalRotation;
					dt.m_LocalScale = s.m_LocalScale;
					d = dt;
				}
				else
				{
					d = (Component)Activator.CreateInstance(c.GetType(), true);
					dst.Attach(d);
				}
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (var ch in src.transform.m_Children)
			{
				if (ch.m_Destroyed) continue;
				CloneTree(ch.m_GameObject, map, pairs).transform.SetParentRaw(dst.transform);
			}
			return dst;
		}

		static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			for (var t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool engine = t.Assembly == s_Engine;
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsLiteral) continue;
					if (engine)
					{
						// the engine's own components: every field is state (as Unity's native data)
						f.SetValue(dst, CopyEngineValue(f.GetValue(src), map));
					}
					else if (IsSerializedField(f))
					{
						f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0, f.GetValue(dst)));
					}
				}
			}
		}

		static object CopyEngineValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a && a.Rank == 1)
			{
				var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyEngineValue(a.GetValue(i), map), i);
				return r;
			}
			var t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) r.Add(CopyEngineValue(e, map));
				return r;
			}
			return v;
		}

		// ---------------------------------------------------------------- Unity's serialization rules
		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && !HasSerializeField(f)) return false;
			return IsSerializableType(f.FieldType, true);
		}

		static bool HasSerializeField(FieldInfo f)
		{
			foreach (var a in f.GetCustomAttributes(false))
				if (a.GetType().FullName == "UnityEngine.SerializeField") return true;
			return false;
		}

		static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();

		static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsArray)
				return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
			lock (s_Serializable)
			{
				if (s_Serializable.TryGetValue(t, out bool b)) return b;
				s_Serializable[t] = b = IsSerializableLeaf(t);
				return b;
			}
		}

		static bool IsSerializableLeaf(Type t)
		{
			if (t.IsEnum || t == typeof(string)) return true;
			if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsPointer || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Assembly == s_Engine) return t.IsValueType || t.IsSerializable;
			if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System")) return false;
			return t.IsSerializable;
		}

		// copies a serialized value: Unity Object references re-pointed into the clone, collections and
		// [Serializable] classes copied deeply; a null string/array/list/class comes back empty, as
		// Unity's serialization gives it
		static object CopyValue(object v, Type ft, Dictionary<Object, Object> map, int depth, object into = null)
		{
			if (typeof(Object).IsAssignableFrom(ft))
			{
				var o = v as Object;
				if (ReferenceEquals(o, null)) return null;
				return map.TryGetValue(o, out var m) ? m : o;
			}
			if (ft == typeof(string)) return v ?? "";
			if (ft.IsPrimitive || ft.IsEnum) return v;
			if (ft.IsArray)
			{
				var et = ft.GetElementType();
				var a = v as Array;
				var r = Array.CreateInstance(et, a?.Length ?? 0);
				for (int i = 0; i < r.Length; i++) r.SetValue(CopyValue(a.GetValue(i), et, map, depth), i);
				return r;
			}
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = ft.GetGenericArguments()[0];
				var r = (IList)Activator.CreateInstance(ft);
				if (v != null) foreach (var e in (IList)v) r.Add(CopyValue(e, et, map, depth));
				return r;
			}
			if (ft.Assembly == s_Engine && ft.IsValueType) return v;
			// [Serializable] plain class or struct
			if (depth >= 7) return ft.IsValueType ? Activator.CreateInstance(ft) : null;
			if (v == null)
			{
				if (ft.IsValueType) return Activator.CreateInstance(ft);
				try { v = Activator.CreateInstance(ft, true); }
				catch (MissingMethodException) { v = FormatterServices.GetUninitializedObject(ft); }
				return CopySerializableObject(v, v, map, depth + 1, true);
			}
			// a [Serializable] class is read into the object the new component's constructor made, so state it
			// keeps in unserialized fields (made by its own constructor) survives, as it does in Unity
			object dst = ft.IsValueType ? v : into != null && into.GetType() == v.GetType() ? into : CreateLike(v);
			return CopySerializableObject(v, dst, map, depth + 1, false);
		}

		static object CreateLike(object v)
		{
			try { return Activator.CreateInstance(v.GetType(), true); }
			catch (MissingMethodException) { return FormatterServices.GetUninitializedObject(v.GetType()); }
		}

		static object CopySerializableObject(object src, object dst, Dictionary<Object, Object> map, int depth, bool fromNull)
		{
			for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
				{
					if (!IsSerializedField(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth, f.GetValue(dst)));
				}
			return dst;
		}
	}
}
