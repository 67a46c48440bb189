// Stand-in of the Unity engine (UnityEngine.ParticleSystem, ParticleSystemCurveMode), written from the callers in src/.
namespace UnityEngine
{
	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

	// Emits nothing: a holder of its play state and module values. The modules write through to
	// their system, as Unity's do.
	public sealed class ParticleSystem : Component
	{
		internal bool m_Playing;
		internal bool m_EmissionEnabled = true;
		internal MinMaxCurve m_RateOverTime = MinMaxCurve.Const(10f);
		internal float m_SimulationSpeed = 1f;
		internal MinMaxGradient m_StartColor = Color.white;
		internal MinMaxCurve m_StartSize = MinMaxCurve.Const(1f);
		internal MinMaxCurve m_StartSpeed = MinMaxCurve.Const(5f);
		internal MinMaxCurve m_StartLifetime = MinMaxCurve.Const(5f);

		/// <summary>
		/// Stays true until Stop here; in Unity a non-looping system stops playing once its
		/// duration has passed and its particles have died.
		/// </summary>
		public bool isPlaying => m_Playing;

		// with its child systems, as Unity's Play()/Stop() do
		public void Play()
		{
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = true;
		}

		public void Stop()
		{
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = false;
		}

		public EmissionModule emission => new EmissionModule { m_System = this };
		public MainModule main => new MainModule { m_System = this };

		public struct EmissionModule
		{
			internal ParticleSystem m_System;

			public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
			public MinMaxCurve rateOverTime { get => m_System.m_RateOverTime; set => m_System.m_RateOverTime = value; }
		}

		public struct MainModule
		{
			internal ParticleSystem m_System;

			public float simulationSpeed { get => m_System.m_SimulationSpeed; set => m_System.m_SimulationSpeed = value; }
			public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
			public MinMaxCurve startSize { get => m_System.m_StartSize; set => m_System.m_StartSize = value; }
			public MinMaxCurve startSpeed { get => m_System.m_StartSpeed; set => m_System.m_StartSpeed = value; }
			public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
		}

		[System.Serializable]
		public struct MinMaxCurve
		{
			internal ParticleSystemCurveMode m_Mode;
			internal float m_Min, m_Max;

			public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
			public float constantMin { get => m_Min; set => m_Min = value; }
			public float constantMax { get => m_Max; set => m_Max = value; }

			internal static MinMaxCurve Const(float c) => new MinMaxCurve { m_Mode = ParticleSystemCurveMode.Constant, m_Min = c, m_Max = c };
		}

		[System.Serializable]
		public struct MinMaxGradient
		{
			internal Color m_Color;

			public Color color { get => m_Color; set => m_Color = value; }

			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { m_Color = color };
		}
	}
}
