using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The inspector's [Button] tools, pressed through the start as Unity's inspector presses them.
/// </summary>
public class InspectorTest
{
	static Player Booted(Action<string> prepare = null)
	{
		var player = Game.Boot(prepare);
		Assert.True(player.RunUntil(() => cGameMgr.Instance.IsInit, 600));
		return player;
	}

	// presses the button between frames, as the start's --press does (host/Inspector.cs)
	static void Press(string target) => Inspector.Press(target);

	[Fact]
	public void SaveWritesAPatchFileThatHoldsThisFoldersPathAndNoOther()
	{
		Booted();
		Press("Encry.Save");
		string patch = Path.Combine(Game.Folder, "D5PatchSub000.dat");
		Assert.True(PathCheck(patch));
		Assert.Equal("DEN5_PATCH000", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(patch), 0, 13));

		// the same file in another game folder is refused
		Booted(folder => File.Copy(patch, Path.Combine(folder, "D5PatchSub000.dat")));
		Assert.False(PathCheck(Path.Combine(Game.Folder, "D5PatchSub000.dat")));
	}

	[Fact]
	public void ThePathCheckAcceptsThisFolderWhateverTheKey()
	{
		Booted();
		var encry = new GameObject("Encry").AddComponent<Encry>();
		foreach (byte key in new byte[] { 3, 130, 249 })    // the key Save draws: 3..249
		{
			var file = new MemoryStream();
			encry.WriteEncryPath(new BinaryWriter(file), key);
			file.Position = 0;
			Assert.True(Encry.ReadEncryPath(new BinaryReader(file), key), "key " + key);
		}
	}

	// header (16), key, 7 filler bytes, then the path the key encodes
	static bool PathCheck(string file)
	{
		using (var br = new BinaryReader(File.OpenRead(file)))
		{
			br.ReadBytes(16);
			byte key = br.ReadByte();
			br.ReadBytes(7);
			return Encry.ReadEncryPath(br, key);
		}
	}

	[Fact]
	public void OpenOpensTheCdAudioDevice()
	{
		Booted();
		string log = Game.Logged(() => Press("CDAudio.Open"));
		Assert.Contains("Error: 0The specified command was carried out.", log);
	}

	[Fact]
	public void TableButtonsReadTheTablesAgainAndUnlockButtonsSetTheSaveFlags()
	{
		Booted(folder =>
		{
			string tbl = Path.Combine(folder, "Demo_GameData", "tex_tbl");
			File.WriteAllText(Path.Combine(tbl, "tex_tbl.txt"), "Count:\t1\nbody_h2000\t1\t1\ttrain_tex\n");
			File.WriteAllText(Path.Combine(tbl, "mat_tbl.txt"), "Count:\t1\nbody_h2000\t0\t0\t2\tbody_h2000\t-\t-\t0.5\t0.5\t1\t1\t1\t1\t1\t0\t0\t0\t1\t1\t1\n");
			File.WriteAllText(Path.Combine(tbl, "body_color.txt"), "H2000\t1\t2\nbody_h2000\tbody_h2000\tbody_h2000_emi\n");
		});
		var mm = UnityEngine.Object.FindObjectOfType<MaterialMgr>();
		Assert.Equal(new[] { 1, 1, 1 }, new[] { mm.mTexTbl.Count, mm.mMatTbl.Count, mm.mBodyColor.Count });
		Press("MaterialMgr.OpenTexTbl");
		Press("MaterialMgr.OpenMatTbl");
		Press("MaterialMgr.OpenBodyColor");
		// each press reads its table once more, appending its rows
		Assert.Equal(new[] { 2, 2, 2 }, new[] { mm.mTexTbl.Count, mm.mMatTbl.Count, mm.mBodyColor.Count });
		Assert.Equal("body_h2000_emi", mm.mBodyColor[1].mBodyMat[0].mBodyTexList[0].emi_tex);

		var mgr = cGameMgr.Instance;
		var info = UnityEngine.Object.FindObjectOfType<InfoMsgMgr>();
		info.Org = Define.eOrg.E233;
		info.Story = Define.eStory.eTQ5050;
		Assert.False(mgr.mSaveData.IsUseTrain((int)Define.eOrg.E233));
		Assert.False(mgr.mSaveData.IsOpenStory(Define.eStory.eTQ5050));
		Press("InfoMsgMgr.AddTrain");
		Press("InfoMsgMgr.OpenStory");
		Assert.True(mgr.mSaveData.IsUseTrain((int)Define.eOrg.E233));
		Assert.True(mgr.mSaveData.IsOpenStory(Define.eStory.eTQ5050));
	}

	[Fact]
	public void DebugCutInLoadsItsFaceStartsWithItsTextAndEnds()
	{
		var player = Booted();
		var fvt = cGameMgr.Instance.FVTMgr;
		fvt.debug_fvt_list.Add(0);
		Press("FVT_Mgr.DebugLoadStart");
		Assert.True(player.RunUntil(() => fvt.SearchFVT(0) != null, 60));
		var cut = fvt.SearchFVT(0);
		Assert.Equal(new Vector2(64, 64), cut.FaceSize);    // fvt_data gives no size: face000.png's own

		Press("FVT_Mgr.DebugStart");
		Assert.True(cut.gameObject.activeSelf && cut.ChkFlg(FVT_Mgr.FTV_FLG_START));
		Assert.True(cGameMgr.Instance.mMsgWnd.ShowFlg);

		Press("FVT_Mgr.DebugEnd");
		Assert.False(cGameMgr.Instance.mMsgWnd.ShowFlg);
		Assert.True(player.RunUntil(() => !cut.gameObject.activeSelf, 60));   // slides out in 0.5 s
	}

	[Fact]
	public void MenuToolsFindAndReadARecordAndAnimateTheBooks()
	{
		var player = MenuTest.ToMenu();
		var mgr = cGameMgr.Instance;

		mgr.SelTrain = new[] { Define.eOrg.TQ5050 };
		Assert.True(mgr.SaveRecord(1, 23.5f));    // as the race's record window saves it
		Press("MenuSceneMgr.search_record");
		var found = (System.Collections.Generic.List<string>)typeof(MenuSceneMgr)
			.GetField("RecordList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(mgr.mMenuSceneMgr);
		mgr.mMenuSceneMgr.RecName = Path.GetFileName(Assert.Single(found));
		Assert.Contains("train:" + (int)Define.eOrg.TQ5050 + " min:1 sec:23.5", Game.Logged(() => Press("MenuSceneMgr.read_record")));

		var book = UnityEngine.Object.FindObjectOfType<BookIcon>();
		Press("BookIcon.Hide");
		player.Run(player.Frame + 40);
		Assert.Equal(Vector3.zero, book.ScaleObject[0].transform.localScale);
		Press("BookIcon.Show");
		player.Run(player.Frame + 70);
		Assert.Equal(Vector3.one * book.Book_Size, book.ScaleObject[0].transform.localScale);

		var tree = UnityEngine.Object.FindObjectOfType<UIInputTree>();
		Press("UIInputTree.SearchPanel");
		Assert.Equal(tree.GetComponentsInChildren<UIPanel>(), tree.ChildPanel);
	}

	[Fact]
	public void SaveRecordInARaceWritesTheRaceTime()
	{
		RaceTest.ToRace();
		var ui = cGameMgr.Instance.TrainUI;
		ui.Time_Min = 2;
		ui.Time_Sec = 5.25f;
		Press("TrainUI.SaveRecord");
		string file = Directory.GetFiles(Path.Combine(Game.Folder, "Record"), "*.rec").Single();
		int min = -1, train = -1;
		float sec = -1;
		Assert.True(cGameMgr.Instance.LoadRecord(Path.GetFileName(file), ref min, ref sec, ref train));
		Assert.Equal((2, 5.25f), (min, sec));
	}

	[Fact]
	public void StageAndSceneToolsRunOnTheOpeningsStage()
	{
		var player = Booted();
		var mgr = cGameMgr.Instance;
		Assert.True(player.RunUntil(() => mgr.mRailMgr.RailList.Count > 0 && UnityEngine.Object.FindObjectOfType<TrainTrack>() != null, 1200));

		var notch = UnityEngine.Object.FindObjectOfType<NotchInfo>();
		notch.MaxSpeed[0] = 120f;
		Press("NotchInfo.Math");
		Assert.Equal(mgr.DSpeed(120f), notch.max_speed[0]);

		var org = UnityEngine.Object.FindObjectOfType<TrainOrg>();
		int dir = org.Dir;
		Press("TrainOrg._setdir");
		Assert.Equal(-dir, org.Dir);
		Press("TrainOrg._setdir");

		var staff = UnityEngine.Object.FindObjectOfType<StaffName>();
		staff.NameLabel.width = 200;
		Press("StaffName.UpdatePos");
		Assert.Equal(-100f, staff.StaffLabel.transform.localPosition.x);

		// the track editor, put on a train's track as a developer puts it in the editor
		var editer = new GameObject("TrackEditer").AddComponent<TrackEditer>();
		var track = editer.mTrack = UnityEngine.Object.FindObjectOfType<TrainTrack>();
		var wheel = track.FrontWheel;
		while (wheel.ParentWheel != null) wheel = wheel.ParentWheel;
		editer.len = 2f;
		Press("TrackEditer._move");
		Assert.Same(mgr.mRailMgr.GetRailLine(0, 0), wheel.NowRail);
		Assert.Equal(2f, wheel.WheelPos.localPosition.z);

		editer.StartPos = new GameObject("From");
		editer.EndPos = new GameObject("To");
		editer.EndPos.transform.position = new Vector3(3, 4, 0);
		Press("TrackEditer._chk_len");
		Assert.Equal(5f, editer.Len);

		editer.rail_len = 1f;
		var behind = track.FrontWheel.GetRailPos(1f);
		var (line, at) = (behind.r, behind.p);
		Press("TrackEditer._chk_rail_len");
		Assert.Same(line, track.FrontWheel.PrevWheel.NowRail);
		Assert.Equal(at, track.FrontWheel.PrevWheel.WheelPos.localPosition.z);

		Press("TrackEditer._setdir");
		Assert.Equal(-1, track.Dir);

		var cam = cGameMgr.Instance.mComicMgr.mScriptEngine.mScriptCam;
		cam.DebugPos = new Vector3(1, 2, 3);
		cam.DebugTargetPos = new Vector3(4, 5, 6);
		Press("ScriptCam._SetCamPos");
		Press("ScriptCam._SetTargetPos");
		Assert.Equal(cam.DebugPos, cam.KoteiCamTrans.localPosition);
		Assert.Equal(cam.DebugTargetPos, cam.KoteiCamTargetTrans.localPosition);

		// the missile effect is made, its fade-in set; it shows as the script camera runs (ScriptEngine.UpdateCam)
		var engine = cGameMgr.Instance.mComicMgr.mScriptEngine;
		Press("ScriptEngine._Takmis");
		Assert.NotNull(engine.mCamFrontTakmis);

		// clears the stage: rails and models
		Press("RailMgr.__Init");
		Assert.Empty(mgr.mRailMgr.RailList);
		Assert.Null(UnityEngine.Object.FindObjectOfType<Rail>());
	}

	[Fact]
	public void BodyModelToolsOpenTheDoorSwitchTheLightsFetchTheWheelMaterialsAndSetTheHeadCarAgain()
	{
		var player = Booted();
		var mgr = cGameMgr.Instance;
		// the opening's ten trains, drawn again as its loop draws them until they hold the H4050 and the TQ300
		Func<bool> built = () => !mgr.WaitOP && mgr.CreatedOPTrainCnt == 10 && mgr.mTrainOrg.All(o => o.IsCreateComp);
		Assert.True(player.RunUntil(built, 1200));
		while (!mgr.SelTrain.Contains(Define.eOrg.H4050) || !mgr.SelTrain.Contains(Define.eOrg.TQ300))
		{
			mgr.ReCreateOPTrain();
			Assert.True(player.RunUntil(built, 1200));
		}
		TrainOrg Org(Define.eOrg o) => mgr.mTrainOrg[Array.IndexOf(mgr.SelTrain, o)];

		string log = Game.Logged(() =>
		{
			// the H4050 woken as a script wakes a train: its lead car's front door swings open in 1 s, and shut again
			Org(Define.eOrg.H4050).Sleep(false);
			var h4050 = (H4050Body)Org(Define.eOrg.H4050).BodyList[0].mTrainBodyData;
			Press("H4050Body._FrontDoorOpen");
			player.Run(player.Frame + 70);
			Assert.Equal(-85f, mgr.NormAngle(h4050.FrontDoorRot.localEulerAngles).y, 3);
			Press("H4050Body._FrontDoorClose");
			player.Run(player.Frame + 70);
			Assert.Equal(0f, mgr.NormAngle(h4050.FrontDoorRot.localEulerAngles).y, 3);

			// a light is put out and lit again: its power heads for 0, then for 1 (it shows as the light camera draws it)
			var light = UnityEngine.Object.FindObjectOfType<FlashObject>();
			var power = typeof(FlashObject).GetField("LightPow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			Press("FlashObject.hide_light");
			Assert.Equal(0f, ((cListInter)power.GetValue(light)).GetLast());
			player.Run(player.Frame + 30);
			Press("FlashObject.show_light");
			Assert.Equal(1f, ((cListInter)power.GetValue(light)).GetLast());

			// the wheel smoke takes its meshes' materials as they are now: the renderer's own copies
			var smoke = UnityEngine.Object.FindObjectOfType<WheelSmoke>();
			var mesh = smoke.mMesh[0];
			mesh.sharedMaterials = new[] { mesh.sharedMaterial, new Material(Shader.Find("Standard")) };
			Press("WheelSmoke.GetMaterial");
			Assert.Equal(mesh.materials, smoke.FireUV);
			Assert.Equal(2, smoke.FireUV.Length);

			// the wheel fire beside it hides itself until started; started, it takes its meshes' materials the same way
			var fire = smoke.transform.parent.GetComponentsInChildren<Wheel_Fire>(true)[0];
			Assert.False(fire.gameObject.activeSelf);
			fire.gameObject.SetActive(true);
			fire.Init();
			mesh = fire.mMesh[0];
			mesh.sharedMaterials = new[] { mesh.sharedMaterial, new Material(Shader.Find("Standard")) };
			Press("Wheel_Fire.GetMaterial");
			Assert.Equal(mesh.materials, fire.FireUV);
			Assert.Equal(2, fire.FireUV.Length);

			// the TQ300's head car (car 1, turned round) woken and put out of place; Init, pressed on that car, sets it
			// again
			var tq300 = Org(Define.eOrg.TQ300);
			var head = tq300.BodyList[1];
			head.Sleep(false);
			var data = (TQ300Body)head.mTrainBodyData;
			data.transform.localRotation = Quaternion.identity;
			head.FJ.transform.localPosition = Vector3.zero;
			data.Bridgh_Obj.SetActive(true);
			tq300.BodyList[0].mTrainBodyData.BackHolo.TargetHolo = null;
			data.gameObject.name = "TQ300Head";
			Press("TQ300Body.Init@TQ300Head");
			Assert.Equal(180f, data.transform.localEulerAngles.y, 3);
			Assert.Equal(new Vector3(0f, 0f, data.FJOffset), head.FJ.transform.localPosition);
			Assert.False(data.Bridgh_Obj.activeSelf);
			Assert.Same(data.BackHolo, tq300.BodyList[0].mTrainBodyData.BackHolo.TargetHolo);
		});
		Assert.DoesNotContain("Exception", log);
	}
}
