// Stand-in of the Unity engine (UnityEngine.Screen), written from the callers in src/.
namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1280, s_Height = 720;

		public static int width => s_Width;
		public static int height => s_Height;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = -2;

		// the display modes of the (absent) monitor
		public static Resolution[] resolutions => new[]
		{
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1920, height = 1080 },
		};

		public static void SetResolution(int w, int h, bool full)
		{
			s_Width = w;
			s_Height = h;
			fullScreen = full;
		}
	}
}
