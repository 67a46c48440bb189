/*
 * Drives a scripted camera by writing world positions into CamPos and TargetPos, then copying them
 * onto a Unity Camera in UpdateCam. A setup call (SetCam with 8 arguments, SetCam with 2, or
 * SetKoteiCam) picks CamType and runs InitCam, which binds each ScriptCamPos slot's MathPoint to a
 * rail marker created in Awake. After that, CamUpdate(t) is called once per frame and dispatches
 * on CamType. Each train slot's camera point is a rail position a signed length ahead of the
 * train's front wheel, moved by an offset along eased right/front axes. CamPer and TargetCamPer
 * blend slot 0 (at 0) toward slot 1 (at 1), and Kotei2CamPer can further blend toward the Kotei
 * transforms.
 */
using UnityEngine;

public class ScriptCam : ClassBase {
	/// <summary>
	/// CamUpdate has cases only for eCam_2Train, eCam_Kotei and eCam_Point_2Train, so eCam_None and
	/// eCam_TrainDir make it do nothing.
	/// </summary>
	public enum _eCamType {
		eCam_None,
		eCam_2Train,
		eCam_Kotei,
		eCam_TrainDir,	//!< 列車進行方向からカメラターゲット向き
		eCam_Point_2Train,//!< 車両指定で2台を写す

	};
	/// <summary>
	/// Outputs of every update mode; UpdateCam reads both, using TargetPos as the LookAt target.
	/// </summary>
	public Transform CamPos;
	public Transform TargetPos;

	/// <summary>
	/// Per-slot look-at transforms, indexed 0 and 1. They are passed to InitTransform along with
	/// the train body's BodyTopPos, then given the slot's target_offset as localPosition; their
	/// world position is what TargetPos follows.
	/// </summary>
	public Transform[] CamTargetOffset;

	/// <summary>
	/// Replaced by the rail_t argument of SetKoteiCamPos and SetKoteiCamTargetPos; KPos and
	/// KTargetPos write into their localPosition.
	/// </summary>
	public Transform KoteiCamTrans;
	public Transform KoteiCamTargetTrans;
	public bool IsKotei2Cam;//!< 固定カメラとの補完を行うか

	public _eCamType CamType = _eCamType.eCam_None;

	/// <summary>
	/// Blend weights read by the update methods: 0 selects slot 0, 1 selects slot 1, and values in
	/// between lerp the two. CamPer drives the camera position and TargetCamPer drives the look-at
	/// point.
	/// </summary>
	cInter CamPer			= new cInter();
	cInter TargetCamPer		= new cInter();

	/// <summary>
	/// SetCam and Update2Train index slots 0 and 1 directly, so both arrays need a length of at
	/// least 2. Awake fills both arrays.
	/// </summary>
	public ScriptCamPos[] ScriptCamList = new ScriptCamPos[2];	//2台対応
	public TrainWheel[] RailPointList = new TrainWheel[2];

	/// <summary>
	/// Weight between the Kotei transforms (0) and the train-based result (1). Update2Train
	/// computes Lerp(Kotei position, train result, weight) and skips the lerp when the weight is
	/// exactly 1.
	/// </summary>
	cInter Kotei2CamPer = new cInter();

	/// <summary>
	/// Eased local positions that are written into KoteiCamTrans and KoteiCamTargetTrans.
	/// </summary>
	public cInter3D KPos = new cInter3D();
	public cInter3D KTargetPos = new cInter3D();

	public Vector3 sub;
	public Vector3 DebugPos;
    [Button("_SetCamPos", "固定カメラデバッグ座標を設定")]
    public int _setcampos;
    /// <summary>
    /// Sets KPos straight to DebugPos and applies it at once; KoteiCamTrans must already be
    /// assigned.
    /// </summary>
    private void _SetCamPos() {
        this.KPos.Set(this.DebugPos);
        this.KoteiCamTrans.localPosition = this.KPos.Get();
    }
    public Vector3 DebugTargetPos;
    [Button("_SetTargetPos", "固定カメラデバッグターゲット座標を設定")]
    public int _settargetpos;
    /// <summary>
    /// Same as _SetCamPos, but for the look-at transform, using DebugTargetPos.
    /// </summary>
    private void _SetTargetPos() {
        this.KTargetPos.Set(this.DebugTargetPos);
        this.KoteiCamTargetTrans.localPosition = this.KTargetPos.Get();
    }

