/*
 * Moves one car of a train formation along rails and shapes how it looks while doing so. The
 * owning TrainOrg hands down a speed each frame through SetSpeed, and TrainBodyUpdate with
 * UpDateBodyParam moves the front and rear TrainTrack objects with it. The visible body is then
 * placed between the tracks and given sway, jumps, tilt, sparks and rain effects. Almost every
 * method reads and rewrites one shared bit-flag set, m_TrainBtlFlg, which records lane changes,
 * drift, one-wheel drift, out-run (R_OUT/L_OUT), clash flight and script states. Lane changes use
 * the spare DriftTrack placed on the target rail, and the real track is blended toward it by
 * m_pLineChangePer. Setup needs InitTrainBody, which sets mParentOrg and mOrgInfo and allocates
 * m_Track, before InitTrackParam and InitRailPos read those fields; car and obstacle contacts come
 * in through BodyHit, BodyStay and BodyExit.
 */
using UnityEngine;
using System.Collections.Generic;

//■■車体3Dオブジェクトクラス■■
//Train3Dに格納
public class TrainBody : MonoBehaviour {
    /// <summary>
    /// Copied from the parent formation's BtlTrain in InitTrainBody. Its pNotch_Info supplies the
    /// jump heights, frame counts, out-run limits and HurikoCnt used throughout this class, so it
    /// must be set before any jump, drift or out-run method runs.
    /// </summary>
    public TrainOrgInfo		mOrgInfo;				//車体の編成情報

	public TrainOrg			mParentOrg;				//親の編成

	public int				m_OrgNo;				//編成の番号
	/// <summary>
	/// The car ahead in the same formation, assigned in InitTrainBody and possibly null. ClashStop
	/// copies its m_Add, or quarters this car's own when it is null. SetDriftTrack uses its drift
	/// joint and hands it this car's front length checker, which it resets when its own rear lane
	/// change ends.
	/// </summary>
	public TrainBody		PrevTrainBody;			//前の車体
	/// <summary>
	/// Filled only once, by CreateChangeLayerList, with this object and every descendant on the
	/// searched layer. ChangeLayer retags exactly these objects, so objects added to the hierarchy
	/// later are not included.
	/// </summary>
	public List<GameObject>	ChangeLayerList = new List<GameObject>();
	public List<GameObject>	LongChangeLayerList = new List<GameObject>();
	public int				m_OuhukuLine;			//往復
	/// <summary>
	/// Index 0 is used as the front track and index 1 as the rear track throughout, because
	/// pTrack(0) and pTrack(1) are addressed directly. The last element's CenterPos places BodyPos.
	/// The class therefore relies on at least two entries.
	/// </summary>
	public TrainTrack[]		m_Track;				//はじめと終わりで同じ配列
	public PantaData		m_Panta;
	/// <summary>
	/// Spare track that stays hidden until SetDriftTrack moves it onto the target rail of a lane
	/// change. The changing real track is blended toward it by m_pLineChangePer, and ChangeLineEnd
	/// hides it again.
	/// </summary>
	public TrainTrack		DriftTrack;
	public TrackSpring		mTrackSpring;			//定着

	public TrainAura		mTrainAura;				//オーラ


	public GameObject		BodyPos;				//車体位置
	public bool				NoBody;					//車体表示フラグ

	public Transform		BodyDir;				//上下SWAY用の軸
	public Transform		BodyRotZ;
	public GameObject		MdlTree;		
	public GameObject		PantaTree;		
	/// <summary>
	/// Direction sign of travel. It multiplies the curvature used for sparks, picks the search
	/// direction in ChkDrift and ChkHitRail, offsets the camera target, and is inverted by
	/// ClashStop through ChangeDir.
	/// </summary>
	public int				Dir = 1;				//車体の向き

	public bool				InitPosFlg;				//初回のRail化フラグ
	public bool				MathLengthFlg;

	/// <summary>
	/// Gaps computed by MathLength from the local z of FJ/FT and BJ/BT, minus half a wheel length.
	/// They are used only to place the two JointPos transforms.
	/// </summary>
	public float			FW_FJ;
	public float			BW_BJ;

	public GameObject		FT;						//前冷慣性
	public GameObject		BT;						//後冷慣性

	public GameObject		FJ;						//前車輪
	public GameObject		BJ;						//後車輪

	public MeshCollider		DriftFR;				//前右出口
	public MeshCollider		DriftFL;				//前左出口
	public MeshCollider		DriftBR;				//後右出口
	public MeshCollider		DriftBL;				//後左出口
	/// <summary>
	/// Scratch hit result that every Physics.Linecast in ChkHitRail reuses.
	/// </summary>
	RaycastHit				DriftHitPos;			//HITPOS

	/// <summary>
	/// Nearest crossing with a neighbouring rail found by the last side search. ChkDrift resets it
	/// to Vector3.zero, and ChkHitRail takes that value to mean that nothing has been hit yet.
	/// </summary>
	public Vector3 ToDriftPos;						//出口にドリフト線
	public RailLine DebugToRail;
	public float DebugToRailPos;
	public Transform		BodyTopPos;
	public Transform		BodyLastPos;
	public Transform		NormCamPos;
	public Transform		BodyUpCam;

	public Transform		DriverCamPos;
	/// <summary>
	/// CamTarget is placed from the current front wheel. ToCamTarget is placed from DriftTrack's
	/// front wheel during a front lane change. CamTargetPos blends the two by the lane-change
	/// progress.
	/// </summary>
	public TrainWheel		CamTarget;
	public TrainWheel		ToCamTarget;

	public TrackOutCollider	TrackCol;
	public TrainBodyData	mTrainBodyData;

	/// <summary>
	/// Countdown that is refreshed to 0.1 on each contact showing hit or fire particles. AmbHitChk
	/// stops the fire particles when it runs out, so they last only while contacts keep arriving.
	/// </summary>
	public float		ChkFireStop;

	/// <summary>
	/// Time left before the window rain returns to level 1. ToNorm_WindowRain only ever lengthens
	/// it, and it counts down only while the high-FPS game flag is set.
	/// </summary>
	float					wnd_rain_norm_time;		//窓の雨を通常に戻す時間
	/// <summary>
	/// While this is positive, ToFly ignores requests. InitPos starts it at 3 and TrainBodyUpdate
	/// counts it down.
	/// </summary>
	float					NoFryTime;				//飛ばない時間
	/// <summary>
	/// Speed term taken from SetSpeed's argument each frame unless the car is clashed, then
	/// multiplied by the private speed factor. ClashStop overwrites it.
	/// </summary>
	public float			m_Add;
	public float			m_Add_Per;
	public float			m_Old_Add_Per;
	/// <summary>
	/// Per-frame speed computed in SetSpeed. The NoTimeScale variants divide it by GameSpeed, and
	/// the _Frame variant also by FramePer. These values drive spark thresholds, bank damping and
	/// particle gating.
	/// </summary>
	public float			m_BodySpeed;
	public float			m_BodySpeedNoTimeScale;
	public float			m_BodySpeedNoTimeScale_Frame;
	public float			SaveSpeed;
	/// <summary>
	/// Distance between the world positions of FJ and BJ, measured once in InitTrainBody.
	/// </summary>
	public float			BodyLength;
	/// <summary>
	/// While positive, the curvature threshold in SetTrackFireFlg drops to -1, so curve sparks are
	/// forced. That method is also where it counts down.
	/// </summary>
	float					m_FireTime;

	//■■■■関数■■■■
	void AddFire_L()
	{
		// Each AddFire helper spawns fire on one side of tracks 0 and 1. Add_FireObj skips a track
		// index beyond the array and the lifted side during a one-wheel drift.
		Add_FireObj(-1, 0);
		Add_FireObj(-1, 1);
	}

	void AddFire_R()
	{
		Add_FireObj(1, 0);
		Add_FireObj(1, 1);
	}

	public float	GetSpeed()						{ return m_BodySpeed; }
	public float	GetSpeedNoTimeScale()			{ return m_BodySpeedNoTimeScale; }
	public float	GetSpeedNoTimeScale_Frame()		{ return m_BodySpeedNoTimeScale_Frame; }

	/// <summary>
	/// Fetches the aura from cGameMgr once. Later calls return early, so Init runs only on the
	/// first call.
	/// </summary>
	public void CreateTrainAura()
	{
		if (mTrainAura != null)
		{
			return;
		}
		mTrainAura = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainAura(this);
		mTrainAura.Init();
	}

	public void SetTrainAura(float alpha, float t)
	{
		if (mTrainAura != null)
		{
			mTrainAura.SetAlpha(alpha, t);
		}
	}

	/// <summary>
	/// Hides or shows the body object and every track in m_Track. DriftTrack is not touched here.
	/// </summary>
	public void SetDraw(bool flg)
	{
		BodyPos.SetActive(flg);
		for (int i = 0; i < m_Track.Length; i++)
		{
			m_Track[i].SetDraw(flg);
		}
	}

	/// <summary>
	/// The body data is put to sleep before the GameObject is deactivated, and woken before it is
	/// reactivated.
	/// </summary>
	public void Sleep(bool flg)
	{
		mTrainBodyData.Sleep(flg);
		gameObject.SetActive(!flg);
	}

	public void SetTrainCol(bool is_active)
	{
		mTrainBodyData.SetTrainCol(is_active);
	}

	public void SetWiper(bool flg)
	{
		mTrainBodyData.SetWiper(flg);
	}

