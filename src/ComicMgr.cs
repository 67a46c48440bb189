/*
 * Manages the comic script events that play along the rails: it reads binary comic scripts from
 * data files into ScriptLine pages, resolves each page's sprite, sound-effect and BGM names
 * against asset bundles through a shared cache, then places event, rain, CPU and station checkers
 * on rails and links each kind into a chain through Next. Create must run before scripts are read,
 * because CreateScriptLine clones ScriptPagePrefab and hands KomaPrefab to each page. The Init/Add
 * methods fill the event lists, _LoadComicData parses scripts, _LoadStart attaches resources and
 * SetRailEvent places checkers, while Remove releases pages, cached assets and bundles. Coroutines
 * yield to the next frame whenever a real-time budget has elapsed, so loading is spread over
 * frames. A pool of AudioPlayer slots records which sound effect each slot is playing, and
 * Kakapo_Pos holds a swinging point driven by two interpolated values.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class ComicMgr : ClassBase
{
	public UIPanel mPanel;
	public ScriptEngine mScriptEngine;

	/// <summary>
	/// Bundle names: ComicData_AssetList also names folders that SearchComicData_Direct reads files
	/// from directly, and it is opened into ComicAB; the image and SE lists are opened into
	/// ComicImageAB and ComicSEAB by OpenAB and _OpenAB.
	/// </summary>
	public List<string> ComicData_AssetList  = new List<string>();
	public List<string> ComicImage_AssetList = new List<string>();
	public List<string> ComicSE_AssetList    = new List<string>();
	public List<AB_AllName>   ComicAB        = new List<AB_AllName>();
	public List<AB_AllName>   ComicImageAB   = new List<AB_AllName>();
	public List<AB_AllName>   ComicSEAB      = new List<AB_AllName>();
	/// <summary>
	/// Cache of every sprite, clip and BGM loaded so far. Each name is looked up here before any
	/// bundle is touched, so an asset shared by several pages is loaded once and the same object is
	/// added to each page. Remove hands these lists to cGameMgr for release.
	/// </summary>
	public List<Sprite>		  MgrSpriteList  = new List<Sprite>();
	public List<AudioClip>	  MgrSEList		 = new List<AudioClip>();
	public List<BGM>		  MgrBGMList	 = new List<BGM>();

	/// <summary>
	/// Raw event records filled through the Init/Add methods; SetRailEvent turns them into rail
	/// objects, and _LoadComicData reads one script for each LoadComicList entry.
	/// </summary>
	public List<StationData>  StationDataList = new List<StationData>();
	//　駅イベントロード用
	public List<event_data>   LoadComicList   = new List<event_data>();
	/// <summary>
	/// One ScriptLine page per comic script that has been read, in read order; SearchScriptLine
	/// finds a page by its ComicScript.ScriptNo.
	/// </summary>
	public List<ScriptLine>   ComicList       = new List<ScriptLine>();
	public List<event_data>   RainList        = new List<event_data>();
	public List<event_data>   DosanList       = new List<event_data>();
	public List<cpu_data>     CpuDataList	  = new List<cpu_data>();

	/// <summary>
	/// Values gathered from commands of type 252 or 68 while parsing; _LoadStart passes them to
	/// FVTMgr.LoadFVT after resources are attached.
	/// </summary>
	public List<int>          FVTList         = new List<int>();

	/// <summary>
	/// Sound-effect slots: a slot is free when AudioGroup or AudioNo is negative, and otherwise
	/// holds the group/number pair of the effect it was given.
	/// </summary>
	public List<AudioPlayer>  mAudioPlayerList = new List<AudioPlayer>();

	/// <summary>
	/// Interpolated swing length and angular rate; UpdateScript advances both and feeds them to
	/// UpdateKakapoAngle.
	/// </summary>
	public cInter Kakapo_Length   = new cInter ();
	public cInter Kakapo_AddAngle = new cInter ();

#region メンバーを制御
	public void HideBG()
	{
		mScriptEngine.HideBG();
	}

	/// <summary>
	/// Starts interpolating the length toward len over t with the given curve, then recomputes
	/// Kakapo_Pos from the current interpolated value.
	/// </summary>
	public void SetKakapo_Len( float len, cInter.eInter len_inter, float t )
	{
		Kakapo_Length.Set (len_inter, len, t);
		UpdateKakapoAngle ();
	}

	public void SetKakapo_Angle( float add_angle, cInter.eInter angle_inter, float t )
	{
		// The rate arrives in degrees and is converted to radians by multiplying by pi/180, so 90
		// becomes about 1.5708.
		Kakapo_AddAngle.Set (angle_inter, add_angle * 0.017453292f, t);
		UpdateKakapoAngle ();
	}

	/// <summary>
	/// Current swing angle, accumulated in UpdateScript and wrapped by at most one step of 360 per
	/// update.
	/// </summary>
	private float Kakapo_Angle = 0f;
	public Vector2 Kakapo_Pos;
	/// <summary>
	/// Places the point on a circle of the current length, measuring the angle from the y axis
	/// toward x: angle 0 gives (0, length) and angle pi/2 gives (length, 0).
	/// </summary>
	private void UpdateKakapoAngle()
	{
		Kakapo_Pos.x = Mathf.Sin (Kakapo_Angle) * Kakapo_Length.Get ();
		Kakapo_Pos.y = Mathf.Cos (Kakapo_Angle) * Kakapo_Length.Get ();
	}

#endregion

#region 作成
	/// <summary>
	/// Coroutine that builds the hidden Koma and ScriptPage templates under this transform once and
	/// yields a frame after any step that took 16 ms or more. On the first call with IsCreate false
	/// it also empties ComicList.
	/// </summary>
	public IEnumerator Create()
	{
		float st = Time.realtimeSinceStartup;

		InitAudioPlayer();

		// Shader.Find returns null when no shader of this name is included in the build.
		NoAlphaShader = Shader.Find("Resources/Shader/Transparent Colored_NoAlpha");

		// Templates are kept inactive so that only their clones appear; the null checks make
		// repeated Create calls reuse them.
		if (KomaPrefab == null)
		{
			KomaPrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/ComicKoma").GetComponent<Koma>();
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.transform, KomaPrefab.transform);
			KomaPrefab.gameObject.SetActive(false);
		}

		// st is reset after each yield, so the budget is measured from the last yield, not from
		// the start of the coroutine.
		if(Time.realtimeSinceStartup - st >= 0.016f)
		{
			yield return null;

			st = Time.realtimeSinceStartup;
		}

		if (ScriptPagePrefab == null)
		{
			ScriptPagePrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/ScriptPage");
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.transform, ScriptPagePrefab.transform);
			ScriptPagePrefab.SetActive(false);
		}

		if(Time.realtimeSinceStartup - st >= 0.016f)
		{
			yield return null;

			st = Time.realtimeSinceStartup;
		}
		
		// The clearing runs only while IsCreate is false. It calls Remove on each page's script,
		// but unlike Remove it does not destroy the page GameObjects.
		if (!IsCreate)
		{
			IsCreate = true;

			if (ComicList == null)
			{
				ComicList = new List<ScriptLine>();
			}

			for (int i = 0; i < ComicList.Count; i++)
			{
				if (ComicList[i].sc != null)
				{
					ComicList[i].sc.Remove();
				}
			}
			ComicList.Clear();
		}
	}
#endregion

#region コミックの表示
	/// <summary>
	/// Shared byte cursor for the Read* parsers. LoadComic resets it at the start, so only one
	/// script can be parsed at a time.
	/// </summary>
	public int ReadIndex;
	public bool IsCreate = false;

	public bool IsStory = false;
	public bool IsBtl = false;
	public bool IsFreeRun = false;

	public Shader NoAlphaShader;

	public Material LightMat;
	public Material LightOverMat;

	/// <summary>
	/// Creates the particle template once and keeps it inactive; later calls do nothing while
	/// LightParticle is set.
	/// </summary>
	public void CreateComicLightParticle()
	{
		if (LightParticle == null)
		{
			LightParticle = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/ComicParticle").GetComponent<ParticleSystem>();
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, LightParticle.transform);
			LightParticle.gameObject.SetActive(false);
		}
	}

	public Koma KomaPrefab;

	public GameObject ComicKomaTree;
	public GameObject ScriptPagePrefab;

	public ParticleSystem LightParticle;

#region 破棄
	/// <summary>
	/// Tears down in this order: the script engine is ended, each page releases its comic and its
	/// GameObject is destroyed immediately, cached sprites, clips and BGM are released through
	/// cGameMgr, the three bundle lists are removed, and the event lists are cleared.
	/// </summary>
	public void Remove()
	{
		if (mScriptEngine != null)
		{
			mScriptEngine.End();
		}

		for (int i = 0; i < ComicList.Count; i++)
		{
			ComicList[i].DestroyComic();
			GameObject.DestroyImmediate(ComicList[i].gameObject);
			ComicList[i] = null;
		}
		ComicList.Clear();

		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(MgrSpriteList);
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAudioClip(MgrSEList);
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveBGM(MgrBGMList);

		ComicData_AssetList.Clear();
		ComicImage_AssetList.Clear();
		ComicSE_AssetList.Clear();

		// Remove passes true here, while the loading coroutines pass false once assets have been
		// taken from the bundles; what the flag does is decided inside cGameMgr.RemoveAB.
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAB (ComicAB, true);
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAB (ComicImageAB, true);
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAB (ComicSEAB, true);

		StationDataList.Clear();
		LoadComicList.Clear();
		RainList.Clear();
		DosanList.Clear();
		CpuDataList.Clear();

		FVTList.Clear();
	}
#endregion
#endregion

#region レール設定
	private EventChecker EventCheckerPrefab;
	private StationChecker StationCheckerPrefab;

	/// <summary>
	/// Coroutine that turns the loaded event lists into rail objects and sets the loading bar's
	/// sub-progress to 0, 0.25, 0.5, 0.75 and 1. Comic, rain and CPU entries become EventChecker
	/// clones linked through Next in list order, Dosan data is stored on the rail itself, and
	/// stations become StationChecker clones. Comic checkers look up their page with
	/// SearchScriptLine, so scripts must already be read or mScriptLine is null.
	/// </summary>
	public IEnumerator SetRailEvent()
	{
		// Outside play mode the coroutine ends before touching anything.
		if(!Application.isPlaying) {yield break;}
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(0f,0.1f);

		float st = Time.realtimeSinceStartup;

		// 駅イベント設置
		if (EventCheckerPrefab == null)
		{
			EventCheckerPrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/EventChecker", this.transform).GetComponent<EventChecker>();
			EventCheckerPrefab.gameObject.SetActive(false);
		}

		if(Time.realtimeSinceStartup - st > 0.016f)
		{
			yield return null;

			st = Time.realtimeSinceStartup;
		}

		Vector3 vec3 = Vector3.zero;

		// Each checker manager's list is cleared before refilling, so a second call rebuilds the
		// chain instead of appending to it; earlier checker objects are not destroyed here.
		mScriptEngine.mEventCheckerMgr.mEventCheckerList.Clear();
		int idx = 0;
		for (int i = 0; i < LoadComicList.Count; i++)
		{
			// Entries with a negative rail_no are skipped, as are rails GetRail cannot find, and
			// skipped entries do not advance idx.
			if (LoadComicList[i].rail_no >= 0)
			{
				Rail rail = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(LoadComicList[i].rail_no);

				if (rail != null)
				{
					EventChecker set_ev = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<EventChecker>(EventCheckerPrefab);
					set_ev.name = "ev_comic_" + LoadComicList[i].event_no;
					set_ev.mEventCheckerMgr = mScriptEngine.mEventCheckerMgr;

					SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(rail.transform, set_ev.transform);
					
					// Only z is ever set on vec3, so a checker sits offset units along the rail's
					// local z axis with x and y at zero.
					vec3.z = LoadComicList[i].offset;
					set_ev.transform.localPosition = vec3;
					
					set_ev.EventData = LoadComicList[i];
					set_ev.mScriptLine = SearchScriptLine(LoadComicList[i].event_no);
					
					// リストにいれる
					mScriptEngine.mEventCheckerMgr.mEventCheckerList.Add(set_ev);
					// idx counts only the checkers actually placed, so idx - 1 is the previous
					// one. For example, entries on rails 3, -1 and 5 give two checkers, and the
					// second becomes Next of the first.
					if (mScriptEngine.mEventCheckerMgr.mEventCheckerList.Count > 1)
					{
						mScriptEngine.mEventCheckerMgr.mEventCheckerList[idx - 1].Next = set_ev;
					}

					idx++;
				}
			}
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(0.25f,0.1f);

		if(Time.realtimeSinceStartup - st > 0.1f)
		{
			yield return null;

			st = Time.realtimeSinceStartup;
		}

		// 雨イベント設置
		idx = 0;
		mScriptEngine.mRainCheckerMgr.mEventCheckerList.Clear();
		for (int i = 0; i < RainList.Count; i++)
		{
			Rail rail = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(RainList[i].rail_no);

			if (rail != null)
			{
				EventChecker set_ev = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<EventChecker>(EventCheckerPrefab);
				
				// event_type only chooses the object name; any type not listed keeps the name
				// given by MgrInstantiate.
				if (RainList[i].event_type == 0)
				{
					set_ev.name = "ev_rain_stop_" + i;
				}
				else if (RainList[i].event_type == 1)
				{	
					set_ev.name = "ev_rain_start_" + i;
				}
				else if (RainList[i].event_type == 2)
				{
					set_ev.name = "ev_wiper_start_" + i;
				}
				else if (RainList[i].event_type == 3)
				{
					set_ev.name = "ev_wiper_end_" + i;
				}
				else if (RainList[i].event_type == 4)
				{
					set_ev.name = "ev_rain_sound_stop_" + i;
				}
				else if (RainList[i].event_type == 5)
				{
					set_ev.name = "ev_rain_sound_start_" + i;
				}
				else if (RainList[i].event_type == 100)
				{
					set_ev.name = "ev_bill" + i;
				}
				else if (RainList[i].event_type == 10)
				{
					set_ev.name = "ev_to_under" + i;
				}
				else if (RainList[i].event_type == 11)
				{
					set_ev.name = "ev_from_under" + i;
				}

				set_ev.mEventCheckerMgr = mScriptEngine.mRainCheckerMgr;

				SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(rail.transform, set_ev.transform);
				
				vec3.z = RainList[i].offset;
				set_ev.transform.localPosition = vec3;
				
				set_ev.EventData = RainList[i];
				// Index is the position in RainList, not in the placed chain, so it keeps gaps
				// wherever a rail was missing.
				set_ev.Index = i;
				
				// リストにいれる
				mScriptEngine.mRainCheckerMgr.mEventCheckerList.Add(set_ev);
				if (mScriptEngine.mRainCheckerMgr.mEventCheckerList.Count > 1)
				{
					mScriptEngine.mRainCheckerMgr.mEventCheckerList[idx - 1].Next = set_ev;
				}

				idx++;
			}
		}

		// 堂山イベント設置

		for (int i = 0; i < DosanList.Count; i++)
		{
			// Dosan entries create no checker; the data is stored on the rail, and a later entry
			// for the same rail overwrites an earlier one.
			Rail rail = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(DosanList[i].rail_no);

			if (rail != null)
			{
				rail.DosanData = DosanList[i];
			}
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(0.5f,0.1f);

		if(Time.realtimeSinceStartup - st > 0.1f)
		{
			yield return null;

			st = Time.realtimeSinceStartup;
		}

		// CPU用イベント設置
		idx = 0;

		mScriptEngine.mCpuCheckerMgr.mEventCheckerList.Clear();
		for (int i = 0; i < CpuDataList.Count; i++)
		{
			Rail rail = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(CpuDataList[i].rail);

			if (rail != null)
			{
				EventChecker set_ev = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<EventChecker>(EventCheckerPrefab);
				set_ev.mEventCheckerMgr = mScriptEngine.mCpuCheckerMgr;
				
				set_ev.name = "ev_cpu_" + i;
				
				// No offset is applied to CPU checkers; they carry their data in CpuData and their
				// RainList-style Index from CpuDataList.
				SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(rail.transform, set_ev.transform);
				
				
				set_ev.CpuData = CpuDataList[i];
				set_ev.Index = i;
				
				// リストにいれる
				mScriptEngine.mCpuCheckerMgr.mEventCheckerList.Add(set_ev);
				if (mScriptEngine.mCpuCheckerMgr.mEventCheckerList.Count > 1)
				{
					mScriptEngine.mCpuCheckerMgr.mEventCheckerList[idx - 1].Next = set_ev;
				}

				idx++;
			}
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(0.75f,0.1f);
		if(Time.realtimeSinceStartup - st > 0.1f)
		{
			yield return null;
			
			st = Time.realtimeSinceStartup;
		}

		// The station template is created under this transform, kept inactive and reused on later
		// calls.
		if (StationCheckerPrefab == null)
		{
			StationCheckerPrefab = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/StationChecker", this.transform).GetComponent<StationChecker>();
			StationCheckerPrefab.gameObject.SetActive(false);
		}

		if(Time.realtimeSinceStartup - st > 0.016f)
		{
			yield return null;

			st = Time.realtimeSinceStartup;
		}

		// Stations take Rail and Offset from StationData and are chained through Next like the
		// checkers, but use the list's second-to-last element instead of a separate counter.
		mScriptEngine.mStationCheckerMgr.mStationList.Clear();

		for (int i = 0; i < StationDataList.Count; i++)
		{
			Rail rail = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(StationDataList[i].Rail);
			
			if (rail != null)
			{
				StationChecker StationCheckerObj = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<StationChecker>(StationCheckerPrefab);
				SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(rail.transform, StationCheckerObj.transform);
				
				vec3.z = StationDataList[i].Offset;
				StationCheckerObj.transform.localPosition = vec3;
				
				StationCheckerObj.p = StationDataList[i];

				mScriptEngine.mStationCheckerMgr.mStationList.Add(StationCheckerObj);
				if (mScriptEngine.mStationCheckerMgr.mStationList.Count > 1)
				{
					// The index counts only placed stations, so it points to the last one added.
					mScriptEngine.mStationCheckerMgr.mStationList[mScriptEngine.mStationCheckerMgr.mStationList.Count - 2].Next = StationCheckerObj;
				}
			}
		}
		
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(1f,0.1f);

		if(Time.realtimeSinceStartup - st > 0.1f)
		{
			yield return null;
			
			st = Time.realtimeSinceStartup;
		}
	}
#endregion

	/// <summary>
	/// Linear search by script number that returns the first match or null. It reads sc on every
	/// page, so every page in ComicList needs its ComicScript set.
	/// </summary>
	public ScriptLine SearchScriptLine(int script_no)
	{
		for (int i = 0; i < ComicList.Count; i++)
		{
			if (ComicList[i].sc.ScriptNo == script_no)
			{
				return ComicList[i];
			}
		}

		return null;
	}
#region 更新
	private float kakapo_rate;

	/// <summary>
	/// Per-frame update: the elapsed time is divided by the game speed to give kakapo_rate, which
	/// drives both interpolators and the swing. Finished sound slots are then freed, and the script
	/// engine advances with the original t.
	/// </summary>
	public void UpdateScript(float t)
	{
		kakapo_rate = t / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed ();

		if (!Kakapo_AddAngle.IsStop ())
		{
			Kakapo_AddAngle.UpDate (kakapo_rate);
		}
		
		if (!Kakapo_Length.IsStop ())
		{
			Kakapo_Length.UpDate (kakapo_rate);
		}
		
		// The angle changes only while the rate is nonzero. For example, angle 359.5 plus rate 2
		// times kakapo_rate 0.5 gives 360.5, which is over 360 and becomes 0.5; only one wrap is
		// applied per call.
		if (Kakapo_AddAngle.Get () != 0f)
		{
			Kakapo_Angle += Kakapo_AddAngle.Get () * kakapo_rate;

			if (Kakapo_Angle > 360f)
			{
				Kakapo_Angle -= 360f;
			}
			if (Kakapo_Angle < -360f)
			{
				Kakapo_Angle += 360f;
			}
			UpdateKakapoAngle ();
		}

		// A busy slot whose AudioSource has stopped playing is returned to the free state here so
		// PlaySE can reuse it; StopSE and StopAllSE free slots explicitly.
		for(int i = 0 ; i < mAudioPlayerList.Count ; i ++)
		{
			if(mAudioPlayerList[i].AudioGroup >= 0 || mAudioPlayerList[i].AudioNo >= 0)
			{
				if(!mAudioPlayerList[i].Player.isPlaying)
				{
					mAudioPlayerList[i].AudioGroup = -1;
					mAudioPlayerList[i].AudioNo = -1;
				}
			}
		}

		if (mScriptEngine != null)
		{
			mScriptEngine.UpdateScript(t);
		}
	}

	/// <summary>
	/// Camera-phase counterpart of UpdateScript that only advances the script engine.
	/// </summary>
	public void UpdateScriptCam(float t)
	{
		if (mScriptEngine != null)
		{
			mScriptEngine.UpdateScriptCam(t);
		}
	}
#endregion

#region コマンドを作成
	/// <summary>
	/// Cache lookups by asset name used before any bundle is touched; each returns the first match
	/// or null.
	/// </summary>
	private Sprite SearchSprite(string sprite_name)
	{
		for (int i = 0; i < MgrSpriteList.Count; i++)
		{
			if (MgrSpriteList[i].name == sprite_name)
			{
				return MgrSpriteList[i];
			}
		}
		
		return null;
	}

	private AudioClip SearchSE(string se_name)
	{
		for (int i = 0; i < MgrSEList.Count; i++)
		{
			if (MgrSEList[i].name == se_name)
			{
				return MgrSEList[i];
			}
		}
		
		return null;
	}

	/// <summary>
	/// BGM entries are matched on sound_table.Title rather than on an object name.
	/// </summary>
	private BGM SearchBGM(string bgm_name)
	{
		for (int i = 0; i < MgrBGMList.Count; i++)
		{
			if (MgrBGMList[i].sound_table.Title == bgm_name)
			{
				return MgrBGMList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// SetComic does no more than release the page's comic through DestroyComic; comic_index is a
	/// ComicList index, not a script number.
	/// </summary>
	public void SetComic(int comic_index)
	{
		DestroyComic(comic_index);
	}

	public void DestroyComic(int comic_index)
	{
		ComicList[comic_index].DestroyComic();
	}
#endregion

#region リソースのロード
#region スクリプトのロード

	/// <summary>
	/// Coroutine that attaches resources to every page read so far. It opens the image and SE
	/// bundles, then for each page resolves its sprite, SE and BGM names through the caches or the
	/// bundles, builds the page with CreateComic and marks its script loaded. Afterwards it unloads
	/// the image and SE bundles with false and loads the FVT data collected during parsing. It
	/// yields after 0.1 s of real time, and the loading bar shows the fraction of the current
	/// page's assets done.
	/// </summary>
	public IEnumerator _LoadStart()
	{
		yield return StartCoroutine(_OpenAB ());

		InitAudioPlayer ();

		bool flg = false;
		float st = Time.realtimeSinceStartup;
		int sub_max = 0;
		float sub_index = 0;
		for (int i = 0; i < ComicList.Count; i++)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.LoadProgress!=null)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.LoadProgress("LoadComicRes " + ComicList[i].name , i , ComicList.Count);
			}
			else
			{
				Debug.Log(i + "/" + ComicList.Count);
			}

			// Progress is counted per page: with 4 sprites, 2 SEs and 2 BGMs, sub_max is 8 and the
			// bar shows 3/8 = 0.375 after the third sprite. A page with no assets never divides,
			// because its loops do not run.
			sub_max = ComicList[i].sc.SpriteFileList.Count + ComicList[i].sc.SEFileList.Count + ComicList[i].sc.BGMFileList.Count;
			sub_index = 0f;
			for (int j = 0; j < ComicList[i].sc.SpriteFileList.Count; j++)
			{
				sub_index ++;

				// A sprite already loaded for an earlier page is reused. Otherwise the first image
				// bundle that lists the name supplies it, and the new sprite is added both to the
				// page and to the cache. A sprite found nowhere adds nothing to SpriteList.
				Sprite sp = SearchSprite(ComicList[i].sc.SpriteFileList[j]);
				if (sp != null)
				{
					ComicList[i].sc.SpriteList.Add(sp);
				}
				else
				{
					for (int k = 0; k < ComicImageAB.Count; k++)
					{
						if (ComicImageAB[k].Search(ComicList[i].sc.SpriteFileList[j]))
						{
							sp = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(ComicImageAB[k].AB, ComicList[i].sc.SpriteFileList[j], FilterMode.Point);
							if (sp != null)
							{
								// Every sprite loaded from a bundle gets Clamp wrapping and Point
								// filtering, and its name is set to the file name so SearchSprite
								// can find it later.
								sp.texture.wrapMode = TextureWrapMode.Clamp;
								sp.name = ComicList[i].sc.SpriteFileList[j];
								ComicList[i].sc.SpriteList.Add(sp);
								MgrSpriteList.Add(sp);
								
								break;
							}

							if (sp == null)
							{
								Debug.LogError(ComicList[i].sc.SpriteFileList[j] + " Null!!");
							}

							if(Time.realtimeSinceStartup - st >= 0.1f)
							{
								SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub((float)(sub_index /sub_max),0.1f);
								SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSubLabel(ComicList[i].sc.SpriteFileList[j]);
								yield return null;
								
								st = Time.realtimeSinceStartup;
							}
						}
					}
					
					if(Time.realtimeSinceStartup - st >= 0.1f)
					{
						SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub((float)(sub_index /sub_max),0.1f);
						SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSubLabel(ComicList[i].sc.SpriteFileList[j]);
						yield return null;
						
						st = Time.realtimeSinceStartup;
					}
				}
			}

			for (int j = 0; j < ComicList[i].sc.SEFileList.Count; j++)
			{		
				flg = false;
				sub_index ++;

				AudioClip se = SearchSE(ComicList[i].sc.SEFileList[j]);
				if (se != null)
				{
					ComicList[i].sc.SEList.Add(se);
				}
				else
				{
					for (int k = 0; k < ComicSEAB.Count; k++)
					{
						if (ComicSEAB[k] == null)
						{
							Debug.LogError("AssetBundle Null!! " + ComicList[i].sc.SEFileList[j]);
						}

						if (ComicSEAB[k].Search(ComicList[i].sc.SEFileList[j]))
						{
							se = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadAudioClip(ComicSEAB[k].AB, ComicList[i].sc.SEFileList[j]);
							if (se != null)
							{
								se.name = ComicList[i].sc.SEFileList[j];
								ComicList[i].sc.SEList.Add(se);
								MgrSEList.Add(se);
								
								flg = true;
								break;
							}
						}
					}
					
					if (!flg)
					{
						// A missing SE still adds a null entry, so SEList stays index-aligned with
						// SEFileList.
						ComicList[i].sc.SEList.Add(null);
						Debug.LogError(ComicList[i].sc.SEFileList[j] + " Null!!");
					}
				
					if(Time.realtimeSinceStartup - st >= 0.1f)
					{
						SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub((float)(sub_index /sub_max),0.1f);
						SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSubLabel(ComicList[i].sc.SEFileList[j]);
						yield return null;
						
						st = Time.realtimeSinceStartup;
					}
				}
			}

			for (int j = 0; j < ComicList[i].sc.BGMFileList.Count; j++)
			{
				sub_index ++;

				// BGM names are lowercased both for the cache lookup and for the bundle path
				// "bgm/<name>". BGMList[j] was created by ReadBGM for the same j, so the data
				// lands on the matching entry.
				BGM bgm = SearchBGM(ComicList[i].sc.BGMFileList[j].ToLower());
				if (bgm != null)
				{
					ComicList[i].sc.BGMList[j].BGMData = bgm;
				}
				else
				{
					AssetBundle ab = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle("bgm/" + ComicList[i].sc.BGMFileList[j].ToLower());
					
					if (ab != null)
					{
						bgm = new BGM(ComicList[i].sc.BGMFileList[j].ToLower());
						// Each BGM bundle is unloaded with false right after LoadBGM has taken its
						// data, rather than being kept for the whole load.
						SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadBGM(ab, bgm);
						if (bgm != null)
						{
							bgm.sound_table.Title = ComicList[i].sc.BGMFileList[j];
						}
						ComicList[i].sc.BGMList[j].BGMData = bgm;
						MgrBGMList.Add(bgm);
						ab.Unload(false);
					}
					else
					{
						Debug.LogError("bgm/" + ComicList[i].sc.BGMFileList[j].ToLower() + " Null!!");
					}
				
					if(Time.realtimeSinceStartup - st >= 0.1f)
					{
						SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub((float)(sub_index /sub_max),0.1f);
						SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSubLabel(ComicList[i].sc.BGMFileList[j]);
						yield return null;
						
						st = Time.realtimeSinceStartup;
					}
				}
			}

			// CreateComic runs only after all three asset lists of the page are filled, and it
			// receives this manager.
			ComicList[i].CreateComic(this);
			ComicList[i].sc.IsLoad = true;

			if(Time.realtimeSinceStartup - st >= 0.1f)
			{
				yield return null;
				
				st = Time.realtimeSinceStartup;
			}
		}

		// Image and SE bundles are released only after every page is built. FVT loading comes last
		// because ReadComicData fills FVTList.
		yield return StartCoroutine(_UnloadAB(false));

		yield return StartCoroutine(SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.LoadFVT(FVTList));
	}

	/// <summary>
	/// Synchronous variant of _LoadStart that uses the same cache-then-bundle lookup and the same
	/// null placeholder for missing SEs. It has no yields, reports no progress and does no FVT
	/// loading, and its UnloadAB also releases ComicAB.
	/// </summary>
	public void LoadStart_FromEditer()
	{
		bool flg = false;

		InitAudioPlayer ();

		OpenAB();

		// ComicImgからスプライトを作成
		for (int i = 0; i < ComicList.Count; i++)
		{
			for (int j = 0; j < ComicList[i].sc.SpriteFileList.Count; j++)
			{
				Sprite sp = SearchSprite(ComicList[i].sc.SpriteFileList[j]);
				if (sp != null)
				{
					ComicList[i].sc.SpriteList.Add(sp);
				}
				else
				{
					for (int k = 0; k < ComicImageAB.Count; k++)
					{
						if (ComicImageAB[k].Search(ComicList[i].sc.SpriteFileList[j]))
						{
							sp = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(ComicImageAB[k].AB, ComicList[i].sc.SpriteFileList[j], FilterMode.Point);
							if (sp != null)
							{
								sp.texture.wrapMode = TextureWrapMode.Clamp;
								sp.name = ComicList[i].sc.SpriteFileList[j];
								ComicList[i].sc.SpriteList.Add(sp);
								MgrSpriteList.Add(sp);

								break;
							}
						}
					}

					if (sp == null)
					{
						Debug.LogError(ComicList[i].sc.SpriteFileList[j] + " Null!!");
					}
				}
			}
			
			// SEを作成
			for (int j = 0; j < ComicList[i].sc.SEFileList.Count; j++)
			{
				flg = false;

				AudioClip se = SearchSE(ComicList[i].sc.SEFileList[j]);
				if (se != null)
				{
					ComicList[i].sc.SEList.Add(se);
				}
				else
				{
					for (int k = 0; k< ComicSEAB.Count; k++)
					{
						if (ComicSEAB[k].Search(ComicList[i].sc.SEFileList[j]))
						{
							se = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadAudioClip(ComicSEAB[k].AB, ComicList[i].sc.SEFileList[j]);
							if (se != null)
							{
								se.name = ComicList[i].sc.SEFileList[j];
								ComicList[i].sc.SEList.Add(se);
								MgrSEList.Add(se);

								flg = true;
								break;
							}
						}
					}

					if (!flg)
					{
						Debug.LogError(ComicList[i].sc.SEFileList[j] + " Null!!");
						ComicList[i].sc.SEList.Add(null);
					}
				}
			}

			// BGMを作成
			for (int j = 0; j < ComicList[i].sc.BGMFileList.Count; j++)
			{
				BGM bgm = SearchBGM(ComicList[i].sc.BGMFileList[j].ToLower());
				if (bgm != null)
				{
					ComicList[i].sc.BGMList[j].BGMData = bgm;
				}
				else
				{
					AssetBundle ab = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle("bgm/" + ComicList[i].sc.BGMFileList[j].ToLower());

					bgm = new BGM(ComicList[i].sc.BGMFileList[j].ToLower());
					SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadBGM(ab, bgm);
					bgm.sound_table.Title = ComicList[i].sc.BGMFileList[j];
					ComicList[i].sc.BGMList[j].BGMData = bgm;
					MgrBGMList.Add(bgm);
					ab.Unload(false);
				}
			}
			
			ComicList[i].CreateComic(this);
			ComicList[i].sc.IsLoad = true;
		}
		
		UnloadAB(false);
	}

	private void OpenComicAB()
	{
		for (int i = 0; i < ComicData_AssetList.Count; i++)
		{
			AB_AllName ab = new AB_AllName(SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle(ComicData_AssetList[i]));
		
			ComicAB.Add(ab);
		}
	}

	/// <summary>
	/// Coroutine used by _LoadComicData. It wraps each comic data bundle in AB_AllName and appends
	/// it to ComicAB without clearing first, yielding after 0.1 s of real time.
	/// </summary>
	private IEnumerator _OpenComicAB()
	{
		float st = Time.realtimeSinceStartup;

		for (int i = 0; i < ComicData_AssetList.Count; i++)
		{
			AB_AllName ab = new AB_AllName(SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle(ComicData_AssetList[i]));
			
			ComicAB.Add(ab);

			if(Time.realtimeSinceStartup - st >= 0.1f)
			{
				yield return null;
				
				st = Time.realtimeSinceStartup;
			}
		}
	}

	/// <summary>
	/// Clears and refills the image and SE bundle lists from the name lists, so entry k of each
	/// bundle list comes from name k.
	/// </summary>
	private void OpenAB()
	{
		ComicImageAB.Clear();
		ComicSEAB.Clear();

		for (int i = 0; i < ComicImage_AssetList.Count; i++)
		{
			AB_AllName ab = new AB_AllName(SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle(ComicImage_AssetList[i]));
			
			ComicImageAB.Add(ab);
		}
		
		for (int i = 0; i < ComicSE_AssetList.Count; i++)
		{
			AB_AllName ab = new AB_AllName(SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle(ComicSE_AssetList[i]));
			
			ComicSEAB.Add(ab);
		}
	}

	/// <summary>
	/// Does the same as OpenAB but yields a frame whenever 0.1 s of real time has passed.
	/// </summary>
	private IEnumerator _OpenAB()
	{
		float st = Time.realtimeSinceStartup;

		ComicImageAB.Clear();
		ComicSEAB.Clear();
		
		for (int i = 0; i < ComicImage_AssetList.Count; i++)
		{
			AB_AllName ab = new AB_AllName(SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle(ComicImage_AssetList[i]));
			
			ComicImageAB.Add(ab);

			if(Time.realtimeSinceStartup - st >= 0.1f)
			{
				yield return null;
				
				st = Time.realtimeSinceStartup;
			}
		}
		
		for (int i = 0; i < ComicSE_AssetList.Count; i++)
		{
			AB_AllName ab = new AB_AllName(SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle(ComicSE_AssetList[i]));
			
			ComicSEAB.Add(ab);

			if(Time.realtimeSinceStartup - st >= 0.1f)
			{
				yield return null;
				
				st = Time.realtimeSinceStartup;
			}
		}
	}

	/// <summary>
	/// Releases the comic data, image and SE bundles through cGameMgr.RemoveAB with the given flag.
	/// The lists themselves are not cleared, so they keep their entries until the next OpenAB.
	/// </summary>
	private void UnloadAB(bool flg)
	{
		UnloadComicAB (flg);

		for (int i = 0; i < ComicImageAB.Count; i++)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAB(ComicImageAB[i], flg);
		}
		
		for (int i = 0; i < ComicSEAB.Count; i++)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAB(ComicSEAB[i], flg);
		}
	}

	private void UnloadComicAB(bool flg)
	{
		for (int i = 0; i < ComicAB.Count; i++)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAB(ComicAB[i], flg);
		}
	}

	/// <summary>
	/// Coroutine form of UnloadComicAB with a 16 ms budget per frame; _LoadComicData calls it once
	/// all scripts are parsed.
	/// </summary>
	private IEnumerator _UnloadComicAB(bool flg)
	{
		float st = Time.realtimeSinceStartup;

		for (int i = 0; i < ComicAB.Count; i++)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAB(ComicAB[i], flg);

			if(Time.realtimeSinceStartup - st >= 0.016f)
			{
				yield return null;
				
				st = Time.realtimeSinceStartup;
			}
		}
	}

	/// <summary>
	/// Releases the image and SE bundles with a 16 ms budget but leaves ComicAB alone. Null SE
	/// entries are logged and skipped.
	/// </summary>
	private IEnumerator _UnloadAB(bool flg)
	{
		float st = Time.realtimeSinceStartup;

		for (int i = 0; i < ComicImageAB.Count; i++)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAB(ComicImageAB[i], flg);
			
			if(Time.realtimeSinceStartup - st >= 0.016f)
			{
				yield return null;
				
				st = Time.realtimeSinceStartup;
			}
		}
		
		for (int i = 0; i < ComicSEAB.Count; i++)
		{
			if (ComicSEAB[i] != null)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAB(ComicSEAB[i], flg);
				
				if(Time.realtimeSinceStartup - st >= 0.016f)
				{
					yield return null;
					
					st = Time.realtimeSinceStartup;
				}
			}
			else
			{
				Debug.LogError("ComicSEAB[" + i + "] Null!!");
			}
		}
	}
#endregion

#region 駅と拡張イベントデータをロード
	/// <summary>
	/// Each Init/Add pair clears or appends to one of the lists read by SetRailEvent and
	/// _LoadComicData, and duplicates are kept exactly as given.
	/// </summary>
	public void InitStationData()
	{
		StationDataList.Clear();
	}
	
	public void AddStationData(StationData st)
	{
		StationDataList.Add(st);
	}
	
	public void InitLoadComicData()
	{
		LoadComicList.Clear();
	}
	
	public void AddLoadComicData(event_data ev)
	{
		LoadComicList.Add(ev);
	}
	
	public void InitRainData()
	{
		RainList.Clear();
	}
	
	public void AddRainData(event_data ev)
	{
		RainList.Add(ev);
	}

	public void InitDosanData()
	{
		DosanList.Clear();
	}
	
	public void AddDosanData(event_data ev)
	{
		DosanList.Add(ev);
	}

	public void InitCPUData()
	{
		CpuDataList.Clear();
	}
	
	public void AddCPUData(cpu_data p)
	{
		CpuDataList.Add(p);
	}
#endregion

#region データロード
	/// <summary>
	/// The synchronous form only clears FVTList and reads no scripts.
	/// </summary>
	public void LoadComicData()
	{
		FVTList.Clear();
	}

	/// <summary>
	/// Coroutine that parses one binary script per LoadComicList entry. It clears FVTList, opens
	/// the comic data bundles, reads each file directly from disk into a new page, and finally
	/// unloads the comic data bundles. A missing file logs an error and adds no page, so ComicList
	/// can be shorter than LoadComicList. Progress is reported only when a yield happens, after 50
	/// ms.
	/// </summary>
	public IEnumerator _LoadComicData()
	{
		FVTList.Clear();

		yield return StartCoroutine(_OpenComicAB());

		float st = Time.realtimeSinceStartup;
		for (int i = 0; i < LoadComicList.Count; i++)
		{
			event_data ev = LoadComicList[i];

			// The file name is the event number padded to four digits, so event 7 reads
			// comic0007.bin.
			byte[] ta = SearchComicData_Direct("comic" + ev.event_no.ToString("D4") + ".bin");
			if (ta == null)
			{
				Debug.LogError("NotOpen comic" + ev.event_no.ToString("D4"));
			}
			else
			{
				LoadScript(ta, ev.event_no);

				if(Time.realtimeSinceStartup - st >= 0.05f)
				{
					if(SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.LoadProgress!=null)
					{
						SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.LoadProgress("LoadComicData " + LoadComicList[i].event_no.ToString() , i , LoadComicList.Count);
					}
					else
					{
						Debug.Log(i + "/" + LoadComicList.Count);
					}

					yield return null;

					st = Time.realtimeSinceStartup;
				}
			}
		}

		yield return StartCoroutine(_UnloadComicAB (false));
	}

	private void LoadScript(byte[] bin, int event_no)
	{
		if (!ReadComic(event_no, "comic" + event_no.ToString("D4"), bin))
		{
			Debug.LogError("comic" + event_no.ToString("D4") + " NotOpen!!");
		}
	}

	/// <summary>
	/// Rereads one script into the ComicList slot at index and leaves the other pages in place; a
	/// missing file leaves the slot unchanged.
	/// </summary>
	public void ReloadScript(int index, int event_no)
	{
		byte[] ta = SearchComicData_Direct("comic" + event_no.ToString("D4") + ".bin");
		if (ta == null)
		{
			Debug.LogError("NotOpen comic" + event_no.ToString("D4"));
			return;
		}

		if (!ReReadComic(index, event_no, "comic" + event_no.ToString("D4"), ta))
		{
			Debug.LogError("comic" + event_no.ToString("D4") + " NotOpen!!");
		}
	}
	
	private TextAsset SearchComicData(string file_name)
	{
		for (int i = 0; i < ComicAB.Count; i++)
		{
			if (ComicAB[i] != null && ComicAB[i].AB.Contains(file_name))
			{
				return SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadTextAsset(ComicAB[i].AB, file_name);
			}
		}
		
		return null;
	}

	/// <summary>
	/// Tries each data folder in ComicData_AssetList order under DataPath and returns the bytes of
	/// the first file that exists; if none exists it logs and returns null.
	/// </summary>
	private byte[] SearchComicData_Direct(string file_name)
	{
		for (int i = 0; i < ComicData_AssetList.Count; i++)
		{
			string path = SingletonMonoBehaviour<cGameMgr>.Instance.DataPath + ComicData_AssetList[i] + "/" + file_name;
			if (File.Exists(path))
			{
				return SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadByte_Direct(path);
			}
		}

		Debug.LogError(file_name + " None");

		return null;
	}
	
	/// <summary>
	/// The page is added to ComicList before parsing, so a script that fails the header check still
	/// leaves an empty page in the list.
	/// </summary>
	public bool ReadComic(int script_no, string file_name, byte[] bin)
	{
		ScriptLine sl = CreateScriptLine(script_no, file_name);
		
		ComicList.Add(sl);
		
		return LoadComic(sl.sc, bin);
	}
	
	/// <summary>
	/// Replaces the entry at script_index, which must be a valid index or RemoveAt throws.
	/// </summary>
	public bool ReReadComic(int script_index, int script_no, string file_name, byte[] bin)
	{
		ScriptLine sl = CreateScriptLine(script_no, file_name);
		
		ComicList.RemoveAt(script_index);
		ComicList.Insert(script_index, sl);
		
		return LoadComic(sl.sc, bin);
	}
	
	/// <summary>
	/// Clones the page template under ComicKomaTree at zero position and unit scale, inactive and
	/// named after the file, and gives it a new ComicScript carrying script_no. ComicKomaTree and
	/// ScriptPagePrefab must be set beforehand.
	/// </summary>
	private ScriptLine CreateScriptLine(int script_no, string file_name)
	{
		ComicScript c_sc = new ComicScript();
		c_sc.ScriptNo = script_no;

		ScriptLine c_sl = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate(ScriptPagePrefab).GetComponent<ScriptLine>();
		c_sl.transform.parent = ComicKomaTree.transform;
		c_sl.transform.localPosition = Vector3.zero;
		c_sl.transform.localScale = Vector3.one;

		c_sl.Koma_Prefab = KomaPrefab;
		c_sl.gameObject.SetActive(false);
		c_sl.name = file_name;
		c_sl.sc = c_sc;
		
		return c_sl;
	}

	/// <summary>
	/// Parses the buffer section by section through the shared ReadIndex cursor in a fixed order:
	/// images, size entries, SEs, BGMs, then commands. Each reader starts where the previous one
	/// stopped, so the order must match the file layout.
	/// </summary>
	public bool LoadComic(ComicScript sc, byte[] bin)
	{
		if (!ChkHead(bin))
		{
			return false;
		}

		// The cursor starts at 17, past the 16-byte signature and one further byte that is not
		// read.
		ReadIndex = 17;

		ReadComicImg(sc, bin);

		// チェックのためスキップ
		ReadComicSize(sc, bin);

		ReadSE(sc, bin);

		ReadBGM (sc, bin);

		ReadComicData(sc, bin);

		return true;
	}

	private bool ChkHead(byte[] bin)
	{
		// A buffer under 16 bytes makes GetString throw before the comparison; otherwise the first
		// 16 bytes must equal the ASCII signature or the script is rejected.
		string wk = Encoding.ASCII.GetString(bin, 0, 16);
		if (string.Compare(wk, "DEND_COMICSCRIPT") != 0)
		{
			// 無効なデータ
			Debug.LogError("Head!!" + wk);
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Layout: a count byte, then for each image a length byte followed by that many ASCII bytes.
	/// For example, 01 07 "bg1.png" stores "bg1" and advances the cursor by 9; Replace removes
	/// every ".png" in the name.
	/// </summary>
	private void ReadComicImg(ComicScript sc, byte[] bin)
	{
		byte u08_len;
			
		byte img_cnt = bin[ReadIndex];
		sc.ImgCnt = img_cnt;
		ReadIndex++;
		
		for (int j = 0; j < sc.ImgCnt; j++)
		{
			u08_len = bin[ReadIndex];
			ReadIndex++;
			string file_name = Encoding.ASCII.GetString(bin, ReadIndex, u08_len);

			// 拡張子を削る
			file_name = file_name.Replace(".png", null);

			sc.SpriteFileList.Add(file_name);

			ReadIndex += u08_len;
		}
	}

	/// <summary>
	/// Each entry is one skipped byte plus four floats, 17 bytes in all. The values are only
	/// compared with -1 and logged when they differ, and nothing is stored.
	/// </summary>
	private void ReadComicSize(ComicScript sc, byte[] bin)
	{
		byte _cnt = bin[ReadIndex];
		ReadIndex++;
			
		for (int j = 0; j < _cnt; j++)
		{
			ReadIndex++;

			if (BitConverter.ToSingle(bin, ReadIndex) != -1f)
			{
				Debug.LogError(sc.ScriptNo.ToString() + " !! Size!!");
			}
			ReadIndex += 4;

			if (BitConverter.ToSingle(bin, ReadIndex) != -1f)
			{
				Debug.LogError(sc.ScriptNo.ToString() + " !! Size!!");
			}
			ReadIndex += 4;

			if (BitConverter.ToSingle(bin, ReadIndex) != -1f)
			{
				Debug.LogError(sc.ScriptNo.ToString() + " !! Size!!");
			}
			ReadIndex += 4;

			if (BitConverter.ToSingle(bin, ReadIndex) != -1f)
			{
				Debug.LogError(sc.ScriptNo.ToString() + " !! Size!!");
			}
			ReadIndex += 4;
		}
	}
	
	// SEの読み込み
	private void ReadSE(ComicScript sc, byte[] bin)
	{
		byte u08_len;

		// Uses the same length-prefixed layout as images, but each name is followed by one extra
		// byte that is skipped, and ".ogg" is removed.
		byte se_cnt = bin[ReadIndex];
		ReadIndex++;

		sc.SECnt = se_cnt;
		
		for (int i = 0; i < sc.SECnt; i++)
		{
			u08_len = bin[ReadIndex];
			ReadIndex++;
			string file_name = Encoding.ASCII.GetString(bin, ReadIndex, u08_len);

			file_name = file_name.Replace(".ogg", null);

			sc.SEFileList.Add(file_name);

			ReadIndex += u08_len;
			
			ReadIndex++;
		}
	}

	/// <summary>
	/// Each entry is a length-prefixed name with ".ogg" removed, followed by nine skipped bytes. An
	/// empty ScriptBGM is added per entry so that BGMList[j] pairs with BGMFileList[j] for
	/// _LoadStart to fill.
	/// </summary>
	private void ReadBGM(ComicScript sc, byte[] bin)
	{
		byte u08_len;
		
		byte bgm_cnt = bin[ReadIndex];
		ReadIndex++;
		
		sc.BGMCnt = bgm_cnt;
		
		for (int i = 0; i < sc.BGMCnt; i++)
		{
			u08_len = bin[ReadIndex];
			ReadIndex++;
			string file_name = Encoding.ASCII.GetString(bin, ReadIndex, u08_len);

			file_name = file_name.Replace(".ogg", null);

			sc.BGMFileList.Add(file_name);
			
			ReadIndex += u08_len;
			
			ScriptBGM scr_bgm = new ScriptBGM();
			
			ReadIndex++;
			ReadIndex += 4;
			ReadIndex += 4;

			sc.BGMList.Add(scr_bgm);
		}
	}

	/// <summary>
	/// One skipped byte comes first, then a 16-bit command count, then for each command a 16-bit
	/// type, a count byte and that many floats. CreateCmd sizes the script before SetScriptCmd
	/// fills slot j.
	/// </summary>
	private void ReadComicData(ComicScript sc, byte[] bin)
	{
		ReadIndex++;
			
		short _cmd = BitConverter.ToInt16(bin, ReadIndex);
		ReadIndex += 2;
			
		sc.CreateCmd(_cmd);
			
		for (int j = 0; j < _cmd; j++)
		{
			short _type = BitConverter.ToInt16(bin, ReadIndex);
			ReadIndex += 2;

			byte _cnt = bin[ReadIndex];
			// A count of 16 or more is logged and limited to 16, and the cursor then advances by
			// 16 floats only.
			if (_cnt >= 16)
			{
				Debug.LogError("ScriptCnt Err!!");
				_cnt = 16;
			}
			float[] _data = new float[_cnt];
			string[] _data_str = null;

			ReadIndex++;
			for (int k = 0; k < _cnt; k++)
			{
				_data[k] = BitConverter.ToSingle(bin, ReadIndex);
				ReadIndex += 4;
			}

			// Types 50 and 54 raise KomaCnt to one past the index in their first value, so a first
			// value of 3 makes KomaCnt at least 4. Type 193 also keeps its first value as text,
			// and types 252 and 68 add their first value to FVTList.
			if (_type == 50)
			{
				if (sc.KomaCnt < (int)_data[0] + 1)
				{
					sc.KomaCnt = (int)_data[0] + 1;
				}
			}
			else if (_type == 51)
			{
			}
			else if (_type == 193)
			{
				_data_str = new string[1];
				_data_str[0] = _data[0].ToString();
			}
			else if (_type == 54)
			{
				if (sc.KomaCnt < (int)_data[0] + 1)
				{
					sc.KomaCnt = (int)_data[0] + 1;
				}
			}
			else if (_type == 252 || _type == 68)
			{
				FVTList.Add((int)_data[0]);
			}

			sc.SetScriptCmd(j, _type, _cnt, _data, _data_str);
		}
	}
#endregion
#endregion

#region SEの制御
	/// <summary>
	/// Marks every slot free without stopping its AudioSource.
	/// </summary>
	private void InitAudioPlayer()
	{
		for(int i = 0 ; i < mAudioPlayerList.Count ; i ++)
		{
			mAudioPlayerList[i].AudioGroup = -1;
			mAudioPlayerList[i].AudioNo = -1;
		}
	}

	public void SetVol(float v)
	{
		for(int i = 0 ; i < mAudioPlayerList.Count ; i ++)
		{
			mAudioPlayerList[i].Player.volume = v;
		}
	}

	/// <summary>
	/// Returns the first free slot; when all slots are busy it logs and returns null, and PlaySE
	/// then plays nothing.
	/// </summary>
	private AudioPlayer SearchAudioPlayer()
	{
		for(int i = 0 ; i < mAudioPlayerList.Count ; i ++)
		{
			if(mAudioPlayerList[i].AudioGroup < 0 || mAudioPlayerList[i].AudioNo < 0)
			{
				return mAudioPlayerList[i];
			}
		}

		Debug.LogError("SearchAudioPlayer Err!!");

		return null;
	}

	/// <summary>
	/// Finds the slot holding the given group/number pair; if two slots hold the same pair, the
	/// first one wins.
	/// </summary>
	private AudioPlayer SearchAudioPlayer(int audio_group , int se_no)
	{
		for(int i = 0 ; i < mAudioPlayerList.Count ; i ++)
		{
			if(mAudioPlayerList[i].AudioGroup == audio_group && mAudioPlayerList[i].AudioNo == se_no)
			{
				return mAudioPlayerList[i];
			}
		}

		Debug.LogError("SearchAudioPlayer Err!! " + audio_group + " " + se_no);
		
		return null;
	}

	/// <summary>
	/// The effect starts with PlayOneShot, and the slot stays marked until UpdateScript sees
	/// isPlaying turn false or StopSE or StopAllSE clears it.
	/// </summary>
	public void PlaySE(int audio_group, int se_no, AudioClip se)
	{
		AudioPlayer ap = SearchAudioPlayer();
		if(ap != null)
		{
			ap.AudioGroup = audio_group;
			ap.AudioNo = se_no;
			ap.Player.PlayOneShot(se);
		}
	}

	/// <summary>
	/// Stop halts everything on that slot's AudioSource and frees the slot; an unknown pair is
	/// logged and ignored.
	/// </summary>
	public void StopSE( int audio_group , int se_no )
	{
		AudioPlayer ap = SearchAudioPlayer(audio_group, se_no);
		if(ap != null)
		{
			ap.Player.Stop();
			ap.AudioGroup = -1;
			ap.AudioNo = -1;
		}
	}

	/// <summary>
	/// When no slot holds the pair, ap is null, an error is logged and the result is false.
	/// </summary>
	public bool IsSEPlay( int audio_group , int se_no , out AudioPlayer ap )
	{
		ap = SearchAudioPlayer(audio_group, se_no);
		if(ap != null)
		{
			return ap.Player.isPlaying;
		}
		
		return false;
	}

	public void StopAllSE()
	{
		for(int i = 0 ; i < mAudioPlayerList.Count ; i ++)
		{
			mAudioPlayerList[i].Player.Stop();
			mAudioPlayerList[i].AudioGroup = -1;
			mAudioPlayerList[i].AudioNo = -1;
		}
	}

	/// <summary>
	/// The BGM methods forward to cGameMgr, and PlayComicBGM always passes -1 as the last argument.
	/// </summary>
	public void PlayComicBGM(int bgm_no, BGM bgm, bool is_loop, float vol)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayBGM (bgm_no, bgm, is_loop, vol, -1f);
	}

	public void ChangeBGMVol(int bgm_no, float to, float t)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.ChangeBGMVol(bgm_no, to, t);
	}

	public bool IsBGMPlay(int bgm_no)
	{
		return SingletonMonoBehaviour<cGameMgr>.Instance.IsBGMPlay(bgm_no);
	}

	public void StopComicBGM(int bgm_no, float fade_time)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.StopBGM (bgm_no, fade_time);
	}
#endregion

	/// <summary>
	/// Forwards the camera to the script engine.
	/// </summary>
	public void UpdateCam(Camera cam)
	{
		mScriptEngine.UpdateCam (cam);
	}
}
