using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor; 
#endif

public class RailMgr : ClassBase
{
	public SphereCollider sCollider;							//当たり判定
	public List<Rail> RailList;									//レール
	public Transform BlockTree;									//ブロックオブジェクト
	public List<GameObject> BlockList = new List<GameObject>();	//ブロックリスト
	public RailBlockMgr mRailBlockMgr;							//レール当たり判定のブロック管理
	public SpriteMgr mKoukoku1x1;								//カスプラ通常
	public SpriteMgr mKoukoku2x1;								//カスプラ二
	public BoxCollider TrainBox1P;								//1Ｐの当たり判定
	public BoxCollider TrainBox2P;								//2Ｐの当たり判定
	[Button("__Init","初期化")]									//軌道初期化
	public int _init;

	#region UI
	public TrainOrg[] mTrainOrg;								//列車	
	public System.Action<string,int,int> LoadProgress = delegate(string a,int b,int c){};					//進捗状況
	public System.Action<bool> CreateComp = delegate(bool a){};												//終わったよ
	public System.Action<bool> UpdateComp = delegate(bool a){};												//終わったよ
	#endregion

	//初期化
	void __Init()                                                                                                                          
	{
		cGameMgr.Instance.mMdlMgr.DeleteMdlList();
		cGameMgr.Instance.mAmbMgr.DeleteAmbList();
		DeleteRailList ();
		RecreateBlockList ();
	}

	//リセットボタンが押された時に実行する
	public void Remove()
	{
		__Init ();
	}

	//軌道を取得
	public Rail GetRail(int index)
	{
		if (index >= 0 && index < RailList.Count)
			return RailList [index];
		return null;
	}

	//全ての軌道の軌道の距離を測る(コルーチン)
	public void _MathLengthAll()
	{
		StartCoroutine (MathLengthAll ());
	}

	IEnumerator MathLengthAll()
	{
		cGameMgr.Instance.mLoadingBar.Hide();
		float backTime = Time.realtimeSinceStartup;
		//軌道のループ
		for (int rail_index = 0; rail_index < RailList.Count; rail_index++) {
			if (LoadProgress != null)
				LoadProgress ("MathLengthAll", rail_index, RailList.Count);
			else
				Debug.Log ("MathLengthAll:" + rail_index + "/" + RailList.Count);
			if (RailList [rail_index] == null)
				continue;
			if (RailList [rail_index].mRailFlg.ChkFlg((int)Define.eRailFlg.RAIL_FLG_DISABLE))
				continue;
			//距離を測る
			if (!RailList [rail_index].MathLength ())
				Debug.LogError ("Rail:" + rail_index + "Length Err!!");
			if(Time.realtimeSinceStartup - backTime >= 0.016f)
			{
				yield return null;
				backTime = Time.realtimeSinceStartup;
			}
		}
	}
	public void __MathLengthAll()
	{
		//軌道のループ
		for (int rail_index = 0; rail_index < RailList.Count; rail_index++) {
			if (LoadProgress != null)
				LoadProgress ("MathLengthAll", rail_index, RailList.Count);
			else
				Debug.Log ("MathLengthAll:" + rail_index + "/" + RailList.Count);
			if (RailList [rail_index] == null)
				continue;
			if (RailList [rail_index].mRailFlg.ChkFlg((int)Define.eRailFlg.RAIL_FLG_DISABLE))
				continue;
			//距離を測る
			if (!RailList [rail_index].MathLength ())
				Debug.LogError ("Rail:" + rail_index + "Length Err!!");
		}
	}

	//Updateを呼ぶ
	public void _UpdateAll()
	{
		StartCoroutine (UpdateAll ());
	}

