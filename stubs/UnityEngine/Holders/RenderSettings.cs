// Stand-in of the Unity engine (UnityEngine.RenderSettings, FogMode), written from the callers in src/.
namespace UnityEngine
{
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	// the scene's lighting settings, with Unity's defaults for a new scene
	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity { get; set; } = 0.01f;
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Material skybox { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
		public static int defaultReflectionResolution { get; set; } = 128;
		public static float reflectionIntensity { get; set; } = 1f;
	}
}
