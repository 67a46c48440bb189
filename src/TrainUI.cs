/*
 * Drives the train-control HUD. Create must run before SetTrain: Create resets the run timer, sets
 * up the free-run timer and bonus popups, and loads train sound; SetTrain then binds the single
 * player train and picks the notch and brake step tables, meter style, tilt image and car icons.
 * Each UI_Update call advances the timer and the cInter tweens for the notch, brake, lever, boost
 * and panel alpha, and smooths the train speed onto the meter. It also reads notch, brake and
 * level from the train to retarget those tweens. Goal and TimeUpdate together trim the final frame
 * so the recorded time ends at the goal crossing.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainUI : ClassBase {

	[Button("SaveRecord", "レコード保存")]
	public int _save_rec;
	public UIPanel mPanel;
	public UI2DSprite NotchImage;	//ノッチ画像
	public UI2DSprite BreakeImage;	//ブレーキ画像
	public UI2DSprite LightningFullNotchPer;	//ライトニングフルノッチ画像
	public UI2DSprite BoostPer;	//ブースト量表示画像
	public UI2DSprite NotchFrameImage;	//ノッチ背景画像
	public Transform MaskonOffset;	//マスコン表示画像のオフセット
	public UI2DSprite MaskonImage;		//マスコン画像

	/// <summary>
	/// Shown notch and brake steps, always a valid index into the step tables; UpdateNotch and
	/// UpdateBreake compare them to the train so the tween only restarts when the step actually
	/// changes.
	/// </summary>
	public int mNotchPower;
	public int mBreakePower;

	//メーターに関する情報
	public GameObject AnarogMeter;	//アナログメーター表示ツリー
	public GameObject MeterObject;	//メーターオブジェクト
	public GameObject DigitalMeter;		//デジタルメーター表示ツリー
	public UI2DSprite DigtalMeterImage;	//デジタルメーターゲージ表示画像
	public UILabel DigitalSpeed;	//デジタルメーター表示

	//列車位置に関する情報
	public UI2DSprite UDTrain;	//列車の位置示す画像
	public UILabel UDLabel;		//列車の位置示すﾗﾍﾞﾙ
	public GameObject HurikoTree;	//振り子列車ﾂﾘｰ
	public UI2DSprite HurikoTrain;	//振り子列車イメージ
	public GameObject TrainIconTree;	//ｱｲｺﾝ表示ﾂﾘｰ

	public Sprite[] Res_TrainIconImg;	//描画イメージのリスト
	public Sprite[] Res_NotchFrame;	//ノッチ背景イメージのリスト
	public Sprite[] MaskonBordImg;	//マスコンバーのイメージのリスト
	/// <summary>
	/// Rebuilt by SetNotch and SetBreake with one entry per step plus neutral at index 0; each
	/// value is the gauge fill for that step, ending at 1F.
	/// </summary>
	public float[] Notch_PerList;	//ノッチレベルのパーセンテージリスト
	public float[] Breake_PerList;	//ブレーキレベルのパーセンテージリスト

	public bool DebugCreateNotchFlg;
	public int DebugToNotch;
	public int DebugToBreake;
	public bool DebugChangeNotch;

	private Color UpColor = Color.green;
	private Color DownColor = Color.red;
	private Color NormColor = Color.white;

	public List<TrainIcon> TrainIconList = new List<TrainIcon>();

	public TrainOrg mTrain;
	/// <summary>
	/// Smoothed speed carried between UpdateSpeed calls; km is derived from it and never goes below
	/// 0.
	/// </summary>
	public float OldSpeed;

	public float km;
	public cLineWorkParticle mLineWork;

	public TrainSound mTrainSound;

	//=================================PlayInfo 
	public Transform UpTree;	//上段Uﾂﾘｰ
	public Transform BtmTree;	//下段Uﾂﾘｰ

	public GameObject TimeTree;		//ﾀｲﾑUI 
	public UILabel TimeLabel;		//ﾀｲﾑ表示ﾗﾍﾞﾙ
	public UILabel BestTimeLabel;	//ﾍﾞｽﾄﾀｲﾑ表示ﾗﾍﾞﾙ
	public UILabel RollLabel;		//獲得ﾛｰﾙ表示ﾗﾍﾞﾙ
	public UILabel BestRollLabel;	//ﾍﾞｽﾄﾛｰﾙ表示ﾗﾍﾞﾙ

	public int Time_Min;	//何分
	public float Time_Sec;	//何秒
	public int StarCnt;	//取得スター数

	public int BestTime_Min;	//ベストタイム_何分
	public float BestTime_Sec;	//ベストタイム_何秒
	public int BestStarCnt;	//ベスト取得スター数

	public GameObject TimeGetTree;	//ﾀｲﾑゲットﾂﾘｰ
	public TimeGetBonus TimeGetPrefab;	//ﾀｲﾑゲットﾌﾟﾚﾌｧﾌﾞ

	/// <summary>
	/// Freezes TimeUpdate; set when the goal frame has been counted or the 60-minute cap is hit.
	/// </summary>
	public bool is_time_stop;
	//===============================ClearUI
	public GameObject RecordUITree;	//レコード画面ツリー
	public RecordWnd mRecordWnd;

	//============================
	string roll_text;
	string stanp_text;
	string touch_text;

	/// <summary>
	/// Goal geometry captured by Goal and read once by TimeUpdate on the goal frame.
	/// </summary>
	public Vector3 hit_pos;
	public float max_distance;
	public float min_distance;
	public float hit_distance;
	public bool is_goal;
	public TrainIcon mTrainIconPrefab;


	#region 初期化

	/// <summary>
	/// The bonus caption texts loaded here are used by AddStar, so this must run before any star is
	/// added; best labels start as dashes and 0 until real values are passed in.
	/// </summary>
	public void InitTime() {
		is_goal = false;
		is_time_stop = false;
		Time_Sec = 0F;
		Time_Min = 0;
		StarCnt = 0;
		UpdateTimeLabel();

		UpdateBestTimeLabel(-1, -1f);
		UpdateBestRoll(0);

		roll_text = cGameMgr.Instance.SearchSysMsgString(eIni.eTrainUI, 310);
		stanp_text = cGameMgr.Instance.SearchSysMsgString(eIni.eTrainUI, 311);
		touch_text = cGameMgr.Instance.SearchSysMsgString(eIni.eTrainUI, 312);
	}
	#endregion
	#region タイム表示
	/// <summary>
	/// 経過タイムを画面に表示
	/// </summary>
	void UpdateTimeLabel() {
		// Minutes are zero-padded to two digits and seconds keep three decimals, e.g. 3 min 7.5 s
		// gives "03:07.500".
		TimeLabel.text = Time_Min.ToString("D2") + ":" + Time_Sec.ToString("00.000");
	}
	/// <summary>
	/// 取得スター数を画面に表示
	/// </summary>
	void UpdateStarLabel() {
		RollLabel.text = StarCnt.ToString();
	}

	public void UpdateBestTimeLabel(int min, float sec) {
		BestTime_Min = min;
		BestTime_Sec = sec;
		// A negative minute or second means no record yet; InitTime passes -1 to get the dash
		// placeholder.
		if (BestTime_Min < 0 || BestTime_Sec < 0f) {
			BestTimeLabel.text = "--:--.---";
		} else {
			BestTimeLabel.text = BestTime_Min.ToString("D2") + ":" + BestTime_Sec.ToString("00.000");
		}
	}

	public void UpdateBestRoll(int roll) {
		BestStarCnt = roll;
		BestRollLabel.text = BestStarCnt.ToString();
	}
	#endregion
	#region ゴール処理
	/// <summary>
	/// ゴール！
	/// </summary>
	public void Goal(EventChecker p) {
		// hit_pos is the point on the goal box nearest the previous player position, taken as the
		// crossing point; the three distances from the box centre let TimeUpdate work out how much
		// of this frame passed before the crossing.
		is_goal = true;
		hit_pos = p.mBox.ClosestPointOnBounds(p.mEventCheckerMgr.old_player_pos);
		min_distance = Vector3.Distance(p.mBox.bounds.center, p.mEventCheckerMgr.player_pos);
		max_distance = Vector3.Distance(p.mBox.bounds.center, p.mEventCheckerMgr.old_player_pos);
		hit_distance = Vector3.Distance(p.mBox.bounds.center, hit_pos);
	}

	/// <summary>
	/// Bonus types other than the three handled still add stars, but no popup is shown.
	/// </summary>
	public void AddStar(int add_star, TimeGetBonus.eTimeGet _timeget) {
		StarCnt += add_star;
		UpdateStarLabel();
		switch (_timeget) {
			case TimeGetBonus.eTimeGet.Roll:
				ShowGetBonus(add_star, roll_text);
				break;
			case TimeGetBonus.eTimeGet.Stanp:
				ShowGetBonus(add_star, stanp_text);
				break;
			case TimeGetBonus.eTimeGet.Touch:
				ShowGetBonus(add_star, touch_text);
				break;
		}
	}

	/// <summary>
	/// Popups are pooled: every active one first gets AddY(64F, 0.5F), then the first inactive one
	/// is reused; a new one is created and kept only when all are busy, so the pool grows and is
	/// emptied only by Remove.
	/// </summary>
	void ShowGetBonus(int add_star, string str) {
		TimeGetBonus b;
		for (int i = 0; i < mTimeGetList.Count; i++) {
			if (mTimeGetList[i].gameObject.activeInHierarchy) {
				mTimeGetList[i].AddY(64F, 0.5F);
			}
		}

		for (int i = 0; i < mTimeGetList.Count; i++) {
			if (!mTimeGetList[i].gameObject.activeInHierarchy) {
				mTimeGetList[i].Show(str);
				return;
			}
		}
		b = AddTimeGet();
		b.Show(str);
		mTimeGetList.Add(b);
	}

	/// <summary>
	/// Pre-builds six pooled popups so the first bonuses need no instantiation.
	/// </summary>
	void CreateTimeGet() {
		for (int i = 0; i < 6; i++) {
			mTimeGetList.Add(AddTimeGet());
		}
	}

	TimeGetBonus AddTimeGet() {
		TimeGetBonus rt = cGameMgr.Instance.MgrInstantiate<TimeGetBonus>(TimeGetPrefab);
		cGameMgr.Instance.InitTransform(TimeGetTree.transform, rt.transform);
		rt.Create();
		return rt;
	}

	#endregion
	#region 生成・破棄
	/// <summary>
	/// プレイUIを作成
	/// </summary>
	public void Create() {
		// InitTime runs first so the labels and caption texts are ready before anything can be
		// shown.
		InitTime();
		RecordUITree.SetActive(false);
		#region Time
		// Only free-run mode uses the timer: its tree is moved under the scene UI tree, and the
		// record window and popup pool are built; in other modes the timer stays hidden.
		if (cGameMgr.Instance.IsFreeRunMode()) {
			mRecordWnd.Create();
			TimeTree.gameObject.SetActive(true);
			cGameMgr.Instance.InitTransform(cGameMgr.Instance.SceneUITree.transform, TimeTree.transform);
			CreateTimeGet();
		} else {
			TimeTree.gameObject.SetActive(false);
		}
		#endregion
		NotchPer.Set();
		BreakePer.Set();
		MaskonPos.Set();
		mBoostPer.Set();
		BoostPer.fillAmount = mBoostPer.Get();
		// UpdateUIPos copies PosPer into the panel alpha, so the HUD starts from this value.
		PosPer.Set(1F);
		UpdateNotchImg();
		UpdateBreakeImg();
		UpdateMaskonImg();
		UpdateUIPos();
		UpdateLightningFullnotchImg(0F);
		UpdateBoostPerImg(0F);

		// The sound object is created from its prefab only once and parented here; later Create
		// calls reuse it but reload its sounds.
		if (mTrainSound == null) {
			GameObject o = cGameMgr.Instance.CreateObject("Prefab/TrainSound");
			if (o != null) {
				mTrainSound = o.GetComponent<TrainSound>();
				o.transform.parent = transform;
			}
		}
		if (mTrainSound != null) {
			mTrainSound.mTrainUI = this;
			mTrainSound.LoadSound();
		}
	}

	public void Remove() {
		if (mTrainSound != null) {
			mTrainSound.Remove();
		}
		// Undoes Create's reparenting by moving the timer back under BtmTree, then destroys every
		// pooled popup so a later Create starts from an empty pool.
		cGameMgr.Instance.InitTransform(BtmTree, TimeTree.transform);

		for (int i = 0; i < mTimeGetList.Count; i++) {
			DestroyImmediate(mTimeGetList[i].gameObject);
		}
		mTimeGetList.Clear();

	}

	/// <summary>
	/// 列車情報を  再セット。
	/// </summary>
	/// <param name="t"></param>
	public void SetTrain(TrainOrg t) {
		// Only one train can be bound; a second call logs an error and changes nothing.
		if (mTrain != null) {
			Debug.LogError("SetTrain!!");
			return;
		}
		mTrain = t;
		if (mTrain != null) {
			mTrain.mTrainSound = mTrainSound;
		}

		//プレイヤートレインに設定されたトレイン情報から、必要なUI等を判別
		SetNotch(mTrain.mBtlTrain.OrgInfo.Notch_Cnt);
		//ブレーキノッチの設定が必要な車両かどうか..
		if (mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.E233) {
			SetBreake(9);
		} else {
			SetBreake(5);
		}
		CreateTrainIcon();
		// The tilt display is hidden unless the train is one of the three types given their own
		// sprite below.
		HurikoTree.SetActive(false);
		if (mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.JR2000) {
			HurikoTree.SetActive(true);
			HurikoTrain.sprite2D = cGameMgr.Instance.Loader.LoadSprite("train_ui", "jr_2000", FilterMode.Bilinear);
		} else if (mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.Mu2000) {
			HurikoTree.SetActive(true);
			HurikoTrain.sprite2D = cGameMgr.Instance.Loader.LoadSprite("train_ui", "mu_2000", FilterMode.Bilinear);
		} else if (mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.H2300) {
			HurikoTree.SetActive(true);
			HurikoTrain.sprite2D = cGameMgr.Instance.Loader.LoadSprite("train_ui", "hq_2300", FilterMode.Bilinear);
		}
		// Only H7001 uses the digital meter; SetMeter draws whichever meter is active.
		if (mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.H7001) {
			AnarogMeter.SetActive(false);
			DigitalMeter.SetActive(true);
		} else {
			AnarogMeter.SetActive(true);
			DigitalMeter.SetActive(false);
		}
	}
	#endregion
	#region サウンド反映処理
	public void UpdateSound(float update_speed) {
		#region TrainSound
		if (mTrainSound != null) {
			mTrainSound.UpdateSound(update_speed, mTrain);
		}
		#endregion
	}
	#endregion 

	#region 表示への値反映
	public void UpdateSpeed() {
		if (mTrain == null) {
			SetMeter();
			return;
		}
		// Eases the shown speed 10% of the way to the real speed per call, e.g. from 0 toward 1 it
		// goes 0.1, then 0.19.
		OldSpeed -= (OldSpeed - mTrain.GetSpeed()) * 0.1F;
		// Scales to the displayed km figure, e.g. OldSpeed 2 gives 2 * 60 / 1.11 ≈ 108.1.
		km = OldSpeed * 60 / 1.11F;

		if (km < 0) {
			km = 0;
		}
		SetMeter();
		SetLineWork();
	}

	void SetMeter() {
		// The needle turns 1.81 degrees clockwise per km, so 100 km sits at -181 degrees.
		if (AnarogMeter.activeSelf) {
			//指針表示
			MeterObject.transform.localRotation = Quaternion.Euler(0, 0, -km * 1.81F);
		} else if (DigitalMeter.activeSelf) {
			//デジタル値変更

			DigtalMeterImage.fillAmount = 0.0105F + (int)(km / 2F) * 0.01108F;
			DigitalSpeed.text = ((int)km).ToString("D");
		}
	}

	//パーティクルを変える
	void SetLineWork() {
		if (mLineWork != null) {
			// Maps 80 km to 0 and 150 km to 1; below 80 km the value goes negative.
			mLineWork.Per = (km - 80.0F) / 70.0F;
		}
	}

	void UpdateNotch() {
		if (mTrain == null) {
			return;
		}
		// The boost target is taken before the early return, so it follows the train every call,
		// e.g. NowSpeedPer 1.2 gives 0.6.
		UpdateBoostPerImg((mTrain.NowSpeedPer() - 1F) * 3F);
		if (mTrain.mBtlTrain.Notch == mNotchPower) {
			return;
		}
		ToNotch(mTrain.mBtlTrain.Notch);
	}

	void UpdateBreake() {
		if (mTrain == null) {
			return;
		}
		// Lightning fill is the brake release frame divided by 0.6, set directly with no tween.
		UpdateLightningFullnotchImg(mTrain.mBtlTrain.m_Breake_ReleaseFrame / 0.6F);
		if (mTrain.mBtlTrain.Break == mBreakePower) {
			return;
		}
		ToBreake(mTrain.mBtlTrain.Break);
	}

	#region 列車アイコン操作
	public void UpdateTrainIcon() {
		if (mTrain == null) {
			return;
		}

		// Relies on the H4050 icon layout from CreateTrainIcon: icon 0 is always updated, plus
		// icons 1–2 or 3–4 depending on IsGasTarbin.
		if (mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.H4050) {
			TrainIconList[0].UpdateIcon();
			if (mTrain.mBtlTrain.IsGasTarbin()) {
				TrainIconList[1].UpdateIcon();
				TrainIconList[2].UpdateIcon();
			} else {
				TrainIconList[3].UpdateIcon();
				TrainIconList[4].UpdateIcon();
			}
		} else {
			// Other trains update one icon per body, matching the order in which CreateTrainIcon
			// assigned them.
			for (int i = 0; i < mTrain.BodyList.Length; i++) {
				TrainIconList[i].UpdateIcon();
			}
		}
	}

	#endregion

	void UpdateUIPos() {
		// ShowUI and HideUI retarget PosPer to 1 or 0 over t, and UIPosUpdate advances it, so the
		// panel fades in or out.
		mPanel.alpha = PosPer.Get();
	}

	public void ShowUI(float t) {
		PosPer.Set(cInter.eInter.eSub, 1, t);
		UpdateUIPos();
	}
	#endregion
	#region 任意イベント発生
	public void ShowRecord() {
		// The record is saved before the window opens; ClosedRecord hides the tree when the window
		// calls back.
		SaveRecord();	//セーブ処理
		RecordUITree.SetActive(true);
		mRecordWnd.TimeLabel.text = Time_Min.ToString("D2") + ":" + Time_Sec.ToString("00.000");
		mRecordWnd.StarLabel.text = StarCnt.ToString();
		mRecordWnd.Show(ClosedRecord);
	}

	void ClosedRecord() {
		RecordUITree.SetActive(false);
	}

	void SaveRecord() {
		// A failed save only shows system message 202; the window still opens.
		if (!cGameMgr.Instance.SaveRecord(Time_Min, Time_Sec)) {
			cGameMgr.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 202);
		}
	}

	public void HideUI(float t) {
		PosPer.Set(cInter.eInter.eSub, 0, t);
		UpdateUIPos();
	}

	#endregion
	#region 列車UI変更
	void CreateTrainIcon() {
		if (mTrainIconPrefab == null) {
			mTrainIconPrefab = cGameMgr.Instance.CreateObject("Prefab/TrainIcon", transform).GetComponent<TrainIcon>();
			mTrainIconPrefab.gameObject.SetActive(false);
		}
		// One icon per car is appended to TrainIconList; the list is never cleared here, which is
		// one reason SetTrain refuses a second train.
		for (int i = 0; i < mTrain.mBtlTrain.OrgInfo.OrgCnt; i++) {
			TrainIconList.Add(cGameMgr.Instance.MgrInstantiate<TrainIcon>(mTrainIconPrefab));
		}
		// BodyList and Res_TrainIconImg are indexed with the same i as the icons, so both need at
		// least as many entries as the icon list.
		for (int i = 0; i < TrainIconList.Count; i++) {
			TrainIconList[i].Body = mTrain.BodyList[i];
			TrainIconList[i].transform.parent = TrainIconTree.transform;
			TrainIconList[i].transform.localScale = Vector3.one;
			// Icons line up from right to left, e.g. three icons sit at x = 140, 70 and 0.
			TrainIconList[i].transform.localPosition = new Vector3((TrainIconList.Count - 1 - i) * 70F, 0F, 0F);
			TrainIconList[i].gameObject.SetActive(true);
			TrainIconList[i].SetIcon(Res_TrainIconImg[i].texture);
		}
		//日本国有鉄道キハ58 形
		//0 客車(キハ58)
		//1 旧ディーゼル機関(DMH17H)
		//2 旧ディーゼル機関(DMH17H)
		//3 新ディーゼル機関(DMF31SZD)
		//4 新ディーゼル機関(DMF31SZD)
		if (mTrain.mBtlTrain.OrgInfo.Org == Define.eOrg.H4050) {
			TrainIconList[0].transform.localPosition = new Vector3(140F, 0F, 0F);
			TrainIconList[1].transform.localPosition = new Vector3(70F, 0F, 0F);
			TrainIconList[2].transform.localPosition = new Vector3(0F, 0F, 0F);
			TrainIconList[3].transform.localPosition = new Vector3(70F, 0F, 0F);
			TrainIconList[3].SetIcon(Res_TrainIconImg[1].texture);
			TrainIconList[4].transform.localPosition = new Vector3(0F, 0F, 0F);
			TrainIconList[4].SetIcon(Res_TrainIconImg[2].texture);
		}
	}
	#endregion
	#region ノッチレベル変更
	/// <summary>
	/// プレイヤー列車のノッチ等の操作のUIのノッチ表示の部分を更新
	/// </summary>
	/// <param name="notch"></param>
	public void SetNotch(int notch) {
		// Restores the default lever board and offset; SetBreake(9) may replace them afterwards.
		MaskonImage.sprite2D = MaskonBordImg[0];
		MaskonImage.MakePixelPerfect();
		MaskonOffset.localPosition = new Vector3(0F, 108, 0F);
		// Sized notch+1 so index 0 is neutral; an unsupported count logs an error and leaves every
		// entry at 0.
		Notch_PerList = new float[notch + 1];
		switch (notch) {
			case 4:
				NotchFrameImage.sprite2D = Res_NotchFrame[0];
				NotchFrameImage.MakePixelPerfect();
				Notch_PerList[0] = 0F;
				Notch_PerList[1] = 0.224F;
				Notch_PerList[2] = 0.470F;
				Notch_PerList[3] = 0.71F;
				Notch_PerList[4] = 1F;
				break;
			case 5:
				NotchFrameImage.sprite2D = Res_NotchFrame[1];
				Notch_PerList[0] = 0F;
				Notch_PerList[1] = 0.174F;
				Notch_PerList[2] = 0.347F;
				Notch_PerList[3] = 0.53F;
				Notch_PerList[4] = 0.713F;
				Notch_PerList[5] = 1F;
				break;
			case 12:
				NotchFrameImage.sprite2D = Res_NotchFrame[2];
				Notch_PerList[0] = 0F;
				Notch_PerList[1] = 0.072F;
				Notch_PerList[2] = 0.150F;
				Notch_PerList[3] = 0.232F;
				Notch_PerList[4] = 0.314F;
				Notch_PerList[5] = 0.396F;
				Notch_PerList[6] = 0.477F;
				Notch_PerList[7] = 0.56F;
				Notch_PerList[8] = 0.642F;
				Notch_PerList[9] = 0.725F;
				Notch_PerList[10] = 0.825F;
				Notch_PerList[11] = 0.93F;
				Notch_PerList[12] = 1F;
				break;
			default:
				Debug.LogError("SetNotch Err!! " + notch);
				break;
		}
	}

	/// <summary>
	/// プレイヤー列車のノッチ等の操作のUIのブレーキ表示の部分を更新
	/// </summary>
	/// <param name="breake_cnt"></param>
	public void SetBreake(int breake_cnt) {
		// Only 5 and 9 steps are filled; 9 steps also switches to the combined frame and second
		// lever board, with the offset moved to -64. Any other count leaves all entries at 0.
		Breake_PerList = new float[breake_cnt + 1];
		switch (breake_cnt) {
			case 5:
				Breake_PerList[0] = 0F;
				Breake_PerList[1] = 0.169F;
				Breake_PerList[2] = 0.342F;
				Breake_PerList[3] = 0.525F;
				Breake_PerList[4] = 0.717F;
				Breake_PerList[5] = 1F;
				break;
			case 9:
				NotchFrameImage.sprite2D = Res_NotchFrame[3];
				NotchFrameImage.MakePixelPerfect();
				MaskonOffset.localPosition = new Vector3(0F, -64, 0F);
				MaskonImage.sprite2D = MaskonBordImg[1];
				MaskonImage.MakePixelPerfect();
				Breake_PerList[0] = 0F;
				Breake_PerList[1] = 0.065F;
				Breake_PerList[2] = 0.156F;
				Breake_PerList[3] = 0.246F;
				Breake_PerList[4] = 0.345F;
				Breake_PerList[5] = 0.434F;
				Breake_PerList[6] = 0.523F;
				Breake_PerList[7] = 0.619F;
				Breake_PerList[8] = 0.711F;
				Breake_PerList[9] = 1F;
				break;
		}
	}
	#endregion
	#region アップデート
	public void TimeUpdate(float t) {
		if (islimit || is_time_stop) {
			return;
		}
		// On the goal frame only the share of t before the crossing is counted, then the timer
		// stops, e.g. max 10, min 2, hit 6 gives (10-6)/(10-2) = 0.5, so half the frame is added;
		// d is clamped to 0..1.
		if (is_goal) {
			is_time_stop = true;
			float d = (max_distance - hit_distance) / (max_distance - min_distance);
			if (d > 1) {
				d = 1;
			} else if (d < 0) {
				d = 0;
			}
			t *= d;
		}

		Time_Sec += t;
		// A single subtraction is enough as long as one step adds under 60 seconds.
		if (Time_Sec >= 60F) {
			Time_Sec -= 60F;
			Time_Min++;
		}

		// Caps the display at 59:59.999 and stops the timer; islimit keeps it stopped.
		if (Time_Min >= 60) {
			islimit = true;
			is_time_stop = true;
			Time_Min = 59;
			Time_Sec = 59.999F;
		}

		UpdateTimeLabel();
	}

	bool islimit;

	/// <summary>
	/// NotchPer and BreakePer hold the gauge fills, MaskonPos the lever's y position, and mBoostPer
	/// the boost fill.
	/// </summary>
	cInter NotchPer = new cInter();
	cInter BreakePer = new cInter();
	cInter MaskonPos = new cInter();
	cInter mBoostPer = new cInter();

	/// <summary>
	/// UIの更新
	/// </summary>
	/// <param name="t"></param>
	public void UI_Update(float t) {
		// Tweens are advanced and drawn before UpdateNotch and UpdateBreake retarget them, so a
		// new step first shows on the next call.
		TimeUpdate(t);
		if (cGameMgr.Instance.IsFreeRunMode()) {
			for (int i = 0; i < mTimeGetList.Count; i++) {
				mTimeGetList[i].UpdateGetBonus(t);
			}
		}
		if (!NotchPer.IsStop()) {
			NotchPer.UpDate(t);
			UpdateNotchImg();
		}
		if (!BreakePer.IsStop()) {
			BreakePer.UpDate(t);
			UpdateBreakeImg();
		}
		if (!MaskonPos.IsStop()) {
			MaskonPos.UpDate(t);
			UpdateMaskonImg();
		}
		UpdateSpeed();
		UpdateNotch();
		UpdateBreake();
		if (!mBoostPer.IsStop()) {
			mBoostPer.UpDate(t);
			BoostPer.fillAmount = mBoostPer.Get();
		}
		UpdateUD(t);
		UIPosUpdate(t);
		UpdateTrainIcon();
	}

	public void UIPosUpdate(float t) {
		if (!PosPer.IsStop()) {
			PosPer.UpDate(t);
			UpdateUIPos();
		}
	}
	public int DebugCreateNotch = 4;

	cInter PosPer = new cInter();
	float per;

	public List<TimeGetBonus> mTimeGetList = new List<TimeGetBonus>();

	void UpdateUD(float t) {
		if (mTrain == null) {
			return;
		}
		//0～1 
		per = mTrain.GetNowLv() * 100F;
		UDTrain.transform.localRotation = Quaternion.Euler(0, 0, 100 - per);
		if (per < 100.1F && per > 99.9F) {
			UDLabel.color = NormColor;
			UDLabel.text = "100%";
		} else {
			UDLabel.text = per.ToString("0.0") + "%";
			if (per >= 100.5F) {
				UDLabel.color = UpColor;
			} else if (per <= 99.5F) {
				UDLabel.color = DownColor;
			} else {
				UDLabel.color = NormColor;
			}
		}
	}
	#endregion
	#region 描画要素更新処理
	void UpdateNotchImg() {
		NotchImage.fillAmount = NotchPer.Get();
	}

	void UpdateBreakeImg() {
		BreakeImage.fillAmount = BreakePer.Get();
	}

	void UpdateLightningFullnotchImg(float p) {
		LightningFullNotchPer.fillAmount = p;
	}

	void UpdateBoostPerImg(float p) {
		// The value is handed to the mBoostPer tween instead of set directly; UI_Update copies the
		// tween into BoostPer.
		mBoostPer.MathChangeEnd(cInter.eInter.eSub, p, 0.3f,false);
	}

	Vector3 v = Vector3.zero;

	Vector3 maskon_img_pos = Vector3.zero;

	void UpdateMaskonImg() {
		// Only y changes; x and z stay at zero in the reused vector.
		maskon_img_pos.y = MaskonPos.Get();
		MaskonImage.transform.localPosition = maskon_img_pos;
	}
	/// <summary>
	/// マスコン(UI)をノッチへ移動
	/// </summary>
	/// <param name="n">ノッチさせたいレベル</param>
	public void ToNotch(int n) {
		// An out-of-range step falls back to 0, which shows the neutral position.
		if (n < 0 || n >= Notch_PerList.Length) {
			mNotchPower = 0;
		} else {
			mNotchPower = n;
		}
		NotchPer.Set(cInter.eInter.eSub, Notch_PerList[mNotchPower], 0.3f);
		ToMaskon();
	}

	/// <summary>
	/// マスコン(UI)をブレーキへ移動。
	/// </summary>
	/// <param name="b">ブレーキさせたいレベル</param>
	public void ToBreake(int b) {
		if (b < 0 || b >= Breake_PerList.Length) {
			mBreakePower = 0;
		} else {
			mBreakePower = b;
		}
		BreakePer.Set(cInter.eInter.eSub, Breake_PerList[mBreakePower], 0.3f);
		ToMaskon();
	}

	/// <summary>
	/// マスコン(UI)の値を更新
	/// </summary>
	public void ToMaskon() {
		// Each notch step moves the lever down 31 and each brake step moves it up 31, e.g. notch 3
		// with no brake gives -93 and brake 2 gives 62.
		MaskonPos.Set(cInter.eInter.eSub, mNotchPower * -31F + mBreakePower * 31F, 0.3f);
	}
	#endregion
}