	IEnumerator UpdateAll()
	{
		cGameMgr.Instance.mLoadingBar.Hide();
		float backTime = Time.realtimeSinceStartup;
		//軌道のループ
		for (int i = 0; i < RailList.Count; i++) {
			if (RailList[i] == null)
				continue;
			if (RailList [i].mRailFlg.ChkFlg((int)Define.eRailFlg.RAIL_FLG_DISABLE))
				continue;
			UpdateRail (i);
			if(Time.realtimeSinceStartup - backTime >= (1.0f / 10.0f))
			{
				if (LoadProgress != null)
					LoadProgress ("UpdateAll", i, RailList.Count);
				else
					Debug.Log ("UpdateAll:" + i + "/" + RailList.Count);
				yield return null;
				backTime = Time.realtimeSinceStartup;
			}
		}
		for(int i = 0; i < cGameMgr.Instance.mStageTblMgr.RailPriList.Length; i++)
		{
			if (cGameMgr.Instance.mStageTblMgr.RailPriList [i].rail_index < 0 || cGameMgr.Instance.mStageTblMgr.RailPriList [i].rail_index >= RailList.Count) {
				Debug.LogError ("RailPri Err!!");
				continue;
			}
			if (RailList [i] == null)
				continue;
			RailList [cGameMgr.Instance.mStageTblMgr.RailPriList [i].rail_index].NextSort (cGameMgr.Instance.mStageTblMgr.RailPriList [i].pri_rail_index);
			if(Time.realtimeSinceStartup - backTime >= (1.0f / 10.0f))
			{
				if (LoadProgress != null)
					LoadProgress ("UpdateAll", i, RailList.Count);
				else
					Debug.Log ("UpdateAll:" + i + "/" + RailList.Count);
				yield return null;
				backTime = Time.realtimeSinceStartup;
			}
		}
		if (cGameMgr.Instance.mStageTblMgr.NoDriftList != null) {
			for(int i = 0; i < cGameMgr.Instance.mStageTblMgr.NoDriftList.Length; i++)
			{
				if (cGameMgr.Instance.mStageTblMgr.NoDriftList [i].rail_index < 0 || cGameMgr.Instance.mStageTblMgr.NoDriftList [i].rail_index >= RailList.Count) {
					Debug.LogError ("RailPri Err!!");
					continue;
				}
				if (RailList [i] == null)
					continue;
				RailList [cGameMgr.Instance.mStageTblMgr.NoDriftList [i].rail_index].AddNoDriftRail (cGameMgr.Instance.mStageTblMgr.NoDriftList [i].pri_rail_index);
				if(Time.realtimeSinceStartup - backTime >= (1.0f / 10.0f))
				{
					if (LoadProgress != null)
						LoadProgress ("UpdateAll", i, RailList.Count);
					else
						Debug.Log ("UpdateAll:" + i + "/" + RailList.Count);
					yield return null;
					backTime = Time.realtimeSinceStartup;
				}
			}
		}
		cGameMgr.Instance.mLoadingBar.Hide();
		if (UpdateComp != null)
			UpdateComp (true);
	}

	//update関数・レール管理の調整関数を呼ぶ
	public void UpdateRail(int index)
	{
		SetBlockTree (index);
		RailList [index].SetUpPos ();
		RailList [index].UpDateDir ();
		RailList [index].SearchChildKasenchu ();
		RailList [index].EnableSound ();
	}

	public void SetBlockTree(int index)
	{
		if (RailList [index].mRailFlg.ChkFlg (31))
			return;
		if (RailList [index].BlockNo >= 0) {																//ブロックナンバーが-1の場合。何もしない 
			if (RailList [index].BlockNo < BlockList.Count) {												//レール内の番号がBlockListより大きい場合、エラー
				if (RailList [index].transform.parent != BlockList [RailList [index].BlockNo].transform) {	//親を設定
					RailList [index].transform.parent = BlockList [RailList [index].BlockNo].transform;	//親設定
					RailList [index].gameObject.SetActive (true);
				}
			} else {
				Debug.LogError (RailList [index].name + "BlockNo Err!!");
			}
		}
	}
	//名前を名前を同じにする
	public void ReName(MdlMgr mdl_mgr)
	{
		for (int i = 0; i < RailList.Count; i++) {
			if (RailList [i].MdlIndex < 0) {
				Debug.LogError ("MdlIndex Err!! " + i);
				continue;
			}
			ReName (i);
		}
	}
	public void ReName(int index)
	{
		for (int i = 0; i < cGameMgr.Instance.mMdlMgr.MdlList.Count; i++) {
			if (RailList [index].MdlIndex == i) {
				RailList [index].name = "[" + index + "]" + cGameMgr.Instance.mMdlMgr.MdlList [i].name;								//名前を同じにする
			}
		}
	}