	/// <summary>
	/// Window rain and rain rate are forwarded only while the save data reports rain; otherwise the
	/// call has no effect.
	/// </summary>
	public void SetWindowRain(int rain_pow)
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain())
		{
			mTrainBodyData.SetWindowRain(rain_pow);
		}
	}

	public void SetRainRate(float rate)
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain())
		{
			mTrainBodyData.SetRainRate(rate);
		}
	}

	public void SetRainEvent(EventChecker p)
	{
		mTrainBodyData.mRainBound.Add(p);
	}

	/// <summary>
	/// Keeps the longer of the pending and requested hold times. For example, 0.5 pending and 2
	/// requested gives 2, while 1 requested with 2 pending leaves 2.
	/// </summary>
	void ToNorm_WindowRain(float t)
	{
		if (t > wnd_rain_norm_time)
		{
			wnd_rain_norm_time = t;
		}
	}

	void SetNoFryTime(float t)
	{
		NoFryTime = t;
	}

	/// <summary>
	/// Starts the scripted bank from the current wheel bank, so the visible roll does not jump.
	/// While the flag is set, GetWheelBank returns this curve and MathOutParam derives the wheel
	/// flags from it.
	/// </summary>
	public void SetKatarin(float to, float t, cInter.eInter inter)
	{
		SetBtlFlg(eTrailBtlFlg.eTBF_SCRIPT_KATARIN, true);
		m_ScriptKatarin.Set(inter, GetWheelBank(), to, t);
	}

	/// <summary>
	/// Lane-change progress: 0 on the original rail and 1 on the target rail. After a failed change
	/// SetLineChange runs it back toward 0.
	/// </summary>
	public float GetLineChangePer()
	{
		return m_pLineChangePer.Get();
	}

	/// <summary>
	/// Per-track drift request slots, allocated by InitTrackParam with one entry per track.
	/// </summary>
	DriftParam pDriftParam(int t)
	{
		if (t < 0 || t >= m_Track.Length)
		{
			Debug.LogError("pDriftParam パラメーターが異常です");
		}
		return m_pDriftParam[t];
	}

	/// <summary>
	/// Cached parent-rail index of the front wheel. ChkRailFlg refreshes it when it changes, and
	/// InitPos primes it.
	/// </summary>
	public int GetTopRail()
	{
		return FrontWheeleRail;
	}

	public RailLine GetTopRailLine()
	{
		return pTrack(0).FrontWheel.NowRail;
	}

	/// <summary>
	/// The list is built once. Repeat calls do nothing because the private overload returns when
	/// the list already has entries.
	/// </summary>
	public void CreateChangeLayerList(int search_layer)
	{
		CreateChangeLayerList(ChangeLayerList, search_layer);
	}

	public void CreateLongChangeLayerList(int search_layer)
	{
		CreateChangeLayerList(LongChangeLayerList, search_layer);
	}

	/// <summary>
	/// Besides this body's own list, the pantograph's list is retagged when a pantograph exists.
	/// </summary>
	public void ChangeLayer(int to_layer)
	{
		ChangeLayer(to_layer, ChangeLayerList);
		if (m_Panta != null)
		{
			ChangeLayer(to_layer, m_Panta.ChangeLayerList);
		}
	}

	public void ChangeLongLayer(int to_layer)
	{
		ChangeLayer(to_layer, LongChangeLayerList);
	}

	void CreateChangeLayerList(List<GameObject> list, int search_layer)
	{
		if (list.Count > 0)
		{
			return;
		}
		SearchLayer(gameObject, search_layer, list);
	}

	/// <summary>
	/// Depth-first walk that includes obj itself, so the root is added too when its layer matches.
	/// </summary>
	void SearchLayer(GameObject obj, int search_layer, List<GameObject> list)
	{
		if (obj.layer == search_layer)
		{
			list.Add(obj);
		}
		foreach (Transform child in obj.transform)
		{
			SearchLayer(child.gameObject, search_layer, list);
		}
	}

	void ChangeLayer(int to_layer, List<GameObject> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			list[i].layer = to_layer;
		}
	}

	void ChangeLayer(int to_layer, List<MeshRenderer> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			list[i].gameObject.layer = to_layer;
		}
	}

	/// <summary>
	/// Pushes the new direction to every track, to the drift track and to both camera targets, so
	/// their rail lookups agree with this body.
	/// </summary>
	public void ChangeDir(int dir)
	{
		Dir = dir;
		for (int i = 0; i < m_Track.Length; i++)
		{
			m_Track[i].ChangeDir(dir);
		}
		if (DriftTrack != null)
		{
			DriftTrack.ChangeDir(dir);
		}
		if (CamTarget != null)
		{
			CamTarget.ChangeDir(Dir);
		}
		if (ToCamTarget != null)
		{
			ToCamTarget.ChangeDir(Dir);
		}
	}

	//親の編成作成
    void Awake()
	{
		// Battle parameters are reset first. The up/down and left/right sway curves then get four
		// fixed keyframes and are marked ended, so they stay idle until Set_UpDown or Set_BodyLR
		// restarts them.
		InitBtlParam();

		m_Body_UpDown.Create(4);
		m_Body_UpDown.Set(0, cInter.eInter.eAddSub2, 0, -0.5f, 1);
		m_Body_UpDown.Set(1, cInter.eInter.eAddSub2, 0, +0.3f, 1);
		m_Body_UpDown.Set(2, cInter.eInter.eAddSub2, 0, -0.3f, 1);
		m_Body_UpDown.Set(3, cInter.eInter.eAddSub2, 0,  0.0f, 1);
		m_Body_UpDown.SetLoop(false);
		m_Body_UpDown.SetEnd();

		m_Body_LR.Create(4);
		m_Body_LR.Set(0, cInter.eInter.eAddSub2, 0, -0.5f, 1);
		m_Body_LR.Set(1, cInter.eInter.eAddSub2, 0, +0.3f, 1);
		m_Body_LR.Set(2, cInter.eInter.eAddSub2, 0, -0.3f, 1);
		m_Body_LR.Set(3, cInter.eInter.eAddSub2, 0,  0.0f, 1);
		m_Body_LR.SetLoop(false);
		m_Body_LR.SetEnd();
		m_ZDir.Set();

		// Check lists for huriko values and rear jumps triggered by rails. SetHurikoRail and
		// SetBackJumpRail add entries; ChkHurikoRail and ChkJumpRail consume them.
		m_HurikoRailChk.Create(8);
		m_RearJumpChk.CreateFloat(4);

		// The spare drift track starts hidden and silent, and the sound of every track is switched
		// off.
		if (DriftTrack != null) {
			DriftTrack.gameObject.SetActive(false);
			DriftTrack.SetActiveSound(false);
		}
		SetActiveTrackSound(false,false);
    }

	/// <summary>
	/// Clears all battle flags and derail state, and rebuilds the jump and one-wheel curves as idle
	/// two-segment lists. InitPos calls it again, so a re-placed body starts clean.
	/// </summary>
	void	InitBtlParam()
	{
		m_TrainBtlFlg.Init();

		m_Add = 0;
		m_Add_Per = 1;
		m_Old_Add_Per = 1;
		// The private speed factor starts at full (1). ToStop_PrivateSpeed ramps it toward 0, and
		// ToFull_PrivateSpeed raises it again.
		m_PrivateSpeedPer.Set(cInter.eInter.eFlat, 1, 1, 0);
		m_RailOutParam = 0;
		m_OutParam = 0;
		m_OutPer = 0;
		m_OutFrame = 0;
		m_Out_R_FitFrame = 0;
		m_Out_L_FitFrame = 0;
		m_OutBank.Set();
		m_ScriptKatarin.Set();
		m_OutRunPos.Set();
		m_OutRunAngle.Set();
		m_OneWheelDriftX.Set();
		m_OneWheelXPer.Create(2);
		m_OneWheelXPer.Set(0, cInter.eInter.eSub, 0, 0, 0);
		m_OneWheelXPer.Set(1, cInter.eInter.eAdd, 0, 0, 0);
		m_OneWheelXPer.SetLoop(false);
		m_OneWheelXPer.SetEnd();
		m_FrontJump.Create(2);
		m_FrontJump.Set(0, cInter.eInter.eSub, 0, 0, 0);
		m_FrontJump.Set(1, cInter.eInter.eAdd, 0, 0, 0);
		m_FrontJump.SetLoop(false);
		m_FrontJump.SetEnd();
		m_RearJump.Create(2);
		m_RearJump.Set(0, cInter.eInter.eSub, 0, 0, 0);
		m_RearJump.Set(1, cInter.eInter.eAdd, 0, 0, 0);
		m_RearJump.SetLoop(false);
		m_RearJump.SetEnd();
		// Progress curves that are later set to run 0→1→0 alongside the jump heights.
		// UpDateBodyParam uses them to weight the track tilt.
		m_FrontJumpPer.Create(2);
		m_FrontJumpPer.Set(0, cInter.eInter.eSub, 0, 0);
		m_FrontJumpPer.Set(1, cInter.eInter.eSub, 0, 0);
		m_FrontJumpPer.SetLoop(false);
		m_FrontJumpPer.SetEnd();
		m_RearJumpPer.Create(2);
		m_RearJumpPer.Set(0, cInter.eInter.eSub, 0, 0);
		m_RearJumpPer.Set(1, cInter.eInter.eSub, 0, 0);
		m_RearJumpPer.SetLoop(false);
		m_RearJumpPer.SetEnd();
		m_Huriko = 0;
		m_HurikoDir.Set(0);
	}

	/// <summary>
	/// Links the body to its formation and slot. m_Track is allocated with TrackCnt empty slots
	/// only when none were assigned. InitBodyData passes mParentOrg on, so the assignments above it
	/// must stay first.
	/// </summary>
	public void InitTrainBody( TrainOrg p, int org_no, TrainBody prev_body )
	{
		mParentOrg		= p;
		mOrgInfo		= p.mBtlTrain.OrgInfo;

		PrevTrainBody	= prev_body;

		m_OrgNo			= org_no;

		if( m_Track == null ||  m_Track.Length == 0 )
		{
			m_Track		= new TrainTrack[mOrgInfo.pNotch_Info.TrackCnt];
		}

		BodyLength = Vector3.Distance(FJ.transform.position,BJ.transform.position);
		InitBodyData();
	}

	public void SetBodyColLayer( int layer )
	{
		if (mTrainBodyData != null)
		{
			for (int i = 0; i < mTrainBodyData.ColList.Length; i++)
			{
				mTrainBodyData.ColList[i].gameObject.layer = layer;
			}
		}
	}

	public void InitBodyData()
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.InitTrainBodyData(mParentOrg);
		}
	}

	public void TrainOrgCreateComp()
	{
		if (mTrainBodyData != null)
		{
			mTrainBodyData.TrainOrgCreateComp ();
		}
	}

	public void Remove()
	{
		for( int i=0; i<m_Track.Length; i++ )
		{
			m_Track[i].Remove();
			Object.DestroyImmediate(m_Track[i].gameObject);
			m_Track[i] = null;
		}
		m_Track = null;
		if( m_Panta != null ) {
			m_Panta.Remove();
			Object.DestroyImmediate(m_Panta.gameObject);
			m_Panta = null;
		}
	}

	public void SetSound( AudioClip hurange_se, AudioClip breake_se )
	{
		for( int i=0; i<m_Track.Length; i++ ) {
			m_Track[i].SetSound( hurange_se, breake_se );
			break;
		}
	}

	public void CreateCamTarget()
	{
		//新規
		CamTarget = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject( "Prefab/CamTarget" ).GetComponent<TrainWheel>();
		ToCamTarget = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject( "Prefab/CamTarget" ).GetComponent<TrainWheel>();
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(mParentOrg.transform, CamTarget.transform);
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(mParentOrg.transform, ToCamTarget.transform);
		ToCamTarget.transform.parent = mParentOrg.transform;
		CamTarget.name = mParentOrg.name + "CamTarget";
		ToCamTarget.name = mParentOrg.name + "ToCamTarget";
	}

	/// <summary>
	/// Requires InitTrainBody and filled m_Track entries. Each track gets its back-pointer, a drift
	/// slot and a length from the FT–BT distance, and tracks after the first also get a length
	/// checker. DriftTrack and TrackCol are used here without null checks.
	/// </summary>
	public void InitTrackParam()
	{
		if (m_Track.Length != 0)
		{
			m_pDriftParam = new DriftParam[m_Track.Length];

			//レール誘導
			for (int i = 0; i < m_Track.Length; i++)
			{
				pTrack(i).ParentBody = this;
				m_pDriftParam[i] = new DriftParam();
				pTrack(i).MathTrackLength = Vector3.Distance(FT.transform.position, BT.transform.position);

				//後の車輪数分の長さを追加する
				if (i > 0)
				{
					pTrack(i).CreateTrackLengthChecker();
				}
			}
		}
		DriftTrack.CreateTrackLengthChecker();

		// Creates the spring object used while the rear track changes lane and parents it to this
		// body.
		mTrackSpring = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<TrackSpring>(SingletonMonoBehaviour<cGameMgr>.Instance.TrackSpringPrefab);
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, mTrackSpring.transform);
		TrackCol.mOrgInfo = mOrgInfo;
		TrackCol.mBody = this;
		TrackCol.Init();
	}

	public TrainTrack	pTrack(int no)		{ return m_Track[no]; }
	public TrainTrack	TopTrack()			{ return pTrack(0);}

	/// <summary>
	/// Frame speed pipeline: advance the private factor, take the new speed unless the formation or
	/// this car is clashed, then apply the private factor. For example, m_Add 0.5, factor 0.8,
	/// speed_add_per 1 and MgrUpdate_FPS 60 give m_BodySpeed 24; with GameSpeed 2, NoTimeScale is
	/// 12.
	/// </summary>
	public void SetSpeed( float speed, float speed_add_per, float update_speed )
	{
		UpdatePrivateSpeedPer(update_speed);

		// During a clash the previous m_Add is kept, so the car coasts on the old value while the
		// private factor ramps it down.
		if (mParentOrg.mBtlTrain.ChkFlg(BtlTrain.eFlgNo.BTF_CLASH) || ChkBtlFlg(eTrailBtlFlg.eTBF_CLASH_STOP))
		{
			if (GetSpeed() > 0)
			{
				m_Add_Per = 1;
			}
		}
		else
		{
			m_Add = speed;
			Init_AddPer();
		}

		AddHillParam();

		UpdateSpeedPer();

		//フリーモード
		m_Add *= GetPrivateSpeedPer();

		m_BodySpeed						= m_Add * speed_add_per * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS;
		m_BodySpeedNoTimeScale			= m_BodySpeed / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();
		m_BodySpeedNoTimeScale_Frame	= m_BodySpeed / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed() / SingletonMonoBehaviour<cGameMgr>.Instance.FramePer;
	}

	public void SpeedSave() { SaveSpeed = m_BodySpeed; }

	void		Init_AddPer()
	{
		// With scripted speed the factor is pinned to 1. Otherwise it grows from last frame's
		// value: 1 becomes 1.01, and once UpdateSpeedPer feeds that back it becomes 1.0101 on the
		// next frame.
		if (mParentOrg.mBtlTrain.IsScriptSpeed())
		{
			m_Add_Per = 1;
		}
		else
		{
			m_Add_Per = 1 + (m_Old_Add_Per * 0.01f);
		}
	}

	void		AddHillParam()
	{
		if (mParentOrg.mBtlTrain.IsScriptSpeed())
		{
			m_Add_Per = 1f;
			return;
		}
	}

	/// <summary>
	/// A CPU in top-and-speed mode takes its factor from BtlTrain.GetAddPer. In every case the
	/// result is stored in m_Old_Add_Per for the next Init_AddPer.
	/// </summary>
	void UpdateSpeedPer()
	{
		//CPUの減速用
		if (mParentOrg.mBtlTrain.m_CPUProc != null && mParentOrg.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_TOP_AND_SPEED)
		{
			m_Add_Per = mParentOrg.mBtlTrain.GetAddPer();
			m_Old_Add_Per = m_Add_Per;
		}
		else
		{
			m_Old_Add_Per = m_Add_Per;
		}
	}

	//■■■■更新処理■■■■
	public void StartTrainBodyUpdate(float update_speed)
	{
		//横移動
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_CNG_B_TRACK))
		{
			// Lane-change progress and its rotation offset advance here, separately from
			// TrainBodyUpdate, which moves the tracks using that progress.
			m_pLineChangePer.UpDate(update_speed);
			LineChangeRotSub.UpDate(update_speed);
		}
	}

	/// <summary>
	/// Order matters here. Body data and the rail-triggered checks run first, then the jump curves
	/// advance and land, then sway and rain. Last, UpDateBodyParam moves the tracks, unless the
	/// body is in a DOSAN_SKY section.
	/// </summary>
	public void TrainBodyUpdate(float update_speed)
	{
		mTrainBodyData.UpdateProc(update_speed);

		ChkDriftRail(update_speed);

		m_HurikoRailChk.UpDate(update_speed);

		ChkHurikoRail(); //フレーム操作

		m_HurikoDir.UpDate(update_speed);

		m_RearJumpChk.UpDate(update_speed);

		ChkJumpRail();

		//Sway
		if (!m_ZDir.IsStop())
		{
			// Roll around the body's Z axis is applied only while the curve runs; Set_SideAngle
			// starts it.
			m_ZDir.UpDate(update_speed);
			BodyRotZ.localRotation = Quaternion.Euler(0, 0, m_ZDir.Get());
		}

		//ジャンプ
		if (!m_FrontJump.IsEnd())
		{
			// The front height feeds track 0 every frame. On the frame the curve ends, rain is
			// refreshed; after a spring jump (LV_JUMP) the front jump flag also clears, track 0
			// lands and the landing sound and sway play.
			m_FrontJump.UpDate(update_speed);
			m_FrontJumpPer.UpDate(update_speed);
			pTrack(0).SetJump(m_FrontJump.Get());
			if (m_FrontJump.IsEnd())
			{
				if (mTrainBodyData.RainRate > 0)
				{
					SetWindowRain(2);
					ToNorm_WindowRain(2f);
				}

				if (ChkBtlFlg(eTrailBtlFlg.eTBF_LV_JUMP))
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK, false);
					RideOnTrack(0);
					mParentOrg.PlayLideOn(m_OrgNo);

					Set_UpDown(1);
				}
			}
		}

		// Same as the front, but for track 1 and the rear jump flag.
		if (!m_RearJump.IsEnd())
		{
			m_RearJump.UpDate(update_speed);
			m_RearJumpPer.UpDate(update_speed);
			pTrack(1).SetJump(m_RearJump.Get());
			if (m_RearJump.IsEnd())
			{
				if (mTrainBodyData.RainRate > 0)
				{
					SetWindowRain(2);
					ToNorm_WindowRain(2f);
				}

				if (ChkBtlFlg(eTrailBtlFlg.eTBF_LV_JUMP))
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_JMP_B_TRACK, false);
					RideOnTrack(1);

					mParentOrg.PlayLideOn(m_OrgNo);

					Set_UpDown(1);
				}
			}
		}

		// Only when both jump curves have finished does a clash flight end and the spring-jump
		// state clear.
		if (m_FrontJump.IsEnd() && m_RearJump.IsEnd())
		{
			if (IsClashFry > 0 || ChkBtlFlg(eTrailBtlFlg.eTBF_CLASH_FLY, eTrailBtlFlg.eTBF_CLASH_CAM_TAGE))
			{
				ClashFryEnd();
			}

			if (ChkBtlFlg(eTrailBtlFlg.eTBF_LV_JUMP))
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_LV_JUMP, false);
			}
		}

		if (!m_Body_UpDown.IsEnd())
		{
			m_Body_UpDown.UpDate(update_speed);
		}

		if (!m_Body_LR.IsEnd())
		{
			m_Body_LR.UpDate(update_speed);
		}

		//高速の場合
		if (SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(cGameMgr.eFlgNo.eHi_FPS))
		{
			//高速なのでパーティクル
			if (!ChkBtlFlg(eTrailBtlFlg.eTBF_DRIFT, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L)
				&& m_Body_UpDown.IsEnd() && m_Body_LR.IsEnd() && m_FrontJump.IsEnd() && m_RearJump.IsEnd()
				&& mTrainBodyData.RainRate > 0)
			{
				// With high FPS, rain, and a grounded, calm, non-drifting body, the rain particles
				// return to their base rate.
				mTrainBodyData.RateRainParticle(1.0f, true);
			}

			// Counts down the window rain hold. When it expires and rain is still falling, the
			// window returns to rain level 1.
			if (wnd_rain_norm_time > 0)
			{
				wnd_rain_norm_time -= update_speed;
				if (wnd_rain_norm_time <= 0)
				{
					if (mTrainBodyData.RainRate > 0)
					{
						SetWindowRain(1);
					}
				}
			}
		}

		if( NoFryTime > 0 )
		{
			NoFryTime -= update_speed;
		}

		// A roll left stopped at a non-zero angle snaps back to 0, unless a scripted track move is
		// running.
		if (!ChkBtlFlg(eTrailBtlFlg.eTBF_TRACK_MOVE) && m_ZDir.Get() != 0 && m_ZDir.IsStop())
		{
			m_ZDir.Set(0);
		}

		//ドサン場じゃない場合
		if (!ChkBtlFlg(eTrailBtlFlg.eTBF_DOSAN_SKY))
		{
			//ボディの動き
			UpDateBodyParam(update_speed);
		}
	}

	//レール位置の影響を受けない車体の動き
	public void LateUpdateProc(float update_speed)
	{
		// The part of the body motion that does not depend on the rail position is delegated to
		// the body data.
		mTrainBodyData.LateUpdateProc(update_speed);
	}

	//レール位置の影響を受ける車体の動き
	public void LateUpdateProc_Sync(float update_speed)
	{
		// Late update that depends on the rail position. It also runs the contact-particle
		// timeout.
		mTrainBodyData.LateUpdateProc_Sync(update_speed);
		AmbHitChk(update_speed);
	}

	/// <summary>
	/// Core per-frame movement. It detects drift and rail events, advances the one-wheel drift,
	/// sets spark flags and moves every track. It then blends toward DriftTrack during lane
	/// changes, places BodyPos, applies sway and the camera target, and finally runs the derail
	/// check, pantograph and fire.
	/// </summary>
	void UpDateBodyParam(float update_speed)
	{
		ChkBtlFlg(eTrailBtlFlg.eTBF_DOSAN_ENABLE, eTrailBtlFlg.eTBF_DOSAN_SKY);

		//音
		mTrainBodyData.mBodyAudio.volume = SingletonMonoBehaviour<cGameMgr>.Instance.SoundVol();

		// ChkDrift runs before ChkRailFlg because the rail checks read the DRIFT flag it sets this
		// frame.
		ChkDrift();
		ChkRailFlg();

		//CPUのレール判定
		if (SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(cGameMgr.eFlgNo.eCPU_RAIL))
		{
			ChkRailFlgEx();
		}

		//線路移動中
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_CNG_B_TRACK))
		{
			//先頭車が終わった場合
			if (m_pLineChangePer.IsStop() && m_FrontJump.IsEnd() && m_RearJump.IsEnd())
			{
				// A lane change ends only once its progress has stopped and both jumps have
				// landed.
				ChangeLineEnd();
			}
		}

		//片輪ドリフトの時
		if (IsOneWheelDrift() || IsOutRun())
		{
			//ドリフト状態
			if (!m_OneWheelDriftX.IsStop())
			{
				m_OneWheelXPer.UpDate(update_speed);
				m_OneWheelDriftX.UpDate(update_speed);
				//終わったら最初の戻り状態になるように
				if (m_OneWheelDriftX.IsStop())
				{
					// When the X offset curve stops, EndOneDrift decides between landing (offset
					// 0) and staying on one wheel.
					EndOneDrift();
				}
			}
		}

		// Spark flags are set before the tracks move, so they use last frame's curvature.
		SetTrackFireFlg(update_speed);

		// Reused scratch vector and clash level, both reset before the track loop.
		local_pos = Vector3.zero;

		clash_lv = 0;

		for (int i = 0; i < m_Track.Length; i++)
		{
			//レール誘導
			pTrack(i).AddTrack(update_speed, GetSpeed(), mParentOrg.IsPosUpdate, GetLineChangePer());

			//脱線時の目標値設定用
			if (pTrack(i).ClashLv > clash_lv)
			{
				// Keeps the highest derail level of all tracks. After the loop, 0 restores full
				// speed, 2 stops hard over 5, and any other value stops softly over 10.
				clash_lv = pTrack(i).ClashLv;
			}

			//トラック更新
			pTrack(i).TrackUpdate(update_speed, true);

			//ドリフト線の車軸に渡す値の設定
			if (DriftTrack != null && DriftTrack.gameObject.activeSelf)
			{
				// The drift blend offset carries the front jump height, so the blended position
				// rises with the jump.
				local_pos.y = m_FrontJump.Get();

				//前輪
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK) && i == 0)
				{					
					DriftTrack.AddTrack(update_speed, GetSpeed(), mParentOrg.IsPosUpdate, GetLineChangePer());
					DriftTrack.TrackUpdate(update_speed, false);

					// Front change: TrackSpring.Set blends between the body positions of track 0
					// and the drift track by the progress. Track 0's model rotation is lerped the
					// same way, and track 1 is recentred on the spring result.
					TrackSpring.Set(pTrack(0).BodyPos.transform, DriftTrack.BodyPos.transform, local_pos, GetLineChangePer());
					
					pTrack(0).mTrackMdlData.transform.rotation
						= Quaternion.Lerp(pTrack(0).MdlTree.transform.rotation, DriftTrack.MdlTree.transform.rotation, GetLineChangePer());
					pTrack(1).ChangePosCenter(TrackSpring.Pos);
				}
				//後輪
				else if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_B_TRACK) && i == 1)
				{
					DriftTrack.AddTrack(update_speed, GetSpeed(), mParentOrg.IsPosUpdate, GetLineChangePer());
					DriftTrack.TrackUpdate(update_speed, false);

					// Rear change: the instance spring computes a position between track 1 and the
					// drift track, anchored on track 0's body position. Its LookPos later places
					// BodyPos.
					mTrackSpring.MathPos
						(
							pTrack(1).BodyPos.transform.position,
							DriftTrack.BodyPos.transform.position,
							local_pos, GetLineChangePer(), pTrack(0).BodyPos,
							0.5f, pTrack(1).GetTrackLength(), pTrack(1).GetTrackLength() - 0.05f
						);
					
					pTrack(1).mTrackMdlData.transform.rotation
						= Quaternion.Lerp(pTrack(1).MdlTree.transform.rotation, DriftTrack.MdlTree.transform.rotation, GetLineChangePer());
				}
			}
		}

		if (clash_lv == 0)
		{
			ToFull_PrivateSpeed();
		}
		else
		{
			ToStop_PrivateSpeed(clash_lv == 2 ? true : false);
		}

		// With no active drift track and outside a clash flight, jumping tracks tilt toward track
		// 1's centre rotation, weighted by the jump progress. A one-wheel drift keeps track 0
		// level.
		if (DriftTrack == null || !DriftTrack.gameObject.activeSelf)
		{
			if (!ChkBtlFlg(eTrailBtlFlg.eTBF_CLASH_FLY))
			{
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK) || !m_OneWheelDriftX.IsStop())
				{
					//片輪
					if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R))
					{
						pTrack(0).TrackJumpRot.localRotation = Quaternion.identity;
					}
					else
					{
						pTrack(0).TrackJumpRot.localRotation = Quaternion.Lerp(Quaternion.identity, pTrack(1).CenterRot.transform.localRotation, m_FrontJumpPer.Get());
					}
				}

				if (ChkBtlFlg(eTrailBtlFlg.eTBF_JMP_B_TRACK))
				{
					pTrack(1).TrackJumpRot.localRotation = Quaternion.Lerp(Quaternion.identity, pTrack(1).CenterRot.transform.localRotation, m_RearJumpPer.Get());
				}
			}
		}

		//定着？
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_B_TRACK) && DriftTrack != null)
		{
			// During a rear lane change the body follows the spring's LookPos; otherwise it sits
			// on the last track's centre.
			BodyPos.transform.position = mTrackSpring.LookPos.position;
			BodyPos.transform.rotation = mTrackSpring.LookPos.rotation;
		}
		else
		{
			BodyPos.transform.position = pTrack((m_Track.Length - 1)).CenterPos.transform.position;
			BodyPos.transform.rotation = pTrack((m_Track.Length - 1)).CenterPos.transform.rotation;
		}

		//SWAY
		local_pos.y = m_Body_UpDown.Get();
		// Sway height and roll are written to BodyDir's local transform, separately from the
		// BodyPos placement above.
		BodyDir.localPosition = local_pos;
		BodyDir.localRotation = Quaternion.Euler(0, 0, m_Body_LR.Get());

		if ( CamTarget != null )
		{
			CamTarget.AddSpeed(pTrack(0).TrackAddSpeed);
			if (ToCamTarget != null && ToCamTarget.isActiveAndEnabled )
			{
				if (DriftTrack != null && DriftTrack.gameObject.activeSelf)
				{
					ToCamTarget.AddSpeed(DriftTrack.TrackAddSpeed);
				}
				else
				{
					ToCamTarget.AddSpeed(GetSpeed());
				}
				// The camera target blends from the current front target to the drift-side target
				// by the lane-change progress; at 0.5 it sits halfway.
				CamTargetPos = Vector3.Lerp(CamTarget.CamPos.position, ToCamTarget.CamPos.position, GetLineChangePer());
			}
			else
			{
				CamTargetPos = CamTarget.CamPos.position;
			}
		}

		//脱線
		ChkOut(update_speed);

		// The pantograph gets the frame speed without time scale.
		if( m_Panta != null ) { m_Panta.UpdatePanta( GetSpeedNoTimeScale_Frame() ); }

		//火炎
		for (int i = 0; i < m_Track.Length; i++)
		{
			pTrack(i).FireUpdate(update_speed);
		}
	}

	/// <summary>
	/// Audio and aura updates that do not need rail synchronisation.
	/// </summary>
	public void UpDateBodyParam_NoSync(float update_speed)
	{
		for (int i = 0; i < m_Track.Length; i++)
		{
			pTrack(i).FireUpdate_Audio(update_speed);
		}

		if (mTrainAura != null)
		{
			mTrainAura.AuraUpdate(update_speed);
		}
	}

	//片輪ドリフトの脱線
	void ClashOneWheel( bool is_reclash = false )
	{
		// Unless is_reclash is set, it returns when the one-wheel X curve's end value is 0.
		// Otherwise it drops the wheel back over ChangeFrame, adds points, hops, and sets
		// ONE_CLASH so EndOneDrift plays the clash landing.
		if (!is_reclash)
		{
			if( m_OneWheelDriftX.m_End == 0 )
			{ return; }
		}

		mTrainBodyData.RateRainParticle(3f, true);
		if (mTrainBodyData.RainRate > 0)
		{
			SetWindowRain(2); ToNorm_WindowRain(2f);
		}

		SingletonMonoBehaviour<cGameMgr>.Instance.AddFreeModePoint(3, TimeGetBonus.eTimeGet.Stanp);
		mParentOrg.PlayOneClash();
		m_OneWheelDriftX.Set(cInter.eInter.eSub, 0, mOrgInfo.pNotch_Info.ChangeFrame);
		//左右の封鎖を解除してるのでドリフト量を0にする
		float MathPer = m_OneWheelXPer.Get();
		// The lift curve restarts from its current value, rises to half the notch jump and comes
		// back down. For example, Jump 2 gives a peak of 1, with each half lasting ChangeFrame/2.
		m_OneWheelXPer.Set(0, cInter.eInter.eSub, MathPer, mOrgInfo.pNotch_Info.Jump / 2f, mOrgInfo.pNotch_Info.ChangeFrame / 2f);
		m_OneWheelXPer.Set(1, cInter.eInter.eAdd, mOrgInfo.pNotch_Info.Jump / 2f, 0f, mOrgInfo.pNotch_Info.ChangeFrame / 2f);
		m_OneWheelXPer.ReStart();
		SetFrontJump(0.05f, mOrgInfo.pNotch_Info.ChangeFrame,false);

		SetBtlFlg(eTrailBtlFlg.eTBF_ONE_CLASH, true);
	}

	//レール番線チェック
	void	ChkRailFlg()
	{
		//ドリフトに脱線フラグ
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_DRIFT))
		{
			// These flag checks run every frame, before the early return that waits for a rail
			// change.
			if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg(RailLine.eFlg.eFlg6))
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_FLY, true);
			}
		}
		//片輪に脱線フラグ
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L) && m_OneWheelDriftX.GetLast() != 0)
		{
			// Only a displaced one-wheel drift, with its offset beyond ±3 (StartOneDrift uses 4.72
			// or 3.55), reacts to these rail flags. Each matching flag drops the wheel through
			// ClashOneWheel.
			if (m_OneWheelDriftX.Get() > 3 || m_OneWheelDriftX.Get() < -3)
			{
				if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg(RailLine.eFlg.eFlg23))
				{
					ClashOneWheel();
				}
				if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg(RailLine.eFlg.eFlg21) && pTrack(0).FrontWheel.NowRail.BoneNo < 100)
				{
					ClashOneWheel();
				}
				if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg(RailLine.eFlg.eFlg22) && pTrack(0).FrontWheel.NowRail.BoneNo > 0)
				{
					ClashOneWheel();
				}
			}
		}

		//線路が変わってない
		if (FrontWheeleRail == pTrack(0).FrontWheel.NowRail.Parent.RailIndex)
		{
			// Everything after this runs once for each change of the front wheel's parent rail.
			return;
		}

		//線路が変わったら
		OldFrontWheeleRail = FrontWheeleRail;
		// The previous index is kept for the block comparison below.
		FrontWheeleRail = pTrack(0).FrontWheel.NowRail.Parent.RailIndex;

		//橋の下か判定
		SetBtlFlg(eTrailBtlFlg.eTBF_BRIDGE, false);
		// BRIDGE is cleared on every rail change and set again only when the new rail carries the
		// flag.
		if (pTrack (0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg (RailLine.eFlg.eFlg1))
		{
			SetBtlFlg (eTrailBtlFlg.eTBF_BRIDGE, true);
		}

		//脱線
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_DRIFT))
		{
			if( pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg( RailLine.eFlg.eFlg6 ) )
			{
				ClashStop();
			}
		}

		//脱線
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L) && m_OneWheelDriftX.GetLast() != 0)
		{
			if (m_OneWheelDriftX.Get() > 3 || m_OneWheelDriftX.Get() < -3)
			{
				if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg(RailLine.eFlg.eFlg23))
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_FLY, true);
				}
				if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg(RailLine.eFlg.eFlg21) && pTrack(0).FrontWheel.NowRail.BoneNo < 100)
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_FLY, true);
				}
				if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg(RailLine.eFlg.eFlg22) && pTrack(0).FrontWheel.NowRail.BoneNo > 0)
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_FLY, true);
				}
			}
		}

		// Rail events of type 10 are forwarded to the formation only by the first car.
		if( m_OrgNo == 0 )
        {
			if( pTrack (0).FrontWheel.NowRail.Parent.DosanData != null )
			{
				if( pTrack (0).FrontWheel.NowRail.Parent.DosanData.event_type == 10 )
				{
					mParentOrg.EventJump( pTrack (0).FrontWheel.NowRail.Parent.DosanData );
				}
			}
        }

		// When both rail indices resolve to rails, a block-checking formation's first car tells
		// the block manager whenever the block number differs.
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(FrontWheeleRail) != null
			&& SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(OldFrontWheeleRail) != null)
		{
			if( mParentOrg.IsBlockCheker && m_OrgNo == 0 )
			{
				if (FrontWheeleRail >= 0 && OldFrontWheeleRail >= 0)
				{
					if (SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(FrontWheeleRail).BlockNo != SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(OldFrontWheeleRail).BlockNo)
					{
						SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.mRailBlockMgr.ChangeBlock(Dir, SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(FrontWheeleRail).BlockNo,-1,1,3);
					}
				}
				else if(FrontWheeleRail >= 0 )
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.mRailBlockMgr.ChangeBlock(Dir, SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRail(FrontWheeleRail).BlockNo,-1,1,3);
				}
			}
			// Reaching a new rail also clears the jump flags whose curves have already ended.
			if (m_FrontJump.IsEnd())
			{
				SetBtlFlg ( eTrailBtlFlg.eTBF_JMP_F_TRACK, false );
			}
			if (m_RearJump.IsEnd())
			{
				SetBtlFlg ( eTrailBtlFlg.eTBF_JMP_B_TRACK, false );
			}
		}
	}

	//CPUの車線変更判定
	void ChkRailFlgEx()
	{
		// CPU steering. It is evaluated only by the first car of a CPU-controlled formation, and
		// only while no lane change or jump is running.
		if (mParentOrg.mBtlTrain.m_Controll != BtlTrain.eControll.eCONT_CPU)
		{
			return;
		}

		if (m_OrgNo != 0)
		{
			return;
		}

		if (!ChkBtlFlg (eTrailBtlFlg.eTBF_CNG_F_TRACK		, eTrailBtlFlg.eTBF_CNG_B_TRACK)
			&& !ChkBtlFlg (eTrailBtlFlg.eTBF_JMP_F_TRACK		, eTrailBtlFlg.eTBF_JMP_B_TRACK)) {
			//右中央
			if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg (RailLine.eFlg.eFlg24)) {
				if (!ChkBtlFlg (eTrailBtlFlg.eTBF_L_MOVE, eTrailBtlFlg.eTBF_BR_MOVE)) {
					// A non-zero HurikoCnt makes the CPU set the huriko value instead of changing
					// lane. Otherwise it picks a left or right rail check from the rail count, the
					// drift state, the lane position (BoneNo / 100 against RailCnt - 1) and Dir.
					if (mOrgInfo.pNotch_Info.HurikoCnt != 0) {
						mParentOrg.SetHuriko (-mOrgInfo.pNotch_Info.HurikoCnt);
					} else if (pTrack(0).FrontWheel.NowRail.Parent.RailCnt == 1) {
						if (!mParentOrg.ChkLeft_Rail (m_OrgNo, 0)) {
							if (mParentOrg.ChkRight_Rail (m_OrgNo, 1)) {

							}
						}
					} else if (ChkBtlFlg (eTrailBtlFlg.eTBF_DRIFT)) {
						if (ChkBtlFlg (eTrailBtlFlg.eTBF_R_MOVE)) {
							if (mParentOrg.ChkLeft_Rail (m_OrgNo, 0)) {
							}
						} else if (ChkBtlFlg (eTrailBtlFlg.eTBF_BL_MOVE)) {
							if (mParentOrg.ChkRight_Rail (m_OrgNo, 1)) {
							}
						}
					} else if ( Dir > 0 ) {//後ろを向いている場合フラグが逆転する
						// Compared with the else branch, Dir > 0 swaps which side is tried for the
						// same lane position.
						if (pTrack (0).FrontWheel.NowRail.BoneNo / 100 < pTrack(0).FrontWheel.NowRail.Parent.RailCnt - 1) {
							if (mParentOrg.ChkRight_Rail (m_OrgNo, 1)) {

							}
						} else {
							if (mParentOrg.ChkLeft_Rail (m_OrgNo, 0)) {
							}
						}
					} else {
						if (pTrack (0).FrontWheel.NowRail.BoneNo / 100 < pTrack(0).FrontWheel.NowRail.Parent.RailCnt - 1) {
							if (mParentOrg.ChkLeft_Rail (m_OrgNo, 0)) {
							}
						} else {
							mParentOrg.ChkRight_Rail (m_OrgNo, 1);
						}
					}
				}
			}

			//左側
			if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg (RailLine.eFlg.eFlg8)) {
				if (!ChkBtlFlg (eTrailBtlFlg.eTBF_R_MOVE, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L)) {
					if (mOrgInfo.pNotch_Info.HurikoCnt != 0) {
						SetHuriko (-mOrgInfo.pNotch_Info.HurikoCnt);
					} else {
						mParentOrg.ChkLeft_Rail (m_OrgNo, -1);
					}
				}
			}

			if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg (RailLine.eFlg.eFlg25)) {
				if (!ChkBtlFlg (eTrailBtlFlg.eTBF_R_MOVE, eTrailBtlFlg.eTBF_BL_MOVE)) {
					if (mOrgInfo.pNotch_Info.HurikoCnt != 0) {
						mParentOrg.SetHuriko (mOrgInfo.pNotch_Info.HurikoCnt);
					} else if (pTrack(0).FrontWheel.NowRail.Parent.RailCnt == 1) {
						if (!mParentOrg.ChkRight_Rail (m_OrgNo, 0)) {
							if (mParentOrg.ChkLeft_Rail (m_OrgNo, 1)) {

							}
						}
					} else if (ChkBtlFlg (eTrailBtlFlg.eTBF_DRIFT)) {
						if (ChkBtlFlg (eTrailBtlFlg.eTBF_L_MOVE)) {
							if (mParentOrg.ChkRight_Rail (m_OrgNo, 0)) {
							}
						} else if (ChkBtlFlg (eTrailBtlFlg.eTBF_BR_MOVE)) {
							if (mParentOrg.ChkLeft_Rail (m_OrgNo, 1)) {
							}
						}
					} else if (Dir > 0) { //後ろを向いている
						if (pTrack(0).FrontWheel.NowRail.BoneNo / 100 < pTrack(0).FrontWheel.NowRail.Parent.RailCnt - 1) {
							if (mParentOrg.ChkRight_Rail (m_OrgNo, 0)) {

							}
						} else {
							if (mParentOrg.ChkLeft_Rail (m_OrgNo, 1)) {
							}
						}
					} else {
						if (pTrack(0).FrontWheel.NowRail.BoneNo / 100 < pTrack(0).FrontWheel.NowRail.Parent.RailCnt - 1) {
							if (mParentOrg.ChkLeft_Rail (m_OrgNo, 1)) {
							}
						} else {
							mParentOrg.ChkRight_Rail (m_OrgNo, 0);
						}
					}
				}
			}

			if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg (RailLine.eFlg.eFlg9)) {
				if (!ChkBtlFlg (eTrailBtlFlg.eTBF_R_MOVE, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R)) {
					if (mOrgInfo.pNotch_Info.HurikoCnt != 0) {
						SetHuriko (mOrgInfo.pNotch_Info.HurikoCnt);
					} else {
						mParentOrg.ChkRight_Rail (m_OrgNo, -1);
					}
				}
			}

			//上段コントロール
			if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg (RailLine.eFlg.eFlg26)) {
				// Upper-level control: the side that is tried depends on the active move flag and
				// on the CPU setting flags.
				if (mOrgInfo.pNotch_Info.HurikoCnt != 0) {
					mParentOrg.SetHuriko (0);
				} else if (ChkBtlFlg (eTrailBtlFlg.eTBF_BL_MOVE)) {
					if (mParentOrg.mBtlTrain.m_CPUProc != null && mParentOrg.mBtlTrain.m_CPUProc.ChkFlg (BtlTrainCPUSetting.eFlg.eCPUF2_D)) {
						if (Dir > 0) {
							mParentOrg.ChkLeft_Rail (m_OrgNo, 1);
						} else {
							mParentOrg.ChkRight_Rail (m_OrgNo, 1);
						}
					} else {
						if (Dir > 0) {
							mParentOrg.ChkRight_Rail (m_OrgNo, 1);
						} else {
							mParentOrg.ChkRight_Rail (m_OrgNo, 1);
						}
					}
				} else if (ChkBtlFlg (eTrailBtlFlg.eTBF_BR_MOVE)) {
					if (mParentOrg.mBtlTrain.m_CPUProc != null && mParentOrg.mBtlTrain.m_CPUProc.ChkFlg (BtlTrainCPUSetting.eFlg.eCPUF3_D)) {
						if (Dir > 0) {
							mParentOrg.ChkRight_Rail (m_OrgNo, 1);
						} else {
							mParentOrg.ChkLeft_Rail (m_OrgNo, 1);
						}
					} else {
						if (Dir > 0) {
							mParentOrg.ChkLeft_Rail (m_OrgNo, 1);
						} else {
							mParentOrg.ChkLeft_Rail (m_OrgNo, 1);
						}
					}
				} else if (ChkBtlFlg (eTrailBtlFlg.eTBF_R_MOVE)) {
					if (mParentOrg.mBtlTrain.m_CPUProc != null && mParentOrg.mBtlTrain.m_CPUProc.ChkFlg (BtlTrainCPUSetting.eFlg.eCPUF3_D)) {
						if (Dir > 0) {
							mParentOrg.ChkRight_Rail (m_OrgNo, 0);
						} else {
							mParentOrg.ChkLeft_Rail (m_OrgNo, 0);
						}
					} else {
						if (Dir > 0) {
							mParentOrg.ChkLeft_Rail (m_OrgNo, 0);
						} else {
							mParentOrg.ChkLeft_Rail (m_OrgNo, 0);
						}
					}
				} else if (ChkBtlFlg (eTrailBtlFlg.eTBF_L_MOVE)) {
					if (mParentOrg.mBtlTrain.m_CPUProc != null && mParentOrg.mBtlTrain.m_CPUProc.ChkFlg (BtlTrainCPUSetting.eFlg.eCPUF2_D)) {
						if (Dir > 0) {
							mParentOrg.ChkLeft_Rail (m_OrgNo, 0);
						} else {
							mParentOrg.ChkRight_Rail (m_OrgNo, 0);
						}
					} else {
						if (Dir > 0) {
							mParentOrg.ChkRight_Rail (m_OrgNo, 0);
						} else {
							mParentOrg.ChkRight_Rail (m_OrgNo, 0);
						}
					}
				}
			}

			//片輪ドリフト
			if (pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg (RailLine.eFlg.eFlg10)) {
				//片輪ドリフト処理
				if (IsOneWheelDrift ()) {
					// This flag ends an existing one-wheel drift through OneDrift(0).
					OneDrift(0);
				}
			}

			//右で曲がるしかない場合のフラグ
			if( pTrack(0).FrontWheel.NowRail.Parent.mRailFlg.ChkFlg( RailLine.eFlg.eFlg30 ) )
			{
				// With this flag the CPU may force a right or left rail check, depending on its
				// setting flags, the move flags and the lane position.
				if( !ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_CNG_B_TRACK) 
					&& !ChkBtlFlg (eTrailBtlFlg.eTBF_JMP_F_TRACK, eTrailBtlFlg.eTBF_JMP_B_TRACK) )
				{
					if (mParentOrg.mBtlTrain.m_CPUProc != null && mParentOrg.mBtlTrain.m_CPUProc.ChkFlg(BtlTrainCPUSetting.eFlg.eCPUF3_D))
					{
						if (ChkBtlFlg(eTrailBtlFlg.eTBF_R_MOVE, eTrailBtlFlg.eTBF_L_MOVE) || pTrack(0).FrontWheel.NowRail.BoneNo / 100 < pTrack(0).FrontWheel.NowRail.Parent.RailCnt - 1)
						{
							mParentOrg.ChkRight_Rail(m_OrgNo, 0);
						}
					}
					else if (mParentOrg.mBtlTrain.m_CPUProc != null && mParentOrg.mBtlTrain.m_CPUProc.ChkFlg(BtlTrainCPUSetting.eFlg.eCPUF2_D))
					{
						if (ChkBtlFlg(eTrailBtlFlg.eTBF_R_MOVE, eTrailBtlFlg.eTBF_L_MOVE) || pTrack(0).FrontWheel.NowRail.BoneNo / 100 >= pTrack(0).FrontWheel.NowRail.Parent.RailCnt - 1)
						{
							mParentOrg.ChkLeft_Rail(m_OrgNo, 0);
						}
					}
				}
			}
		}
	}

	//ドサンのための脱線処理
	public void OutRunProc( float update_speed )
	{
		// Attack flags are consumed once. They start an out-run only if none is running, and the
		// side is mirrored when the formation runs backwards.
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_L_ATK))
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_L_ATK, false);
			if (!IsOutRun())
			{
				if( mParentOrg.IsBack())
				{
					L_Out();
				}
				else
				{
					R_Out();
				}
			}
		}
		else if (ChkBtlFlg(eTrailBtlFlg.eTBF_R_ATK))
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_R_ATK, false);
			if (!IsOutRun())
			{
				if( mParentOrg.IsBack())
				{
					R_Out();
				}
				else
				{
					L_Out();
				}
			}
		}

		// Reaching the limit NowOutRun in either sign starts an out-run. For example, NowOutRun 10
		// and m_OutParam 10 give L_Out running forward and R_Out running backwards.
		if (!ChkBtlFlg(eTrailBtlFlg.eTBF_NO_OUTRUN) && !IsOutRun())
		{
			if (m_OutParam >= mParentOrg.NowOutRun)
			{
				if( mParentOrg.IsBack())
				{
					R_Out();
				}
				else
				{
					L_Out();
				}
			}
			else if (m_OutParam <= -mParentOrg.NowOutRun)
			{
				if( mParentOrg.IsBack())
				{
					L_Out();
				}
				else
				{
					R_Out();
				}
			}
		}

		//時間計測
		if (m_OutRunFrame > 0)
		{
			m_OutRunFrame -= update_speed;
		}

		// A script out-run copies the script engine's pose to every OutBone. Otherwise, during an
		// out-run or one-wheel drift, the position and angle curves advance and each OutBone takes
		// its per-track offset.
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_SCRIPT_OUTRUN))
		{
			for (int i = 0; i < m_Track.Length; i++)
			{
				pTrack(i).OutBone.localPosition = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.SCOutrunPos;
				pTrack(i).OutBone.localRotation = Quaternion.Euler(SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.SCOutrunRot);
			}
		} else if ( ChkBtlFlg ( eTrailBtlFlg.eTBF_R_OUT		, eTrailBtlFlg.eTBF_L_OUT		, eTrailBtlFlg.eTBF_OUTRUN_JUMP )
			|| IsOneWheelDrift () ) {
			if (!m_OutRunPos.IsStop())
			{
				m_OutRunPos.UpDate(update_speed);
			}

			if (!m_OutRunAngle.IsStop())
			{
				m_OutRunAngle.UpDate(update_speed);
			}

			for (int i = 0; i < m_Track.Length; i++)
			{
				track_v.x = GetTrackOutRunPosX(i);
				track_v.y = GetTrackOutRunPosY(i);
				pTrack(i).OutBone.localPosition = track_v;
			}
		}

		//ドサンドリフト
		if ((IsOutRun() && m_OutRunFrame <= 0) && m_OutRunPos.IsStop())
		{
			// When the timer and the position curve are both done, a non-zero X means the car is
			// still off the rail, so a moving car jumps back. An X of 0 means it is back, so the
			// landing plays and all derail state resets.
			if (m_OutRunPos.Get_X() != 0)
			{
				//最初のドサン
				if( GetSpeed() != 0 )
				{
					if (IsOneWheelDrift())
					{
						StartOneDrift(0, true);
					}				
					// The way back runs over OutRun_JumpFrame, with a jump of the same length
					// unless the car is in clash flight.
					m_OutRunPos.Set(cInter.eInter.eFlat, Vector3.zero, mOrgInfo.pNotch_Info.OutRun_JumpFrame);
					m_OutRunAngle.Set(cInter.eInter.eFlat, 0, mOrgInfo.pNotch_Info.OutRun_JumpFrame);
					if (!ChkBtlFlg ( eTrailBtlFlg.eTBF_CLASH_FLY ))
					{
						mParentOrg.PlayJump (m_OrgNo, 0);

						SetFrontJump (mOrgInfo.pNotch_Info.OutRun_Jump_Hight, mOrgInfo.pNotch_Info.OutRun_JumpFrame, false);
						SetRearJump (mOrgInfo.pNotch_Info.OutRun_Jump_Hight, mOrgInfo.pNotch_Info.OutRun_JumpFrame, false);
						SetBtlFlg (eTrailBtlFlg.eTBF_OUTRUN_JUMP, true);
					}
				}
			}
			else
			{
				Set_UpDown(1);
				if ( ChkBtlFlg(eTrailBtlFlg.eTBF_R_OUT) )
				{
					Set_BodyLR(-1);
				}
                else if ( ChkBtlFlg(eTrailBtlFlg.eTBF_L_OUT) )
                {
					Set_BodyLR(+1);
                }

                // Every out-run end and bank return resets these four values together, so the next
                // build-up starts from zero.
                m_OutParam = 0;
				m_OutPer = 0;
				m_OutFrame = 0;
				m_RailOutParam = 0;

				SetBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL, eTrailBtlFlg.eTBF_L_WHEEL, eTrailBtlFlg.eTBF_RET_WHEEL, false);
				SetBtlFlg(eTrailBtlFlg.eTBF_R_OUT, eTrailBtlFlg.eTBF_L_OUT, eTrailBtlFlg.eTBF_OUTRUN_JUMP, false);
				SetBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK, eTrailBtlFlg.eTBF_JMP_B_TRACK, false);
				SetWheelFire_R(0.5f);
				SetWheelFire_L(0.5f);

				AddFire_L();
				AddFire_R();

				for (int i = 0; i < m_Track.Length; i++)
				{
					pTrack(i).OutBone.localPosition = Vector3.zero;
				}
				mParentOrg.PlayLideOn(m_OrgNo);
			}
		}
	}

	/// <summary>
	/// Runs on both cars of a car-to-car hit. A clash during a lane change or jump marks the change
	/// as failed, the jumps restart when IsRailOut_OK allows it, and SetLineChange reverses the
	/// change.
	/// </summary>
	public void BodyClash()
	{
		//車線変更中に脱線
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_CNG_B_TRACK)
			|| ChkBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK, eTrailBtlFlg.eTBF_JMP_B_TRACK))
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_LINE_CNG, true);
		}

		if (IsRailOut_OK())
		{
			if (ChkBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK))
			{
				SetFrontJump(mOrgInfo.pNotch_Info.Jump, mOrgInfo.pNotch_Info.ChangeFrame, false);
			}
			if (ChkBtlFlg(eTrailBtlFlg.eTBF_JMP_B_TRACK))
			{
				SetRearJump(mOrgInfo.pNotch_Info.Jump, mOrgInfo.pNotch_Info.ChangeFrame, false);
			}
		}

		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK))
		{
			SetLineChange(0, mOrgInfo.pNotch_Info.ChangeFrame);
		}
		else if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_B_TRACK))
		{
			SetLineChange(1, mOrgInfo.pNotch_Info.ChangeFrame);
		}
	}

	//脱線パラメータ
	[Header("脱線パラメーター")]
	public float m_RailOutParam;
	/// <summary>
	/// Accumulated lateral push, clamped to ±NowOutRun. An out-run starts when it reaches that
	/// limit.
	/// </summary>
	public float m_OutParam;
	/// <summary>
	/// m_OutParam scaled by FitPer / NowOutRun. Beyond ±0.25 it sets a wheel flag, and 15 times it
	/// is the wheel bank.
	/// </summary>
	public float m_OutPer;
	/// <summary>
	/// Time spent with a small push (|m_RailOutParam| ≤ 0.3), capped at 0.5. Reaching 0.5 starts
	/// the bank return.
	/// </summary>
	public float m_OutFrame;
	[Space(1)]
	float m_Out_R_FitFrame;
	float m_Out_L_FitFrame;
	/// <summary>
	/// Out-run duration timer, set by LR_Out and counted down in OutRunProc.
	/// </summary>
	public float m_OutRunFrame;

	/// <summary>
	/// Current huriko value, kept within ±HurikoCnt by SetHuriko.
	/// </summary>
	int				m_Huriko;
	DriftParam[]	m_pDriftParam;
	/// <summary>
	/// Rail reached from the rear track while ChkDrift compares lanes; ChkDrift(int) reads it.
	/// </summary>
	RailLine		MathRail;
	/// <summary>
	/// Length to the car ahead, passed on by InitRailPos to the body-length checker.
	/// </summary>
	public float	ParentBodyLength;
	int				clash_lv;

	/// <summary>
	/// While IsRailOut_OK is true (front lane change, jump, clash flight or a DOSAN flag), the push
	/// is zero and only the timers and decay run. Otherwise TrackCol's side push is damped, clamped
	/// and scaled by speed and frame rate before MathOutParam adds it up.
	/// </summary>
	void	ChkOut(float update_speed)
	{
		//　パーセント変更中とジャンプ中は無効
		if (IsRailOut_OK())
		{
			m_RailOutParam = 0;
			MathOutParam(update_speed);
			if (TrackCol != null && m_OrgNo == 0)
			{
				TrackCol.UpdatePos();
			}
			//ドリフト中は脱線しない
			return;
		}
		else
		{
			if (TrackCol != null && GetSpeed() > 0)
			{
				m_RailOutParam = TrackCol.ChkOut(this.GetSpeedNoTimeScale());
			}

				//ドリフト中の横移動はゆっくり
			if (IsDrift() || IsOneWheelDrift())
			{
				// Drift on this car and drift on the formation's top car each multiply the push by
				// 0.05, so together they give 0.0025.
				m_RailOutParam *= 0.05f;
			}

			if (IsTopDrift() || IsTopOneWheelDrift())
			{
				m_RailOutParam *= 0.05f;
			}

			//ブレーキ中は滑りランダム増加
			if (ChkBtlFlg(eTrailBtlFlg.eTBF_FIRE_BREAKE))
			{
				m_RailOutParam *= mOrgInfo.pNotch_Info.Breake_Out_Pow;
			}

			//速度がある場合
			//最高値以内に入れる
			if (m_RailOutParam > mOrgInfo.pNotch_Info.MaxOutParam)
			{
				// The clamp comes before the speed factor. For example, MaxOutParam 2, a push of 3
				// and speed 4: the 3 is clamped to 2 and then becomes 8.
				m_RailOutParam = mOrgInfo.pNotch_Info.MaxOutParam;
			}
			else if (m_RailOutParam < -mOrgInfo.pNotch_Info.MaxOutParam)
			{
				m_RailOutParam = -mOrgInfo.pNotch_Info.MaxOutParam;
			}

			//時速で足し算
			if (GetSpeedNoTimeScale() > 0)
			{
				// Multiplying by the size of the speed keeps the sign of the push independent of
				// the running direction.
				m_RailOutParam *= GetSpeedNoTimeScale();
			}
			else
			{
				m_RailOutParam *= -GetSpeedNoTimeScale();
			}

			//更新値で変更
			m_RailOutParam /= SingletonMonoBehaviour<cGameMgr>.Instance.FramePer;//60fpsに	合わせる

			MathOutParam(update_speed);
		}

	}

	void MathOutParam(float update_speed)
	{
		// The push is scaled by MgrUpdate_FPS before it is accumulated.
		m_RailOutParam *= SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate_FPS; //予定は、秒単位

		// The side spark timers set by SetWheelFire_R/L run out here and clear their flags.
		if (m_Out_R_FitFrame > 0)
		{
			m_Out_R_FitFrame -= update_speed;
			if (m_Out_R_FitFrame <= 0)
			{
				m_Out_R_FitFrame = 0;
				SetBtlFlg(eTrailBtlFlg.eTBF_FIT_R_FIRE, false);
			}
		}

		if (m_Out_L_FitFrame > 0)
		{
			m_Out_L_FitFrame -= update_speed;
			if (m_Out_L_FitFrame <= 0)
			{
				m_Out_L_FitFrame = 0;
				SetBtlFlg(eTrailBtlFlg.eTBF_FIT_L_FIRE, false);
			}
		}

		//-0.3〜0.3の範囲で安定してフレーム蓄積
		if (m_RailOutParam <= 0.3f && m_RailOutParam >= -0.3f)
		{
			// Pushes within ±0.3 fill m_OutFrame up to 0.5, which then starts the return below; a
			// larger push drains it instead.
			m_OutFrame += update_speed;
			if (m_OutFrame > 0.5f)
			{
				m_OutFrame = 0.5f;
			}
		}
		else if (m_OutFrame > 0)
		{
			m_OutFrame -= update_speed;
			if (m_OutFrame < 0)
			{
				m_OutFrame = 0;
			}
		}

		//ドサンの時はエスケープ
		if (!IsRailOut_OK())
		{
			//戻りフレームの方向の反対側にスクロールしてる場合は下の線を使う
			if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R))
			{
				//かなり時速出ていて中央からずれてる
				if ((pTrack(0).FrontWheel.GetCarb_Y() * Dir) < 0 && (pTrack(0).FrontWheel.PrevWheel.GetCarb_Y() * Dir) < 0 && !ChkBtlFlg(eTrailBtlFlg.eTBF_L_MOVE))
				{
					// During a one-wheel drift, an attack flag is raised when the front wheel and
					// the wheel before it both curve to the same signed side (times Dir) and the
					// matching move is not running. OutRunProc turns that flag into an out-run.
					SetBtlFlg(eTrailBtlFlg.eTBF_L_ATK, true);
				}
			}
			else if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L))
			{
				//かなり時速出ていて中央からずれてる
				if ((pTrack(0).FrontWheel.GetCarb_Y() * Dir) > 0 && (pTrack(0).FrontWheel.PrevWheel.GetCarb_Y() * Dir) > 0 && !ChkBtlFlg(eTrailBtlFlg.eTBF_R_MOVE))
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_R_ATK, true);
				}
			}
		}

		// The push accumulates with the game speed. A waiting formation (CAR_RUN_WAIT) has it
		// cancelled.
		m_OutParam += m_RailOutParam * SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();

		if (mParentOrg.mBtlTrain != null
			&& mParentOrg.mBtlTrain.ChkFlg(BtlTrain.eFlgNo.BTF_CAR_RUN_WAIT))
		{
			m_RailOutParam *= 0.001f;
			m_OutParam = 0;
		}

		//一定を超えるとインスタント現象
		if (m_OutParam > mParentOrg.NowOutRun)
		{
			m_OutParam = mParentOrg.NowOutRun;
		}
		else if (m_OutParam < -mParentOrg.NowOutRun)
		{
			m_OutParam = -mParentOrg.NowOutRun;
		}

		// For example, NowOutRun 10, m_OutParam 5 and FitPer 1 give m_OutPer 0.5 and set L_WHEEL;
		// -3 gives -0.3 and sets R_WHEEL.
		m_OutPer = m_OutParam * mParentOrg.FitPer / mParentOrg.NowOutRun;
		if (m_OutPer > 0.25f)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_L_WHEEL, true);
		}

		if (m_OutPer < -0.25f)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL, true);
		}

		//フレームが進行していない状態なので戻りフェイズへ
		if (m_OutParam == 0 && m_ScriptKatarin.Get() == 0)
		{
			// With zero push and no script bank the wheel flags end. If no return is running,
			// R_WHEEL ends with left sparks and L_WHEEL with right sparks.
			if (!ChkBtlFlg(eTrailBtlFlg.eTBF_RET_WHEEL))
			{
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL))
				{
					SetWheelFire_L(0.5f);
					AddFire_L(); //微調整
				}
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_L_WHEEL))
				{
					SetWheelFire_R(0.5f);
					AddFire_R();	 //微調整
				}
			}
			SetBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL, eTrailBtlFlg.eTBF_L_WHEEL, eTrailBtlFlg.eTBF_RET_WHEEL, false);

			m_OutFrame = 0;
		}

		//脚本専用
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_SCRIPT_KATARIN))
		{
			// A script bank beyond ±2 marks a wheel side. Once the curve stops at 0 the script
			// flag clears (if its target was 0), and the body lands with sway and sparks.
			m_ScriptKatarin.UpDate(update_speed);
			if (m_ScriptKatarin.Get() > 2)
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL, true);
			}
			if (m_ScriptKatarin.Get() < -2)
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_L_WHEEL, true);
			}

			if (m_ScriptKatarin.IsStop() && (m_ScriptKatarin.Get() == 0))
			{
				if (m_ScriptKatarin.GetLast() == 0)
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_SCRIPT_KATARIN, false);
				}

				if (ChkBtlFlg(eTrailBtlFlg.eTBF_L_WHEEL))
				{
					SetWheelFire_R(0.5f);
					Set_UpDown(0.5f);
					Set_BodyLR(-1);
					AddFire_R();
				}
				else if (ChkBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL))
				{
					SetWheelFire_L(0.5f);
					Set_UpDown(0.5f);
					Set_BodyLR(+1);
					AddFire_L();
				}
				m_OutParam = 0;
				m_OutPer = 0;
				m_OutFrame = 0;
				m_RailOutParam = 0;
				SetBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL, eTrailBtlFlg.eTBF_L_WHEEL, eTrailBtlFlg.eTBF_RET_WHEEL, false);
			}
		}

		//戻り
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_RET_WHEEL))
		{
			// Return phase: when m_OutBank stops, the landing sway is scaled by ret_out_per and
			// all derail state resets.
			m_OutBank.UpDate(update_speed);
			if (m_OutBank.IsStop())
			{
				Set_UpDown(1 * ret_out_per);
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_L_WHEEL))
				{
					SetWheelFire_R(0.5f);
					Set_BodyLR(-1 * ret_out_per);
					AddFire_R();
				}
				else if (ChkBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL))
				{
					SetWheelFire_L(0.5f);
					Set_BodyLR(+1 * ret_out_per);
					AddFire_L();
				}

				m_OutParam = 0;
				m_OutPer = 0;
				m_OutFrame = 0;
				m_RailOutParam = 0;
				ret_out_per = 0;
				SetBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL, eTrailBtlFlg.eTBF_L_WHEEL, eTrailBtlFlg.eTBF_RET_WHEEL, false);
			}
		}
		else if (mParentOrg.mBtlTrain.m_Breake_Frame >  0 && mParentOrg.mBtlTrain.m_Breake_Frame < 0.1f )
		{
            // A brake frame between 0 and 0.1 starts the return at once, over max(0.3, m_OutPer).
            if (ChkBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL, eTrailBtlFlg.eTBF_L_WHEEL))
            {
				// Bank start value. For example, m_OutPer 0.4 gives 6, or 3 at a frame speed of
				// 0.5.
				bank = m_OutPer * 15;
				if ( this.GetSpeedNoTimeScale_Frame () < 1 ) {
					bank *= this.GetSpeedNoTimeScale_Frame ();
				}
                SetBtlFlg(eTrailBtlFlg.eTBF_RET_WHEEL, true);
                SetOutPer(m_OutPer * 2);
                m_OutBank.Set(cInter.eInter.eAdd, bank, 0, Mathf.Max(0.3f, m_OutPer));
            }
        }
		else
		{
			// Normal return after a calm 0.5: eAdd4 over 1 from the bank value, with ret_out_per
			// set to 2·m_OutPer capped at 1.
			if (m_OutFrame >= 0.5f)
			{
				bank = m_OutPer * 15;
				if ( this.GetSpeedNoTimeScale_Frame () < 1 ) {
					bank *= this.GetSpeedNoTimeScale_Frame ();
				}
				SetBtlFlg(eTrailBtlFlg.eTBF_RET_WHEEL, true);
				SetOutPer(m_OutPer * 2);
				m_OutBank.Set(cInter.eInter.eAdd4, bank , 0, 1);
			}
		}
	}

	/// <summary>
	/// Caps the landing scale at 1; no lower bound is applied.
	/// </summary>
	void SetOutPer( float p )
	{
		ret_out_per = p;
		if (ret_out_per > 1)
		{
			ret_out_per = 1;
		}
	}

	float bank;
	float ret_out_per;

	/// <summary>
	/// Curvature threshold for sparks, recomputed for each track in SetTrackFireFlg.
	/// </summary>
	float					spaerk;					//火花が出る曲率
	/// <summary>
	/// Signed curvature at the track's two sample points, times frame speed and Dir.
	/// </summary>
	public float			carb0;
	public float			carb1;
	float					ret;
	int						front_r;
	int						front_n;
	int						back_r;
	int						back_n;
	Quaternion				bk_rot;
	Vector3					drift_rot;
	/// <summary>
	/// Front length checker of the car behind, set by that car's SetDriftTrack. It is reset and
	/// cleared when this car's rear lane change ends.
	/// </summary>
	public LengthChecker	DriftEndCall_LenChk;
	/// <summary>
	/// Clash flight strength from 0 to 1. It grows by 0.3 per clash-stop flight and shrinks the
	/// random part of the flight jump.
	/// </summary>
	public float			IsClashFry;
	float					speed_per;
	ContactPoint[]			hit_pos;
	/// <summary>
	/// Count of obstacle contacts that showed hit particles. Front exits decrement it and stop the
	/// fire particles at zero.
	/// </summary>
	int						hit_amb_cnt;

	/// <summary>
	/// Places track 0 at r and rebuilds the body at rest. Cars after the first get a checker that
	/// keeps ParentBodyLength to the target, unless their front track copies another.
	/// </summary>
	public void	InitRailPos(RailPos r, float parent_length, Transform target, Transform target_to)
	{
		ParentBodyLength = parent_length;
		pTrack(0).InitRailPos(r);
		InitPos();

		//カメラのターゲット設定
		if (CamTarget != null)
		{
			UpdateCamTargetPos();
		}

		if (m_OrgNo > 0)
		{
			//CopyTrackじゃない場合
			if (pTrack(0).CopyParentTrack == null)
			{
				pTrack(0).CreateBodyLengthChecker(ParentBodyLength, target, target_to);
			}
		}
	}

	public void	InitRailBank()
	{
		for (int i = 0; i < m_Track.Length; i++)
		{
			pTrack(i).InitRailBank();
		}
	}

	/// <summary>
	/// Resets everything and settles each track at zero speed. It primes FrontWheeleRail, so
	/// ChkRailFlg sees no rail change on the first frame, and snaps BodyPos to the last track.
	/// </summary>
	void	InitPos()
	{
		InitBtlParam();
		SetNoFryTime(3f);
		InitBodyLR_UpDown();

		SetWheelFire_L(0);
		SetWheelFire_R(0);
		for (int i = 0; i < m_Track.Length; i++) {
			InitTrackRot(i);
			pTrack(i).AddTrack(0, 0, true, GetLineChangePer());
			pTrack(i).TrackUpdate(0, false);
		}

		FrontWheeleRail = pTrack(0).FrontWheel.NowRail.Parent.RailIndex;
		BodyPos.transform.position = pTrack((m_Track.Length - 1)).CenterPos.transform.position;
		BodyPos.transform.rotation = pTrack((m_Track.Length - 1)).CenterPos.transform.rotation;

		if( m_Panta != null ) { m_Panta.HideSperk(); }
	}

	Vector3 local_pos = Vector3.zero;
	Vector3 track_v = Vector3.zero;

	/// <summary>
	/// Puts CamTarget at the front wheel's rail position, 100 ahead in the travel direction (sign
	/// of Dir).
	/// </summary>
	public void	UpdateCamTargetPos()
	{
		CamTarget.InitRailPos( pTrack (0).FrontWheel.GetRailPos (100 * Dir) );
	}

	public void	UpdateToCamTargetPos()
	{
		ToCamTarget.InitRailPos( DriftTrack.FrontWheel.GetRailPos (100 * Dir) );
	}

	//■■フラグ操作■■
	public void SetBtlFlg(eTrailBtlFlg f, bool b = true)
	{
		// Flags are stored in m_TrainBtlFlg by their enum value. The overloads with several flags
		// set them all to the same value.
		m_TrainBtlFlg.SetFlg((int)f, b);
	}

	public void SetBtlFlg(eTrailBtlFlg f1, eTrailBtlFlg f2, bool b = true)
	{
		m_TrainBtlFlg.SetFlg((int)f1, b);
		m_TrainBtlFlg.SetFlg((int)f2, b);
	}

	public void SetBtlFlg(eTrailBtlFlg f1, eTrailBtlFlg f2, eTrailBtlFlg f3, bool b = true)
	{
		m_TrainBtlFlg.SetFlg((int)f1, b);
		m_TrainBtlFlg.SetFlg((int)f2, b);
		m_TrainBtlFlg.SetFlg((int)f3, b);
	}

	public bool ChkBtlFlg(eTrailBtlFlg f)
	{
		return m_TrainBtlFlg.ChkFlg((int)f);
	}

	/// <summary>
	/// The checks with several flags are OR tests: they return true when any listed flag is set.
	/// </summary>
	public bool ChkBtlFlg(eTrailBtlFlg f1, eTrailBtlFlg f2)
	{
		if (m_TrainBtlFlg.ChkFlg((int)f1) || m_TrainBtlFlg.ChkFlg((int)f2))
		{
			return true;
		}
		return false;
	}

	public bool ChkBtlFlg(eTrailBtlFlg f1, eTrailBtlFlg f2, eTrailBtlFlg f3)
	{
		if (m_TrainBtlFlg.ChkFlg((int)f1) || m_TrainBtlFlg.ChkFlg((int)f2) || m_TrainBtlFlg.ChkFlg((int)f3))
		{
			return true;
		}
		return false;
	}

	//■■火花■■
	void SetTrackFireFlg(float update_frame)
	{
		// The wheel bank eases toward minus twice the current bank on every call, even on frames
		// that skip the spark rebuild.
		m_WheelBank.MathChangeEnd(cInter.eInter.eSub, -GetWheelBank() * 2f, 0.05f, false);
		m_WheelBank.UpDate(update_frame);

		// Spark flags are rebuilt only when the manager's RateCnt is 0; on other frames the last
		// values stand.
		if (SingletonMonoBehaviour<cGameMgr>.Instance.RateCnt != 0)
		{
			return;
		}

		SetBtlFlg(eTrailBtlFlg.eTBF_R_FIRE, eTrailBtlFlg.eTBF_L_FIRE, eTrailBtlFlg.eTBF_ST_FIRE, false);
		SetTrackFireFlg(update_frame, pTrack(0), m_FrontJump.Get());
		// With a single track the rear pass is skipped. Otherwise the last track is evaluated with
		// the rear jump height.
		if (m_Track.Length < 2)
		{
			return;
		}
		SetTrackFireFlg(update_frame, pTrack(m_Track.Length - 1), m_RearJump.Get());
	}

	void SetTrackFireFlg(float update_frame, TrainTrack pt, float h)
	{
		// For example, update 1, GameSpeed 1 and FramePer 1 give a threshold of 8; a drift divides
		// it by 5, giving 1.6.
		spaerk = 8f * update_frame / SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed() / SingletonMonoBehaviour<cGameMgr>.Instance.FramePer;
		pt.InitFireFlg();

		if (m_FireTime > 0)
		{
			m_FireTime -= update_frame;
		}

		// Blind formations skip the spark rules, so the track keeps only what InitFireFlg left.
		if (mParentOrg.IsBlind)
		{
			return;
		}

		//接地している
		if (h == 0)
		{
			// A grounded track with brake, out-run, boost, kuten, stop or forced sparks gets mask
			// 15, and braking adds mask 240.
			if (ChkBtlFlg(eTrailBtlFlg.eTBF_FIRE_BREAKE, eTrailBtlFlg.eTBF_R_OUT, eTrailBtlFlg.eTBF_L_OUT)
				|| ChkBtlFlg(eTrailBtlFlg.eTBF_BOOST, eTrailBtlFlg.eTBF_KUTEN, eTrailBtlFlg.eTBF_STOP)
				|| ChkBtlFlg(eTrailBtlFlg.eTBF_ST_FIRE, eTrailBtlFlg.eTBF_ONE_DRIFT_FALSE))
			{
				pt.SetFireFlg(15ul, true);
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_FIRE_BREAKE))
				{
					pt.SetFireFlg(240ul, true);
				}
			}
			else
			{
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_FIT_R_FIRE))
				{
					pt.SetFireFlg(12ul, true);
				}
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_FIT_L_FIRE))
				{
					pt.SetFireFlg(3ul, true);
				}

				//カーブの曲率
				carb0 = pt.GetCurv(0) * GetSpeedNoTimeScale_Frame() * Dir;
				carb1 = pt.GetCurv(1) * GetSpeedNoTimeScale_Frame() * Dir;

				// During a lane change, or while m_FireTime runs, the threshold is -1, so every
				// curvature value passes the test below, zero included; zero then falls through to
				// mask 15.
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_CNG_B_TRACK) || m_FireTime > 0)
				{
					spaerk = -1f;
				}
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_DRIFT, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L))
				{
					spaerk /= 5f;
				}

				// Positive curvature at either point selects mask 3; otherwise negative curvature
				// selects mask 12.
				if (carb0 > spaerk || carb0 < -spaerk || carb1 > spaerk || carb1 < -spaerk)
				{
					if (carb0 > 0 || carb1 > 0)
					{
						pt.SetFireFlg(3ul, true);
					}
					else if (carb0 < 0 || carb1 < 0)
					{
						pt.SetFireFlg(12ul, true);
					}
					else
					{
						pt.SetFireFlg(15ul, true);
					}
				}
			}
		}

		// A negative bank, or a right one-wheel drift on track 0, clears mask 204 and, when
		// grounded past the threshold, sets mask 3. The positive case mirrors this with masks 51
		// and 12.
		if (m_WheelBank.Get() < 0 || (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R) && pt.TrackIndex == 0))
		{
			pt.SetFireFlg(204ul, false);
			if (h == 0)
			{
				if (carb0 > spaerk || carb0 < -spaerk || carb1 > spaerk || carb1 < -spaerk)
				{
					pt.SetFireFlg(3ul, true);
				}
			}
		}

		if (m_WheelBank.Get() > 0 || (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L) && pt.TrackIndex == 0))
		{
			pt.SetFireFlg(51ul, false);
			if (h == 0)
			{
				if (carb0 > spaerk || carb0 < -spaerk || carb1 > spaerk || carb1 < -spaerk)
				{
					pt.SetFireFlg(12ul, true);
				}
			}
		}

		// The track's masks are mapped back to body flags: 12 sets R_FIRE and 3 sets L_FIRE.
		if (pt.ChkFireFlg(12ul))
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_R_FIRE, true);
		}
		if (pt.ChkFireFlg(3ul))
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_L_FIRE, true);
		}
	}

	/// <summary>
	/// Bank angle: 0 during an out-run, the script curve while scripted, m_OutBank during a return,
	/// else 15·m_OutPer. It is clamped to ±15 and reduced at low speed; for example, m_OutPer 2
	/// gives 30, clamped to 15, then times frame speed 0.5 gives 7.5.
	/// </summary>
	float GetWheelBank()
	{
		if (IsOutRun())
		{
			return 0;
		}

		ret = m_OutPer * 15;

		if (ChkBtlFlg(eTrailBtlFlg.eTBF_SCRIPT_KATARIN))
		{
			return m_ScriptKatarin.Get();
		}

		if (ChkBtlFlg(eTrailBtlFlg.eTBF_RET_WHEEL))
		{
			ret = m_OutBank.Get();
		}

		if (ret < -15)
		{
			ret = -15;
		}
		else if (ret > 15)
		{
			ret = 15;
		}

		if (GetSpeedNoTimeScale_Frame() < 1)
		{
			ret *= GetSpeedNoTimeScale_Frame();
		}
		return ret;
	}

	/// <summary>
	/// Texture asset names, skipping null entries and keeping the first occurrence of each name.
	/// </summary>
	public List<string> GetAssetName()
	{
		List<string> names = new List<string>();
		for (int i = 0; i < mTrainBodyData.MeshTexList.Length; i++)
		{
			if (mTrainBodyData.MeshTexList[i] != null && names.IndexOf(mTrainBodyData.MeshTexList[i].asset_name) < 0)
			{
				names.Add(mTrainBodyData.MeshTexList[i].asset_name);
			}
		}
		return names;
	}

	public void ChangeForTex(int no)
	{
		mTrainBodyData.ChangeForTex(no);
	}

	public void KaisoToDuel()
	{
		mTrainBodyData.KaisoToDuel();
	}

	public void FrontDoor(bool is_open, float t, cInter.eInter inter)
	{
		mTrainBodyData.FrontDoor(is_open, t, inter);
	}

	/// <summary>
	/// For example, with wheel length 2 (half 1), FJ.z 8 and FT.z 5 give FW_FJ 2, and track 0's
	/// joint z becomes 1 + 2 + TrackOffset/2.
	/// </summary>
	public void MathLength()
	{
		float half_wheel = pTrack(0).FrontWheel.WheelLength / 2f;
		FW_FJ = FJ.transform.localPosition.z - FT.transform.localPosition.z - half_wheel;
		BW_BJ = -(BJ.transform.localPosition.z - BT.transform.localPosition.z + half_wheel) - pTrack(1).TrackOffset;

		local_pos = Vector3.zero;
		local_pos.z = half_wheel + FW_FJ + pTrack(0).TrackOffset / 2f;
		pTrack(0).JointPos.localPosition = local_pos;
		local_pos.z = -half_wheel - BW_BJ + pTrack(1).TrackOffset / 2f;
		pTrack(1).JointPos.localPosition = local_pos;
	}

	/// <summary>
	/// Sets the spark timer for the side (lr &gt; 0 right, lr &lt; 0 left, 0 neither) and spawns
	/// fire on that track.
	/// </summary>
	void ShowFire(int lr, int track)
	{
		if (lr > 0)
		{
			SetWheelFire_R(0.5f);
		}
		else if (lr < 0)
		{
			SetWheelFire_L(0.5f);
		}
		Add_FireObj(lr, track);
	}

	//■■片輪ドリフト■■
	void StartOneDrift(int dir, bool is_out = false)
	{
		// Every one-wheel start or return bursts rain particles and briefly raises the window
		// rain.
		mTrainBodyData.RateRainParticle(3f, true);
		if (mTrainBodyData.RainRate > 0)
		{
			SetWindowRain(2);
			ToNorm_WindowRain(2f);
		}

		// dir 0 brings the front wheel back to X 0. With is_out the one-wheel and front jump flags
		// clear at once; otherwise the jump flag stays until EndOneDrift.
		if (dir == 0)
		{
			//戻し
			m_OneWheelDriftX.Set(cInter.eInter.eSub, 0, mOrgInfo.pNotch_Info.ChangeFrame);
			if (is_out)
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, eTrailBtlFlg.eTBF_JMP_F_TRACK, false);
			}
			else
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK, true);
				mParentOrg.PlayOneWheel();
				mParentOrg.SetOneDrift_Max(1f);
			}
		}
		else if (dir > 0)
		{
			mParentOrg.PlayOneWheel();
			SetBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, eTrailBtlFlg.eTBF_JMP_F_TRACK, true);
			// The offset is 3.55 on a narrow track and 4.72 otherwise, signed by dir and reached
			// over ChangeFrame.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsNarrowTrack())
			{
				m_OneWheelDriftX.Set(cInter.eInter.eSub, 3.55f, mOrgInfo.pNotch_Info.ChangeFrame);
			}
			else
			{
				m_OneWheelDriftX.Set(cInter.eInter.eSub, 4.72f, mOrgInfo.pNotch_Info.ChangeFrame);
			}
		}
		else
		{
			mParentOrg.PlayOneWheel();
			SetBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L, eTrailBtlFlg.eTBF_JMP_F_TRACK, true);
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsNarrowTrack())
			{
				m_OneWheelDriftX.Set(cInter.eInter.eSub, -3.55f, mOrgInfo.pNotch_Info.ChangeFrame);
			}
			else
			{
				m_OneWheelDriftX.Set(cInter.eInter.eSub, -4.72f, mOrgInfo.pNotch_Info.ChangeFrame);
			}
		}

		// The lift curve rises to half the notch jump over half of ChangeFrame and falls back, so
		// lift and X shift finish together.
		m_OneWheelXPer.Set(0, cInter.eInter.eSub, 0, mOrgInfo.pNotch_Info.Jump / 2f, mOrgInfo.pNotch_Info.ChangeFrame / 2f);
		m_OneWheelXPer.Set(1, cInter.eInter.eAdd, mOrgInfo.pNotch_Info.Jump / 2f, 0f, mOrgInfo.pNotch_Info.ChangeFrame / 2f);
		m_OneWheelXPer.ReStart();
	}

	/// <summary>
	/// Called when the X curve stops. At X 0 the car lands, clearing the one-wheel flags and
	/// playing the clash or normal landing. Otherwise it resets track 0 and calls ShowFire toward
	/// +1 for a left and -1 for a right one-wheel drift.
	/// </summary>
	void EndOneDrift()
	{
		mTrainBodyData.RateRainParticle(3f, true);
		if (mTrainBodyData.RainRate > 0)
		{
			SetWindowRain(2);
			ToNorm_WindowRain(2f);
		}

		SetBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK, false);

		//着地
		if (m_OneWheelDriftX.Get() == 0)
		{
			for (int i = 0; i < m_Track.Length; i++)
			{
				pTrack(i).OutBone.localPosition = Vector3.zero;
			}
			RideOnTrack(0);
			SetBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R, false);

			if (!IsOutRun())
			{
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_ONE_CLASH))
				{
					mParentOrg.PlayOneLideOn(m_OrgNo);
				}
				else
				{
					mParentOrg.PlayLideOn(m_OrgNo);
				}
				Set_UpDown(1);
				if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L))
				{
					Set_BodyLR(-1);
				}
				else if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R))
				{
					Set_BodyLR(+1);
				}
			}
			SetBtlFlg(eTrailBtlFlg.eTBF_ONE_CLASH, false);
			return;
		}

		mParentOrg.PlayOneWheel();
		InitTrackRot(0);
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L))
		{
			ShowFire(1, 0);
		}
		else if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R))
		{
			ShowFire(-1, 0);
		}
	}

	/// <summary>
	/// Refused while IsRailOut_OK is true, a front jump runs, or a lane change, jump, drift or back
	/// move is active. It turns off an existing one-wheel drift with a half jump, or starts one
	/// toward dir with a 0.05 hop, and returns whether it acted.
	/// </summary>
	bool OneDrift(int dir)
	{
		if (IsRailOut_OK() || !m_FrontJump.IsEnd())
		{
			return false;
		}

		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_CNG_B_TRACK)
			|| ChkBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK, eTrailBtlFlg.eTBF_JMP_B_TRACK)
			|| ChkBtlFlg(eTrailBtlFlg.eTBF_DRIFT, eTrailBtlFlg.eTBF_BL_MOVE, eTrailBtlFlg.eTBF_BR_MOVE))
		{
			return false;
		}

		if (IsOneWheelDrift())
		{
			SetFrontJump(mOrgInfo.pNotch_Info.Jump / 2f, mOrgInfo.pNotch_Info.ChangeFrame, false);
			StartOneDrift(0, false);
			mParentOrg.mBtlTrain.SetFlg(BtlTrain.eFlgNo.BTF_ONE_DRIFT_END, true);
		}
		else
		{
			SetFrontJump(0.05f, mOrgInfo.pNotch_Info.ChangeFrame, false);
			StartOneDrift(dir, false);
		}
		return true;
	}

	public bool OneWheelDrift_R()
	{
		return OneDrift(1);
	}

	public bool OneWheelDrift_L()
	{
		return OneDrift(-1);
	}

	/// <summary>
	/// Forced start used after car hits: it skips OneDrift's checks and refuses only when the car
	/// is already on one wheel.
	/// </summary>
	public void OneWheelDrift_R_Ex()
	{
		if (IsOneWheelDrift())
		{
			return;
		}
		SetFrontJump(0.05f, mOrgInfo.pNotch_Info.ChangeFrame, false);
		StartOneDrift(1, false);
	}

	public void OneWheelDrift_L_Ex()
	{
		if (IsOneWheelDrift())
		{
			return;
		}
		SetFrontJump(0.05f, mOrgInfo.pNotch_Info.ChangeFrame, false);
		StartOneDrift(-1, false);
	}

	//■■ドリフト先チェック■■
	bool ChkFRDrift()
	{
		if (!ChkTrackFrontWheel(0) || pTrack(0).CopyParentTrack != null)
		{
			return false;
		}
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_CNG_B_TRACK))
		{
			return false;
		}
		// The side collider is enabled only for the duration of the search, so the linecasts in
		// ChkHitRail can hit its layer.
		DriftFR.enabled = true;
		bool hit = ChkDrift(pTrack(0).FrontWheel, DriftFR);
		DriftFR.enabled = false;
		return hit;
	}

	bool ChkFLDrift()
	{
		if (!ChkTrackFrontWheel(0) || pTrack(0).CopyParentTrack != null)
		{
			return false;
		}
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_CNG_B_TRACK))
		{
			return false;
		}
		DriftFL.enabled = true;
		bool hit = ChkDrift(pTrack(0).FrontWheel, DriftFL);
		DriftFL.enabled = false;
		return hit;
	}

	bool ChkBRDrift()
	{
		if (!ChkTrackFrontWheel(1) || pTrack(1).CopyParentTrack != null)
		{
			return false;
		}
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_CNG_B_TRACK))
		{
			return false;
		}
		DriftBR.enabled = true;
		bool hit = ChkDrift(pTrack(1).FrontWheel, DriftBR);
		DriftBR.enabled = false;
		return hit;
	}

	bool ChkBLDrift()
	{
		if (!ChkTrackFrontWheel(1) || pTrack(1).CopyParentTrack != null)
		{
			return false;
		}
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_CNG_B_TRACK))
		{
			return false;
		}
		DriftBL.enabled = true;
		bool hit = ChkDrift(pTrack(1).FrontWheel, DriftBL);
		DriftBL.enabled = false;
		return hit;
	}

	//前後の車軸の線路からドリフト中か判定
	void ChkDrift()
	{
		// DRIFT is cleared first and set again only when this frame finds the front and rear
		// tracks on different lanes.
		SetBtlFlg(eTrailBtlFlg.eTBF_DRIFT, false);

		if (ChkBtlFlg(eTrailBtlFlg.eTBF_DOSAN_SKY))
		{
			return;
		}

		// A copy track reports its source's front rail, so copied cars drift along with their
		// source.
		if (pTrack(0).CopyParentTrack != null)
		{
			front_r = pTrack(0).CopyParentTrack.FrontWheel.NowRail.Parent.RailIndex;
			front_n = pTrack(0).CopyParentTrack.FrontWheel.NowRail.BoneNo;
		}
		else
		{
			if (pTrack(0).FrontWheel.NowRail == null)
			{
				Debug.LogError(name + "pTrack (0).FrontWheel.NowRail Null!!");
				return;
			}
			front_r = pTrack(0).FrontWheel.NowRail.Parent.RailIndex;
			front_n = pTrack(0).FrontWheel.NowRail.BoneNo;
		}
		back_r = pTrack(1).FrontWheel.NowRail.Parent.RailIndex;
		back_n = pTrack(1).FrontWheel.NowRail.BoneNo;

		// On the same parent rail, bones more than 30 apart mean drift. For example, front 105 and
		// rear 40 (a gap of 65) set DRIFT and, running forward with Dir 1, R_MOVE.
		if (front_r == back_r)
		{
			if (front_n - back_n > 30 || front_n - back_n < -30)
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_DRIFT, true);
				if (mParentOrg.IsBack() || Dir < 0)
				{
					if (back_n - front_n > 30)
					{
						SetBtlFlg(eTrailBtlFlg.eTBF_R_MOVE, true);
					}
					if (back_n - front_n < -30)
					{
						SetBtlFlg(eTrailBtlFlg.eTBF_L_MOVE, true);
					}
				}
				else
				{
					if (front_n - back_n > 30)
					{
						SetBtlFlg(eTrailBtlFlg.eTBF_R_MOVE, true);
					}
					if (front_n - back_n < -30)
					{
						SetBtlFlg(eTrailBtlFlg.eTBF_L_MOVE, true);
					}
				}
				return;
			}
		}
		else
		{
			// On different rails, up to two parent rails are walked from the rear track in the
			// travel direction, looking for the front's rail. If neither matches, the body is
			// flagged as drifting.
			if (Dir < 0)
			{
				MathRail = pTrack(1).FrontWheel.NowRail.GetPrevParentRail(pTrack(1).FrontWheel.NowRail.Parent);
			}
			else
			{
				MathRail = pTrack(1).FrontWheel.NowRail.GetNextParentRail(pTrack(1).FrontWheel.NowRail.Parent);
			}
			if (MathRail == null)
			{
				return;
			}

			if (front_r == MathRail.Parent.RailIndex)
			{
				if (ChkDrift(front_n))
				{
					return;
				}
			}
			else
			{
				if (Dir < 0)
				{
					MathRail = MathRail.GetPrevParentRail(MathRail.Parent);
				}
				else
				{
					MathRail = MathRail.GetNextParentRail(MathRail.Parent);
				}
				if (MathRail == null)
				{
					return;
				}

				if (front_r == MathRail.Parent.RailIndex)
				{
					if (ChkDrift(front_n))
					{
						return;
					}
				}
				else
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_DRIFT, true);
				}
			}
		}

		// Move flags persist during a lane change. Otherwise they clear and the driver camera
		// blend eases to 0 over 0.5.
		if (!ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK) && !ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_B_TRACK))
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_R_MOVE, eTrailBtlFlg.eTBF_L_MOVE, false);
			mTrainBodyData.DriverCamPer.MathChangeEnd(cInter.eInter.eSub, 0, 0.5f, false);
		}
	}

	bool ChkDrift(int bone)
	{
		// Lanes are compared by BoneNo / 100. For example, bones 250 and 120 give 2 and 1, so the
		// body drifts and the gap of 130 sets a move flag.
		if (bone / 100 != MathRail.BoneNo / 100)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_DRIFT, true);
			if (mParentOrg.IsBack() || Dir < 0)
			{
				if (MathRail.BoneNo - bone > 30)
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_R_MOVE, true);
				}
				if (MathRail.BoneNo - bone < -30)
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_L_MOVE, true);
				}
			}
			else
			{
				if (bone - MathRail.BoneNo > 30)
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_R_MOVE, true);
				}
				if (bone - MathRail.BoneNo < -30)
				{
					SetBtlFlg(eTrailBtlFlg.eTBF_L_MOVE, true);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Searches for a target rail crossing the side collider: the current rail, the previous one,
	/// the next one, then three rails further back. The wheel is turned to the body's yaw only for
	/// the casts and restored on every return path.
	/// </summary>
	bool ChkDrift(TrainWheel w, MeshCollider m)
	{
		if (w.NowRail.Parent.mRailFlg.ChkFlg(RailLine.eFlg.eFlg0))
		{
			return false;
		}

		bk_rot = w.WheelPos.rotation;
		drift_rot = BodyPos.transform.rotation.eulerAngles;
		drift_rot.x = 0;
		drift_rot.z = 0;
		w.WheelPos.rotation = Quaternion.Euler(drift_rot);

		ToDriftPos = Vector3.zero;
		ToDriftRailLine.r = null;

		// Layer mask containing only the collider's layer.
		int layer = 1 << m.gameObject.layer;

		//現在の線
		RailLine rail = w.NowRail;
		ChkHitRail(rail, w.transform.position, layer);
		if (ToDriftRailLine.r != null)
		{
			w.WheelPos.rotation = bk_rot;
			return true;
		}

		//前の線
		rail = rail.Prev[0];
		ChkHitRail(rail, w.transform.position, layer);
		if (ToDriftRailLine.r != null)
		{
			w.WheelPos.rotation = bk_rot;
			return true;
		}

		//次の線
		rail = w.NowRail.Next[0];
		ChkHitRail(rail, w.transform.position, layer);
		if (ToDriftRailLine.r != null)
		{
			w.WheelPos.rotation = bk_rot;
			return true;
		}

		//さらに前の線
		rail = w.NowRail.Prev[0];
		rail = rail.Prev[0];
		for (int i = 0; i < 3; i++)
		{
			ChkHitRail(rail, w.transform.position, layer);
			if (ToDriftRailLine.r != null)
			{
				w.WheelPos.rotation = bk_rot;
				return true;
			}
			rail = rail.Prev[0];
		}

		w.WheelPos.rotation = bk_rot;
		return ToDriftRailLine.r != null;
	}

	/// <summary>
	/// Linecasts each segment of the rail group to its next point and keeps the hit closest to pos.
	/// It then records the distance from that segment's start as the rail position.
	/// </summary>
	void ChkHitRail(RailLine r, Vector3 pos, int layer)
	{
		for (int i = 0; i < r.Group.Count; i++)
		{
			if (Physics.Linecast(r.Group[i].transform.position, r.Group[i].Next[0].transform.position, out DriftHitPos, layer))
			{
				if (ToDriftPos == Vector3.zero)
				{
					ToDriftPos = DriftHitPos.point;
					ToDriftRailLine.r = r.Group[i];
				}
				else if (Vector3.Distance(pos, DriftHitPos.point) < Vector3.Distance(pos, ToDriftPos))
				{
					//近い方
					ToDriftPos = DriftHitPos.point;
					ToDriftRailLine.r = r.Group[i];
				}
			}
		}

		if (ToDriftRailLine.r != null)
		{
			// When running backwards, UpdateNextRail is applied to the found position before its
			// distance is measured.
			if (Dir < 0)
			{
				ToDriftRailLine.UpdateNextRail();
			}
			ToDriftRailLine.p = Vector3.Distance(ToDriftRailLine.r.transform.position, ToDriftPos);
			DebugToRail = ToDriftRailLine.r;
			DebugToRailPos = ToDriftRailLine.p;
		}
	}

	/// <summary>
	/// Validation helpers: a track with no wheel, no current rail or no parent rail cannot be
	/// searched.
	/// </summary>
	bool ChkTrackFrontWheel(int track_no)
	{
		if (pTrack(track_no) == null)
		{
			Debug.LogError("pTrack (track_no) Null!!");
			return false;
		}
		if (!ChkWheelRail(pTrack(track_no).FrontWheel))
		{
			Debug.LogError("pTrack (track_no).FrontWheel Err!!");
			return false;
		}
		return true;
	}

	bool ChkWheelRail(TrainWheel wheel)
	{
		if (wheel == null || wheel.NowRail == null || wheel.NowRail.Parent == null)
		{
			return false;
		}
		return true;
	}

	//■■車線変更■■
	void SetDriftTrack(int track, float t)
	{
		// Prepares the spare track: its length checker is reset, parent links are set, and jump
		// and joint offsets are copied. For copy tracks the source body's target rail is reused,
		// and the method aborts when no target was found.
		if (DriftTrack == null)
		{
			Debug.LogError("DriftTrack Null!!");
			return;
		}

		DriftTrack.mLengthChecker.InitTargetPer();
		DriftTrack.ParentTrack = pTrack(track);
		pTrack(track).MyDriftTrack = DriftTrack;
		DriftTrack.TrackJump.localPosition = pTrack(track).TrackJump.localPosition;
		DriftTrack.JointPos.localPosition = pTrack(track).JointPos.localPosition;

		//コピー車軸の場合は親のドリフト先を使う
		if (DriftTrack.ParentTrack != null && DriftTrack.ParentTrack.CopyParentTrack != null)
		{
			DriftTrack.ParentTrack = DriftTrack.ParentTrack.CopyParentTrack;
			DriftTrack.SetCopyTrack(DriftTrack.ParentTrack.MyDriftTrack);
			ToDriftRailLine = DriftTrack.CopyParentTrack.ParentTrack.ParentBody.ToDriftRailLine;
		}

		if (ToDriftRailLine == null || ToDriftRailLine.r == null)
		{
			Debug.LogError("ToDriftRailLine Null!!");
			return;
		}

		DriftTrack.gameObject.SetActive(true);
		DriftTrack.ChangeToFrom(null);
		DriftTrack.ChangeToTarget(null);
		TrackMdlChangeParent(track);
		DriftTrack.ChangeRailPos(ToDriftRailLine);
		if (DriftTrack.mLengthChecker != null)
		{
			DriftTrack.mLengthChecker.InitTargetPer();
		}

		// Front change: track 1 is steered from track 0 toward the drift track. The car ahead's
		// drift joint is used as the start point when it is active, the car ahead gets this front
		// checker for its change end, and the camera and script camera follow.
		if (track == 0)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, true);
			if (pTrack(0).mLengthChecker != null)
			{
				pTrack(0).mLengthChecker.MoveStart(cInter.eInter.eSubAdd, t);
			}
			pTrack(1).ChangeToFrom(pTrack(0).BodyPos);
			pTrack(1).ChangeToTarget(DriftTrack.BodyPos);
			pTrack(1).mLengthChecker.MoveStart(cInter.eInter.eSubAdd, t);

			if (PrevTrainBody != null)
			{
				if (PrevTrainBody.DriftTrack.gameObject.activeInHierarchy)
				{
					DriftTrack.ChangeToFrom(PrevTrainBody.DriftTrack.JointPos);
				}
				PrevTrainBody.DriftEndCall_LenChk = pTrack(0).mLengthChecker;
			}

			if (ToCamTarget != null)
			{
				ToCamTarget.gameObject.SetActive(true);
				UpdateToCamTargetPos();
			}

			if (m_OrgNo == 0)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.mScriptCam.DriftStart(mParentOrg);
			}
		}
		else
		{
			// Rear change: the drift track is led from track 0's body position.
			SetBtlFlg(eTrailBtlFlg.eTBF_CNG_B_TRACK, true);
			DriftTrack.ChangeToFrom(pTrack(0).BodyPos);
		}

		// Length settings are copied from the changing track before the progress curve starts.
		DriftTrack.CopyTrackLengthChecker(pTrack(track));
		SetLineChange(track, t);
	}

	/// <summary>
	/// During a change, track 0's model hangs under track 1's front position and track 1's model
	/// hangs under BT.
	/// </summary>
	void TrackMdlChangeParent(int track)
	{
		if (track == 0)
		{
			pTrack(track).ChangeTrackMdlParent(pTrack(1).FrontTrackPos.transform);
		}
		else
		{
			pTrack(track).ChangeTrackMdlParent(BT.transform);
		}
	}

	/// <summary>
	/// Success runs the progress from 0 to 1 over t. A failed change (CLASH_LINE_CNG) runs from the
	/// current progress back to 0, for example from 0.6 down to 0.
	/// </summary>
	void SetLineChange(int track, float t)
	{
		LineChangeRotSub.Set(cInter.eInter.eFlat, pTrack(track).BodyPos.transform.rotation.eulerAngles - DriftTrack.BodyPos.transform.rotation.eulerAngles, Vector3.zero, t);

		//失敗したら戻る
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CLASH_LINE_CNG))
		{
			m_pLineChangePer.Set(cInter.eInter.eAdd, GetLineChangePer(), 0, t);
			mTrainBodyData.DriftFaild(t);
		}
		else
		{
			m_pLineChangePer.Set(cInter.eInter.eFlat, 0, 1, t);
		}

		pTrack(track).mTrackMdlData.transform.rotation
			= Quaternion.Lerp(pTrack(track).MdlTree.transform.rotation, DriftTrack.MdlTree.transform.rotation, GetLineChangePer());
		pTrack(track).IsLineChange = true;
	}

	/// <summary>
	/// Lands the changing track and takes the drift track's rail unless the change failed. It then
	/// clears all change flags, hides the drift track, and finally launches a queued rear drift.
	/// </summary>
	public void ChangeLineEnd()
	{
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_R_MOVE))
		{
			Set_BodyLR(+1);
		}
		else if (ChkBtlFlg(eTrailBtlFlg.eTBF_L_MOVE))
		{
			Set_BodyLR(-1);
		}

		if (ChkBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK))
		{
			mParentOrg.PlayLideOn(m_OrgNo);
			Set_UpDown(1);
		}
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_JMP_B_TRACK))
		{
			mParentOrg.PlayLideOn(m_OrgNo);
		}

		mTrainBodyData.EndDrift();

		//前輪
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK))
		{
			// Front: track 1 is retargeted at track 0. On success ToCamTarget copies positions
			// with CamTarget and is hidden.
			RideOnTrack(0);
			pTrack(0).MyDriftTrack = null;
			pTrack(1).ChangeToTarget(pTrack(0).BodyPos);
			SetBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_JMP_F_TRACK, false);
			if (!ChkBtlFlg(eTrailBtlFlg.eTBF_CLASH_LINE_CNG))
			{
				pTrack(0).ChangeRailPos(DriftTrack.FrontWheel.GetRailPos(0));
				if (ToCamTarget != null)
				{
					ToCamTarget.CopyPos(ref CamTarget);
					ToCamTarget.gameObject.SetActive(false);
				}
			}
			pTrack(0).IsLineChange = false;

			if (m_OrgNo == 0)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.mScriptCam.DriftEnd(mParentOrg);
			}
		}

		//後輪
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_B_TRACK))
		{
			// Rear: track 1's checker is recentred and reset, and so is the stored checker of the
			// car behind.
			RideOnTrack(1);
			pTrack(1).MyDriftTrack = null;
			pTrack(1).mLengthChecker.transform.localPosition = Vector3.zero;
			pTrack(1).ChangeToFrom(pTrack(0).BodyPos);
			SetBtlFlg(eTrailBtlFlg.eTBF_CNG_B_TRACK, eTrailBtlFlg.eTBF_JMP_B_TRACK, false);
			if (!ChkBtlFlg(eTrailBtlFlg.eTBF_CLASH_LINE_CNG))
			{
				pTrack(1).ChangeRailPos(DriftTrack.FrontWheel.GetRailPos(0));
			}
			if (DriftEndCall_LenChk != null)
			{
				DriftEndCall_LenChk.InitTargetPer();
				DriftEndCall_LenChk = null;
			}
			pTrack(1).mLengthChecker.InitTargetPer();
			pTrack(1).IsLineChange = false;
		}

		// Back move flags that were marked to end after completion clear here, then all move flags
		// clear.
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_BR_COMP_TO_END))
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_BR_MOVE, false);
		}
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_BL_COMP_TO_END))
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_BL_MOVE, false);
		}

		SetBtlFlg(eTrailBtlFlg.eTBF_R_MOVE, eTrailBtlFlg.eTBF_L_MOVE, false);
		SetBtlFlg(eTrailBtlFlg.eTBF_BR_COMP_TO_END, eTrailBtlFlg.eTBF_BL_COMP_TO_END, false);
		SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_LINE_CNG, false);

		DriftTrack.ParentTrack.MyDriftTrack = null;
		DriftTrack.DisCopyTrack();
		DriftTrack.gameObject.SetActive(false);
		DriftTrack.ChangeToTarget(null);

		//前のドリフトの後に後ろのドリフト
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT))
		{
			// Queued rear drift using slot 1. When the formation refuses it, END_RESEARV stays set
			// so a later search success clears both flags.
			if (mParentOrg.SetTrainDrift(m_OrgNo, 1, pDriftParam(1).jump_flg, pDriftParam(1).move_frame, pDriftParam(1).jump_h, pDriftParam(1).is_back, pDriftParam(1).lr, true))
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT, eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT_END_RESEARV, false);
			}
			else
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT_END_RESEARV, true);
			}
		}
	}

	/// <summary>
	/// Landing: sparks on both sides and the track model is reset.
	/// </summary>
	void RideOnTrack(int track)
	{
		ShowFire(-1, track);
		ShowFire(1, track);
		InitTrackRot(track);
	}

	void InitTrackRot(int track)
	{
		pTrack(track).MdlTree.transform.localPosition = Vector3.zero;
		pTrack(track).MdlTree.transform.localRotation = Quaternion.identity;
		pTrack(track).TrackJumpRot.localRotation = Quaternion.identity;
		pTrack(track).ResetTrackMdlParent();
	}

	/// <summary>
	/// For example, FT.z 5, BT.z -5 and a track 1 offset of 0.5 give 10.5 for every track and for
	/// the drift track. This reads m_Track[1], so it needs at least two tracks.
	/// </summary>
	public void MathTrackLength()
	{
		if (FT == null)
		{
			Debug.LogError("FT Null!!");
		}
		if (BT == null)
		{
			Debug.LogError("BT Null!!");
		}

		if (FT != null && BT != null)
		{
			float length = FT.transform.localPosition.z - BT.transform.localPosition.z + m_Track[1].TrackOffset;
			for (int i = 0; i < m_Track.Length; i++)
			{
				m_Track[i].ParentBody = this;
				m_Track[i].BackTrackLength = length;
				if (m_Track[i].mLengthChecker != null)
				{
					m_Track[i].UpdateLengthCheckerLength();
				}
			}

			if (DriftTrack != null)
			{
				DriftTrack.ParentBody = this;
				DriftTrack.BackTrackLength = length;
				DriftTrack.UpdateLengthCheckerLength();
			}
		}
	}

	public bool IsDrift()
	{
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_DRIFT, eTrailBtlFlg.eTBF_L_MOVE, eTrailBtlFlg.eTBF_R_MOVE))
		{
			return true;
		}
		return false;
	}

	public bool IsOneWheelDrift()
	{
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L, eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// ChkOut uses these to damp this car's push while the formation's top car drifts.
	/// </summary>
	bool IsTopDrift()
	{
		if (mParentOrg.BodyList[mParentOrg.GetTopBody()].IsDrift())
		{
			return true;
		}
		return false;
	}

	bool IsTopOneWheelDrift()
	{
		if (mParentOrg.BodyList[mParentOrg.GetTopBody()].IsOneWheelDrift())
		{
			return true;
		}
		return false;
	}

	public bool IsOutRun()
	{
		return ChkBtlFlg(eTrailBtlFlg.eTBF_R_OUT, eTrailBtlFlg.eTBF_L_OUT);
	}

	//■■個別速度■■
	void UpdatePrivateSpeedPer(float update_frame)
	{
		m_PrivateSpeedPer.UpDate(update_frame);
	}

	public float GetPrivateSpeedPer()
	{
		return m_PrivateSpeedPer.Get();
	}

	/// <summary>
	/// Hard stop from a clash: the speed ramps to 0 over 5, m_Add copies the car ahead or is
	/// quartered, and the direction reverses.
	/// </summary>
	public void ClashStop()
	{
		SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_STOP, true);
		ToStop_PrivateSpeed(true);
		if (PrevTrainBody != null)
		{
			m_Add = PrevTrainBody.m_Add;
		}
		else
		{
			m_Add *= 0.25f;
		}
		ChangeDir(-Dir);
	}

	public void ToStop_PrivateSpeed(bool flg)
	{
		if (flg)
		{
			// A new ramp replaces the running one only when none runs or the running one is
			// longer. A hard stop shortens a running 10 to 5, but a soft stop does not lengthen a
			// running 5.
			if (m_PrivateSpeedPer.GetAllTime() == 0 || m_PrivateSpeedPer.GetAllTime() > 5f)
			{
				m_PrivateSpeedPer.SetChkFrame(cInter.eInter.eSub, 0, 5f);
			}
		}
		else
		{
			if (m_PrivateSpeedPer.GetAllTime() == 0 || m_PrivateSpeedPer.GetAllTime() > 10f)
			{
				m_PrivateSpeedPer.SetChkFrame(cInter.eInter.eSub, 0, 10f);
			}
		}
	}

	/// <summary>
	/// No recovery after CLASH_STOP, and none from a full stop at 0.
	/// </summary>
	public void ToFull_PrivateSpeed()
	{
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CLASH_STOP))
		{
			return;
		}
		if (m_PrivateSpeedPer.Get() == 0)
		{
			return;
		}
		m_PrivateSpeedPer.MathChangeEnd(cInter.eInter.eAdd, 1, 0, false);
	}

	/// <summary>
	/// Average rail level of tracks 0 and 1.
	/// </summary>
	public float GetBodyLv()
	{
		return (pTrack(0).GetRailLv() + pTrack(1).GetRailLv()) * 0.5f;
	}

	/// <summary>
	/// is_top_track_only limits the change to track 0.
	/// </summary>
	public void SetActiveTrackSound(bool flg, bool is_top_track_only)
	{
		for (int i = 0; i < m_Track.Length; i++)
		{
			pTrack(i).SetActiveSound(flg);
			if (is_top_track_only)
			{
				break;
			}
		}
	}

	public void SetDrift2(float per = 1f)
	{
		SetWheelFire_L(0.5f * per);
		SetWheelFire_R(0.5f * per);
	}

	/// <summary>
	/// The timer only grows: 0.3 pending and 0.5 requested gives 0.5, while 0.2 requested keeps
	/// 0.3. A value of 0 or less clears the timer and its flag.
	/// </summary>
	public void SetWheelFire_L(float frame)
	{
		if (frame <= 0)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_FIT_L_FIRE, false);
			m_Out_L_FitFrame = 0;
			return;
		}
		SetBtlFlg(eTrailBtlFlg.eTBF_FIT_L_FIRE, true);
		if (m_Out_L_FitFrame < frame)
		{
			m_Out_L_FitFrame = frame;
		}
	}

	public void SetWheelFire_R(float frame)
	{
		if (frame <= 0)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_FIT_R_FIRE, false);
			m_Out_R_FitFrame = 0;
			return;
		}
		SetBtlFlg(eTrailBtlFlg.eTBF_FIT_R_FIRE, true);
		if (m_Out_R_FitFrame < frame)
		{
			m_Out_R_FitFrame = frame;
		}
	}

	/// <summary>
	/// Only the front track adds the one-wheel X offset.
	/// </summary>
	public float GetTrackOutRunPosX(int track_no)
	{
		if (track_no == 0)
		{
			return m_OutRunPos.Get_X() + m_OneWheelDriftX.Get();
		}
		return m_OutRunPos.Get_X();
	}

	public float GetTrackOutRunPosY(int track_no)
	{
		return m_OutRunPos.Get_Y() + m_FrontJump.Get();
	}

	//■■クラッシュ■■
	public void ToFly()
	{
		// Requests within NoFryTime after InitPos are ignored.
		if (NoFryTime > 0)
		{
			return;
		}
		SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_FLY, true);
	}

	public void Clash_Fly(float base_jump = 10f, float rand_jump_max = 5f)
	{
		// Nothing happens below speed 0.2.
		if (GetSpeed() < 0.2f)
		{
			return;
		}

		mTrainBodyData.RateRainParticle(3f, true);
		if (mTrainBodyData.RainRate > 0)
		{
			SetWindowRain(2);
			ToNorm_WindowRain(2f);
		}

		// While the camera-target flag of an earlier flight is still set, the flight is not
		// started again.
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CLASH_CAM_TAGE))
		{
			return;
		}

		// Formations with TrainNo below ScreenMax and some private speed left get the flight
		// camera and a one-wheel reset. Above 0.5 they also get a slowdown and a camera offset,
		// raised further when the rear checker exceeds ClashLength.
		if (GetPrivateSpeedPer() > 0 && mParentOrg.TrainNo < SingletonMonoBehaviour<cGameMgr>.Instance.ScreenMax)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_CAM_TAGE, true);
			m_OneWheelDriftX.Set(cInter.eInter.eSub, 0, mOrgInfo.pNotch_Info.ChangeFrame);
			m_OneWheelXPer.Set(0, cInter.eInter.eSub, 0, mOrgInfo.pNotch_Info.Jump / 2f, mOrgInfo.pNotch_Info.ChangeFrame / 2f);
			m_OneWheelXPer.Set(1, cInter.eInter.eAdd, mOrgInfo.pNotch_Info.Jump / 2f, 0f, mOrgInfo.pNotch_Info.ChangeFrame / 2f);
			m_OneWheelXPer.ReStart();

			if (GetPrivateSpeedPer() > 0.5f)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.SetClashCamOffset(0, 0, 50);
				SingletonMonoBehaviour<cGameMgr>.Instance.ChangeSpeed(0.25f, 0.25f, 0.5f);
				if (m_Track.Length > 1)
				{
					if (pTrack(1).mLengthChecker.SubLength > mOrgInfo.pNotch_Info.ClashLength
						|| pTrack(1).mLengthChecker.SubLength < -mOrgInfo.pNotch_Info.ClashLength)
					{
						SingletonMonoBehaviour<cGameMgr>.Instance.SetClashCamOffset(0, 30, 40);
					}
				}
				SingletonMonoBehaviour<cGameMgr>.Instance.SetFryCam(this, 0.5f);
			}
		}

		TrackMdlChangeParent(0);
		TrackMdlChangeParent(1);

		// For example, IsClashFry 0.6, base 10 and random max 5 give 10 plus up to 2, because the
		// random part is scaled by 0.4.
		if (IsClashFry > 0)
		{
			SetFrontJump(base_jump + Random.Range(0, rand_jump_max) * (1f - IsClashFry), 0.5f, false);
			SetRearJump(base_jump + Random.Range(0, rand_jump_max) * (1f - IsClashFry), 0.5f, false);
		}
		else
		{
			SetFrontJump(base_jump + Random.Range(0, rand_jump_max), 0.5f, false);
			SetRearJump(base_jump + Random.Range(0, rand_jump_max), 0.5f, false);
		}

		// During a clash stop the flight strength grows by 0.3, up to 1.
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CLASH_STOP))
		{
			IsClashFry += 0.3f;
			if (IsClashFry > 1)
			{
				IsClashFry = 1;
			}
			mParentOrg.PlayClash(m_OrgNo);
			return;
		}

		// While drifting, the car rolls one full turn whose direction depends on the move flag.
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_DRIFT))
		{
			if (ChkBtlFlg(eTrailBtlFlg.eTBF_R_MOVE, eTrailBtlFlg.eTBF_BL_MOVE))
			{
				Set_SideAngle(-1, 1, 0.5f);
			}
			else if (ChkBtlFlg(eTrailBtlFlg.eTBF_L_MOVE, eTrailBtlFlg.eTBF_BR_MOVE))
			{
				Set_SideAngle(1, 1, 0.5f);
			}
			SingletonMonoBehaviour<cGameMgr>.Instance.AddFreeModePoint(3, TimeGetBonus.eTimeGet.Roll);
			mParentOrg.PlayOneClash();
			return;
		}

		mParentOrg.PlayClash(m_OrgNo);
	}

	/// <summary>
	/// Ends a flight with a strong random sway and lands both tracks.
	/// </summary>
	void ClashFryEnd()
	{
		IsClashFry = 0;
		SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_FLY, eTrailBtlFlg.eTBF_JMP_F_TRACK, eTrailBtlFlg.eTBF_JMP_B_TRACK, false);
		SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_CAM_TAGE, false);
		Set_UpDown(Random.Range(1.5f, 2f), false);
		if (Random.Range(0, 100) > 50)
		{
			Set_BodyLR(Random.Range(-1f, -2f));
		}
		else
		{
			Set_BodyLR(Random.Range(1f, 2f));
		}
		RideOnTrack(0);
		RideOnTrack(1);
	}

	/// <summary>
	/// True when any blocking state is active. Callers use true to suspend the push build-up and to
	/// refuse one-wheel starts.
	/// </summary>
	bool IsRailOut_OK()
	{
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_CNG_F_TRACK, eTrailBtlFlg.eTBF_JMP_F_TRACK, eTrailBtlFlg.eTBF_CLASH_FLY)
			|| ChkBtlFlg(eTrailBtlFlg.eTBF_OUTRUN_JUMP, eTrailBtlFlg.eTBF_JMP_B_TRACK, eTrailBtlFlg.eTBF_DOSAN_ENABLE)
			|| ChkBtlFlg(eTrailBtlFlg.eTBF_DOSAN_SKY))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fire is spawned on both fire meshes of the side: 2 and 3 for lr &gt; 0, otherwise 0 and 1.
	/// </summary>
	void Add_FireObj(int lr, int track)
	{
		if (track >= m_Track.Length)
		{
			return;
		}

		//浮いている車輪は出さない
		if (track == 0)
		{
			if ((ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R) && lr < 0) || (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L) && lr > 0))
			{
				return;
			}
		}

		if (lr > 0)
		{
			m_Track[track].mTrackMdlData.FireMesh[2].ShowWorldFire();
			m_Track[track].mTrackMdlData.FireMesh[3].ShowWorldFire();
		}
		else
		{
			m_Track[track].mTrackMdlData.FireMesh[0].ShowWorldFire();
			m_Track[track].mTrackMdlData.FireMesh[1].ShowWorldFire();
		}
	}

	//■■車体の揺れ■■
	public void Set_UpDown(float per, bool no_speed = true)
	{
		// With no_speed, the strength is multiplied by the speed when the speed is above 1. For
		// example, per 1 at speed 3 dips to -0.36.
		if (no_speed)
		{
			if (GetSpeed() > 1)
			{
				per *= GetSpeed();
			}
			if (per <= 0)
			{
				return;
			}
		}

		// Starts from the current offset, so a restarted sway does not jump.
		float now = m_Body_UpDown.Get();
		m_Body_UpDown.Set(0, cInter.eInter.eSub2, now, -0.12f * per, 0.16f);
		m_Body_UpDown.Set(1, cInter.eInter.eAddSub, 0, 0.05f * per, 0.5f);
		m_Body_UpDown.Set(2, cInter.eInter.eAddSub, 0, -0.05f * per, 0.67f);
		m_Body_UpDown.Set(3, cInter.eInter.eAddSub, 0, 0, 1);
		m_Body_UpDown.SetLoop(false);
		m_Body_UpDown.ReStart();

		mTrainBodyData.RateRainParticle(3f, true);
		if (mTrainBodyData.RainRate > 0)
		{
			SetWindowRain(2);
			ToNorm_WindowRain(2f);
		}
	}

	public void Set_BodyLR(float dir_per)
	{
		float now = m_Body_LR.Get();
		// Left/right roll keyframes are 3, -2, 1 and 0, each times dir_per.
		m_Body_LR.Set(0, cInter.eInter.eAddSub, now, dir_per * 3f, 0.5f);
		m_Body_LR.Set(1, cInter.eInter.eAddSub, 0, dir_per * -2f, 0.834f);
		m_Body_LR.Set(2, cInter.eInter.eAddSub, 0, dir_per * 1f, 1);
		m_Body_LR.Set(3, cInter.eInter.eAddSub, 0, 0, 1);
		m_Body_LR.SetLoop(false);
		m_Body_LR.ReStart();

		mTrainBodyData.RateRainParticle(3f, true);
		if (mTrainBodyData.RainRate > 0)
		{
			SetWindowRain(2);
			ToNorm_WindowRain(2f);
		}
	}

	/// <summary>
	/// Zeroes both sway curves and BodyDir at once and resets the rain.
	/// </summary>
	void InitBodyLR_UpDown()
	{
		m_Body_LR.Set(0, 0);
		m_Body_LR.ReStart();
		m_Body_LR.SetEnd();
		m_Body_UpDown.Set(0, 0);
		m_Body_UpDown.ReStart();
		m_Body_UpDown.SetEnd();

		if (mTrainBodyData.RainRate > 0)
		{
			mTrainBodyData.RateRainParticle(1f, true);
			SetWindowRain(1);
		}

		BodyDir.localPosition = Vector3.zero;
		BodyDir.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Adds cnt full turns from the last target. For example, dir -1 and cnt 1 go to last + 360.
	/// </summary>
	void Set_SideAngle(int dir, int cnt, float frame)
	{
		float last = m_ZDir.GetLast();
		m_ZDir.Set(cInter.eInter.eFlat, m_ZDir.Get(), last + -360 * dir * cnt, frame);
	}

	//■■振り子■■
	public void SetHuriko(int v)
	{
		// Clamped to ±HurikoCnt; for example, HurikoCnt 2 and v -5 give -2.
		m_Huriko = v;
		if (m_Huriko >= mOrgInfo.pNotch_Info.HurikoCnt)
		{
			m_Huriko = mOrgInfo.pNotch_Info.HurikoCnt;
		}
		if (m_Huriko <= -mOrgInfo.pNotch_Info.HurikoCnt)
		{
			m_Huriko = -mOrgInfo.pNotch_Info.HurikoCnt;
		}
		SetTrackHuriko();
		HurikoAnime();
	}

	public void AddHuriko(int add_v)
	{
		SetHuriko(m_Huriko + add_v);
	}

	void ChkHurikoRail()
	{
		int huriko = m_HurikoRailChk.Chk(m_OuhukuLine, pTrack(0).FrontWheel);
		// int.MaxValue means no registered rail was reached. A hit is applied once and then
		// removed.
		if (huriko == int.MaxValue)
		{
			return;
		}
		SetHuriko(huriko);
		m_HurikoRailChk.Del(pTrack(0).FrontWheel);
	}

	void SetTrackHuriko()
	{
	}

	/// <summary>
	/// Passes 180·m_OrgNo as the last argument; SetBackJumpRail passes 180·(m_OrgNo+1).
	/// </summary>
	public void SetHurikoRail(int huriko, RailLine rail, float length)
	{
		m_HurikoRailChk.Set(huriko, rail, length, 180f * m_OrgNo);
	}

	void HurikoAnime()
	{
		mTrainBodyData.HurikoAnime();
	}

	//■■ジャンプ■■
	void ChkJumpRail()
	{
		// Reaching a registered rear jump rail starts the rear jump and passes it on to the next
		// car.
		int index = m_RearJumpChk.Chk(m_OuhukuLine, pTrack(1).FrontWheel);
		if (index >= 0)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_LV_JUMP, true);
			SetRearJump(index);
			m_RearJumpChk.Del(pTrack(1).FrontWheel);
		}
	}

	public void SetBackJumpRail(float h, float t, RailLine rail, float length)
	{
		m_RearJumpChk.Set(h, t, rail, length, 180f * (m_OrgNo + 1));
	}

	/// <summary>
	/// Retries the requested drift every frame while chk_frame lasts. Success or timeout clears the
	/// search flag.
	/// </summary>
	void ChkDriftRail(float update_frame)
	{
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_SEARCH_DRIFT_FRONT))
		{
			int track = 0;
			if (pDriftParam(track).chk_frame > 0)
			{
				pDriftParam(track).chk_frame -= update_frame;
				if (mParentOrg.SetTrainDrift(m_OrgNo, track, pDriftParam(track).jump_flg, pDriftParam(track).move_frame, pDriftParam(track).jump_h, pDriftParam(track).is_back, pDriftParam(track).lr, false))
				{
					pDriftParam(track).chk_frame = -1;
					SetBtlFlg(eTrailBtlFlg.eTBF_SEARCH_DRIFT_FRONT, false);
					if (ChkBtlFlg(eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT_END_RESEARV))
					{
						SetBtlFlg(eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT, eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT_END_RESEARV, false);
					}
				}
			}
			else
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_SEARCH_DRIFT_FRONT, false);
			}
		}
		else if (ChkBtlFlg(eTrailBtlFlg.eTBF_SEARCH_DRIFT_BACK))
		{
			int track = 1;
			if (pDriftParam(track).chk_frame > 0)
			{
				pDriftParam(track).chk_frame -= update_frame;
				if (mParentOrg.SetTrainDrift(m_OrgNo, track, pDriftParam(track).jump_flg, pDriftParam(track).move_frame, pDriftParam(track).jump_h, pDriftParam(track).is_back, pDriftParam(track).lr, false))
				{
					pDriftParam(track).chk_frame = -1;
					SetBtlFlg(eTrailBtlFlg.eTBF_SEARCH_DRIFT_BACK, false);
				}
			}
			else
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_SEARCH_DRIFT_BACK, false);
			}
		}
	}

	/// <summary>
	/// Track 0 uses the front side colliders; any other track uses the rear ones.
	/// </summary>
	public bool ChkRight_Rail(int track)
	{
		if (track == 0)
		{
			return ChkFRDrift();
		}
		return ChkBRDrift();
	}

	public bool ChkLeft_Rail(int track)
	{
		if (track == 0)
		{
			return ChkFLDrift();
		}
		return ChkBLDrift();
	}

	/// <summary>
	/// Starts the lane change and an optional jump, where a negative height means the notch jump
	/// and a one-wheel drift adds 2. It then sets the move flag and the body data, and repeats the
	/// change on the copy child body.
	/// </summary>
	public void SetToRail(int track, int dir, bool jump_flg, float t, float jump_h)
	{
		SetDriftTrack(track, t);

		if (jump_flg)
		{
			if (jump_h < 0)
			{
				jump_h = mOrgInfo.pNotch_Info.Jump;
			}
			if (IsOneWheelDrift())
			{
				jump_h += 2f;
			}
			if (track == 0)
			{
				SetFrontJump(jump_h, t, true);
			}
			else
			{
				SetRearJump(jump_h, t, true);
			}
		}

		if (dir < 0)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_L_MOVE, true);
		}
		else
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_R_MOVE, true);
		}

		mTrainBodyData.StartDrift(track, dir, t);

		//コピー先の車体も同じく
		if (pTrack(track).CopyChildTrack != null)
		{
			pTrack(track).CopyChildTrack.ParentBody.SetToRail(pTrack(track).CopyChildTrack.TrackIndex, dir, jump_flg, t, jump_h);
		}
	}

	public void SetFrontJump(float h, float t, bool is_sound = true, bool is_rain = true)
	{
		SetBtlFlg(eTrailBtlFlg.eTBF_JMP_F_TRACK, true);
		float now = m_FrontJump.Get();
		// For example, now 0, h 2 and t 1 rise to 2 in 0.5, and the second segment takes the
		// remaining 0.5.
		m_FrontJump.Set(0, cInter.eInter.eSub, now, now + h, t / 2f);
		m_FrontJump.Set(1, cInter.eInter.eAdd, 0, t / 2f);
		m_FrontJump.SetLoop(false);
		m_FrontJump.ReStart();
		m_FrontJumpPer.Set(0, cInter.eInter.eSub, 0, 1, t / 2f);
		m_FrontJumpPer.Set(1, cInter.eInter.eAdd, 1, 0, t / 2f);
		m_FrontJumpPer.ReStart();

		if (is_sound)
		{
			mParentOrg.PlayJump(m_OrgNo, 0);
		}
		if (is_rain)
		{
			mTrainBodyData.RateRainParticle(3f, true);
		}
	}

	/// <summary>
	/// Reads the registered height and time. The next car then gets a front jump and its own rear
	/// check on the same rail, so the jump passes down the formation.
	/// </summary>
	public void SetRearJump(int index)
	{
		float h = m_RearJumpChk.Value[index];
		float t = m_RearJumpChk.Value2[index];
		RailChk._RailChk chk = m_RearJumpChk.Get(index);
		SetRearJump(h, t, false);

		//次の車体にも伝える
		TrainBody next_body = mParentOrg.GetNextBody(m_OrgNo);
		if (next_body != null)
		{
			next_body.SetFrontJump(h, t, false);
			next_body.SetBackJumpRail(h, t, chk.chkrailline, chk.length);
		}
	}

	public void SetRearJump(float h, float t, bool is_sound = true, bool is_rain = true)
	{
		SetBtlFlg(eTrailBtlFlg.eTBF_JMP_B_TRACK, true);
		float now = m_RearJump.Get();
		m_RearJump.Set(0, cInter.eInter.eSub, now, now + h, t / 2f);
		m_RearJump.Set(1, cInter.eInter.eAdd, 0, t / 2f);
		m_RearJump.SetLoop(false);
		m_RearJump.ReStart();
		m_RearJumpPer.Set(0, cInter.eInter.eSub, 0, 1, t / 2f);
		m_RearJumpPer.Set(1, cInter.eInter.eAdd, 1, 0, t / 2f);
		m_RearJumpPer.ReStart();

		if (is_sound)
		{
			mParentOrg.PlayJump(m_OrgNo, 1);
		}
		if (is_rain)
		{
			mTrainBodyData.RateRainParticle(3f, true);
		}
	}

	/// <summary>
	/// Scripted front X move, with the lift running 0→1→0.
	/// </summary>
	public void FrontMoveX(float x, float frame, cInter.eInter move_type)
	{
		m_OneWheelDriftX.Set(move_type, x, frame);
		m_OneWheelXPer.Set(0, cInter.eInter.eSub, 0, 1, frame / 2f);
		m_OneWheelXPer.Set(1, cInter.eInter.eAdd, 1, 0, frame / 2f);
		m_OneWheelXPer.ReStart();
	}

	public void FrontJump_To_BackJump(float chk_frame, float frame, float jump_h)
	{
	}

	public void FrontDrift_To_BackDrift(float chk_frame, bool jump_flg, float frame, float jump_h, bool is_back_track, int dir)
	{
		SetBtlFlg(eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT, eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT_END_RESEARV, false);
		SetBtlFlg(eTrailBtlFlg.eTBF_F_DRIFT_TO_B_DRIFT, true);

		// The queued drift is track 1's, so its parameters go to track 1, the slot ChangeLineEnd
		// reads, whichever way the org runs.
		if (mParentOrg.IsBack())
		{
			pDriftParam(1).Set(chk_frame, jump_flg, frame, jump_h, is_back_track, dir);
		}
		else
		{
			pDriftParam(1).Set(chk_frame, jump_flg, frame, jump_h, is_back_track, dir);
		}

		// Copy child bodies receive the same queued drift.
		if (pTrack(0).CopyChildTrack != null)
		{
			pTrack(0).CopyChildTrack.ParentBody.FrontDrift_To_BackDrift(chk_frame, jump_flg, frame, jump_h, is_back_track, dir);
		}
	}

	/// <summary>
	/// Only one search direction is active at a time; the new request replaces any earlier one.
	/// </summary>
	public void SearchDrift(int track, float chk_frame, bool jump_flg, float frame, float jump_h, bool is_back_track, int dir)
	{
		SetBtlFlg(eTrailBtlFlg.eTBF_SEARCH_DRIFT_FRONT, eTrailBtlFlg.eTBF_SEARCH_DRIFT_BACK, false);
		if (track == 0)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_SEARCH_DRIFT_FRONT, true);
		}
		else
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_SEARCH_DRIFT_BACK, true);
		}
		pDriftParam(track).Set(chk_frame, jump_flg, frame, jump_h, is_back_track, dir);
	}

	//■■ドサン■■
	void R_Out()
	{
		// No out-run when the private speed is 0 or less.
		if (GetPrivateSpeedPer() <= 0)
		{
			return;
		}
		// A right out-run moves the OutBones to (1.5, -0.5) and turns -5 over 0.17; L_Out mirrors
		// it.
		m_OutRunAngle.Set(cInter.eInter.eFlat, 0, -5f, 0.17f);
		m_OutRunPos.Set(cInter.eInter.eFlat, Vector3.zero, new Vector3(1.5f, -0.5f, 0), 0.17f);
		SetBtlFlg(eTrailBtlFlg.eTBF_R_OUT, true);
		LR_Out();
	}

	void L_Out()
	{
		if (GetPrivateSpeedPer() <= 0)
		{
			return;
		}
		m_OutRunAngle.Set(cInter.eInter.eFlat, 0, 5f, 0.17f);
		m_OutRunPos.Set(cInter.eInter.eFlat, Vector3.zero, new Vector3(-1.5f, -0.5f, 0), 0.17f);
		SetBtlFlg(eTrailBtlFlg.eTBF_L_OUT, true);
		LR_Out();
	}

	void LR_Out()
	{
		mParentOrg.PlayClash(m_OrgNo);

		// For example, speed 2.2 gives a factor of 1.1, so the out-run lasts OutRun_Frame·1.1. The
		// factor is clamped to 1–1.25, and LONG_OUTRUN forces 1800.
		speed_per = GetSpeed() / 2f;
		if (speed_per < 1)
		{
			speed_per = 1;
		}
		else if (speed_per > 1.25f)
		{
			speed_per = 1.25f;
		}

		m_OutRunFrame = mOrgInfo.pNotch_Info.OutRun_Frame * speed_per;
		if (mParentOrg.IsBack())
		{
			m_OutRunFrame *= -1;
		}
		if (mParentOrg.mBtlTrain.ChkFlg(BtlTrain.eFlgNo.BTF_LONG_OUTRUN))
		{
			m_OutRunFrame = 1800f;
		}

		m_OutParam = 0;
		m_OutPer = 0;
		m_OutFrame = 0;
		m_RailOutParam = 0;
		SetBtlFlg(eTrailBtlFlg.eTBF_R_WHEEL, eTrailBtlFlg.eTBF_L_WHEEL, eTrailBtlFlg.eTBF_RET_WHEEL, false);

		if (IsOneWheelDrift())
		{
			StartOneDrift(0, true);
		}
	}

	//■■衝突■■
	bool SwapSpeed(TrainOrg p1, TrainOrg p2, float t = 1f)
	{
		// Acts only when p1 is faster: p1 slows and p2 gains p1's values. Returns whether a swap
		// happened.
		if (p1.GetSpeed() > p2.GetSpeed())
		{
			string msg = "P1:" + p1.GetSpeed().ToString("F2") + " P2:" + p2.GetSpeed().ToString("F2");
			float add = p1.mBtlTrain.GetAdd();
			float add_per = p1.mBtlTrain.GetAddPer();
			p1.mBtlTrain.ClashHit(add - 0.1f, add_per - 0.05f, 0.7f, t);
			p2.mBtlTrain.ClashHitUp(add, add_per);
			Debug.LogError(msg + " " + p1.name + ">" + p2.name);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Contact particle timeout, skipped while the D39 fire is active.
	/// </summary>
	void AmbHitChk(float t)
	{
		if (mTrainBodyData.IsD39Fire || ChkFireStop <= 0)
		{
			return;
		}
		ChkFireStop -= t;
		if (ChkFireStop <= 0)
		{
			hit_amb_cnt = 0;
			mTrainBodyData.StopFireParticle();
		}
	}

	/// <summary>
	/// Only exits from the front collider count.
	/// </summary>
	public void AmbExit(TrainCollision hit_body)
	{
		if (hit_body.ColliderType != eTrainCollider.Front)
		{
			return;
		}
		hit_amb_cnt--;
		if (hit_amb_cnt <= 0)
		{
			mTrainBodyData.StopFireParticle();
		}
	}

	public void AmbStay(TrainCollision hit_body, Collision other_collider, TrainCollision amb)
	{
		if (mTrainBodyData.IsD39Fire)
		{
			return;
		}
		if (hit_body.ColliderType != eTrainCollider.Front)
		{
			return;
		}

		// Each contact moves the fire particle there and plays it above frame speed 1. The
		// particle faces -90 or 90 around z depending on the sign of its x position.
		hit_pos = other_collider.contacts;
		for (int i = 0; i < hit_pos.Length; i++)
		{
			ChkFireStop = 0.1f;
			mTrainBodyData.BodyFireParticle.transform.position = other_collider.contacts[i].point;
			if (GetSpeedNoTimeScale_Frame() > 1)
			{
				mTrainBodyData.PlayFireParticle();
			}
			if (mTrainBodyData.BodyFireParticle.transform.position.x > 0)
			{
				mTrainBodyData.FireRot.z = -90f;
			}
			else
			{
				mTrainBodyData.FireRot.z = 90f;
			}
			mTrainBodyData.BodyFireParticle.transform.localRotation = Quaternion.Euler(mTrainBodyData.FireRot);
		}
	}

	/// <summary>
	/// Sound obstacles hit with the front or back only add points and play a sound. Drift obstacles
	/// can stop or fling a drifting car, and other obstacles react only on the front.
	/// </summary>
	public void AmbHit(TrainCollision hit_body, Collision other_collider, TrainCollision amb)
	{
		if (hit_body.ColliderType == eTrainCollider.Front || hit_body.ColliderType == eTrainCollider.Back)
		{
			int track = 0;
			if (hit_body.ColliderType == eTrainCollider.Back)
			{
				track = 1;
			}

			if (amb.ColliderType == eTrainCollider.Sound_S)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.AddFreeModePoint(3, TimeGetBonus.eTimeGet.Touch);
				mParentOrg.PlayBodyHit_M(m_OrgNo, track);
				ShowHitParticle(other_collider);
				return;
			}
			if (amb.ColliderType == eTrainCollider.Sound_M)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.AddFreeModePoint(3, TimeGetBonus.eTimeGet.Touch);
				mParentOrg.PlayBodyHit_M(m_OrgNo, track);
				ShowHitParticle(other_collider);
				return;
			}
		}

		// Every obstacle hit that is not a sound obstacle reaches the script engine.
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.BodyHit(this, hit_body);

		if (IsDrift())
		{
			if (amb.ColliderType == eTrainCollider.StopDriftAMBObj)
			{
				if (hit_body.ColliderType == eTrainCollider.Left || hit_body.ColliderType != eTrainCollider.Right)
				{
					ShowHitParticle(other_collider);
					ClashStop();
					return;
				}
			}
			else if (amb.ColliderType == eTrainCollider.AMB_RefDrift)
			{
				ShowHitParticle(other_collider);
				Clash_Fly(10f, 5f);
				return;
			}
		}

		if (hit_body.ColliderType != eTrainCollider.Front)
		{
			return;
		}

		ShowHitParticle(other_collider);

		// Order for a front hit: a stop obstacle, then a one-wheel clash, then the out-run timer
		// end for drift obstacles.
		if (amb.ColliderType == eTrainCollider.StopAMBObj)
		{
			ClashStop();
			return;
		}

		if (IsOneWheelDrift())
		{
			ClashOneWheel();
			return;
		}

		if (amb.ColliderType == eTrainCollider.StopDriftAMBObj || amb.ColliderType == eTrainCollider.AMB_RefDrift)
		{
			if (IsOutRun())
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.AddFreeModePoint(3, TimeGetBonus.eTimeGet.Touch);
				mParentOrg.PlayBodyHit_M(m_OrgNo, 0);
				m_OutRunFrame = 0;
			}
		}
	}

	/// <summary>
	/// Counts the hit and refreshes the particle timeout for each contact.
	/// </summary>
	void ShowHitParticle(Collision other_collider)
	{
		hit_amb_cnt++;
		for (int i = 0; i < other_collider.contacts.Length; i++)
		{
			mTrainBodyData.BodyHitParticle.transform.position = other_collider.contacts[i].point;
			if (GetSpeedNoTimeScale_Frame() > 1)
			{
				mTrainBodyData.BodyHitParticle.Play();
			}
			ChkFireStop = 0.1f;
		}
	}

	public void BodyExit(TrainCollision hit_body, Collision other_collider, TrainCollision other_body)
	{
		if (other_body.ParentBody == null)
		{
			AmbExit(hit_body);
		}
	}

	public void BodyStay(TrainCollision hit_body, Collision other_collider, TrainCollision other_body)
	{
		if (other_body.ParentBody == null)
		{
			AmbStay(hit_body, other_collider, other_body);
			return;
		}
		// The car with the higher TrainNo returns, so the lower-numbered car does the speed swap.
		if (mParentOrg.TrainNo > other_body.ParentBody.mParentOrg.TrainNo)
		{
			return;
		}
		SwapSpeed(mParentOrg, other_body.ParentBody.mParentOrg, 1f);
	}

	public void BodyHit(TrainCollision hit_body, Collision other_collider, TrainCollision other_body)
	{
		//障害物
		if (other_body.ParentBody == null)
		{
			AmbHit(hit_body, other_collider, other_body);
			return;
		}

		//若い番号側で処理する
		if (mParentOrg.TrainNo > other_body.ParentBody.mParentOrg.TrainNo)
		{
			return;
		}

		// Particles and BodyClash run on both cars first. A car below full private speed then only
		// marks CLASH.
		for (int i = 0; i < other_collider.contacts.Length; i++)
		{
			mTrainBodyData.BodyHitParticle.transform.position = other_collider.contacts[i].point;
			mTrainBodyData.BodyHitParticle.Play();
			ChkFireStop = 0.1f;
		}

		BodyClash();
		other_body.ParentBody.BodyClash();

		if (GetPrivateSpeedPer() < 1)
		{
			SetBtlFlg(eTrailBtlFlg.eTBF_CLASH, true);
			return;
		}

		// A one-wheel drift against the side of the current move only swaps speed.
		if ((ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R) && ChkBtlFlg(eTrailBtlFlg.eTBF_L_MOVE))
			|| (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L) && ChkBtlFlg(eTrailBtlFlg.eTBF_R_MOVE)))
		{
			SwapSpeed(mParentOrg, other_body.ParentBody.mParentOrg, 1f);
			return;
		}

		// A left one-wheel car hitting a left-moving car pushes that car onto one wheel. Otherwise
		// this car's one-wheel drift is dropped.
		if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L))
		{
			Debug.LogError("左片輪でヒット");
			if (other_body.ParentBody.ChkBtlFlg(eTrailBtlFlg.eTBF_L_MOVE))
			{
				Debug.LogError("相手が左ドリフト");
				if (!other_body.ParentBody.IsOneWheelDrift())
				{
					Debug.LogError("相手が片輪ドリフトではない");
					other_body.ParentBody.OneWheelDrift_R_Ex();
				}
				if (SwapSpeed(mParentOrg, other_body.ParentBody.mParentOrg, 1f))
				{
					Debug.LogError("速度交換");
					other_body.ParentBody.Set_BodyLR(+1);
					Set_BodyLR(-1);
				}
				mParentOrg.PlayClash(m_OrgNo);
				return;
			}
			Debug.LogError("片輪ドリフト戻し");
			SetFrontJump(mOrgInfo.pNotch_Info.Jump, mOrgInfo.pNotch_Info.ChangeFrame, false);
			StartOneDrift(0, true);
		}
		else if (ChkBtlFlg(eTrailBtlFlg.eTBF_1WHEEL_DRIFT_R))
		{
			Debug.LogError("右片輪でヒット");
			if (other_body.ParentBody.ChkBtlFlg(eTrailBtlFlg.eTBF_R_MOVE))
			{
				Debug.LogError("相手が右ドリフト");
				if (!other_body.ParentBody.IsOneWheelDrift())
				{
					Debug.LogError("相手が片輪ドリフトではない");
					other_body.ParentBody.OneWheelDrift_L_Ex();
				}
				if (SwapSpeed(mParentOrg, other_body.ParentBody.mParentOrg, 1f))
				{
					Debug.LogError("速度交換");
					other_body.ParentBody.Set_BodyLR(-1);
					Set_BodyLR(+1);
				}
				mParentOrg.PlayClash(m_OrgNo);
				return;
			}
			Debug.LogError("片輪ドリフト戻し");
			SetFrontJump(mOrgInfo.pNotch_Info.Jump, mOrgInfo.pNotch_Info.ChangeFrame, false);
			StartOneDrift(0, true);
		}

		//相手の先頭に当たった
		if (other_body.ParentBody.m_OrgNo == 0 && other_body.ColliderType == eTrainCollider.Front)
		{
			// Hitting another formation's front car: the swap direction depends on the CPU root's
			// mTrainPos, and a drifting car tries the opposite rail. A CLASH_POWER opponent flings
			// this formation's top car.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mTrainPos == 0)
			{
				SwapSpeed(mParentOrg, other_body.ParentBody.mParentOrg, 1f);
			}
			else
			{
				SwapSpeed(other_body.ParentBody.mParentOrg, mParentOrg, 1f);
			}

			if (IsDrift())
			{
				if (hit_body.ColliderType == eTrainCollider.Left)
				{
					Debug.LogError("左側ヒット");
					if (mParentOrg.ChkRight_Rail(m_OrgNo, 0)) {
					}
				}
				else if (hit_body.ColliderType == eTrainCollider.Right)
				{
					Debug.LogError("右側ヒット");
					mParentOrg.ChkLeft_Rail(m_OrgNo, 0);
				}
			}

			if (m_OrgNo == mParentOrg.GetTopBody() && other_body.ParentBody.mParentOrg.mBtlTrain.ChkFlg(BtlTrain.eFlgNo.BTF_CLASH_POWER))
			{
				Clash_Fly(3f, 2f);
				return;
			}
			mParentOrg.PlayClash(m_OrgNo);
			return;
		}

		// Otherwise the other formation is marked as hit. A front hit by this top car swaps speed
		// and sets the attack side on a drifting opponent; a back hit either flies or loses speed.
		other_body.ParentBody.mParentOrg.mBtlTrain.SetFlg(BtlTrain.eFlgNo.BTF_HIT, true);

		if (m_OrgNo == mParentOrg.GetTopBody() && hit_body.ColliderType == eTrainCollider.Front)
		{
			if (other_body.ParentBody.ChkBtlFlg(eTrailBtlFlg.eTBF_DRIFT))
			{
				if (other_body.ColliderType == eTrainCollider.Left)
				{
					other_body.ParentBody.SetBtlFlg(eTrailBtlFlg.eTBF_L_ATK, true);
				}
				else if (other_body.ColliderType == eTrainCollider.Right)
				{
					other_body.ParentBody.SetBtlFlg(eTrailBtlFlg.eTBF_R_ATK, true);
				}
			}
			SwapSpeed(mParentOrg, other_body.ParentBody.mParentOrg, 1f);
		}
		else if (hit_body.ColliderType == eTrainCollider.Back)
		{
			if (other_body.ParentBody.mParentOrg.mBtlTrain.ChkFlg(BtlTrain.eFlgNo.BTF_CLASH_POWER))
			{
				SetBtlFlg(eTrailBtlFlg.eTBF_CLASH_FLY, true);
			}
			else
			{
				SwapSpeed(other_body.ParentBody.mParentOrg, mParentOrg, 1f);
			}

			if (other_body.ParentBody.ChkBtlFlg(eTrailBtlFlg.eTBF_DRIFT))
			{
				if (other_body.ColliderType == eTrainCollider.Left)
				{
					other_body.ParentBody.SetBtlFlg(eTrailBtlFlg.eTBF_L_ATK, true);
				}
				else if (other_body.ColliderType == eTrainCollider.Right)
				{
					other_body.ParentBody.SetBtlFlg(eTrailBtlFlg.eTBF_R_ATK, true);
				}
			}
		}

		mParentOrg.PlayClash(m_OrgNo);
		Debug.LogError(hit_body.ColliderType.ToString() + "と" + other_body.ColliderType.ToString() + "がHit!!");
	}

	//■■フラグ■■
	public RailPos ToDriftRailLine = new RailPos();					//出口ドリフト位置
	/// <summary>
	/// World position blended in UpDateBodyParam.
	/// </summary>
	public Vector3 CamTargetPos = Vector3.zero;				//カメラターゲッ位置

	/// <summary>
	/// Flag indices for m_TrainBtlFlg; the enum order fixes each flag's position.
	/// </summary>
	public enum eTrailBtlFlg
	{
		eTBF_CNG_F_TRACK = 0,		//車線変更中前輪
		eTBF_CNG_B_TRACK,			//車線変更中後輪
		eTBF_DRIFT,					//ドリフト中
		eTBF_JMP_F_TRACK,			//車線上ジャンプ中前輪
		eTBF_JMP_B_TRACK,			//車線上ジャンプ中後輪

		eTBF_F_DRIFT_TO_B_DRIFT,			//前で始まったドリフトの後ろに
		eTBF_F_DRIFT_TO_B_DRIFT_END_RESEARV,	//終わった時に予約
		eTBF_SEARCH_DRIFT_FRONT,			//前の出口
		eTBF_SEARCH_DRIFT_BACK,				//後ろの出口

		eTBF_R_MOVE,			//右移動中
		eTBF_L_MOVE,			//左移動中
		eTBF_BR_MOVE,			//後右移動中
		eTBF_BL_MOVE,			//後左移動中

		eTBF_BR_COMP_TO_END,	//後(前が完了した後)右移動を終わらせる
		eTBF_BL_COMP_TO_END,	//後(前が完了した後)左移動を終わらせる

		eTBF_1WHEEL_DRIFT_R,	//右に片輪ドリフト
		eTBF_1WHEEL_DRIFT_L,	//左に片輪ドリフト

		eTBG_HAKO,					//トレインハコ

		eTBF_R_FIRE,
		eTBF_L_FIRE,
		eTBF_R_WHEEL,				//右に移動中の火花
		eTBF_L_WHEEL,				//左に移動中の火花
		eTBF_RET_WHEEL,				//元に戻ってる
		eTBF_FIT_R_FIRE,			//スピード依存の火花（右）
		eTBF_FIT_L_FIRE,			//スピード依存の火花（左）
		eTBF_FIRE_BREAKE,			//ブレーキ
		eTBF_BOOST,				//ブースト
		eTBF_KUTEN,				//空転
		eTBF_ST_FIRE,				//停気火花（追加を含まない）
		eTBF_R_ATK,					//右攻撃
		eTBF_L_ATK,					//左攻撃
		eTBF_CLASH,					//速度依存切替時クラッシュ
		eTBF_CLASH_LINE_CNG,		//クラッシュ中、車線変更
		eTBF_NO_OUTRUN,			//ドサンしない
		eTBF_ALL_FIT,
		eTBF_R_OUT,
		eTBF_L_OUT,
		eTBF_OUTRUN_JUMP,
		eTBF_BIG_LEN,				//車線が離れ過ぎになる場合は前の車両の動きをトレース
		eTBG_FRONT_TRAIN_NO_RUN,	//前編成が(観客席を)走ってない
		eTBF_TRACK_LEN,				//車体のトラックの長さがオーバー
		eTBF_CLASH_FLY,				//クラッシュして空まで飛ぶ
		eTBF_HI_JUMP,				//バネジャンプ
		eTBF_HI_JUMP_NOW,			//バネジャンプ
		eTBF_LV_JUMP,				//バネジャンプの着地
		eTBF_HUMIKIRI,				//カン踏み切りの矢印出したか
		eTBF_BRIDGE,				//橋の下

		eTBF_DOSAN_AREA,			//ドサンエリアか
		eTBF_DOSAN_ENABLE ,			//ドサンの情報
		eTBF_DOSAN_SKY,				//ドサンで空を飛んでいるだけなので脱線しないように
		eTBF_DOSAN_BOUND_F,			//ドサン前後
		eTBF_DOSAN_BOUND_B,			//ドサン前後

		eTBF_CLASH_CAM_TAGE,		//クラッシュしたのでカメラターゲット変更
		eTBF_STOP,
		eTBF_TRACK_CAUTION,			//注意トラック
		eTBF_TRACK_ERR,				//異常トラック
		eTBF_CLASH_STOP,			//速度依存だと当たり負け
		eTBF_ONE_DRIFT_FALSE,		//高速での片輪ドリフトキャンセル火花				
		eTBF_TRACK_MOVE,			//スクリプトのトラック移動中

		eTBF_LIGHT_OFF,				//前部灯外し

		eTBF_SCRIPT_KATARIN,		//スクリプトのかたりん

		eTBF_SCRIPT_OUTRUN,			//スクリプトのドサン

		eTBF_ONE_CLASH,				//ドリフト中に片輪ドリフト戻りドリフト脱線が起こっているとき

		eTBF_MAX
	}

    /// <summary>
    /// Collider roles: the car's own sides, plus the obstacle kinds that AmbHit tells apart.
    /// </summary>
    public enum eTrainCollider
	{
		Front,
		Left,
		Right,
		Back,
		Top,
		AMBObj,
		StopDriftAMBObj,
		StopAMBObj,
		AMB_RefDrift,
		Sound_S,
		Sound_M
	}	

	/// <summary>
	/// Bit storage for every eTrailBtlFlg.
	/// </summary>
	public cBit32Array				m_TrainBtlFlg	= new cBit32Array(2);	//電車のフラグ管理

	//ハンドル動きに使用
	public cInter			m_PrivateSpeedPer	= new cInter();
	/// <summary>
	/// Bank curve of the return phase.
	/// </summary>
	cInter					m_OutBank			= new cInter();
	cInter					m_ScriptKatarin		= new cInter();

	/// <summary>
	/// Smoothed bank used to pick spark sides.
	/// </summary>
	public cInter			m_WheelBank			= new cInter();
	/// <summary>
	/// Out-run offset of the OutBones.
	/// </summary>
	cInter3D				m_OutRunPos			= new cInter3D();//ドサン先の目標値
	cInter					m_OutRunAngle		= new cInter();	//角度変化
	/// <summary>
	/// Front track X offset used during a one-wheel drift.
	/// </summary>
	cInter					m_OneWheelDriftX	= new cInter();	//片輪ドリフト
	cListInter				m_OneWheelXPer		= new cListInter();
	cListInter				m_FrontJump			= new cListInter();
	cListInter				m_RearJump			= new cListInter();
	cListInter				m_FrontJumpPer		= new cListInter();
	cListInter				m_RearJumpPer		= new cListInter();
	/// <summary>
	/// Lane-change progress between 0 and 1.
	/// </summary>
	public cInter			m_pLineChangePer	= new cInter();	//ドリフトパーセント
	cInter3D				LineChangeRotSub	= new cInter3D();
	/// <summary>
	/// Sway curves applied to BodyDir.
	/// </summary>
	cListInter				m_Body_UpDown		= new cListInter();
	cListInter				m_Body_LR			= new cListInter();
	cInter					m_ZDir				= new cInter();
	cInter					m_HurikoDir			= new cInter();
	RailChkInt				m_HurikoRailChk		= new RailChkInt();
	RailChkFloat			m_RearJumpChk		= new RailChkFloat();
	/// <summary>
	/// -1 until InitPos primes it.
	/// </summary>
	int						FrontWheeleRail		= -1;			//ボディの現在のレール線
	int						OldFrontWheeleRail	= -1;			//ボディの現在のレール線
}
