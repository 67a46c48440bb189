// The frame loop of the Unity engine stand-in: not part of Unity's API; the host and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		// ================================================================ public API (host, tests)
		public static string DataPath { get; set; }      // what Application.dataPath returns
		/// <summary>
		/// Each Step advances simulated time by exactly this amount, whereas Unity measures the
		/// real length of every frame.
		/// </summary>
		public static float FrameTime = 1f / 60f;        // simulated seconds per frame
		public static bool QuitRequested { get; internal set; }

		public static void SetKey(KeyCode key, bool down) => Input.SetHost((int)key, down);
		public static void SetAxis(string name, float v) => Input.SetAxisHost(name, v);
		public static void SetMouseButton(int b, bool down) => Input.SetHost((int)KeyCode.Mouse0 + b, down);

		// Resources.Load(path) -> factory called once (in asset mode), result cached as an asset
		public static void RegisterResource(string path, Func<Object> factory) => Resources.Register(path, factory);

		// runs build in asset mode: GameObjects made inside are prefab assets (not in the scene, no messages)
		public static T BuildAsset<T>(Func<T> build)
		{
			s_AssetDepth++;
			try { return build(); }
			finally { s_AssetDepth--; }
		}

		// one frame
		public static void Step()
		{
			float dt = FrameTime;
			Time.Advance(dt);
			Input.BeginFrame();
			// An operation completes in the first Step after the frame it started in, provided
			// scene activation is allowed, however much work it stands for. In Unity it completes
			// when the background load actually ends.
			FinishAsyncOperations();

			StartPass();
			// FixedUpdate runs exactly once per Step, before physics. Unity instead runs it zero
			// or more times per frame to keep pace with its fixed timestep.
			CallPass("FixedUpdate");
			PhysicsStep();
			CallPass("Update");
			InvokePass();
			CoroutinePass(false);
			CallPass("LateUpdate");
			RenderCameras();
			CoroutinePass(true);
			AdvanceAudio(dt);
			// Objects queued by Destroy go only after rendering and the end-of-frame coroutines.
			// Unity destroys them after the Update loop but before rendering.
			DestroyPass();
		}

		// destroys every scene object and clears time, input, resources, quit flag
		public static void Reset()
		{
			foreach (var go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Async.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_AssetDepth = 0;
			QuitRequested = false;
			Time.Clear();
			Input.Clear();
			Resources.Clear();
			Random.InitState(0);
		}

		// hooks implemented by the holders' part (physics, cameras, audio)
		static partial void PhysicsStep();
		static partial void RenderCameras();
		static partial void AdvanceAudio(float dt);

		// ================================================================ registries
		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static int s_AssetDepth;

		internal static bool InAssetMode => s_AssetDepth > 0;

		internal static void RegisterGameObject(GameObject go) => s_GameObjects.Add(go);
		internal static void RegisterBehaviour(MonoBehaviour mb) => s_Behaviours.Add(mb);

		// objects of the type on scene objects active in hierarchy (or all of them), in creation order (first: stop after one)
		internal static IEnumerable<Object> FindSceneObjects(Type type, bool first, bool includeInactive = false)
		{
			foreach (var go in s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) { yield return go; if (first) yield break; continue; }
				foreach (var c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) { yield return c; if (first) yield break; }
			}
		}

		// ================================================================ messages
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

		// instance method by name, any visibility, on the class or its bases; argc arguments or none
		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (s_Methods.TryGetValue(key, out var m)) return m;
			MethodInfo none = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n == argc) { m = mi; break; }
					if (n == 0 && none == null) none = mi;
				}
				if (m != null) break;
			}
			m = m ?? none;
			s_Methods[key] = m;
			return m;
		}

		// calls a message; an exception is logged and the loop goes on, as in Unity
		internal static object CallMessage(MonoBehaviour mb, string method, object[] args)
		{
			var m = FindMethod(mb.GetType(), method, args?.Length ?? 0);
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogExceptionInternal(e.InnerException ?? e);
				return null;
			}
		}

		static bool HasMethod(MonoBehaviour mb, string method) => FindMethod(mb.GetType(), method, 0) != null;

		static void Send(MonoBehaviour mb, string method)
		{
			var r = CallMessage(mb, method, null);
			// Start (or any message) written as an IEnumerator runs as a coroutine
			if (r is IEnumerator e && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, e);
		}

		// ================================================================ lifecycle
		internal static void OnComponentAdded(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			s_Behaviours.Add(mb);
			if (mb.m_GameObject.activeInHierarchy) Wake(mb);
		}

		// Awake (once) and OnEnable (if enabled) on an object active in hierarchy
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, "Awake");
			}
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled && !mb.m_EnableSent)
			{
				mb.m_EnableSent = true;
				Send(mb, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (!mb.m_EnableSent) return;
			mb.m_EnableSent = false;
			Send(mb, "OnDisable");
		}

		static void Subtree(GameObject go, List<GameObject> l, bool activeOnly)
		{
			l.Add(go);
			foreach (var ch in go.transform.m_Children.ToArray())
				if (!activeOnly || ch.m_GameObject.m_ActiveSelf) Subtree(ch.m_GameObject, l, activeOnly);
		}

		internal static void OnActiveChanged(GameObject go, bool now)
		{
			if (go.m_IsAsset || go.m_Destroyed) return;
			var l = new List<GameObject>();
			Subtree(go, l, true);
			foreach (var g in l)
			{
				foreach (var c in g.m_Components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					if (now)
					{
						if (!g.activeInHierarchy) break;
						Wake(mb);
					}
					else
					{
						if (g.activeInHierarchy) break;
						Sleep(mb);
						StopCoroutines(mb);
					}
				}
			}
		}

		internal static void OnEnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_IsAsset || mb.m_Destroyed || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled) Wake(mb);
			else Sleep(mb);
		}

		// Start once, before the first Update, for enabled behaviours on active objects
		static void StartPass()
		{
			foreach (var mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
				mb.m_Started = true;
				Send(mb, "Start");
			}
		}

		static void CallPass(string method)
		{
			foreach (var mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !HasMethod(mb, method) || !mb.m_GameObject.activeInHierarchy) continue;
				CallMessage(mb, method, null);
			}
		}

		// ================================================================ destroy
		static readonly List<Object> s_DestroyQueue = new List<Object>();

		internal static void QueueDestroy(Object obj) => s_DestroyQueue.Add(obj);

		// also what OnDestroy queues meanwhile
		static void DestroyPass()
		{
			while (s_DestroyQueue.Count > 0)
			{
				var due = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (var o in due) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Component c) DestroyComponent(c);
			else obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Dying) return;
			var l = new List<GameObject>();
			Subtree(go, l, false);
			foreach (var g in l) g.m_Dying = true;
			if (!go.m_IsAsset)
			{
				if (go.activeInHierarchy)
					foreach (var g in l)
						if (g.activeInHierarchy)
							foreach (var c in g.m_Components.ToArray())
								if (c is MonoBehaviour mb && !mb.m_Destroyed) Sleep(mb);
				foreach (var g in l)
					foreach (var c in g.m_Components.ToArray())
						if (c is MonoBehaviour mb && !mb.m_Destroyed)
						{
							StopCoroutines(mb);
							CancelInvoke(mb);
							if (mb.m_Awoken) { mb.m_Awoken = false; Send(mb, "OnDestroy"); }
						}
			}
			go.transform.m_Parent?.m_Children.Remove(go.transform);
			go.transform.m_Parent = null;
			foreach (var g in l)
			{
				g.m_Destroyed = true;
				foreach (var c in g.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour mb) s_Behaviours.Remove(mb);
				}
				s_GameObjects.Remove(g);
			}
		}

		/// <summary>
		/// Nothing here prevents a Transform from being destroyed; it is simply marked and removed
		/// from its GameObject. Unity refuses to destroy a Transform and reports an error instead.
		/// </summary>
		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && !mb.m_IsAsset)
			{
				if (mb.m_GameObject.activeInHierarchy) Sleep(mb);
				StopCoroutines(mb);
				CancelInvoke(mb);
				if (mb.m_Awoken) { mb.m_Awoken = false; Send(mb, "OnDestroy"); }
				s_Behaviours.Remove(mb);
			}
			if (c.m_Destroyed) return;
			c.m_Destroyed = true;
			c.m_GameObject?.m_Components.Remove(c);
		}

		// ================================================================ coroutines
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { m_Owner = owner };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Run(c);
			return c;
		}

		// runs the coroutine until it yields something to wait for
		static void Run(Coroutine c)
		{
			while (!c.m_Done)
			{
				var top = c.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogExceptionInternal(e);
					c.m_Done = true;
					break;
				}
				if (c.m_Done) break;
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) c.m_Done = true;
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				if (cur is Coroutine finished && finished.m_Done) continue;   // a routine already over is not waited for
				c.m_Wait = cur;
				c.m_WaitFrame = Time.frameCount;
				if (cur is WaitForSeconds w) c.m_WaitTime = Time.time + w.m_Seconds;
				return;
			}
			s_Coroutines.Remove(c);
			// a routine waiting for this one goes on at once
			foreach (var w in s_Coroutines.ToArray())
				if (!w.m_Done && ReferenceEquals(w.m_Wait, c) && w.m_WaitFrame < Time.frameCount) Run(w);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= c.m_WaitFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.m_WaitTime;
			if (w is Coroutine other) return other.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		static void CoroutinePass(bool endOfFrame)
		{
			foreach (var c in s_Coroutines.ToArray())
			{
				if (c.m_Done) { s_Coroutines.Remove(c); continue; }
				if (Ready(c, endOfFrame)) Run(c);
			}
		}

		static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var c in s_Coroutines.ToArray())
			{
				if (!ReferenceEquals(c.m_Owner, owner)) continue;
				c.m_Done = true;
				s_Coroutines.Remove(c);
			}
		}

		// ================================================================ async operations
		static readonly List<AsyncOperation> s_Async = new List<AsyncOperation>();

		internal static void AddAsync(AsyncOperation op)
		{
			op.m_StartFrame = Time.frameCount;
			s_Async.Add(op);
		}

		// operations started before this frame complete now
		static void FinishAsyncOperations()
		{
			foreach (var op in s_Async.ToArray())
			{
				if (op.m_StartFrame >= Time.frameCount) continue;
				bool done;
				try { done = op.TryFinish(); }
				catch (Exception e) { Debug.LogExceptionInternal(e); done = true; }
				if (done) s_Async.Remove(op);
			}
		}

		// ================================================================ Invoke
		sealed class Invocation { public MonoBehaviour Owner; public string Method; public float Time; }
		static readonly List<Invocation> s_Invokes = new List<Invocation>();

		internal static void AddInvoke(MonoBehaviour mb, string method, float t) => s_Invokes.Add(new Invocation { Owner = mb, Method = method, Time = Time.time + t });
		static void CancelInvoke(MonoBehaviour mb) => s_Invokes.RemoveAll(i => ReferenceEquals(i.Owner, mb));

		static void InvokePass()
		{
			foreach (var i in s_Invokes.ToArray())
			{
				if (i.Owner.m_Destroyed) { s_Invokes.Remove(i); continue; }
				if (Time.time < i.Time) continue;
				s_Invokes.Remove(i);
				CallMessage(i.Owner, i.Method, null);
			}
		}
	}
}