	IEnumerator _Init()
	{
		if (mRailBlockMgr == null)
			mRailBlockMgr = new RailBlockMgr (this);
		cGameMgr.Instance.mLoadingBar.Hide();
		AllInit = false;
		float backTime = Time.realtimeSinceStartup;
		for (int rail_index = 0; rail_index < RailList.Count; rail_index++)
		{
			RailList[rail_index].InitPosFlg = false;
		}
		for (int rail_index = 0; rail_index < RailList.Count; rail_index++)					
		{
			Init (rail_index, null);
			if (Time.realtimeSinceStartup - backTime >= 0.1f)
			{
				if (LoadProgress != null)
					LoadProgress ("Rail Init", rail_index, RailList.Count);
				yield return null;
				backTime = Time.realtimeSinceStartup;
			}
		}

		AllInit = true;
		yield return StartCoroutine (MathLengthAll ());
		yield return StartCoroutine (UpdateAll ());
		cGameMgr.Instance.mLoadingBar.Hide();
	}

	//リストの番号を指定して初期化するのをInit.これは軌道そのものの情報を設定。例えば、ブロックの番号や軌道の名前など。
	public void Init(int index, rail_list rl = null)
	{

		if (RailList [index] == null) {
			Debug.LogError ("Rail " + index + " Null!!");
			return;
		}
		if (RailList [index].mRailFlg.ChkFlg((int)Define.eRailFlg.RAIL_FLG_DISABLE)) {
			RailList [index].gameObject.SetActive (false);
			return;
		}

		if (!RailList [index].InitFlg)													//初期化が行われていない
		{
			RailList [index].CallAutoSet ();											//自動補正
		}

		if (RailList [index].JointDir != RailList [index].old_joint_dir || !AllInit)	//軌道の向きがずれている場合
		{
			RailList [index].UpDateDir ();												//update関数を呼ぶ
		}

		InitPos (index, rl);															//位置を初期化
	}

	//軌道の位置を初期化
	public void InitPos(int index, rail_list rl = null)
	{
		if (RailList [index].mRailFlg.ChkFlg((int)Define.eRailFlg.RAIL_FLG_DISABLE)) {
			RailList [index].gameObject.SetActive (false);
			return;
		}
		if (RailList [index].PrevRailIndex >= 0)											//ひとつ前のレールが記述されている場合
		{					
			if (RailList [index].PrevRailIndex < 0 || RailList [index].PrevRailIndex >= RailList.Count || index == RailList[index].PrevRailIndex) {
				Debug.LogError ("Err!! " + RailList [index].PrevRailIndex + "/" + RailList.Count);
				return;
			}
			if (RailList [RailList [index].PrevRailIndex] != null) {						//ひとつ前のレールがnull出ない
				if (!RailList [RailList [index].PrevRailIndex].InitPosFlg) {				//初期化していない
					Init (RailList [index].PrevRailIndex);									//前のレールを初期化
				}
			}
		}

		if (RailList [index].PrevRailIndex >= 0) {											//前のレールがある場合
			if (RailList [RailList [index].PrevRailIndex] != null) {						//ひとつ前のレールがnull出ない場合
				if (RailList [RailList [index].PrevRailIndex].LastTrans != null) {			//軌道のひとつ前のオブジェクトがnull出ない
					RailList [index].transform.position = RailList [RailList [index].PrevRailIndex].LastTrans.transform.position;	//位置を合わせる
					RailList [index].transform.rotation = RailList [RailList [index].PrevRailIndex].LastTrans.transform.rotation;	//位置を合わせる
					RailList [index].InitPosFlg = true;																				//初期化した
					if (cGameMgr.Instance.mStageTblMgr == null) {
						Debug.LogError ("cGameMgr.Instance.mStageTblMgr Null!!");
						return;
					}
					if (rl == null && cGameMgr.Instance.mStageTblMgr.RailList != null && index < cGameMgr.Instance.mStageTblMgr.RailList.Length)
						rl = cGameMgr.Instance.mStageTblMgr.RailList [index];
					if (rl != null) {
						for (int j = 0; j < RailList [index].RailCnt; j++) {			//軌道の数だけループ
							if (j >= rl.r.Length)
							{
								Debug.Log ("Rail Cnt Err!!:" + index);
								continue;
							}
							if(rl.r[j].prev == null)
							{
								Debug.Log ("Prev Null!!");
								continue;
							}
							if(rl.r[j].prev.rail >= 0)
								RailLineChk (index, rl.r [j].prev.rail);
						}
					} else {
						Debug.LogError ("InitPos Err!!");
						for (int i = 0; i < RailList[index].RailCnt; i++) {				//軌道の数だけループ
							if (RailList [RailList [index].PrevRailIndex].NextRail_Index.Count <= i)
								RailList [RailList [index].PrevRailIndex].NextRail_Index.Add (index);
							else
								RailList [RailList [index].PrevRailIndex].NextRail_Index [i] = index;		//次の軌道の番号を設定
							RailLineChk (index, RailList [index].PrevRailIndex);
						}
					}
				}
			} else {
				Debug.LogError ("PrevRail " + RailList [index].PrevRailIndex + " Null!!");
			}
		}
		if (AllInit)
			StartCoroutine (PrevRailPosUpdate (index));

	}


