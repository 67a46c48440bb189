// The first scene, built in code with the game's own classes: a root object holding the managers, and cGameMgr
// with the objects the scene assigns to its fields. Art is blank.
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Scene
	{
		public static cGameMgr Boot(string gameFolder)
		{
			EngineLoop.Reset();
			EngineLoop.DataPath = Path.GetFullPath(gameFolder).TrimEnd('/') + "/Program_Data";
			Prefabs.Register();

			// the scene is built as an asset and loaded the way Unity loads one: deserialized (cloned), then woken
			var scene = EngineLoop.BuildAsset(Build);
			var root = Object.Instantiate(scene);
			root.name = scene.name;
			return root.GetComponentInChildren<cGameMgr>();
		}

		static GameObject Build()
		{
			var root = Blank.Obj("GameRoot", null);
			var mgr = Blank.Make<cGameMgr>("GameMgr", root.transform);
			Blank.Wire(mgr, root.transform, @"
				mLoadingBar.* mFade.* mListener Loader mDataMgr mMaterialMgr mStageTblMgr mInfoMsgMgr.InfoList[3].* mScreeenCapture mLoadURLMgr
				SoundMgr.BGM_Player[4].Loop_Player SoundMgr.SE_Player SoundMgr.SysSE_Player SoundMgr.VoPlayer[2]
				mComicMgr mComicMgr.mScriptEngine.BG mComicMgr.mScriptEngine.mScriptCam mComicMgr.mScriptEngine.mScriptAudio mComicMgr.mScriptEngine.RailBuffPos[4]
				mComicMgr.mScriptEngine.mScriptCam.CamTargetOffset[2] mComicMgr.mScriptEngine.mScriptCam.CamPos
				mComicMgr.mScriptEngine.mScriptCam.TargetPos mComicMgr.mScriptEngine.mScriptCam.KoteiCamTrans
				mComicMgr.mScriptEngine.mScriptCam.KoteiCamTargetTrans mComicMgr.mPanel mComicMgr.ComicKomaTree mComicMgr.mAudioPlayerList[4].Player
				mSceneMgr.RainTree mSceneMgr.RainDirTree mSceneMgr.RainRot
				mRailMgr.sCollider mRailMgr.BlockTree mRailMgr.mKoukoku1x1 mRailMgr.mKoukoku2x1
				mRailMgr.TrainBox1P mRailMgr.TrainBox2P
				SceneTex SceneTree Scene4KTree SceneUITree FVTTree TrainUITree TitleTree PauseTree");
			// the base shaders MaterialMgr makes the table materials (body colours) from, in ShaderType order
			mgr.mMaterialMgr.BaseShader = new System.Collections.Generic.List<Shader> { Shader.Find("Lux"), Shader.Find("Standard"), Shader.Find("Unlit/Texture") };
			mgr.mComicMgr.mScriptEngine.BuffPosRail = new Rail[4];
			mgr.mComicMgr.mScriptEngine.ParentMgr = mgr.mComicMgr;
			Cameras(mgr.mSceneMgr);
			mgr.mMainCamera = mgr.mSceneMgr.mMainCamera;
			mgr.LightCam = mgr.mSceneMgr.mLightCamera;
			mgr.mAmbMgr = mgr.mRailMgr.gameObject.AddComponent<AmbMgr>();
			mgr.mMdlMgr = mgr.mRailMgr.gameObject.AddComponent<MdlMgr>();
			// the notice slots wait hidden until a notice takes one
			foreach (var info in mgr.mInfoMsgMgr.InfoList) { info.Parent = mgr.mInfoMsgMgr; info.gameObject.SetActive(false); }
			Blank.Wire(mgr.mMdlMgr, "MdlTree");
			return root;
		}

		// a camera object with its script
		static T Cam<T>(string name, Transform parent, out Camera cam) where T : Component
		{
			var c = Blank.Make<T>(name, parent);
			cam = c.gameObject.GetComponent<Camera>() ?? c.gameObject.AddComponent<Camera>();
			return c;
		}

		// the scene's cameras: each script beside its camera, the scene manager's camera fields pointing at them
		static void Cameras(SceneMgr s)
		{
			s.mMainCamera = Cam<MainCamera>("MainCamera", s.transform, out s.MainCam);
			// the other cameras draw the same view in their layers: they ride on the main camera, which the game moves
			var t = s.mMainCamera.transform;
			s.mSkyObjectCam = Cam<SkyObjectCam>("SkyCamera", t, out s.SkyCam);
			s.mBlindCamera = Cam<BlindSceneCamera>("BlindCamera", t, out s.BlindCam);
			s.mLongCamera = Cam<LongSceneCamera>("LongCamera", t, out s.LongCam);
			s.mRefLightCamera = Cam<RefLightCamera>("RefLightCamera", t, out s.RefLightCam);
			s.mLightCamera = Cam<LightCamera>("LightCamera", t, out s.LightCam);
			s.mRainWindowCam = Cam<RainWindowCam>("RainCamera", t, out s.RainCam);
			s.mEffectCamera = Cam<EffectCamera>("EffectCamera", t, out s.EffectCam);
			s.mEffectCameraLong = Cam<EffectCamera>("LongEffectCamera", t, out s.LongEffectCam);
			s.mDustCamera = Cam<DustCamera>("DustCamera", t, out s.DustCam);
			var flash = Cam<Flash2DCam>("Flash2DCamera", t, out s.m2DFlashCamera);

			var m = s.mMainCamera;
			m.ThisCam = s.MainCam; m.SkyCam = s.SkyCam; m.m_LightCam = s.mLightCamera; m.BSCam = s.mBlindCamera;
			m.LSCam = s.mLongCamera; m.mFlash2DCam = flash; m.RainCam = s.mRainWindowCam;
			s.mBlindCamera.BSCam = s.BlindCam;
			s.mLongCamera.LCCam = s.LongCam;
			s.mRainWindowCam.RailCam = s.RainCam;
			s.mRainWindowCam.mMainCamera = m;
			flash.mMainCamera = m; flash.mCam = s.m2DFlashCamera;
			// the 2D flash camera finishes the picture the screen shows (m_LastTex = GetSceneTex): it takes the screenshot
			flash.gameObject.AddComponent<ScreenCaptureChk>().ChkCam = s.m2DFlashCamera;
			s.mEffectCamera.mCam = s.EffectCam;
			s.mEffectCameraLong.mCam = s.LongEffectCam;
			s.mDustCamera.DustCam = s.DustCam;
			s.mDustCamera.mMainCam = m;
			var l = s.mLightCamera;
			l.LightCam = s.LightCam; l.RLCam = s.mRefLightCamera;
			l.bloom = l.gameObject.AddComponent<UnityStandardAssets.ImageEffects.BloomOptimized>();
			l.DoF = l.gameObject.AddComponent<UnityStandardAssets.ImageEffects.DepthOfField>();
			l.MB = l.gameObject.AddComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
			Blank.Wire(s, @"mSkyObjectCam.SkyBlackBox mMainCamera.SkyObject mLightCamera.* mRefLightCamera.* mBlindCamera.*
				mLongCamera.* mRainWindowCam.* mEffectCamera.* mEffectCameraLong.* mDustCamera.*");
		}
	}
}
