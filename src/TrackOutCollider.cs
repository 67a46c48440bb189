/*
 * Measures how far a train's front wheel is pushed off the rail on jointed curves and returns a
 * signed correction. ChkOut moves this object to the wheel, pushes Col ahead by the travel amount,
 * and then ChkRail walks forward along rail links until a linecast between rail points hits the
 * collider. The side offset is the difference between the flat distances from the hit point to the
 * ColR and ColL markers.
 */
using UnityEngine;
using System;


public class TrackOutCollider : MonoBehaviour
{
	public TrainOrgInfo mOrgInfo;

	public BoxCollider Col;
	public Transform ColR;
	public Transform ColL;
	public TrainTrack mTrack;
	public TrainWheel mWheel;
	public RaycastHit HitPos;

	public Vector3 hit_pos;
	public Vector3 RPos;
	public Vector3 LPos;

	public float RLen;
	public float LLen;
	public float ret;

	public bool GetTrackFlg;

	private Vector3 local_col_pos=Vector3.zero;

	public float OutPer=2.0f;
	public float KntPer=0.01f;

	public void Init(){
		ResetParam();
		// Only fills the track when none was assigned. A copied track is replaced by the one it
		// was copied from, and that track's front wheel is followed.
		if(mTrack==null && mBody!=null){
			mTrack=mBody.m_Track[0];
			if(mTrack.CopyParentTrack!=null){
				mTrack=mTrack.CopyParentTrack;
			}
			mWheel=mTrack.FrontWheel;
		}
	}
	public void ResetParam(){
		OutPer=mOrgInfo.pNotch_Info.TrackOutPer;
		KntPer=mOrgInfo.pNotch_Info.TrackKntPer;
	}
	public void ChangeParentTrack(TrainTrack parent){
		mTrack=parent;
		mWheel=mTrack.FrontWheel;
	}
	public void UpdatePos(){
		transform.position=mWheel.WheelPos.position;
		transform.rotation=mWheel.NowRail.transform.rotation;
	}
	public float ChkOut(float add_pos){
		UpdatePos();

		// The collider leads the wheel by add_pos scaled by OutPer, so add_pos 0.5 with OutPer 2
		// puts it 1 unit ahead.
		local_col_pos.z=add_pos*OutPer;
		Col.transform.localPosition=local_col_pos;
		return ChkRail(mWheel.NowRail,2);
	}

	RailLine chk_rail;

	public TrainBody mBody;
	private float ChkRail(RailLine r,int next_cnt,bool is_prev=false){
		if(is_prev){
			if(r==null || r.Prev==null || r.Prev.Count<=0 || r.Prev[0]==null){
				if(r!=null){
					Debug.LogError(r.Parent.name);
				}
				return 0.0f;
			}
			chk_rail=r.Prev[0];
		}else{
			if(r==null || r.Next==null || r.Next.Count<=0 || r.Next[0]==null){
				if(r!=null){
					Debug.LogError(r.Parent.name);
				}
				return 0.0f;
			}
			chk_rail=r.Next[0];
		}

		// ChkOut starts at next_cnt 2 and each miss adds one, so at most three segments (counts 2,
		// 3 and 4) are linecast before 0 is returned.
		if(next_cnt>4){
			return 0.0f;
		}

		// The linecast only checks the layer this object is on.
		if(Physics.Linecast(r.transform.position,chk_rail.transform.position,out HitPos,1<<gameObject.layer)){
			if(r.Parent.JointDir.y==0.0f){
				return 0.0f;
			}

			RPos=ColR.position;
			LPos=ColL.position;
			RPos.y=0.0f;//Yが0ではないのでふるとたまに距離がおかしくなる
			LPos.y=0.0f;//Yが0ではないのでふるとたまに距離がおかしくなる

			hit_pos=HitPos.point;
			hit_pos.y=0.0f;//Yが0ではないのでふるとたまに距離がおかしくなる

			RLen=Vector3.Distance(RPos,hit_pos);
			LLen=Vector3.Distance(LPos,hit_pos);

			// ret is positive when the hit is nearer ColR: LLen 1.2, RLen 1.0 and Carbe 0.5 give
			// 0.1.
			ret=(LLen-RLen)*mOrgInfo.pNotch_Info.Carbe;

			if(r.Parent.JointDir.y!=0.0f){
				// Within ±0.01 nothing changes. Otherwise StartKnt shifts ret, and the result is
				// clamped at zero so it cannot change sign. FitKnt slows the train only when
				// StartKnt opposes ret's sign: ret -0.05, StartKnt 3 and KntPer 0.01 give -0.02
				// plus a slowdown.
				if(ret<-0.01f){
					if(r.Parent.StartKnt>0.0f){
						ret+=r.Parent.StartKnt*KntPer;
						FitKnt();
					}else if(r.Parent.StartKnt<0.0f){
						ret+=r.Parent.StartKnt*KntPer;
					}

					if(ret>0.0f){
						ret=0.0f;
					}
				}else if(ret>0.01f){
					if(r.Parent.StartKnt<0.0f){
						ret+=r.Parent.StartKnt*KntPer;
						FitKnt();
					}else if(r.Parent.StartKnt>0.0f){
						ret+=r.Parent.StartKnt*KntPer;
					}

					if(ret<0.0f){
						ret=0.0f;
					}
				}
			}
			return ret;
		}else{
			next_cnt++;
			return ChkRail(chk_rail,next_cnt);
		}
	}

	private void FitKnt(){
		// Each call asks the parent train for a 0.002 speed reduction.
		mBody.mParentOrg.AddSpeedDown(0.002f);
	}
}
