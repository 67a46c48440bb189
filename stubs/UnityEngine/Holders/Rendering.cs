// Stand-in of the Unity engine (UnityEngine.Rendering: SplashScreen, BlendMode, CullMode, RenderQueue), written from the callers in src/.
namespace UnityEngine.Rendering
{
	// no splash screen is shown
	public static class SplashScreen
	{
		public static bool isFinished => true;
	}

	public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }

	public enum CullMode { Off = 0, Front = 1, Back = 2 }

	public enum RenderQueue { AlphaTest = 2450, Transparent = 3000 }
}