	//軌道の繋がり具合をチェック
	public void _RailLineChk(int now, int prev)
	{
		RailLineChk (now, prev, 0, false);
	}
	List<RailLine> rl;
	RailLine r;
	RailLine now_r;
	RaycastHit HitPos;
	List<RailLine> RailLineChk(int now,int prev, int next_bone = 0, bool is_log = false)
	{
		if (mTrainOrg != null && mTrainOrg.Length > 0) {
			for (int o = 0; o < mTrainOrg.Length; o++) {
				if (mTrainOrg [o] != null)
					mTrainOrg [o].gameObject.SetActive (false);
			}
		}
		sCollider.enabled = true;
		r = null;
		if (rl == null)
			rl = new List<RailLine> ();
		rl.Clear ();
		if (RailList [now] == null)
			Debug.LogError ("RailList " + now + " Null!!");
		for (int i = 0; i < RailList [now].RailCnt; i++) {
			now_r = RailList [now].GetRailLine (i, next_bone);
			if (now_r == null) {
				Debug.LogError ("now_r Null!!");
				break;
			}
			sCollider.transform.position = now_r.transform.position;
			sCollider.radius = 2.5f;

			for (int j = 0; j < RailList[prev].JointList.Length - 1; j++) {			//軌道の数だけループ
				for (int k = 0; k < RailList [prev].RailCnt; k++) {
					r = RailList [prev].GetRailLine (k,j);
					if (r == null)
						break;
					for (int h = 0; h < r.Next.Count; h++) {
						if(r.Next[h] == null)
						{
							Debug.LogError ("Rail[" + prev + "] Next[" + h + "] Null!!");
							continue;
						}
						if (Physics.Linecast (r.transform.position, r.Next [h].transform.position, out HitPos)) {
							now_r.AddPrev (r);									//前のレールとリンク
							r.AddNext (now_r, true);									//逆もリンク
							rl.Add (r);
						}
					}
				}
			}
		}

		sCollider.enabled = false;

		if (mTrainOrg != null && mTrainOrg.Length > 0) {
			for (int o = 0; o < mTrainOrg.Length; o++) {
				if (mTrainOrg [o] != null)
					mTrainOrg [o].gameObject.SetActive (true);
			}
		}
		if (is_log && rl.Count <= 0)
			Debug.LogError("now:"+now+"prev:"+prev+" RailChk Err!!");
		return rl;
	}
	bool HitRailLine(Vector3 pos, RailLine r)
	{
		for (int i = 0; i < r.Next.Count; i++) {		   
			if (Physics.Linecast (r.transform.position, r.Next [i].transform.position, out HitPos)) {
				return true;
			}
		}
		return false;
	}
	//前のレールのpos位置を更新する
	IEnumerator PrevRailPosUpdate(int prevrail_no)
	{
		float backTime = Time.realtimeSinceStartup;
		for (int i = 0; i < RailList.Count; i++) {
			if (RailList [i] == null)
				continue;
			if (RailList [i].PrevRailIndex == prevrail_no) {
				InitPos (i);
			}
			if(Time.realtimeSinceStartup - backTime >= 0.016f)
			{
					yield return null;												//Updateで、毎フレームこれをチェックすると内部処理が追いつかなくなり、
				backTime = Time.realtimeSinceStartup;
			}
		}															//軌道がストップしてしまう。
	}

	public void Load(OpenFileName ofn)
	{
		Debug.Log ("Load " + ofn.file);
	}

	public void Save(OpenFileName ofn)
	{
		Debug.Log ("Save " + ofn.file);
	}


