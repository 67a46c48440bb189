// Stand-in of the Unity engine (UnityEngine.Debug), written from the callers in src/.
using System;

namespace UnityEngine
{
	// Writes to the console.
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + Text(message)); }

		internal static void LogExceptionInternal(Exception e) { Console.Out.WriteLine("Exception: " + e); }

		static string Text(object m) => m == null ? "Null" : m.ToString();
	}
}
