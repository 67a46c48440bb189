// Stand-in of the Unity engine (UnityEngine.Input), written from the callers in src/.
using System.Collections.Generic;

namespace UnityEngine
{
	// Reads the key, button and axis state the host sets through EngineLoop; key edges (Down/Up) are
	// between the state of this frame and that of the previous frame.
	public static class Input
	{
		const int Keys = 512;
		static readonly bool[] s_Host = new bool[Keys], s_Now = new bool[Keys], s_Prev = new bool[Keys];
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		internal static void SetHost(int key, bool down) { if (key >= 0 && key < Keys) s_Host[key] = down; }
		internal static void SetAxisHost(string name, float v) { s_Axes[name] = v; }

		internal static void BeginFrame()
		{
			System.Array.Copy(s_Now, s_Prev, Keys);
			System.Array.Copy(s_Host, s_Now, Keys);
		}

		internal static void Clear()
		{
			System.Array.Clear(s_Host, 0, Keys);
			System.Array.Clear(s_Now, 0, Keys);
			System.Array.Clear(s_Prev, 0, Keys);
			s_Axes.Clear();
		}

		static bool Now(KeyCode k) => (int)k >= 0 && (int)k < Keys && s_Now[(int)k];
		static bool Prev(KeyCode k) => (int)k >= 0 && (int)k < Keys && s_Prev[(int)k];

		public static bool GetKey(KeyCode key) => Now(key);
		public static bool GetKeyDown(KeyCode key) => Now(key) && !Prev(key);
		public static bool GetKeyUp(KeyCode key) => !Now(key) && Prev(key);

		public static bool anyKey
		{
			get { for (int i = 1; i < Keys; i++) if (s_Now[i]) return true; return false; }
		}

		public static bool GetMouseButton(int button) => Now(KeyCode.Mouse0 + button);

		// The project's input axes are not here: an axis the host never set reads 0.
		public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;

		// no wheel device in the stand-in
		public static Vector2 mouseScrollDelta => Vector2.zero;
	}
}