	#region mono
	public void DeleteKoukoku()
	{
		if (mKoukoku1x1 != null)
			mKoukoku1x1.Remove ();
		if (mKoukoku2x1 != null)
			mKoukoku2x1.Remove ();
	}
	public void DeleteRailList()
	{
		for (int i = 0; i < RailList.Count; i++) {
			if (RailList [i] == null)
				continue;
			DestroyImmediate (RailList [i].gameObject);
		}
		RailList = new List<Rail> ();
		System.GC.Collect ();
	}
	public void RecreateBlockList()
	{
		BlockList.Clear ();
		for (int i = 0; i < 1000; i++) {
			Transform tr = BlockTree.Find ("Block" + i.ToString ("D02"));
			if (tr == null)
				break;
			NGUITools.DestroyChildren (tr);
			tr.gameObject.SetActive (false);
			BlockList.Add (tr.gameObject);
		}
		if (BlockList.Count < 99) {
			for (int i = BlockList.Count; i < 100; i++) {
				GameObject obj = new GameObject ("Block" + i.ToString ("D02"));
				cGameMgr.Instance.InitTransform(BlockTree, obj.transform);
				obj.SetActive (false);
			}
			RecreateBlockList ();
		}
		for (int i = 0; i < BlockList.Count; i++) {
			BlockList [i].transform.localPosition = Vector3.zero;
		}
	}

	//ステージを作成（コルーチン）
	public IEnumerator CreateStage(MdlMgr mdl_mgr, AmbMgr amb_mgr)
	{
		RecreateBlockList ();																				//リストを作り直す
		yield return StartCoroutine (CreateStage_ (mdl_mgr, amb_mgr));										//ステージを作成　
	}

	public bool AllInit = false;

	//レールを作る
	public Rail CreateRail(int mdl_no,int rail_data_index)
	{
		rail_list rl = cGameMgr.Instance.mStageTblMgr.RailList [rail_data_index];
		if (rl.block < 0 || rl.block >= BlockList.Count)										//ブロック番号が設定可能な数値じゃないとき
			Debug.LogError ("r.block Err!!:" + rail_data_index);								//ブロック番号にエラー表記
		Rail r  = null;
		GameObject mdl = cGameMgr.Instance.mMdlMgr.MdlCreate (mdl_no, false, BlockTree);		//モデル番号のモデルを生成
		if (mdl != null)																		//モデルがNull出ないとき
			r = mdl.GetComponent<Rail>();														//レールコンポーネントをGetする
		if (r != null)																			//レールがNull出なかった時
		{
			SetUpRail(cGameMgr.Instance.mMdlMgr,r, rail_data_index, mdl_no, rl);				//レールのモデルデータを読み込む
			RailList.Add (r);
		}
		return r;
	}

	//ステージを作る（コルーチン）
	IEnumerator CreateStage_(MdlMgr mdl_mgr, AmbMgr amb_mgr)
	{
		cGameMgr.Instance.mLoadingBar.Hide();
		cGameMgr.Instance.AddLoadProgress();
		float backTime = Time.realtimeSinceStartup;
		int disable_bit = 31;
		ulong disable_flg = (ulong)(1 << disable_bit);
		for(int rail_index = 0 ; rail_index < cGameMgr.Instance.mStageTblMgr.RailList.Length ; rail_index++)				//軌道の数だけループ
		{
			rail_list rl = cGameMgr.Instance.mStageTblMgr.RailList [rail_index];											//何番目のデータか
			int mdl_no = rl.mdl_no;																							//どのモデルを参照するか
			if (mdl_no < 0 || mdl_no >= mdl_mgr.MdlList.Count) {															//モデルの番号がマイナス　または　モデルリストにある数以上数値だった時にエラーを表示
				Debug.LogError ("CreateStage mdl_no Err!!:" + rail_index + " " + mdl_no);
				break;
			}

			Rail r  = CreateRail(mdl_no, rail_index);
			if (r == null) {
				Debug.LogError ("rail Err!!");
			}
			if ((cGameMgr.Instance.mStageTblMgr.RailList [rail_index].flg & disable_flg) > 0) {
				r.BlockNo = -1;
				r.gameObject.SetActive (false);
			} else if(Time.realtimeSinceStartup - backTime >= 0.1f)
			{
				cGameMgr.Instance.mLoadingBar.Set ((float)rail_index / (float)cGameMgr.Instance.mStageTblMgr.RailList.Length, 0.1f);
				yield return null;													//Updateで、毎フレームこれをチェックすると内部処理が追いつかなくなり、
				backTime = Time.realtimeSinceStartup;
			}																		//軌道がストップしてしまう。
		}
		if (LoadProgress != null)
			LoadProgress ("Init Start", 1, 4);
		else
			Debug.Log ("CreateStage_ Init");
		yield return StartCoroutine (_Init ());										//初期化を行う（軌道の調整とレール同士の角度調整）
		if (LoadProgress != null)
			LoadProgress ("Rename Start", 2, 4);
		else
			Debug.Log ("CreateStage_ Rename");
		ReName (mdl_mgr);
		if (LoadProgress != null)
			LoadProgress ("amb_mgr.CreateStage Start", 3, 4);
		else
			Debug.Log ("CreateStage_ amb_mgr.CreateStage");
		cGameMgr.Instance.mLoadingBar.Hide();
		if(cGameMgr.Instance.mComicMgr != null)
			yield return StartCoroutine (cGameMgr.Instance.mComicMgr.SetRailEvent ());
		AllRailLengthChk ();
		CreateAmb (mdl_mgr, amb_mgr);
	}

