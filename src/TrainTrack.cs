/*
 * Drives one track segment of a train body: each call to AddTrack pushes speed into the
 * FrontWheel, measures the gap to a linked transform with a LengthChecker, nudges the speed back
 * toward the set length and raises ClashLv or calls ParentBody.ToFly when the gap passes notch
 * limits. It then orients Rot from the wheel and aims CenterRot at the parent track, placing
 * CenterPos and FrontTrackPos half the measured length ahead. TrackUpdate tilts the rails by the
 * body's wheel bank, UpdateFireUV drives the fire meshes from bit flags and body speed, and the
 * sound updates take their volumes from those results. After SetCopyTrack, a track follows another
 * track's BodyPos, and AddTrack, TrackUpdate and the model moves return early.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainTrack : MonoBehaviour {
	public TrainBody	ParentBody;
	public int		TrackIndex;
	public Transform	BasePos;
	public TrainWheel	FrontWheel;

	public TrainTrack	ParentTrack;
	public TrainTrack	BackTrack;


//左右のレール差
	public Transform	RW;
	public Transform	LW;
	public Transform	OutBone;
	public Transform	LWPos;
	public Transform	RWPos;
	public Transform	tR;

	/// <summary>
	/// Distance back along the rail at which ResetBackTrack places BackTrack's wheel, and the
	/// length a track-type checker is set to.
	/// </summary>
	public float		BackTrackLength	= 26.4f;

//ノーマル時の左右差
	public float		RailW;

//バンク回転
	public Transform	Rot;

//本体の位置
	public Transform	BodyPos;

//オプション情報
	public Transform	JumpYOffset;
	public Transform	JointPos;
	public Transform	TrackJump;
	public Transform	TrackJumpRot;

	/// <summary>
	/// Scratch vector that only SetJump writes, and only its y, so x and z stay zero.
	/// </summary>
	private Vector3		local_pos	= Vector3.zero;
	public Vector3		center_pos	= Vector3.zero;

	public Transform	G_Suspension;

	public GameObject	MdlTree;
	public float		MathTrackLength;
	public GameObject	CenterRot;
	public GameObject	CenterPos;
	public GameObject	FrontTrackPos;

	public float		CenterOffset;

//ドリフト衝突装置
	public MeshCollider	DriftFR;
	public MeshCollider	DriftFL;
	public MeshCollider	DriftBR;
	public MeshCollider	DriftBL;

//音
	public AudioSource	HurangeSound;
	public AudioSource	BrakeSound;
	public AudioSource	BodySound;

	public GameObject	TrackHightObject;
	public float		TrackHight;

	/// <summary>
	/// Sign passed to FrontWheel.ChangeDir and multiplied into the back-track offset: with Dir 1
	/// and length 26.4, ResetBackTrack asks the wheel for the rail position at -26.4.
	/// </summary>
	public int		Dir		= 1;
	/// <summary>
	/// Clamp on the per-call speed correction len_add in AddTrack; both checker creators set it to
	/// 3.
	/// </summary>
	public float		len_sub		= 1.0f;
	public bool		IsDriftTrack	= false;
	public bool		IsLineChange	= false;

	public TrackMdlData	mTrackMdlData;


	/// <summary>
	/// Example: w 0.5 puts LWPos at x -0.5, RWPos at x 1.0 and tR at x -0.5.
	/// </summary>
	public void SetRailW( float w ){
		LWPos.localPosition	= new Vector3( -w, 0.0f, 0.0f );
		RWPos.localPosition	= new Vector3( w * 2.0f, 0.0f, 0.0f );
		tR.localPosition	= new Vector3( -w, 0.0f, 0.0f );
	}

	/// <summary>
	/// TrackJump is moved up by y and JumpYOffset down by the same y, through the shared local_pos.
	/// </summary>
	public void SetJump( float y ){
		local_pos.y		= y;
		TrackJump.localPosition	= local_pos;
		local_pos.y		= -y;
		JumpYOffset.localPosition = local_pos;
	}

	public void SetDraw( bool flg ){
		if( mTrackMdlData != null ){
			mTrackMdlData.gameObject.SetActive( flg );
		}
	}

	public void SetTrackDraw( int index ){
		if( mTrackMdlData != null ){
			mTrackMdlData.SetTrackDraw(index);
		}
	}

	public void Remove(){
		if( mTrackMdlData != null ){
			mTrackMdlData.Remove();
		}
	}

//========================================
	public const ulong FIRE_FLG_NONE	= (0u);
	public const ulong FIRE_FLG_L0		= (1u << 0);
	public const ulong FIRE_FLG_L1		= (1u << 1);
	public const ulong FIRE_FLG_R0		= (1u << 2);
	public const ulong FIRE_FLG_R1		= (1u << 3);

	public const ulong B_FIRE_L0		= (1u << 4);
	public const ulong B_FIRE_L1		= (1u << 5);
	public const ulong B_FIRE_R0		= (1u << 6);
	public const ulong B_FIRE_R1		= (1u << 7);

	public float	m_Fire_Per		= 0.0f;
	public float	m_Fire_XY_Per		= 0.0f;
	public ulong	m_FireFlg		= 0u;

	/// <summary>
	/// Both sources are set to loop at volume 0. Their volumes are raised later by
	/// HurangeSoundUpdate and BrakeSoundUpdate, and neither starts playing here when HurangeSound's
	/// object is inactive.
	/// </summary>
	public void SetSound( AudioClip hurange_se , AudioClip breake_se ){
		HurangeSound.loop	= true;
		BrakeSound .loop	= true;

		HurangeSound.volume	= 0;
		BrakeSound .volume	= 0;

		HurangeSound.clip	= hurange_se;
		BrakeSound .clip	= breake_se;

		if(!HurangeSound.gameObject.activeInHierarchy)return;

		HurangeSound.Play();
		BrakeSound .Play();
	}

	/// <summary>
	/// Links the pair both ways and stores BodyPos's current parent in OldParent so DisCopyTrack
	/// can hand it back. The back track then follows the copy parent instead of this track.
	/// </summary>
	public void SetCopyTrack( TrainTrack parent ){
		CopyParentTrack		= parent;
		CopyParentTrack.CopyChildTrack	= this;

		OldParent		= BodyPos.parent;
		cGameMgr.Instance.InitTransform( CopyParentTrack.BodyPos, BodyPos );

		if( BackTrack != null ){
			BackTrack.ParentTrack	= CopyParentTrack;
		}
	}

	/// <summary>
	/// Returns at once when this track is not a copy. Otherwise it reverses SetCopyTrack in the
	/// same order.
	/// </summary>
	public void DisCopyTrack(){
		if( CopyParentTrack == null )return;

		CopyParentTrack.CopyChildTrack	= null;
		CopyParentTrack			= null;

		cGameMgr.Instance.InitTransform( OldParent, BodyPos );

		if( BackTrack != null ){
			BackTrack.ParentTrack	= this;
		}
	}

	//複製用のTrackかどうか？
	public TrainTrack	CopyParentTrack;
	public TrainTrack	CopyChildTrack;
	public Transform	OldParent;

	//ドリフトトラックか？
	public TrainTrack	MyDriftTrack;

	//長さチェック
	public LengthChecker	mLengthChecker;

	public float	len_add			= 0;

	public int	ClashLv;

	//Trackの長さ
	float	_tracklen;
	public float	TrackOffset	= 0.0f;

	/// <summary>
	/// Type 0 checker, anchored at the front wheel's FW_Pos, measuring between target and
	/// target_to. It is instantiated only once, reused on later calls and left inactive.
	/// </summary>
	public void CreateBodyLengthChecker( float len, Transform target, Transform target_to ){
		len_sub	= 3.0f;

		if( mLengthChecker == null ){
			mLengthChecker	= cGameMgr.Instance.MgrInstantiate<LengthChecker>(cGameMgr.Instance.LenChkPrefab);
			cGameMgr.Instance.InitTransform( FrontWheel.FW_Pos, mLengthChecker.transform );
		}

		mLengthChecker.CheckerType	= 0;
		mLengthChecker.gameObject.SetActive(false);
		mLengthChecker.SetLength( len, 13.0f );
		mLengthChecker.SetAllowance(0.0005f);
		mLengthChecker.SubPer		= 0.19f;
		mLengthChecker.Target_From	= target;
		mLengthChecker.Target_To	= target_to;
		mLengthChecker.LengthChkT	= mLengthChecker.transform;
	}

	/// <summary>
	/// Type 1 checker, anchored at BodyPos with length BackTrackLength. Target_From becomes the
	/// parent track's BodyPos only when a parent exists, and Target_To is left as it was.
	/// </summary>
	public void CreateTrackLengthChecker(){
		len_sub	= 3.0f;

		if( mLengthChecker == null ){
			mLengthChecker	= cGameMgr.Instance.MgrInstantiate<LengthChecker>(cGameMgr.Instance.LenChkPrefab);
				cGameMgr.Instance.InitTransform( BodyPos, mLengthChecker.transform );
		}

		mLengthChecker.CheckerType	= 1;
		mLengthChecker.gameObject.SetActive(false);
		mLengthChecker.SetLength( BackTrackLength, 10.0f );
		mLengthChecker.SetAllowance(0.0005f);
		mLengthChecker.SubPer		= 0.01f;
		if( ParentTrack != null ) {
		mLengthChecker.Target_From	= ParentTrack.BodyPos;
		}
		mLengthChecker.LengthChkT	= mLengthChecker.transform;
	}

	/// <summary>
	/// Needs a checker already created by one of the Create methods.
	/// </summary>
	public void UpdateLengthCheckerLength(){
		mLengthChecker.SetLength( BackTrackLength, 10.0f );
	}

	/// <summary>
	/// Returns when either checker is null. It re-anchors by the copied type, copies the length,
	/// allowance and SubPer, and links CopyParent, which ChangeToTarget clears.
	/// </summary>
	public void CopyTrackLengthChecker( TrainTrack p ){
		if(p.mLengthChecker == null)return;
		if(mLengthChecker == null)return;

		mLengthChecker.CheckerType = p.mLengthChecker.CheckerType;

		if(mLengthChecker.CheckerType == 0) {
			cGameMgr.Instance.InitTransform( FrontWheel.FW_Pos, mLengthChecker.transform );
		} else if(mLengthChecker.CheckerType == 1) {
			cGameMgr.Instance.InitTransform( BodyPos, mLengthChecker.transform );
		}

		mLengthChecker.SetLength( p.mLengthChecker.Length, 10.0f );
		mLengthChecker.SetAllowance( p.mLengthChecker.Allowance );
		mLengthChecker.SubPer		= p.mLengthChecker.SubPer;

		mLengthChecker.CopyParent	= p.mLengthChecker;
	}

	/// <summary>
	/// A null target also resets TargetPer to 0.
	/// </summary>
	public void ChangeToFrom( Transform p ){
		mLengthChecker.Target_From	= p;
		if(p == null){
		mLengthChecker.TargetPer.Set(0.0f);
		}
	}

	public void ChangeToTarget( Transform p ){
		mLengthChecker.Target_To	= p;
		if(p == null){
		mLengthChecker.TargetPer.Set(0.0f);
		}
		mLengthChecker.CopyParent	= null;
	}

	public void ChangeDir( int dir ){
		Dir	= dir;
		FrontWheel.ChangeDir( dir );
	}

	//===============================
	// Unity
	//
	void Awake () {
		// Read once here; ChangeTrackMdlParent lowers the model by this amount.
		TrackHight		= TrackHightObject.transform.localPosition.y;

		InitCenterPos();

		HurangeSoundUpdate();
		BrakeSoundUpdate();
	}

	public bool	InitCenterFlg	= false;
	private bool	IsMath;
	/// <summary>
	/// Places CenterRot back under BodyPos with zero offset and rotation.
	/// </summary>
	public void InitCenterPos () {
		InitCenterFlg	= false;
		CenterRot.transform.parent	= BodyPos;
		CenterRot.transform.localPosition	= Vector3.zero;
		CenterRot.transform.localRotation	= Quaternion.identity;
	}

	public void InitRailBank(){
		if( FrontWheel != null ){
			FrontWheel.InitRailBank();
		}
	}

///////// 長さチェック用の物のサブに使う！
	public void AddTrack( float update_frame, float spd, bool is_abs, float linechange_per ){
		if( CopyParentTrack != null ){
			ClashLv	= 0;	//エラー防止
			return;
		}

		TrackAddSpeed	= spd;

		if( TrackAddSpeed != 0.0f || is_abs ){
			ClashLv	= 0;
//車輪に追加
			if( FrontWheel != null ) {
				FrontWheel.ChangeDir( Dir );
				FrontWheel.AddSpeed( TrackAddSpeed );
			}

			if( mLengthChecker != null ){
				// During a line change, 0 < per < 1, the checker sits between this wheel and the
				// drift track's wheel: per 0.25 puts it a quarter of the way toward the drift
				// wheel.
				if( linechange_per > 0.0f && linechange_per < 1.0f && MyDriftTrack != null ){
					mLengthChecker.transform.position = Vector3.Lerp( FrontWheel.FW_Pos.position, MyDriftTrack.FrontWheel.FW_Pos.position, linechange_per );
				}else{
					mLengthChecker.transform.localPosition	= Vector3.zero;
				}

				mLengthChecker.Chk( update_frame );

				// Corrects only outside ±Allowance. len_add = LenPer * speed, turned negative when
				// the checker faces 90 to 270 degrees in y, then clamped to ±len_sub: LenPer 2 at
				// speed 2 gives 4, clamped to 3.
				if( mLengthChecker.SubLength > mLengthChecker.Allowance ||
				    mLengthChecker.SubLength < -mLengthChecker.Allowance ){
					len_add		= mLengthChecker.LenPer * TrackAddSpeed;
					if(	mLengthChecker.Rot_LocalRot.y >= 90.0f &&
						mLengthChecker.Rot_LocalRot.y <= 270.0f &&
						len_add > 0.0f ){
						len_add = -len_add;
					}

					if( len_add < -len_sub ){
						len_add	= -len_sub;
					}
					if( len_add > len_sub ){
						len_add	= len_sub;
					}
					// No correction is applied while the body has CLASH_STOP set.
					if( ParentBody == null || !ParentBody.ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_CLASH_STOP) ){
						FrontWheel.AddSpeed( len_add );
						TrackAddSpeed += len_add;
					}
				}
			}

//連結している前提で書く！
			if( ParentBody != null && mLengthChecker != null ){
				// Beyond ±OffLength ClashLv is 1. For any track but the first, beyond ±ClashLength
				// the body is sent flying and ClashLv is 2.
				if( mLengthChecker.SubLength > ParentBody.mOrgInfo.pNotch_Info.OffLength ||
					mLengthChecker.SubLength < -ParentBody.mOrgInfo.pNotch_Info.OffLength ){
					ClashLv	= 1;
				}

				//同時に、後ろのトラックの長さチェックも行う
				if( TrackIndex > 0 ){
					if( mLengthChecker.SubLength > ParentBody.mOrgInfo.pNotch_Info.ClashLength ||
					    mLengthChecker.SubLength < -ParentBody.mOrgInfo.pNotch_Info.ClashLength ){
							ParentBody.ToFly();
							ClashLv	= 2;
					}
				}
			}
		}

		// Drift tracks skip rail level and center placement.
		if(IsDriftTrack)return;

		if(FrontWheel.NowRail != null){
			// Negated pitch wrapped into (-180, 180): euler x 350 gives -350 and then 10, while x
			// 10 gives -10.
			mRailLv	= -FrontWheel.transform.rotation.eulerAngles.x;
			if(mRailLv >= 180f)mRailLv -= 360f;
			if(mRailLv <= -180f)mRailLv += 360f;
		}

		// IsMath set by ChangePosCenter since the last call skips reorientation once, so the
		// CenterRot aim it chose is not overwritten.
		if(IsMath){
			IsMath = false;
			return;
		}

		Rot.rotation	= FrontWheel.GetCenterRot();

		if( ParentTrack != null ){
			CenterRot.transform.LookAt( ParentTrack.BodyPos.position );
			UpdateCenterPos();
		}
		IsMath = false;
	}

	/// <summary>
	/// Runs once until IsMath is cleared. It clamps TargetLength into [Length - 0.1, Length]: with
	/// Length 26.4, a target of 27 gives 26.4 and a target of 25 gives 26.3.
	/// </summary>
	private void GetMathTrackLength(){
		if( IsMath ) return;
		IsMath = true;


			MathTrackLength	= mLengthChecker.TargetLength;

			if( MathTrackLength > mLengthChecker.Length ){
				MathTrackLength	= mLengthChecker.Length;
			}
			if( MathTrackLength < mLengthChecker.Length - 0.1f ){
				MathTrackLength	= mLengthChecker.Length - 0.1f;
			}
	}

	public void ChangePosCenter( Vector3 to ){
		GetMathTrackLength();

		CenterRot.transform.LookAt( to );
		UpdateCenterPos();
	}

	private Quaternion	rot_z	= Quaternion.identity;
	/// <summary>
	/// Half the clamped length plus TrackOffset, such as 26.4 * 0.5 + 0 = 13.2. It is recomputed
	/// only while IsMath is false; otherwise the cached _tracklen is returned.
	/// </summary>
	public float GetTrackLength(){
		if( !IsMath ){
			GetMathTrackLength();
			_tracklen = MathTrackLength * 0.5f + TrackOffset;
		}
		return _tracklen;
	}
	/// <summary>
	/// rot_z is halfway between this Rot and the parent's Rot, and keeps its last value when there
	/// is no parent. The z value passed to Euler is the difference of the quaternions' z
	/// components.
	/// </summary>
	private void UpdateCenterPos(){
		if( ParentTrack != null ) {
			rot_z	= Quaternion.Lerp( Rot.localRotation, ParentTrack.Rot.localRotation, 0.5f );
		}

		CenterRot.transform.localRotation = Quaternion.Euler( CenterRot.transform.localRotation.eulerAngles.x, CenterRot.transform.localRotation.eulerAngles.y, rot_z.z - Rot.localRotation.z );
		// CenterPos and FrontTrackPos get the same local position, the track length along z.
		center_pos.z			= GetTrackLength();

		CenterPos.transform.localPosition = center_pos;
		FrontTrackPos.transform.localPosition	= center_pos;
	}

	private float	wheel_bank;
	/// <summary>
	/// Copy tracks return early. SpeedABS, which sets brake volume, is sampled only when RateCnt is
	/// 0.
	/// </summary>
	public void TrackUpdate ( float update_frame, bool is_fire_update = true ) {
		if(CopyParentTrack != null)return;

		if(cGameMgr.Instance.RateCnt == 0){
			SpeedABS	= TrackAddSpeed;
		}
//連結してたら↑
		if(ParentBody != null){
			wheel_bank	= ParentBody.m_WheelBank.Get();

			// Bank is clamped to ±60, so 75 is used as 60.
			if( wheel_bank > 60.0f ){
				wheel_bank	= 60.0f;
			} else
			if( wheel_bank < -60.0f ){
				wheel_bank	= -60.0f;
			}

			if(wheel_bank != 0.0f){
				// With ONE_DRIFT_FALSE the side is chosen by 1WHEEL_DRIFT_L. Otherwise a negative
				// bank tilts LW, so -20 sets LW z to 20, and a positive bank tilts RW. The other
				// rail is reset each time.
				if(ParentBody.ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_ONE_DRIFT_FALSE)){
					if(ParentBody.ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_1WHEEL_DRIFT_L)){
						RW.localRotation = Quaternion.Euler(0.0f, 0.0f, -wheel_bank);
						LW.localRotation = Quaternion.Euler(Vector3.zero);
					} else {
						LW.localRotation = Quaternion.Euler(0.0f, 0.0f, -wheel_bank);
						RW.localRotation = Quaternion.Euler(Vector3.zero);
					}
				} else {
					if(-wheel_bank > 0.0f){
						LW.localRotation = Quaternion.Euler(0.0f, 0.0f, -wheel_bank);
						RW.localRotation = Quaternion.Euler(Vector3.zero);
					} else {
						RW.localRotation = Quaternion.Euler(0.0f, 0.0f, -wheel_bank);
						LW.localRotation = Quaternion.Euler(Vector3.zero);
					}
				}
			} else {
				RW.localRotation = Quaternion.identity;
				LW.localRotation = Quaternion.identity;
			}
		}
	}

	/// <summary>
	/// Runs only while the model tree is active and the track is not a drift track.
	/// </summary>
	public void FireUpdate( float update_frame ){
		if(!MdlTree.activeInHierarchy)return;
		if(IsDriftTrack)return;

		UpdateFireUV( update_frame );
	}

	public void FireUpdate_Audio( float update_frame ){
		// A global stop leaves all three volumes as they were.
		if(cGameMgr.Instance.StopTrainSound)return;

		HurangeSoundUpdate();
		BrakeSoundUpdate();

		if(BodySound.isActiveAndEnabled){
			BodySound.volume = cGameMgr.Instance.SoundVol();
		}
	}

	void HurangeSoundUpdate() {
		if(HurangeSound == null)return;
		if(!HurangeSound.isActiveAndEnabled)return;
		if(IsDriftTrack)return;

		if(!HurangeSound.isPlaying) {
			HurangeSound.Play();
		}

		// Fire strength drives this volume: m_Fire_Per 1.5 clamps to full volume.
		HurangeSound.volume = Mathf.Clamp( m_Fire_Per, 0.0f, 1.0f ) * cGameMgr.Instance.SoundVol();
	}

	public float SpeedABS;

	void BrakeSoundUpdate() {
		if(BrakeSound == null)return;
		if(!BrakeSound.isActiveAndEnabled)return;
		if(IsDriftTrack)return;

		if(!BrakeSound.isPlaying) {
			BrakeSound.Play();
		}

		// Brake sound is audible only while a brake-fire bit is set.
		if( ChkFireFlg( B_FIRE_L0 | B_FIRE_L1 | B_FIRE_R0 | B_FIRE_R1 ) ){
			BrakeSound.volume	= Mathf.Clamp( SpeedABS, 0.0f, 1.0f ) * cGameMgr.Instance.SoundVol();
		} else {
			BrakeSound.volume = 0.0f;
		}
	}

	public float TrackAddSpeed;
	private void UpdateFireUV( float t ){
		if(IsDriftTrack)return;

		// UV scroll follows body speed every call, whether or not fire flags are set.
		mTrackMdlData.AddUV_X( ParentBody.GetSpeedNoTimeScale_Frame() );
		if( ChkFireFlg( FIRE_FLG_L0 | FIRE_FLG_L1 | FIRE_FLG_R0 | FIRE_FLG_R1 )  ){
			m_Fire_Per		= 0.0f;
			m_Fire_XY_Per	= 1.0f;

			// The base strength depends on body state, each with a floor. Boost uses speed*1.2-0.5
			// with floor 0.5, so speed 2 gives 1.9. Out-run uses speed*1.1-1 with floor 1, and
			// otherwise it is speed-1 with floor 0.
			if(ParentBody != null && ParentBody.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_BOOST )){
				m_Fire_Per = ParentBody.GetSpeedNoTimeScale_Frame() * 1.2f - 0.5f;
				if( m_Fire_Per < 0.5f ){
					m_Fire_Per = 0.5f;
				}
			} else
			if(ParentBody != null && ParentBody.IsOutRun() ){
				m_Fire_Per = ParentBody.GetSpeedNoTimeScale_Frame() * 1.1f - 1.0f;
				if( m_Fire_Per < 1.0f ){
					m_Fire_Per = 1.0f;
				}
			} else {
				m_Fire_Per = ParentBody.GetSpeedNoTimeScale_Frame() - 1.0f;
				if( m_Fire_Per < 0.0f ){
					m_Fire_Per = 0.0f;
				}
			}
			if(ParentBody != null && ParentBody.ChkBtlFlg( TrainBody.eTrailBtlFlg.eTBF_FIT_L_FIRE, TrainBody.eTrailBtlFlg.eTBF_FIT_R_FIRE )){
				if( m_Fire_Per < 1.0f ){
					m_Fire_Per = 1.0f;
				}
			}


			// STOP and ONE_DRIFT_FALSE replace the value with a random strength, scaled down when
			// speed*1.1 < 1. ONE_DRIFT_FALSE is checked last, so it wins when both are set.
			if(ParentBody != null && ParentBody.ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_STOP)){
				m_Fire_Per		= UnityEngine.Random.Range(1.7f,2.0f);
				if(ParentBody.GetSpeedNoTimeScale_Frame() * 1.1f < 1.0f){
					m_Fire_Per *= ParentBody.GetSpeedNoTimeScale_Frame() * 1.1f;
				}
				m_Fire_XY_Per	= 0.5f;
			}
			if(ParentBody != null && ParentBody.ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_ONE_DRIFT_FALSE)){
				m_Fire_Per		= UnityEngine.Random.Range(1.8f,2.5f);
				if(ParentBody.GetSpeedNoTimeScale_Frame() * 1.1f < 1.0f){
					m_Fire_Per *= ParentBody.GetSpeedNoTimeScale_Frame() * 1.1f;
				}
				m_Fire_XY_Per	= 0.5f;
			}

			// For each mesh: strength at or below 0 clears bit i and hides the mesh. Otherwise a
			// set bit shows the mesh with both values capped at 2, and a clear bit hides it.
			for( int i=0 ; i<mTrackMdlData.FireMesh.Length ; ++i )	{
				if( m_Fire_Per <= 0.0f ){
					SetFireFlg( (ulong)(1<<i), false );
					mTrackMdlData.FireMesh[i].Hide();
					continue;
				}

				if( ChkFireFlg( (ulong)(1<<i) ) ){
					if(m_Fire_Per > 2.0f)	m_Fire_Per		= 2.0f;
					if(m_Fire_XY_Per > 2.0f)m_Fire_XY_Per	= 2.0f;
					mTrackMdlData.FireMesh[i].UpdateFire( t, m_Fire_Per, m_Fire_XY_Per );
					mTrackMdlData.FireMesh[i].UpdateUV( cGameMgr.Instance.FireOffset );
				} else {
					mTrackMdlData.FireMesh[i].Hide();
				}
			}
		} else {
			// With no fire bits set, the strength is zeroed, which also silences HurangeSound, and
			// every mesh is hidden with its bit cleared.
			SetFireFlg( FIRE_FLG_L0 | FIRE_FLG_L1 | FIRE_FLG_R0 | FIRE_FLG_R1, false );
			if( m_Fire_Per > 0.0f ){
				m_Fire_Per		= 0.0f;
				for( int i=0 ; i<mTrackMdlData.FireMesh.Length ; ++i )	{
					if( m_Fire_Per <= 0.0f ){
						SetFireFlg( (ulong)(1<<i), false );
						mTrackMdlData.FireMesh[i].Hide();
						continue;
					}
				}
			}
		}
	}

	//----------
	// Rail関連
	//
	public void InitRailPos( RailPos r ){
		// A copy takes both wheel positions from its copy parent. Otherwise the call climbs to the
		// chain's head, and only the head places its wheel directly.
		if( CopyParentTrack != null ){
			CopyParentTrack.FrontWheel.CopyPos( ref FrontWheel );
			CopyParentTrack.FrontWheel.PrevWheel.CopyPos( ref FrontWheel.PrevWheel );
			ResetBackTrack();
			return;
		}

		if( ParentTrack != null ) {
			ParentTrack.InitRailPos( r );
			return;
		}
		FrontWheel.InitRailPos( r );
		ResetBackTrack();
	}

	public bool	ResetBackTrackPos;
	private void ResetBackTrack(){
		if(ParentBody != null){
			// Logs an error when ParentBody is missing but still goes on.
			CenterOffset	= ParentBody.BT.transform.localPosition.z + ParentBody.FT.transform.localPosition.z;
		} else {
			Debug.LogError("ParentBody Null!!");
		}

		if( BackTrack != null ){
			// When no rail position exists at the offset, it logs and returns before the AddTrack
			// pass.
			RailPos a = FrontWheel.GetRailPos( -BackTrackLength * Dir );
			if( a == null ){
				Debug.LogError("ResetBackTrack Err!!");
				return;
			}
			BackTrack.FrontWheel.SetRailPos( a.r, a.p );

			BackTrack.ParentTrack	= this;
		}

		if(ParentBody != null){
			// Speed 0 with is_abs makes len_add 0, so this pass only rechecks lengths and
			// re-places the center without moving wheels.
			AddTrack(0, 0, true, ParentBody.GetLineChangePer() );
		} else {
			AddTrack(0, 0, true, 0.0f );
		}
	}

	public void ChangeRailPos( RailPos r ){
		FrontWheel.ChangeDir( Dir );
		// Pending z movement on both wheels is dropped before reinitialising.
		FrontWheel.Add.z			= 0;
		if(FrontWheel.PrevWheel != null) {
		FrontWheel.PrevWheel.Add.z	= 0;
		}
		FrontWheel.InitRailPos( r );
	}

	//---------
	// Other
	//
	public void ChangeTrackMdlParent( Transform t ){
		if(CopyParentTrack != null)return;

		if( mTrackMdlData != null ){
			mTrackMdlData.transform.parent			= t;
			// The model is lowered by TrackHight under its new parent, and ResetTrackMdlParent
			// undoes this.
			mTrackMdlData.transform.localPosition	= new Vector3( 0, -TrackHight, 0 );
		}
	}

	public void ResetTrackMdlParent(){
		if(CopyParentTrack != null)return;

		if( mTrackMdlData != null ){
			mTrackMdlData.transform.parent			= MdlTree.transform;
			mTrackMdlData.transform.localPosition	= Vector3.zero;
			mTrackMdlData.transform.localRotation	= Quaternion.identity;
		}

		// BodyPos is also zeroed even when there is no model.
		BodyPos.transform.localPosition			= Vector3.zero;
		BodyPos.transform.localRotation			= Quaternion.identity;
	}

	public void InitFireFlg(){
		m_FireFlg = 0u;
	}

	/// <summary>
	/// b true ORs the bits in and false clears them: 0b0101 with L0 cleared gives 0b0100.
	/// </summary>
	public void SetFireFlg( ulong flg, bool b = true ){
		if(b){
			m_FireFlg |= flg;
		} else {
			m_FireFlg &= ~flg;
		}
	}

	public bool ChkFireFlg( ulong flg ){
		if((m_FireFlg & flg) != 0u)return true;
		return false;
	}

	//--
	public float GetCurv( int wheel_no ){
		// Wheel 0 reads the front wheel and any other number reads PrevWheel. It returns 0 when
		// that wheel has no rail.
		if( wheel_no == 0 ){
			if(FrontWheel.NowRail != null){
				return FrontWheel.NowRail.Parent.JointDir.y;
			}
		} else {
			if(FrontWheel.PrevWheel.NowRail != null) {
				return FrontWheel.PrevWheel.NowRail.Parent.JointDir.y;
			}
		}
		return 0.0f;
	}

	/// <summary>
	/// Updated only by AddTrack on non-drift tracks while on a rail; otherwise the last value is
	/// kept.
	/// </summary>
	private float mRailLv = 0.0f;
	public float GetRailLv(){
		return mRailLv;
	}

	public void SetActiveSound( bool flg ){
		if(BodySound != null)BodySound.gameObject.SetActive(flg);
		if(HurangeSound != null)HurangeSound.gameObject.SetActive(flg);
		if(BrakeSound != null)BrakeSound.gameObject.SetActive(flg);
	}

	public void Huriko( int track_index, float hurikoangle ){
	}

}
