// The prefabs the scripts load by path (Resources), as blank placeholders carrying the component the calling line
// takes from them, with the objects that component looks up in its prefab.
using System;
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		public static void Register()
		{
			Add<RailPosChecker>("Prefab/RailPosChecker", "Rot Pos Col TargetTransform TargetPos StartPos EndPos");
			Add<EventCheckerMgr>("Prefab/EventCheckerMgr");
			Add<StationCheckerMgr>("Prefab/StationChkMgr");
			Add<StationName>("Prefab/StationName");
			Add<Koma>("Prefab/ComicKoma", "Tex ShakeObject");
			Add<ScriptLine>("Prefab/ScriptPage", "ZoomTree ComicTree");
			Add<MsgWnd>("Prefab/MsgWnd", "BG MsgOffset MsgText FVTTree");
			Add<Controll>("Prefab/Controll");
			Add<cLineWorkParticle>("Prefab/LineWorkParticle", "LineParticle m_Cam");
			Add<FVT_Mgr>("Prefab/FVT_Mgr");
			Add<FVT>("Prefab/FVT", "ShakeTree FaceTex");
			Add<BodyHitEffect>("Prefab/BodyHitParticle", "particles[1]");
			Add<BodyFireParticleEntity>("Prefab/BodyFireParticle", "MainParticle[1]");
			Add<Panta>("Prefab/PantaSparkParticle", "Collider SparkPos SparkObject RotTree SparckMesh0 SparckMesh1 SparkParticle RainParticle");
			Add<TrackFirePrefab>("Prefab/LeftTrackFire", "mTrackFire.*");
			Add<TrackFirePrefab>("Prefab/RightTrackFire", "mTrackFire.*");
			Add<TrainAura>("Prefab/TrainAura", "FrontMesh BackMesh SideMesh mParticle FrontMat BackMat SideMat");
			Add<YNWnd>("Prefab/PauseWnd", "WndLabel YesBtn.* NoBtn.* OtherBtn.*");
			foreach (var sky in new[] { "Sky/Space_Nebula_Red", "Sky/FantasySky_Night1" })
				EngineLoop.RegisterResource(sky, () => Blank.Mat(sky.Substring(4)));
			RegisterTrains();
			RegisterOpening();
			RegisterMenu();
			RegisterOptions();
			RegisterRace();
			RegisterStory();
			RegisterTools();
		}

		// each part's prefabs, in a file of their own (Prefabs.<Part>.cs)
		static partial void RegisterTrains();
		static partial void RegisterOpening();
		static partial void RegisterMenu();
		static partial void RegisterOptions();
		static partial void RegisterRace();
		static partial void RegisterStory();
		static partial void RegisterTools();

		// a prefab: an object carrying T, with the named fields wired (Blank.Wire)
		public static void Add<T>(string path, string spec = null) where T : Component
		{
			EngineLoop.RegisterResource(path, () =>
			{
				var c = Blank.Make<T>(path.Substring(path.LastIndexOf('/') + 1), null);
				if (spec != null) Blank.Wire(c, spec);
				return c.gameObject;
			});
		}
	}
}