	//レールのデータをセットアップ
	public void SetUpRail(MdlMgr mdl_mgr, Rail r, int index, int mdl_no, rail_list rl)
	{
		int base_mdl_index = mdl_mgr.MdlList [mdl_no].KasenChu;				//マウンテンモードだった時に呼ぶモデルがkasenchu_mdl_noで255の時使用する
		r.RailIndex = index;												//n番目に作った軌道オブジェクト
		r.MdlIndex = mdl_no;												//参照しているモデルナンバー
		r.Kasenchu_Index = rl.kasenchu_mdl_no;								//参照する花線モデル
		r.name = "["+index+"]" + mdl_mgr.MdlList [mdl_no].name;				//名前を同じにする
		r.PrevRailIndex = rl.prev_rail;										//ひとつ前の軌道のIndex
		r.BlockNo = rl.block;												//属しているブロック
		r.BasePos = rl.offsetpos;											//初期のレールのオフセット値
		r.JointDir = rl.dir;												//レールの向きがずれていた時数値を入れて調整
		r.LengthPer = rl.per;												//デフォルト値が違う時計算に使用
		r.mRailFlg.Set (0, rl.flg);											//各種フラグ
		CreateKasenchu (mdl_mgr, r, rl.kasenchu_mdl_no,base_mdl_index);		//ひとつ前のレールから花線スクリプトを参照して、花線を作る
	}

	//花線を作る
	public void CreateKasenchu(MdlMgr mdl_mgr, Rail r, int mdl_no, int base_mdl_no)
	{
		if (r.KasenchuObject != null)				//ひとつ前のレールに花線がある場合
			DestroyImmediate (r.KasenchuObject);	//すでに作った花線を破壊

		if (mdl_no == 255 || mdl_no == -1) {									//マウンテンの場合
			if (base_mdl_no >= 0 && base_mdl_no < 254)
				r.KasenchuObject = mdl_mgr.MdlCreate (base_mdl_no, true, r.JointList [0]);	//マウントの時使われる花線を生成しリンク（下の作成を行うと、assetbundleを参照していないのでnullになる)
		} else if (mdl_no != 254 && mdl_no != -2) {											//マウントじゃない場合
			r.KasenchuObject = mdl_mgr.MdlCreate (mdl_no, true, r.JointList [0]);		//決まった花線を生成しリンク
		}
	}

	//列車をステージに読み込む
	public void CreateAmb(MdlMgr mdl_mgr, AmbMgr amb_mgr)
	{
		amb_mgr.CreateComp = CreateAmbCop;
		amb_mgr.CreateStage (mdl_mgr, this);
	}

