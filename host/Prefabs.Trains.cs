// The prefabs a stage and its trains are built from, as blank placeholders: rail pieces with the joint chain and
// line markers Rail and JointMdl look up, train sets and their parts (bodies, each train's body model with its own
// body class, bogies, track models, pantographs) with the objects and lengths the train code measures, and the
// helpers a train or a stage makes.
using System;
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		// a rail piece: joints in a chain (Bone, Bone.001, ...) SegmentLength apart, under each joint one marker a
		// line ("R" + line * 100 + joint), the lines LineGap apart
		public const int RailJoints = 5;
		public const float SegmentLength = 10f;
		public const int RailLines = 2;
		public const float LineGap = 4f;

		// a car: bogies BogieGap apart, couplers CouplerGap beyond them
		const float BogieGap = 14f;
		const float CouplerGap = 3f;

		// every train of select_list, as any of them can be opened and chosen (train_org_data has their tables)
		static readonly string[] TrainNames = { "H2000", "X200", "H4050", "H7011", "E233", "H8200", "TQ5050", "TQ5000", "TQ9001", "TQ300", "TQ8500",
			"Pano", "Mu2000", "T50000", "T200", "DRC", "H2800", "H9000", "KQ21XX", "JR2000", "Rapit", "K8000", "Arban21000R", "H8008",
			"KQ2199", "H2300", "JR223", "K800", "H7001", "K80", "Yuri", "AE86", "Deki", "MIZ1000" };

		static partial void RegisterTrains()
		{
			// stage
			Add<MdlInfo>("prefab/MdlInfo");
			EngineLoop.RegisterResource("prefab/rail00", () => RailPiece("rail00"));

			// trains and their parts (loaded by cAssetLoader.LoadAsync as ToAsset/mdl/<name>)
			foreach (var name in TrainNames)
			{
				EngineLoop.RegisterResource("ToAsset/mdl/" + name, () => TrainSet(name));
			}
			EngineLoop.RegisterResource("mdl/TrainOrgBase", () => TrainSet("TrainOrgBase"));
			EngineLoop.RegisterResource("ToAsset/mdl/Body", () => Body("Body"));
			// each train's body model (TrainOrgInfo.BodyMdlList), carrying the train's own body class
			foreach (var name in TrainNames)
			{
				string n = name + "BodyMdl";
				var org = (Define.eOrg)Enum.Parse(typeof(Define.eOrg), name);
				EngineLoop.RegisterResource("ToAsset/mdl/" + n, () => BodyMdl(n, org));
			}
			EngineLoop.RegisterResource("ToAsset/mdl/Panta", () => PantaSet("Panta"));
			EngineLoop.RegisterResource("ToAsset/mdl/Track", () => Track("Track"));
			foreach (var mdl in new[] { "TrackMdl", "LowTrackMdl" })
			{
				EngineLoop.RegisterResource("ToAsset/mdl/" + mdl, () => TrackMdl(mdl));
			}

			// what building a train makes; CamTarget: a wheel that runs ahead of a car for the camera to look at: made asleep, as TrainBody wakes the drift
			// one (ToCamTarget) only while it drifts
			EngineLoop.RegisterResource("Prefab/CamTarget", () =>
			{
				var w = Wheel("CamTarget", null, true);
				w.gameObject.SetActive(false);
				return w.gameObject;
			});
			EngineLoop.RegisterResource("Prefab/TrainCamPos", TrainCamPos);
			EngineLoop.RegisterResource("Prefab/LengthChecker", LengthChecker);
			EngineLoop.RegisterResource("Prefab/TrackSpring", () =>
			{
				var s = Blank.Make<TrackSpring>("TrackSpring", null);
				s.LookPos = Blank.Obj("LookPos", s.transform).transform;
				return s.gameObject;
			});
			Add<DissolveBox>("Prefab/DissolveBox", "mBox");
			Add<YakeiDoom>("Prefab/TQ_Yakei", "*");

			// what building a stage makes: event and station zones on the rails
			EngineLoop.RegisterResource("Prefab/EventChecker", () => Checker<EventChecker>("EventChecker"));
			EngineLoop.RegisterResource("Prefab/StationChecker", () => Checker<StationChecker>("StationChecker"));
		}

		static Transform Node(string name, Transform parent, float z = 0f, float x = 0f, float y = 0f)
		{
			var t = Blank.Obj(name, parent).transform;
			t.localPosition = new Vector3(x, y, z);
			return t;
		}

		// ------------------------------------------------------------------ stage
		static GameObject RailPiece(string name)
		{
			var rail = Blank.Make<Rail>(name, null);
			Transform parent = rail.transform;
			for (int j = 0; j < RailJoints; j++)
			{
				var joint = Node(j == 0 ? "Bone" : "Bone." + j.ToString("D3"), parent, j == 0 ? 0f : SegmentLength);
				if (j == 0) rail.BaseJoint = joint;
				for (int line = 0; line < RailLines; line++)
					Node("R" + (line * 100 + j).ToString("D3"), joint, 0f, (line - (RailLines - 1) * 0.5f) * LineGap);
				parent = joint;
			}
			return rail.gameObject;
		}

		static GameObject Checker<T>(string name) where T : HitChecker
		{
			var c = Blank.Make<T>(name, null);
			c.mBox = c.gameObject.AddComponent<BoxCollider>();
			c.mBox.m_Size = new Vector3(12f, 10f, 8f);
			c.mBox.m_IsTrigger = true;
			return c.gameObject;
		}

		// ------------------------------------------------------------------ trains
		// a train set: TrainOrg with its battle state and the part lists (per car: body, body model, pantograph;
		// per bogie: track and track model, two bogies a car)
		static GameObject TrainSet(string org)
		{
			var t = Blank.Make<TrainOrg>(org, null);
			var btl = t.gameObject.AddComponent<BtlTrain>();
			var info = t.gameObject.AddComponent<TrainOrgInfo>();
			t.mBtlTrain = btl;
			btl.OrgInfo = info;
			// driven by hand (the notch follows the torque, TrainOrg.SpeedAdd); the CPU and the opening set their own
			btl.m_Controll = BtlTrain.eControll.eMT;
			Define.eOrg e;
			info.Org = Enum.TryParse(org, out e) ? e : Define.eOrg.H2000;
			// the diesel set shows five cars (TrainOrg.To920, TrainUI's icons)
			int cars = info.Org == Define.eOrg.H4050 ? 5 : 2;
			info.OrgCnt = cars;
			info.BodyList = new[] { "Body" };
			info.BodyMdlList = new[] { info.Org + "BodyMdl" };
			info.PantaList = new[] { "Panta" };
			info.BodyIndexList = new int[cars];
			info.BodyMdlIndexList = new int[cars];
			info.PantaIndexList = new int[cars];
			for (int i = 1; i < cars; i++) info.PantaIndexList[i] = -1;
			info.TrackIndexList = new int[cars * 2];
			info.TrackMdlIndexList = new int[cars * 2];
			t.BodyList = new TrainBody[0];
			// the cars' collision boxes move with the set as one body, so cars of a set do not hit each other
			t.gameObject.AddComponent<Rigidbody>();
			return t.gameObject;
		}

		// a car: the body's frame, the bogie and coupler points it measures, camera points, the curve checker
		static GameObject Body(string name)
		{
			var b = Blank.Make<TrainBody>(name, null);
			var root = b.transform;
			b.BodyPos = Blank.Obj("BodyPos", root);
			var pos = b.BodyPos.transform;
			b.BodyDir = Node("BodyDir", pos);
			b.BodyRotZ = Node("BodyRotZ", b.BodyDir);
			b.MdlTree = Blank.Obj("MdlTree", b.BodyRotZ);
			b.PantaTree = Node("PantaTree", b.MdlTree.transform, BogieGap * 0.5f, 0f, 4f).gameObject;
			b.FT = Node("FT", pos, BogieGap * 0.5f).gameObject;
			b.BT = Node("BT", pos, -BogieGap * 0.5f).gameObject;
			b.FJ = Node("FJ", pos, BogieGap * 0.5f + CouplerGap).gameObject;
			b.BJ = Node("BJ", pos, -BogieGap * 0.5f - CouplerGap).gameObject;
			b.FW_FJ = CouplerGap;
			b.BW_BJ = CouplerGap;
			b.BodyTopPos = Node("BodyTopPos", pos, BogieGap * 0.5f + CouplerGap);
			b.BodyLastPos = Node("BodyLastPos", pos, -BogieGap * 0.5f - CouplerGap);
			b.NormCamPos = Node("NormCamPos", pos, -25f, 0f, 6f);
			b.BodyUpCam = Node("BodyUpCam", pos, -10f, 0f, 12f);
			b.DriverCamPos = Node("DriverCamPos", pos, BogieGap * 0.5f + 2f, 0f, 2.5f);
			b.TrackCol = Blank.Make<TrackOutCollider>("TrackCol", root);
			b.TrackCol.gameObject.layer = TrackColLayer;
			b.TrackCol.Col = Blank.Make<BoxCollider>("Col", b.TrackCol.transform);
			b.TrackCol.Col.m_Size = new Vector3(3f, 2f, 1f);
			b.TrackCol.Col.gameObject.layer = TrackColLayer;
			b.TrackCol.ColR = Node("ColR", b.TrackCol.Col.transform, 0f, 1.5f);
			b.TrackCol.ColL = Node("ColL", b.TrackCol.Col.transform, 0f, -1.5f);
			b.DriftEndCall_LenChk = LengthChecker().GetComponent<LengthChecker>();
			b.DriftEndCall_LenChk.transform.parent = root;
			return b.gameObject;
		}

		// the layer the curve checkers' boxes are on (TrackOutCollider casts against its own layer only)
		const int TrackColLayer = 30;

		// a body model: the train's body class (TrainBodyData itself where the train has none) with what that class
		// looks up, the car's collision box (TrainCollision, moved by physics), its head light (a FlashObject the
		// light camera draws), other lights and rain as blanks
		static GameObject BodyMdl(string name, Define.eOrg org)
		{
			TrainBodyData d;
			// the outer light meshes the class colours by slot (OutLightMat[0..n-1])
			int outLights = 0;
			switch (org)
			{
				case Define.eOrg.H2000:
					d = Blank.Make<H2000Body>(name, null);
					Blank.Wire(d, "FrontBox BackBox BreakeBox");
					outLights = 3;
					break;
				case Define.eOrg.H4050:
					var h4050 = Blank.Make<H4050Body>(name, null);
					// the front door turns about its hinge at the car's front
					h4050.FrontDoorRot = Node("FrontDoorRot", h4050.transform, BogieGap * 0.5f + CouplerGap, 0.8f, 1.5f);
					d = h4050;
					outLights = 3;
					break;
				case Define.eOrg.H7011:
					d = Blank.Make<H7011Body>(name, null);
					Blank.Wire(d, "BodyNo");
					outLights = 4;
					break;
				case Define.eOrg.E233:
					d = Blank.Make<E233Body>(name, null);
					Blank.Wire(d, "BodyNo RinkaiObj");
					outLights = 5;
					break;
				case Define.eOrg.H8200:
					d = Blank.Make<H8200Body>(name, null);
					Blank.Wire(d, "Wing");
					outLights = 9;
					break;
				case Define.eOrg.TQ5050:
					d = Blank.Make<TQ5050Body>(name, null);
					Blank.Wire(d, "SIDE_LED_J SIDE_LED_E Logo YellowLine Side515R KaeruWave TKK Kaeru_No HikarieRap Hikarie_No HikarieRap2 Hikarie_No2 BodyNo2");
					outLights = 2;
					break;
				case Define.eOrg.TQ5000:
					d = Blank.Make<TQ5000Body>(name, null);
					outLights = 4;
					break;
				case Define.eOrg.TQ9001:
					var tq9001 = Blank.Make<TQ9001Body>(name, null);
					Blank.Wire(tq9001, "BodyNo");
					TwoSlots(tq9001.BodyNo);
					d = tq9001;
					outLights = 3;
					break;
				case Define.eOrg.TQ300:
					var tq300 = Blank.Make<TQ300Body>(name, null);
					Blank.Wire(tq300, "Bridgh_Obj MeshTexList[1].Target");
					// the head car sets its front coupler to FJOffset: where the car's own is
					tq300.FJOffset = BogieGap * 0.5f + CouplerGap;
					d = tq300;
					outLights = 5;
					break;
				case Define.eOrg.TQ8500:
					var tq8500 = Blank.Make<TQ8500Body>(name, null);
					Blank.Wire(tq8500, "BodyNo FrontRedLine IzuObj ChichibuObj JakaltaObj");
					TwoSlots(tq8500.BodyNo);
					d = tq8500;
					outLights = 3;
					break;
				case Define.eOrg.MIZ1000:
					d = Blank.Make<MIZ1000Body>(name, null);
					Blank.Wire(d, "BodyNo");
					outLights = 3;
					break;
				default:
					d = Blank.Make<TrainBodyData>(name, null);
					break;
			}
			var root = d.transform;
			// the model sits on the car's frame as it is (the classes shift it by fBodyOffset)
			d.fBodyOffset = 0f;
			d.BodyOffset = Node("BodyOffset", root);
			d.mBodyMat = Blank.Make<BodyMat>("BodyMat", root);
			d.mBodyMat.Target = Blank.Obj("Target", d.mBodyMat.transform);
			var col = Blank.Make<TrainCollision>("Col", d.BodyOffset);
			var box = col.gameObject.AddComponent<BoxCollider>();
			box.m_Size = new Vector3(2.8f, 3.6f, BogieGap + CouplerGap * 2f - 0.6f);
			box.m_Center = new Vector3(0f, 1.8f, 0f);
			col.mCollider = box;
			d.ColList = new[] { col };
			d.RainSplushTransform = Node("RainSplush", root, BogieGap * 0.5f + CouplerGap);
			d.mRainSplushChecker = Blank.Make<ObjLengthChecker>("RainSplushChecker", root);
			d.mBodyAudio = Blank.Make<AudioSource>("BodyAudio", root);
			d.FireTree = Node("FireTree", root);
			Blank.Wire(d, "FireLight D37_Decal D39_Decal D37_Smoke D39_Smoke");
			d.mFlashObject = new[] { Light("HeadLight", root, BogieGap * 0.5f + CouplerGap) };
			if (outLights > 0)
			{
				Blank.Wire(d, "OutLightMesh[" + outLights + "]");
				d.MatIndex = new int[outLights];
			}
			// the body classes join the car ahead's back gangway, coupler and hoses to this car's
			if (org != Define.eOrg.X200)
			{
				Blank.Wire(d, "BackHolo.* BackRen.* BackL_Hose.* BackR_Hose.*");
				foreach (var h in new[] { d.BackHolo, d.BackRen, d.BackL_Hose, d.BackR_Hose })
					h.transform.localPosition = new Vector3(0f, 0f, -BogieGap * 0.5f - CouplerGap);
			}
			return d.gameObject;
		}

		// a number plate textured in two material slots (the end cars' front number and the side one)
		static void TwoSlots(MeshRenderer r) => r.sharedMaterials = new[] { r.sharedMaterial, Blank.Mat(r.name + "1") };

		// a light: its flare sprite, the frame it turns to the camera and its reflection line
		static FlashObject Light(string name, Transform parent, float z)
		{
			var f = Blank.Make<FlashObject>(name, parent);
			f.transform.localPosition = new Vector3(0f, 1.5f, z);
			f.tCamDir = Node("CamDir", f.transform);
			f.Ref = Blank.Make<LineRenderer>("Ref", f.transform);
			var image = Blank.Make<SpriteRenderer>("Flash", f.transform);
			var flash = image.gameObject.AddComponent<FlashObjectData>();
			flash.Image = image;
			f.FlashList = new[] { flash };
			return f;
		}

		// a pantograph set: one pantograph on the car's front bogie
		static GameObject PantaSet(string name)
		{
			var p = Blank.Make<PantaData>(name, null);
			p.PantaPos = new[] { Blank.Obj("PantaPos", p.transform) };
			p.TrackIndex = new[] { 0 };
			p.ChangeLayerList.Add(Blank.Make<MeshRenderer>("Mesh", p.transform));
			return p.gameObject;
		}

		// a wheel following the rail markers: the wheel sits on the marker it is on and looks at the next one,
		// WheelPos runs along that segment and carries the points that ride with it
		static TrainWheel Wheel(string name, Transform parent, bool camTarget = false)
		{
			var w = Blank.Make<TrainWheel>(name, parent);
			w.WheelPos = Node("WheelPos", w.transform);
			w.FW_Pos = Node("FW_Pos", w.WheelPos);
			w.CamPos = Node("CamPos", w.WheelPos, 0f, 0f, 2f);
			w.CamTargetFlg = camTarget;
			return w;
		}

		// a bogie: a front wheel pair and a back one WheelBase behind, the bogie's frame riding on the front one
		const float WheelBase = 2.2f;

		static GameObject Track(string name)
		{
			var t = Blank.Make<TrainTrack>(name, null);
			var root = t.transform;
			t.BackTrackLength = BogieGap;
			var fw = Wheel("FW", root);
			var bw = Wheel("BW", root);
			fw.WheelLength = WheelBase;
			fw.PrevWheel = bw;
			bw.ParentWheel = fw;
			fw.ParentTrack = t;
			bw.ParentTrack = t;
			var mc = Blank.Make<MatCenter>("MatCenter", bw.WheelPos);
			mc.Look = fw.WheelPos;
			mc.Rot = Node("Rot", mc.transform);
			mc.Pos = Node("Pos", mc.Rot);
			bw.mMatCenter = mc;
			t.FrontWheel = fw;

			t.BasePos = Node("BasePos", root);
			t.BodyPos = Node("BodyPos", fw.WheelPos);
			var body = t.BodyPos;
			t.Rot = Node("Rot", body);
			t.TrackJump = Node("TrackJump", t.Rot);
			t.TrackJumpRot = Node("TrackJumpRot", t.TrackJump);
			t.JumpYOffset = Node("JumpYOffset", t.TrackJumpRot);
			t.MdlTree = Blank.Obj("MdlTree", t.JumpYOffset);
			t.G_Suspension = Node("G_Suspension", t.Rot);
			t.LWPos = Node("LWPos", t.Rot);
			t.RWPos = Node("RWPos", t.LWPos);
			t.tR = Node("tR", t.RWPos);
			t.LW = Node("LW", t.Rot);
			t.RW = Node("RW", t.Rot);
			t.OutBone = Node("OutBone", t.Rot);
			t.JointPos = Node("JointPos", body, -CouplerGap);
			t.CenterRot = Blank.Obj("CenterRot", body);
			t.CenterPos = Blank.Obj("CenterPos", t.CenterRot.transform);
			t.FrontTrackPos = Blank.Obj("FrontTrackPos", t.CenterRot.transform);
			t.TrackHightObject = Node("TrackHight", body, 0f, 0f, 0.5f).gameObject;
			// the drift exits: boxes a line to each side of the front wheel, switched on only while TrainBody casts
			// the neighbouring lines' segments against them
			t.DriftFR = DriftExit("DriftFR", fw.WheelPos, LineGap);
			t.DriftFL = DriftExit("DriftFL", fw.WheelPos, -LineGap);
			t.DriftBR = DriftExit("DriftBR", fw.WheelPos, LineGap);
			t.DriftBL = DriftExit("DriftBL", fw.WheelPos, -LineGap);
			Blank.Wire(t, "HurangeSound BrakeSound");
			return t.gameObject;
		}

		// the layer of the drift exits (TrainBody.ChkDrift casts against the exit's own layer only)
		const int DriftLayer = 29;

		static MeshCollider DriftExit(string name, Transform wheel, float x)
		{
			var m = Blank.Make<MeshCollider>(name, wheel);
			m.transform.localPosition = new Vector3(x, 0f, 0f);
			m.gameObject.layer = DriftLayer;
			m.m_SharedMesh = new Mesh { m_Bounds = new Bounds(Vector3.zero, new Vector3(1.5f, 3f, 1.5f)) };
			m.m_Enabled = false;
			return m;
		}

		// a bogie's model: four spark points (TrackMdlData.Create); the wheels' smoke and fire meshes, whose scripts
		// fetch their materials themselves (no code of the train looks them up)
		static GameObject TrackMdl(string name)
		{
			var m = Blank.Make<TrackMdlData>(name, null);
			m.FireTree = new Transform[4];
			for (int i = 0; i < 4; i++) m.FireTree[i] = Node("FireTree" + i, m.transform, i % 2 == 0 ? 1f : -1f, i < 2 ? -0.8f : 0.8f);
			m.TrackBaseList = new[] { Blank.Obj("TrackBase", m.transform) };
			Blank.Wire(Blank.Make<WheelSmoke>("WheelSmoke", m.transform), "mMesh[1]");
			Blank.Wire(Blank.Make<Wheel_Fire>("Wheel_Fire", m.transform), "mMesh[1]");
			return m.gameObject;
		}

		// ------------------------------------------------------------------ what a train makes
		// the camera rig of a train: pitch, yaw and distance pivots with the free camera at the end
		static GameObject TrainCamPos()
		{
			var c = Blank.Make<TrainCamPos>("TrainCamPos", null);
			c.CamRotY = Blank.Obj("CamRotY", c.transform);
			c.CamRotX = Blank.Obj("CamRotX", c.CamRotY.transform);
			c.CamPosZ = Blank.Obj("CamPosZ", c.CamRotX.transform);
			c.FreeCamPos = Node("FreeCamPos", c.CamPosZ.transform);
			return c.gameObject;
		}

		// measures a distance along its own axis: a turning frame with the target point and its tolerances on it
		static GameObject LengthChecker()
		{
			var l = Blank.Make<LengthChecker>("LengthChecker", null);
			l.tRot = Node("tRot", l.transform);
			l.tPos = Node("tPos", l.tRot);
			l.tMin = Node("tMin", l.tPos);
			l.tMax = Node("tMax", l.tPos);
			l.LerpTarget = Node("LerpTarget", l.transform);
			return l.gameObject;
		}
	}
}