    public OPCamLight mOPCamLight;
	/// <summary>
	/// Replaces the serialized slots with new ScriptCamPos objects, and creates one
	/// "Prefab/CamTarget" object per rail slot through cGameMgr, keeping its TrainWheel. The
	/// cGameMgr singleton must exist by this point.
	/// </summary>
	private void Awake() {
		this.CamType = _eCamType.eCam_None;

		for(int i = 0; i < this.ScriptCamList.Length; i++) {
			this.ScriptCamList[i] = new ScriptCamPos();
		}
		for(int i = 0; i < this.RailPointList.Length; i++) {
			this.RailPointList[i] = SingletonMonoBehaviour<cGameMgr>.Instance.
			CreateObject("Prefab/CamTarget").GetComponent<TrainWheel>();
		}
	}
	/// <summary>
	/// Resetting CamType makes CamUpdate a no-op. Each look-at transform is then passed to
	/// InitTransform with this object's own transform.
	/// </summary>
	public void EndScriptCam() {
		this.CamType = _eCamType.eCam_None;

		for(int i = 0; i < this.CamTargetOffset.Length; i++) {
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.transform
				                                                   ,this.CamTargetOffset[i].transform);
		}
	}
	/// <summary>
	/// Sets up a camera that follows two trains. For each slot it looks up the train, selects body
	/// 0, and places MathPoint at the rail position a length ahead of the front wheel. That point's
	/// forward and right vectors become the starting front/right axes. If a train lookup returns
	/// null, that slot is left untouched.
	/// </summary>
	public void SetCam(int org1,int org2	//TrainOrg
				      ,float len1,float len2	//param.LengthList の略
					  ,Vector3 offset1,Vector3 offset2
					  ,float per,float sec) {
		this.CamType = _eCamType.eCam_2Train;
		this.InitCam();

		this.ScriptCamList[0].org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(org1);
		if(this.ScriptCamList[0].org != null) {
			this.ScriptCamList[0].org.ChangeCamTargetBodyIndex(0);
            this.SetDriftCam(0);

			// The length is multiplied by the train's Dir, so it follows the train's facing. For
			// example, len1 = 10 with Dir = -1 stores -10.
			len1 *= this.ScriptCamList[0].org.Dir;
			this.ScriptCamList[0].length.Set(len1);
			this.ScriptCamList[0].offset.Set(offset1);
			this.ScriptCamList[0].target_offset.Set();
			this.ScriptCamList[0].MathPoint.InitRailPos(this.ScriptCamList[0].org.GetCamTargetBody().TopTrack().FrontWheel.GetRailPos(this.ScriptCamList[0].length.Get()));
			this.ScriptCamList[0].front.Set(this.ScriptCamList[0].MathPoint.WheelPos.forward);
			this.ScriptCamList[0].right.Set(this.ScriptCamList[0].MathPoint.WheelPos.right);
		}

		this.ScriptCamList[1].org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(org2);
		if(this.ScriptCamList[1].org != null) {
			this.ScriptCamList[1].org.ChangeCamTargetBodyIndex(0);
            this.SetDriftCam(1);

			len2 *= this.ScriptCamList[1].org.Dir;
			this.ScriptCamList[1].length.Set(len2);
			this.ScriptCamList[1].offset.Set(offset2);
			this.ScriptCamList[1].target_offset.Set();
			this.ScriptCamList[1].MathPoint.InitRailPos(this.ScriptCamList[1].org.GetCamTargetBody().TopTrack().FrontWheel.GetRailPos(this.ScriptCamList[1].length.Get()));
			this.ScriptCamList[1].front.Set(this.ScriptCamList[1].MathPoint.WheelPos.forward);
			this.ScriptCamList[1].right.Set(this.ScriptCamList[1].MathPoint.WheelPos.right);
		}

		// Look-at transforms are set up for both slots. Their localPosition is then written for
		// indexes 0 and 1, even when a train was not found.
		this.SetTrainCamOffset();
		this.CamTargetOffset[0].localPosition = this.ScriptCamList[0].target_offset.Get();
		this.CamTargetOffset[1].localPosition = this.ScriptCamList[1].target_offset.Get();

		// Pos is computed straight away, so the blend in the first Update2Train already has a
		// position for each found train.
		if(this.ScriptCamList[0].org != null) {
			this.UpdateCamMathPos(0);
		}
		if(this.ScriptCamList[1].org != null) {
			this.UpdateCamMathPos(1);
		}
	}
    /// <summary>
    /// Aligns MathPoint with the train's direction. While the body has eTBF_CNG_F_TRACK set, it
    /// also moves MathPoint to the DriftTrack rail position and uses that point's axes as the
    /// starting drift_front and drift_right, which UpdateSCCam later eases.
    /// </summary>
    private void SetDriftCam(int cam_index) {
        if (this.ScriptCamList[cam_index].org != null) {
			this.ScriptCamList[cam_index].MathPoint.ChangeDir(this.ScriptCamList[cam_index].org.Dir);

			if(this.ScriptCamList[cam_index].org.GetCamTargetBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CNG_F_TRACK)) { //ドリフト中は補正
                this.ScriptCamList[cam_index].MathPoint.InitRailPos(this.ScriptCamList[cam_index].org.GetCamTargetBody().DriftTrack.FrontWheel.GetRailPos(this.ScriptCamList[cam_index].length.Get()));
                this.ScriptCamList[cam_index].drift_front.Set(this.ScriptCamList[cam_index].MathPoint.WheelPos.forward);
                this.ScriptCamList[cam_index].drift_right.Set(this.ScriptCamList[cam_index].MathPoint.WheelPos.right);
            }
        }
    }
	/// <summary>
	/// Swaps the train followed by one slot and keeps its length, offset and target_offset. front
	/// and right are not reset here, so UpdateCamMathPos uses the previous axes until UpdateSCCam
	/// moves them toward the new track. If the lookup returns null, the slot is cleared and nothing
	/// else changes.
	/// </summary>
	public void ChangeCam(int cam_index,int org) {
		this.ScriptCamList[cam_index].org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(org);
		if(this.ScriptCamList[cam_index].org != null) {
			this.ScriptCamList[cam_index].org.ChangeCamTargetBodyIndex(0);

			this.ScriptCamList[cam_index].MathPoint.ChangeDir(this.ScriptCamList[cam_index].org.Dir);
			this.ScriptCamList[cam_index].MathPoint.InitRailPos(this.ScriptCamList[cam_index].org.GetCamTargetBody().TopTrack().FrontWheel.GetRailPos(this.ScriptCamList[cam_index].length.Get()));

			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.ScriptCamList[cam_index].org.GetCamTargetBody().BodyTopPos
				                                                   ,this.CamTargetOffset[cam_index]);

			this.CamTargetOffset[cam_index].localPosition = this.ScriptCamList[cam_index].target_offset.Get();
			this.UpdateCamMathPos(cam_index);

		}
	}
	/// <summary>
	/// Changes only which body the slot targets and re-attaches its look-at transform. The rail
	/// point follows the new GetCamTargetBody on the next UpdateSCCam.
	/// </summary>
	public void ChangeCamBody(int cam_index,int body_index) {
		if(this.ScriptCamList[cam_index].org != null) {
			this.ScriptCamList[cam_index].org.ChangeCamTargetBodyIndex(body_index);

			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.ScriptCamList[cam_index].org.GetCamTargetBody().BodyTopPos
				                                                   ,this.CamTargetOffset[cam_index]);
			this.CamTargetOffset[cam_index].localPosition = this.ScriptCamList[cam_index].target_offset.Get();
		}
	}
	/// <summary>
	/// UpdateKotei reads KoteiCamTrans and KoteiCamTargetTrans, so both must be assigned (by
	/// SetKoteiCamPos and SetKoteiCamTargetPos, or in the inspector) before CamUpdate runs.
	/// </summary>
	public void SetKoteiCam() {
		this.CamType = _eCamType.eCam_Kotei;
		this.InitCam();
	}
	/// <summary>
	/// The camera sits at KoteiCamTrans and looks at the trains. length and offset are reset, and
	/// Pos is not computed, because UpdateKotei_2Train reads only the look-at transforms.
	/// </summary>
	public void SetCam(int org1,int org2) {
		this.CamType = _eCamType.eCam_Point_2Train;
		this.InitCam();

		this.ScriptCamList[0].org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(org1);
		this.ScriptCamList[0].length.Set();
		this.ScriptCamList[0].offset.Set();
		this.ScriptCamList[0].target_offset.Set();
		if(this.ScriptCamList[0].org != null) {
			this.ScriptCamList[0].org.ChangeCamTargetBodyIndex(0);
		}

		this.ScriptCamList[1].org = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(org2);
		this.ScriptCamList[1].length.Set();
		this.ScriptCamList[1].offset.Set();
		this.ScriptCamList[1].target_offset.Set();
		if(this.ScriptCamList[1].org != null) {
			this.ScriptCamList[1].org.ChangeCamTargetBodyIndex(0);
		}

		this.SetTrainCamOffset();
		this.CamTargetOffset[0].localPosition = this.ScriptCamList[0].target_offset.Get();
		this.CamTargetOffset[1].localPosition = this.ScriptCamList[1].target_offset.Get();
	}
	/// <summary>
	/// Called after the slot trains are chosen. For each slot with a train, it matches MathPoint's
	/// direction and re-attaches the look-at transform to that train's current target body.
	/// </summary>
	private void SetTrainCamOffset() {
		if(this.ScriptCamList[0].org != null) {
			this.ScriptCamList[0].MathPoint.ChangeDir(this.ScriptCamList[0].org.Dir);

			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.ScriptCamList[0].org.GetCamTargetBody().BodyTopPos
				                                                   ,this.CamTargetOffset[0]);
		}
		if(this.ScriptCamList[1].org != null) {
			this.ScriptCamList[1].MathPoint.ChangeDir(this.ScriptCamList[1].org.Dir);
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.ScriptCamList[1].org.GetCamTargetBody().BodyTopPos
				                                                   ,this.CamTargetOffset[1]);
		}
	}
	/// <summary>
	/// Points a slot's look-at transform at one track's CenterPos. body_index must be valid for
	/// BodyList and track_index valid for pTrack; both are used as given.
	/// </summary>
	public void SetTargetTrack(int cam_no,int body_index,int track_index) {
		if(this.ScriptCamList[cam_no].org != null) {
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(this.ScriptCamList[cam_no].org.BodyList[body_index].pTrack(track_index).CenterPos.transform
				                                                   ,this.CamTargetOffset[cam_no]);
		}
	}
	/// <summary>
	/// Each setup method runs this first. It resets all three blend weights with Set(), clears
	/// IsKotei2Cam, and binds each slot's MathPoint to its rail marker, so MathPoint is usable only
	/// after this call.
	/// </summary>
	private void InitCam() {
		SingletonMonoBehaviour<cGameMgr>.Instance.LightCam.InitFlashObjectWaitTime();
		this.CamPer.Set();
		this.TargetCamPer.Set();

		this.IsKotei2Cam = false;
		this.Kotei2CamPer.Set();

		for(int i = 0; i < this.ScriptCamList.Length; i++) {
			this.ScriptCamList[i].MathPoint = this.RailPointList[i];
		}
	}
	/// <summary>
	/// Needs the slot to have a train, because org is dereferenced without a check. The rail point
	/// is placed at length.Get(), the current interpolated value, and UpdateSCCam keeps re-placing
	/// it until length stops.
	/// </summary>
	public void ChangeLength(int cam_no,cInter.eInter inter,float len,float t) {
		this.ScriptCamList[cam_no].MathPoint.ChangeDir(this.ScriptCamList[cam_no].org.Dir);
		len *= this.ScriptCamList[cam_no].org.Dir;
		this.ScriptCamList[cam_no].length.Set(inter,len,t);
		this.ScriptCamList[cam_no].MathPoint.InitRailPos(this.ScriptCamList[cam_no].org.GetCamTargetBody().TopTrack().FrontWheel.GetRailPos(this.ScriptCamList[cam_no].length.Get()));

		this.ScriptCamList[cam_no].front.Set(this.ScriptCamList[cam_no].MathPoint.WheelPos.forward);
		this.ScriptCamList[cam_no].right.Set(this.ScriptCamList[cam_no].MathPoint.WheelPos.right);

		this.UpdateCamMathPos(cam_no);
	}
	/// <summary>
	/// With t &lt;= 0 the offset is applied at once: the axes are snapped to the rail point's
	/// current vectors and Pos is recomputed. Otherwise UpdateSCCam advances the offset each frame.
	/// </summary>
	public void SetOffset(int cam_no,cInter.eInter inter,Vector3 pos,float t) {
		this.ScriptCamList[cam_no].offset.Set(inter,pos,t);
		if(t <= 0.0f) {
			this.ScriptCamList[cam_no].front.Set(this.ScriptCamList[cam_no].MathPoint.WheelPos.forward);
			this.ScriptCamList[cam_no].right.Set(this.ScriptCamList[cam_no].MathPoint.WheelPos.right);

			this.UpdateCamMathPos(cam_no);
		}
	}
	/// <summary>
	/// Applies the current value at once. UpdateSCCam or UpdateKotei_2Train then advance it until
	/// it stops.
	/// </summary>
	public void SetTargetOffset(int cam_no,cInter.eInter inter,Vector3 pos,float t) {
		this.ScriptCamList[cam_no].target_offset.Set(inter,pos,t);
		this.CamTargetOffset[cam_no].localPosition = this.ScriptCamList[cam_no].target_offset.Get();
	}
	/// <summary>
	/// Each call rebinds KoteiCamTrans to rail_t, so later KPos updates write into that transform's
	/// local space.
	/// </summary>
	public void SetKoteiCamPos(cInter.eInter inter,Vector3 pos,float t,Transform rail_t) {
		this.KoteiCamTrans = rail_t;
		this.KPos.Set(inter,pos,t);
		this.KoteiCamTrans.localPosition = this.KPos.Get();
	}
	public void SetKoteiCamTargetPos(cInter.eInter inter,Vector3 pos,float t,Transform rail_t) {
		this.KoteiCamTargetTrans = rail_t;
		this.KTargetPos.Set(inter,pos,t);
		this.KoteiCamTargetTrans.localPosition = this.KTargetPos.Get();
	}
	/// <summary>
	/// to is the final weight: 0 shows only the Kotei transforms and 1 shows only the train result.
	/// Update2Train is the only update that applies this blend.
	/// </summary>
	public void SetKoteiBlend(float to,float t,cInter.eInter inter) {
		this.IsKotei2Cam = true;
		this.Kotei2CamPer.Set(inter,to,t);
	}
	public void SetCamPer(cInter.eInter inter,float to,float t) {
		this.CamPer.Set(inter,to,t);
	}
	public void SetCamTargetPer(cInter.eInter inter,float to,float t) {
		this.TargetCamPer.Set(inter,to,t);
	}
	/// <summary>
	/// t is the frame step. A value of zero or less returns early, so nothing moves and the camera
	/// stays where it was.
	/// </summary>
	public void CamUpdate(float t) {
		if(t <= 0.0f) {
			return;
		}

		switch(this.CamType) {
			case _eCamType.eCam_2Train:
				this.Update2Train(t);
				break;
			case _eCamType.eCam_Kotei:
				this.UpdateKotei(t);
				break;
			case _eCamType.eCam_Point_2Train:
				this.UpdateKotei_2Train(t);
				break;
		}
	}
	//------------------------------------
	//! 2台のカメラ更新
	//------------------------------------
	private void Update2Train(float t) {
		// The blends are advanced first, so both slot selection and lerping use this frame's
		// values. Slot 0 is updated only while either weight is below 1, and slot 1 only while
		// either is above 0. For example, with both weights at 1, only slot 1 moves.
		this.CamPer.UpDate(t);
		this.TargetCamPer.UpDate(t);

		if(this.ScriptCamList[0].org != null) {
			if(this.CamPer.Get() < 1.0f || this.TargetCamPer.Get() < 1.0f) {
				this.UpdateSCCam(t,0);
			}
		}
		if(this.ScriptCamList[1].org != null) {
			if(this.CamPer.Get() > 0.0f || this.TargetCamPer.Get() > 0.0d) {
				this.UpdateSCCam(t,1);
			}
		}

		// The Kotei weight and the Kotei transforms advance only while the blend is enabled.
		if(this.IsKotei2Cam) {
			this.Kotei2CamPer.UpDate(t);
			this.UpdateKoteiPer(t);
		}

		// An exact 0 uses slot 0's Pos and an exact 1 uses slot 1's Pos; values in between need
		// both trains. For example, CamPer 0.25 gives 75% slot 0 and 25% slot 1, and Kotei2CamPer
		// 0.4 then gives 60% Kotei position. If no branch fits, an error is logged and CamPos
		// keeps its old value.
		if(this.ScriptCamList[0].org != null && this.CamPer.Get() == 0.0f) {
			this.v = this.ScriptCamList[0].Pos;
			if(this.IsKotei2Cam && this.Kotei2CamPer.Get() != 1.0f) {
				this.v = Vector3.Lerp(this.KoteiCamTrans.position
					                 ,this.v
					                 ,this.Kotei2CamPer.Get());
			}
			this.CamPos.position = this.v;
		}else if(this.ScriptCamList[1].org != null && this.CamPer.Get() == 1.0f) {
			this.v = this.ScriptCamList[1].Pos;
			if(this.IsKotei2Cam && this.Kotei2CamPer.Get() != 1.0f) {
				this.v = Vector3.Lerp(this.KoteiCamTrans.position
					,this.v
					,this.Kotei2CamPer.Get());
			}
			this.CamPos.position = this.v;
		}else if(this.ScriptCamList[0].org != null && this.ScriptCamList[1].org != null) {
			this.v = Vector3.Lerp(this.ScriptCamList[0].Pos,this.ScriptCamList[1].Pos,this.CamPer.Get());
			if(this.IsKotei2Cam && this.Kotei2CamPer.Get() != 1.0f) {
				this.v = Vector3.Lerp(this.KoteiCamTrans.position
					                 ,this.v
					                 ,this.Kotei2CamPer.Get());
			}
			this.CamPos.position = this.v;
		}else {
			Debug.LogError("CamPos Err!!");
		}

		// Same selection as for the position, but driven by TargetCamPer and using the look-at
		// transforms' world positions.
		if(this.ScriptCamList[0].org != null && this.TargetCamPer.Get() == 0.0f) {
			this.v = this.CamTargetOffset[0].position;
			if(this.IsKotei2Cam && this.Kotei2CamPer.Get() != 1.0f) {
				this.v = Vector3.Lerp(this.KoteiCamTargetTrans.position
					                 ,this.v
					                 ,this.Kotei2CamPer.Get());
			}
			this.TargetPos.position = this.v;
		}else if(this.ScriptCamList[1].org != null && this.TargetCamPer.Get() == 1.0f) {
			this.v = this.CamTargetOffset[1].position;
			if(this.IsKotei2Cam && this.Kotei2CamPer.Get() != 1.0f) {
				this.v = Vector3.Lerp(this.KoteiCamTargetTrans.position
					,this.v
					,this.Kotei2CamPer.Get());
			}
			this.TargetPos.position = this.v;
		}else if(this.ScriptCamList[0].org != null && this.ScriptCamList[1].org != null) {
			this.v = Vector3.Lerp(this.CamTargetOffset[0].position,this.CamTargetOffset[1].position,this.TargetCamPer.Get());
			if(this.IsKotei2Cam && this.Kotei2CamPer.Get() != 1.0f) {
				this.v = Vector3.Lerp(this.KoteiCamTargetTrans.position
					,this.v
					,this.Kotei2CamPer.Get());
			}
			this.TargetPos.position = this.v;
		}else {
			Debug.LogError("TargetPos Err!!");
		}
	}
	//------------------------------------
	//! カメラ単体更新
	//! @param	t	1F
	//! @param	index 0 or 1
	//------------------------------------
	private void UpdateSCCam(float t,int index) {
		if(t <= 0.0f) {
			return;
		}

		// While length is still interpolating, InitRailPos re-places the point at the new distance
		// every frame. Once it stops, the point is refreshed with SetRailPos and UpdatePos(true).
		if(!this.ScriptCamList[index].length.IsStop()) {
			this.ScriptCamList[index].length.UpDate(t);
			this.ScriptCamList[index].MathPoint.InitRailPos(this.ScriptCamList[index].org.GetCamTargetBody().TopTrack().FrontWheel.GetRailPos(this.ScriptCamList[index].length.Get()));
		}else {
			if(this.ScriptCamList[index].org.GetCamTargetBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CNG_F_TRACK)) {
				this.ScriptCamList[index].MathPoint.SetRailPos(this.ScriptCamList[index].org.GetCamTargetBody().TopTrack().FrontWheel.GetRailPos(this.ScriptCamList[index].length.Get()));
				this.ScriptCamList[index].MathPoint.UpdatePos(true);
			}else {
				this.ScriptCamList[index].MathPoint.SetRailPos(this.ScriptCamList[index].org.GetCamTargetBody().TopTrack().FrontWheel.GetRailPos(this.ScriptCamList[index].length.Get()));
				this.ScriptCamList[index].MathPoint.UpdatePos(true);
			}
		}

		if(!this.ScriptCamList[index].offset.IsStop()) {
			this.ScriptCamList[index].offset.UpDate(t);
		}

		if(!this.ScriptCamList[index].target_offset.IsStop()) {
			this.ScriptCamList[index].target_offset.UpDate(t);
			this.CamTargetOffset[index].localPosition = this.ScriptCamList[index].target_offset.Get();
		}

		// If the front wheel is in the IsDosan state and MathPoint reports the same, MathPoint
		// gets extra speed equal to the wheel's mDosanLine.MoveLength plus the current length.
		if(this.ScriptCamList[index].org.GetCamTargetBody().TopTrack().FrontWheel.IsDosan()) {

			this.ScriptCamList[index].MathPoint.IsDosan();
			if(this.ScriptCamList[index].MathPoint.IsDosan()) {
				this.ScriptCamList[index].MathPoint.AddSpeed((this.ScriptCamList[index].org.GetCamTargetBody().TopTrack().FrontWheel.mDosanLine.MoveLength + this.ScriptCamList[index].length.Get()));
			}
		}

		// The axes are not snapped. They are retargeted toward the rail point's current forward
		// and right with eAddSub and step ScriptCamPos.t, then advanced by this frame's t.
		this.ScriptCamList[index].front.MathChangeEnd(cInter.eInter.eAddSub
							                         ,this.ScriptCamList[index].MathPoint.WheelPos.forward
							                         ,this.ScriptCamList[index].t
							                         ,false);
		this.ScriptCamList[index].front.UpDate(t);
		this.ScriptCamList[index].right.MathChangeEnd(cInter.eInter.eAddSub
							                         ,this.ScriptCamList[index].MathPoint.WheelPos.right
							                         ,this.ScriptCamList[index].t
							                         ,false);
		this.ScriptCamList[index].right.UpDate(t);

		// Pos is built from the normal track first; the drift block below may then pull it toward
		// the drift track.
		this.UpdateCamMathPos(index);

        //ドリフト補正
        if(this.ScriptCamList[index].org.GetCamTargetBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CNG_F_TRACK)) {
            this.ScriptCamList[index].MathPoint.SetRailPos(this.ScriptCamList[index].org.GetCamTargetBody().DriftTrack.FrontWheel.GetRailPos(this.ScriptCamList[index].length.Get()));
            this.ScriptCamList[index].MathPoint.UpdatePos(true);

            this.ScriptCamList[index].drift_front.MathChangeEnd(cInter.eInter.eAddSub
                                                         , this.ScriptCamList[index].MathPoint.WheelPos.forward
                                                         , this.ScriptCamList[index].drift_t
                                                         , false);
            this.ScriptCamList[index].drift_front.UpDate(t);
            this.ScriptCamList[index].drift_right.MathChangeEnd(cInter.eInter.eAddSub
                                                         , this.ScriptCamList[index].MathPoint.WheelPos.right
                                                         , this.ScriptCamList[index].drift_t
                                                         , false);
            this.ScriptCamList[index].drift_right.UpDate(t);


            math_pos = this.ScriptCamList[index].MathPoint.GetWheelPos();
            math_pos += (this.ScriptCamList[index].drift_right.Get() * this.ScriptCamList[index].offset.Get_X());
            math_pos += (this.ScriptCamList[index].drift_front.Get() * this.ScriptCamList[index].offset.Get_Z());
            math_pos.y += this.ScriptCamList[index].offset.Get_Y();

            this.ScriptCamList[index].Pos = Vector3.Lerp(ScriptCamList[index].Pos, math_pos, this.ScriptCamList[index].org.GetCamTargetBody().GetLineChangePer());
        }
    }
    //------------------------------------
    //! ドリフト開始
    //! @param	TrainOrg
    //------------------------------------
    public void DriftStart(TrainOrg org) {
        // Acts only while script engine flag 8200 is set. It returns after the first slot whose
        // train has the same TrainNo, so if both slots follow that train, only slot 0 is
        // refreshed.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.ChkFlg(8200ul)) {
            for (int i = 0; i < this.ScriptCamList.Length; i++) {
                if (this.ScriptCamList[i].org != null && this.ScriptCamList[i].org.TrainNo == org.TrainNo) {
                    this.SetDriftCam(i);
                    return;
                }
            }
        }
    }
    //------------------------------------
    //! ドリフト終了
    //! @param	TrainOrg
    //------------------------------------
    public void DriftEnd(TrainOrg org) {
        // Under the same flag and first-match rule, moves the point back to the top track. It
        // retargets front/right to that point's axes and recomputes Pos without the drift blend.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.ChkFlg(8200ul)) {
            for (int i = 0; i < this.ScriptCamList.Length; i++) {
                if (this.ScriptCamList[i].org != null && this.ScriptCamList[i].org.TrainNo == org.TrainNo) {
                    this.ScriptCamList[i].MathPoint.SetRailPos(this.ScriptCamList[i].org.GetCamTargetBody().TopTrack().FrontWheel.GetRailPos(this.ScriptCamList[i].length.Get()));
                    this.ScriptCamList[i].MathPoint.UpdatePos(true);

                    this.ScriptCamList[i].front.MathChangeEnd(cInter.eInter.eAddSub
                                                                 , this.ScriptCamList[i].MathPoint.WheelPos.forward
                                                                 , this.ScriptCamList[i].t
                                                                 , false);
                    this.ScriptCamList[i].right.MathChangeEnd(cInter.eInter.eAddSub
                                                                 , this.ScriptCamList[i].MathPoint.WheelPos.right
                                                                 , this.ScriptCamList[i].t
                                                                 , false);

                    this.UpdateCamMathPos(i);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Pos = wheel position + right × offset.x + front × offset.z, with offset.y added straight to
    /// world y. For example, wheel (0,0,0), right (1,0,0), front (0,0,1) and offset (2,3,-5) give
    /// (2,3,-5).
    /// </summary>
    private void UpdateCamMathPos(int index) {
		this.math_pos = this.ScriptCamList[index].MathPoint.GetWheelPos();
		this.math_pos += (this.ScriptCamList[index].right.Get() * this.ScriptCamList[index].offset.Get_X());
		this.math_pos += (this.ScriptCamList[index].front.Get() * this.ScriptCamList[index].offset.Get_Z());
		this.math_pos.y += this.ScriptCamList[index].offset.Get_Y();

		this.ScriptCamList[index].Pos = this.math_pos;
	}
	//--------------------------------------------
	//! @param	t	1F
	//--------------------------------------------
	private void UpdateKoteiPer(float t) {
		if(!this.KPos.IsStop()) {
			this.KPos.UpDate(t);
			this.KoteiCamTrans.localPosition = this.KPos.Get();
		}
		if(!this.KTargetPos.IsStop()) {
			this.KTargetPos.UpDate(t);
			this.KoteiCamTargetTrans.localPosition = this.KTargetPos.Get();
		}
	}
	/// <summary>
	/// The camera and target simply copy the Kotei transforms' world positions after they advance.
	/// </summary>
	private void UpdateKotei(float t) {
		this.UpdateKoteiPer(t);

		this.CamPos.position = this.KoteiCamTrans.position;
		this.TargetPos.position = this.KoteiCamTargetTrans.position;
	}
	/// <summary>
	/// Only KPos advances here, because the target comes from the trains. The look-at offsets
	/// advance under the same weight conditions as Update2Train; slot 1 uses != 0 where
	/// Update2Train uses &gt; 0.
	/// </summary>
	private void UpdateKotei_2Train(float t) {
		this.CamPer.UpDate(t);
		this.TargetCamPer.UpDate(t);

		if(!this.KPos.IsStop()) {
			this.KPos.UpDate(t);
			this.KoteiCamTrans.localPosition = this.KPos.Get();
		}

		if(this.CamPer.Get() < 1.0f || this.TargetCamPer.Get() < 1.0f) {
			if(!this.ScriptCamList[0].target_offset.IsStop()) {
				this.ScriptCamList[0].target_offset.UpDate(t);
				this.CamTargetOffset[0].localPosition = this.ScriptCamList[0].target_offset.Get();
			}
		}
		if(this.CamPer.Get() != 0.0f || this.TargetCamPer.Get() != 0.0f) {
			if(!this.ScriptCamList[1].target_offset.IsStop()) {
				this.ScriptCamList[1].target_offset.UpDate(t);
				this.CamTargetOffset[1].localPosition = this.ScriptCamList[1].target_offset.Get();
			}
		}

		// The camera always sits at KoteiCamTrans; CamPer gates only the offset updates above.
		this.CamPos.position = this.KoteiCamTrans.position;

		if(this.ScriptCamList[0].org != null && this.TargetCamPer.Get() == 0.0f) {
			this.TargetPos.position = this.CamTargetOffset[0].position;
		}else if(this.ScriptCamList[1].org != null && this.TargetCamPer.Get() == 1.0f) {
			this.TargetPos.position = this.CamTargetOffset[1].position;
		}else if(this.ScriptCamList[0].org != null && this.ScriptCamList[1].org != null) {
			this.TargetPos.position = Vector3.Lerp(this.CamTargetOffset[0].position,this.CamTargetOffset[1].position,this.TargetCamPer.Get());
		}else {
			Debug.LogError("CamNone");
		}
	}
	/// <summary>
	/// Moves the given camera to CamPos and turns it toward TargetPos with LookAt's default world
	/// up. If mOPCamLight is set, it then gets the camera transform.
	/// </summary>
	public void UpdateCam(Camera cam) {
		cam.transform.position = this.CamPos.position;
		cam.transform.LookAt(this.TargetPos);

		if(this.mOPCamLight != null) {
			this.mOPCamLight.CamUpdate(cam.transform);
		}
	}

	/// <summary>
	/// Scratch value shared by UpdateCamMathPos and the drift block in UpdateSCCam; v is
	/// Update2Train's scratch value.
	/// </summary>
	public Vector3 math_pos = Vector3.zero;
	Vector3 v = Vector3.zero;
}
//-----------------------------------------------------------
//! カメラ2台更新用
//-----------------------------------------------------------
[System.Serializable]
public class ScriptCamPos {
	/// <summary>
	/// Set from cGameMgr.GetTrainOrg; null means the slot is unused, and most methods check for
	/// null before touching it.
	/// </summary>
	public TrainOrg org;
	/// <summary>
	/// Assigned by InitCam from RailPointList, not by this class.
	/// </summary>
	public TrainWheel MathPoint;
	/// <summary>
	/// World camera point for this slot, read by Update2Train.
	/// </summary>
	public Vector3 Pos;

	/// <summary>
	/// Signed distance from the front wheel, already multiplied by the train's Dir.
	/// </summary>
	public cInter length = new cInter();
	public cInter3D offset = new cInter3D();
	public cInter3D	target_offset = new cInter3D();

	/// <summary>
	/// Eased axes used by UpdateCamMathPos to turn offset x and z into world directions.
	/// </summary>
	public cInter3D front = new cInter3D();
	public cInter3D right = new cInter3D();

	/// <summary>
	/// Step passed to MathChangeEnd when front and right are retargeted.
	/// </summary>
	public float t = 0.3f;

    /// <summary>
    /// Drift versions of front, right and t, used only while the body has the eTBF_CNG_F_TRACK
    /// flag.
    /// </summary>
    public cInter3D drift_front = new cInter3D();
    public cInter3D drift_right = new cInter3D();
    public float drift_t = 0.3f;
}
