// Stand-in of the Unity engine (UnityEngine.Time), written from the callers in src/.
namespace UnityEngine
{
	// All simulated: every value advances with EngineLoop.Step, never with the wall clock.
	public static class Time
	{
		static float s_DeltaTime, s_Unscaled, s_Time, s_Realtime, s_TimeScale = 1f;
		static int s_FrameCount;

		public static float deltaTime => s_DeltaTime;
		public static float unscaledDeltaTime => s_Unscaled;
		public static float time => s_Time;
		public static float realtimeSinceStartup => s_Realtime;
		public static int frameCount => s_FrameCount;

		public static float timeScale
		{
			get => s_TimeScale;
			set => s_TimeScale = value < 0f ? 0f : value;
		}

		internal static void Advance(float dt)
		{
			s_FrameCount++;
			s_Unscaled = dt;
			s_DeltaTime = dt * s_TimeScale;
			s_Time += s_DeltaTime;
			s_Realtime += dt;
		}

		internal static void Clear()
		{
			s_DeltaTime = s_Unscaled = s_Time = s_Realtime = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
		}
	}
}