	void CreateAmbCop(bool flg)
	{
		cGameMgr.Instance.ResetRailMgrPos (0);
		if (CreateComp != null)
			CreateComp (true);
	}
	//指定のレールリストを返す
	public List<Rail> ChkNullRail(bool is_next_null = false, bool is_next_index_null = false)
	{
		List<Rail> ret_list = new List<Rail> ();
		for (int i = 0; i < RailList.Count; i++) {
			if (RailList [i] == null) {
				Debug.Log ("RailList[" + i + "] Null!!");
				continue;
			}
			if (is_next_null && (RailList [i].NextRail_No == null || RailList [i].NextRail_No.Count <= 0)) {
				if (ret_list.IndexOf (RailList [i]) < 0)
					ret_list.Add (RailList [i]);
				Debug.LogError ("RailList[" + i + "] Next Null!!");
				continue;
			}
			if (is_next_index_null) {
				for (int j = 0; j < RailList [i].NextRail_No.Count; j++) {
					if (RailList [i].NextRail_No [j] < 0 && ret_list.IndexOf (RailList [i]) < 0) {
						ret_list.Add (RailList [i]);
					}
				}
			}
		}
		return ret_list;
	}
	//指定のレールリストを探す
	public void NullRailRec(List<Rail> null_list)
	{
		if (null_list == null) {
			Debug.LogError ("NullRailRec Null!!");
			return;
		}
		bool null_flg = false;
		for (int i = 0; i < null_list.Count; i++) {
			null_flg = false;
			int rail_index = null_list [i].RailIndex;
			if (rail_index < 0 || rail_index >= cGameMgr.Instance.mStageTblMgr.RailList.Length) {
				Debug.LogError ("RailIndex Err!!:" + rail_index);
				continue;
			}
			rail_list rl = cGameMgr.Instance.mStageTblMgr.RailList [rail_index];
			for (int j = 0; j < rl.r.Length; j++) {
				if (rl.r [j].next.rail >= 0) {
					if (RailLineChk (rl.r [j].next.rail, rail_index, rl.r[j].next.no%100, true).Count <= 0) {
						null_flg = true;
						break;
					}
				}
			}
			if (null_flg)
				Debug.LogError (rail_index + " NullRailErr!!");
		}
	}

	public RailLine GetRailLine(int r, int no)
	{
		if (r < 0 || r >= RailList.Count) {
			Debug.LogError ("GetRailLine Err!! " + r);
			return null;
		}
		int i = no / 100;
		int j = no % 100;
		return RailList [r].GetRailLine (i, j);
	}
	#endregion

	public void AllRailLengthChk()
	{
		for (int i = 0; i < RailList.Count; i++) {
			Rail rail = GetRail (i);
			if(rail.mRailFlg.ChkFlg(14))
				RailLengthChk(rail);
		}
	}
	public void RailLengthChk(Rail raildata)
	{
		float save_len = 100;
		List<int> chk_list = new List<int> ();
		for(int i = 0 ; i < RailList.Count ; i++)
		{
			if (i == raildata.RailIndex)
				continue;
			Rail rail = GetRail (i);
			if (!rail.mRailFlg.ChkFlg (14))
				continue;
			float len = Vector3.Distance(rail.transform.position,raildata.transform.position);
			if (len >= save_len)
				continue;
			chk_list.Add (i);
			save_len = len;
		}
		for (int i = 0; i < chk_list.Count; i++) {
			LengthChk (raildata, RailList [chk_list [i]]);
		}
	}
	public void LengthChk(Rail raildata, Rail r)
	{
		if (r.RailLineList == null) {
			Debug.LogError ("Rail" + r.RailIndex + "RailLineList Null!!");
			return;
		}
		if (raildata.RailIndex == r.RailIndex)
			return;
		if (raildata.IsNoDrift (r.RailIndex)) {
			Debug.LogError ("NoDrift " + raildata.RailIndex + "->" + r.RailIndex);
			return;
		}
		for (int i = 0; i < raildata.RailCnt; i++) {
			for (int j = 0; j < raildata.JointList.Length; j++) {
				if (raildata.RailLineList [i, j] != null) {
					RailLine rl1 = raildata.RailLineList [i, j];
					if (rl1.Next.Count > 0) {
						float save_len = 20;
						RailLine rl3 = null;
						for (int k = 0; k < r.RailCnt; k++) {
							for (int l = 0; l < r.JointList.Length; l++) {
								if (r.RailLineList [k, l] != null) {
									RailLine rl2 = r.RailLineList [k, l];
									if (rl2.Next.Count > 0) {
										bool hit = false;
										for (int m = 0; m < rl1.Next.Count; m++) {
											if (rl1.Next [m] == rl2) {
												hit = true;
												break;
											}
										}
										if (hit)
											continue;
										bool hit2 = false;
										for (int n = 0; n < rl1.Prev.Count; n++) {
											if (rl1.Prev [n] == rl2) {
												hit2 = true;
												break;
											}
										}
										if (hit2)
											continue;
										float len = Vector3.Distance (rl1.transform.position, rl2.transform.position);
										if (len < 3)
											continue;
										if (len >= save_len)
											continue;
										rl3 = rl2;
										save_len = len;
									}
								}
							}
						}
						if (rl3 != null) {
							rl1.AddGroup (rl3);
							rl3.AddGroup (rl1);
						}
					}
				}
			}
		}
	}
}
