/*
 * Swings a wiper arm back and forth with a three-step cListInter and drives its trail meshes.
 * CreateWiper builds the motion and the trail meshes, StartWiper and StopWiper toggle looping and
 * trail growth, and the owner must call UpdateProc each frame with the elapsed time.
 */
using UnityEngine;

/// <summary>
/// Wiper.
/// </summary>
public class Wiper : MonoBehaviour {
	public Transform ParentRot;
	public Transform ChildRot;
	public float ChildRotPer = 1f;

	public float RotTime;
	public float StartAngle;
	public float ToAngle;
	public float WaitTime;

	cListInter Rot = new cListInter();
	float AllTime;
	float Sec;

	public LocalTrail mLocalTrail; //LeafPosをセットしてください

	public int WiperTrailMeshCnt = 60;
	public int WiperWaterMeshCnt = 30;
	public float SetShowTime = 2f;

	public LocalTrail [] WiperWaterTail;

	public bool MoveFlg = false;

	public TrainBodyData mTrainBodyData;

	public void CreateWiper(TrainBodyData t) {
		mTrainBodyData = t;

		CreateRot();

		// This overrides any inspector value, so the main trail is always built with 180 meshes.
		WiperTrailMeshCnt = 180;

		if (mLocalTrail != null && WiperTrailMeshCnt > 0) {
			mLocalTrail.Create(WiperTrailMeshCnt);
		}
		if (WiperWaterTail != null) {
			for (int i = 0; i < WiperWaterTail.Length; i++) {
				if (WiperWaterTail[i] != null) {
					WiperWaterTail[i].Create(WiperWaterMeshCnt);
				}
			}
		}
	}

	public void StartWiper() {
		MoveFlg = true;
		Rot.ReStart();
		Sec = 0f;
		if (mLocalTrail != null) {
			mLocalTrail.IsAddMesh = true;
		}
		if (WiperWaterTail != null) {
			for (int i = 0; i < WiperWaterTail.Length; i++) {
				if (WiperWaterTail[i] != null) {
					WiperWaterTail[i].IsAddMesh = true;
				}
			}
		}
	}

	public void StopWiper() {
		MoveFlg = false;
		if (mLocalTrail != null) {
			mLocalTrail.IsAddMesh = false;
		}
		if (WiperWaterTail != null) {
			for (int i = 0; i < WiperWaterTail.Length; i++) {
				if (WiperWaterTail[i] != null) {
					WiperWaterTail[i].IsAddMesh = false;
				}
			}
		}
	}

	public void SetWiperTailTime(float f) {
		SetShowTime = f;
		// The trail is only shortened here; WiperNextAction raises it again when the stored time
		// is longer.
		if (mLocalTrail != null && mLocalTrail.ShowTime > SetShowTime) {
			mLocalTrail.SetShowTime(SetShowTime);
		}
	}

	public void UpdateProc(float t) {
		if (MoveFlg) {
			Sec += t;
			// One cycle lasts AllTime; with RotTime 1 and WaitTime 0.5 the arm sweeps out for 1 s
			// and back for 1 s, then waits 0.5 s until Sec wraps and restarts it.
			if (Sec >= AllTime) {
				Sec -= AllTime;
				Rot.ReStart();
			}
		}

		// Stopping only clears MoveFlg, so a sweep already under way still runs to its end here.
		if (!Rot.IsEnd()) {
			Rot.UpDate(t);
			if (ParentRot != null) {
				ParentRot.localRotation = Quaternion.Euler(0f, 0f, Rot.Get());
			}
			if (ChildRot != null) {
				// The child turns opposite to the parent, scaled by ChildRotPer, so it keeps a
				// counter-angle against the arm.
				ChildRot.localRotation = Quaternion.Euler(0f, 0f, -Rot.Get() * ChildRotPer);
			}
		}
		if (mLocalTrail != null) {
			mLocalTrail.TrailUpdate(t);
		}
		if (WiperWaterTail != null) {
			for (int i = 0; i < WiperWaterTail.Length; i++) {
				if (WiperWaterTail[i] != null) {
					WiperWaterTail[i].TrailUpdate(t);
				}
			}
		}
	}

	private void CreateRot() {
		Rot.Create(3);
		Rot.Set(0, cInter.eInter.eAddSub, StartAngle, StartAngle, 0);
		Rot.Set(1, cInter.eInter.eAddSub, StartAngle, ToAngle, RotTime);
		Rot.Set(2, cInter.eInter.eAddSub, ToAngle, StartAngle, RotTime);
		Rot.SetEnd();
		AllTime = RotTime * 2 + WaitTime;
		Rot.NextAction = WiperNextAction;
	}

	public void WiperNextAction() {
		if (mLocalTrail != null && mLocalTrail.ShowTime < SetShowTime)
			mLocalTrail.ShowTime = SetShowTime;
	}


}
