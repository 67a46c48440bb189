/*
 * Steers the CPU train relative to the player's train once per frame. UpdateCPURoot runs the frame
 * in order: ChkLength measures the gap and the side, CPU_Proc picks an acceleration or sets
 * command bits in cnt, CPU_Input carries out those bits, and UpdateCPUSpeed eases the resulting
 * acceleration. ChangeCPUMode loads the distance and speed limits from the CPU train's param
 * array, and Init sets the SpdMax cap, so both should run before updates. The two trains share
 * state through their mBtlTrain acceleration, rate and speed-up values, which this class
 * overwrites.
 */
using UnityEngine;

public class CPURoot : MonoBehaviour
{
	public TrainLength mTrainLength;

	public TrainOrg PlayerTrain = null;
	public TrainOrg mCPUTrain = null;
	/// <summary>
	/// Interpolated cap on the extra acceleration added to the player's value. Init sets it to 10 *
	/// 0.0185 = 0.185 immediately, because t is 0.
	/// </summary>
	private cInter SpdMax = new cInter();
	private cInter CPU_Add = new cInter();
	private cInter CPU_Per = new cInter();

	private int change_cpu_rail = -1;
	
	private Ray mRay;
	
	private RaycastHit HitPos;

	private Vector3 v = Vector3.zero;

	public Define.eTrainBtlPos mTrainPos;
	public float train_len;
	
	private float speed;
	private float max_spd;
	private float min_spd;
	/// <summary>
	/// Command bits for the frame: 0x10 accelerate, 0x20 brake, 0x100000 CPU speed-up and 0x200000
	/// CPU slow-down. old_cnt keeps the previous frame's bits for edge tests.
	/// </summary>
	private ulong cnt;
	private ulong old_cnt;
	/// <summary>
	/// Base offset added to min_len/max_len in the length modes. ChangeCPUMode sets it from one
	/// train's original length, or to 0.
	/// </summary>
	private float org_length;

	private float km;
	/// <summary>
	/// Kept across frames, because the in-range branches scale the previous frame's value instead
	/// of recomputing it.
	/// </summary>
	private float add_speed;
	
	private float min_len;
	private float max_len;
	
	/// <summary>
	/// Scales spd by 0.0185 and interpolates to that value over t seconds.
	/// </summary>
	public void SetSpdMax(float spd, float t)
	{
		SpdMax.Set(cInter.eInter.eAddSub, spd * 0.0185f, t);
	}
	
	public void Init()
	{
		SetSpdMax(10f, 0f);
	}
	
	public void UpdateCPURoot(float t)
	{
		//両方の列車がいなければ終わる
		if(PlayerTrain == null || mCPUTrain == null)
		{
			return;
		}
		
		//ゴールしてたら終了	
		if(PlayerTrain.mBtlTrain.ChkFlg(0x00004000) == true)
		{
			return;
		}
		
		//CPUブレーキ中の処理
		if(mCPUTrain.mBtlTrain.m_CPUProc.m_CPUBreakeTime > 0f)
		{
			mCPUTrain.mBtlTrain.m_CPUProc.m_CPUBreakeTime -= t;
			// TRAIN_PARAM_BREAKE stays set only while the brake timer is still positive, so it clears on the
			// frame the timer crosses zero.
			mCPUTrain.mBtlTrain.SetFlg(Define.TRAIN_PARAM_BREAKE, mCPUTrain.mBtlTrain.m_CPUProc.m_CPUBreakeTime > 0f);
		}
		
		// SpdMax keeps advancing even when the scripted-speed return below skips steering.
		SpdMax.UpDate(t);
		
		if(mCPUTrain.mBtlTrain.IsScriptSpeed() == true)
		{
			//イベント中
			return;
		}

		//加速力０は動かない
		if(mCPUTrain.mBtlTrain.m_CPUProc.param[0] <= 0f)
		{
			return;
		}
		
		speed = mCPUTrain.GetSpeed();
		
		ChkLength();
		
		
		//プレイヤーとの位置関係で向きを決める
		if(mTrainPos == Define.eTrainBtlPos.eTP_Err)
		{
			train_len = 0;
			train_len = Vector3.Distance(mCPUTrain.GetTopTrainBody().BodyTopPos.position, PlayerTrain.GetTopTrainBody().FJ.transform.position);
			if(train_len < Vector3.Distance(mCPUTrain.GetTopTrainBody().BodyTopPos.position, PlayerTrain.GetTopTrainBody().BJ.transform.position))
			{
				mTrainPos = Define.eTrainBtlPos.eTP_TOP;
			}else{
				mTrainPos = Define.eTrainBtlPos.eTP_Btm;
			}
		}
		
		CPU_Proc(speed, t);
		
		CPU_Wait(t);
		
		CPU_Input(t);
		
		// Speed is re-read after input. For example, speed 11.5 gives an easing time of (11.5 -
		// 1.5) * 0.1 = 1.0. Speeds at or below 1.5 are clamped to 0 in UpdateCPUSpeed.
		speed = mCPUTrain.GetSpeed();
		if(speed > 0f)
		{
			UpdateCPUSpeed(t, (speed - 1.5f) * 0.1f);
		}
	}
	
	/// <summary>
	/// Retargets the CPU_Add and CPU_Per interpolators to the train's current acceleration and rate
	/// over math_change_t, advances them by t, and writes the eased values back. This smooths the
	/// jumps that CPU_Proc makes.
	/// </summary>
	public void UpdateCPUSpeed(float t, float math_change_t)
	{
		if(math_change_t < 0f)
		{
			math_change_t = 0f;
		}
		
		//各パラメータ更新(加速度)
		CPU_Add.MathChangeEnd(cInter.eInter.eAddSub, mCPUTrain.mBtlTrain.GetAdd(), math_change_t);
		CPU_Per.MathChangeEnd(cInter.eInter.eAddSub, mCPUTrain.mBtlTrain.GetAddPer(), math_change_t);
		CPU_Add.UpDate(t);
		CPU_Per.UpDate(t);
		mCPUTrain.mBtlTrain.SetAdd(CPU_Add.Get(), 0f);
		mCPUTrain.mBtlTrain.SetAddPer(CPU_Per.Get(), 0.1f);
	}
	
	public void ChangeOrgLength(float len)
	{
		org_length = len;
	}
	
	/// <summary>
	/// Brake modes return to their AND_SPEED counterparts. When param has a fifth entry, that entry
	/// restarts the brake timer. param needs at least four entries for the limits read below.
	/// </summary>
	public void ChangeCPUMode(int rail_no = -1)
	{
		change_cpu_rail = rail_no;
		if(mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_BREAKE_TOP || mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_BREAKE_BTM)
		{
			//一時停車終了、復帰
			if(mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_BREAKE_TOP)
			{
				mCPUTrain.mBtlTrain.m_CPUProc.m_CPU = Define.eCPU.eCPU_TOP_AND_SPEED;
			}else{
				mCPUTrain.mBtlTrain.m_CPUProc.m_CPU = Define.eCPU.eCPU_BTM_AND_SPEED;
			}
			
			if(mCPUTrain.mBtlTrain.m_CPUProc.param.Length > 4)
			{
				mCPUTrain.mBtlTrain.m_CPUProc.m_CPUBreakeTime = mCPUTrain.mBtlTrain.m_CPUProc.param[4];
			}
		}
		
		//基本位置決め
		if(mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_LENGTH_TOP)
		{
			//先頭
			ChangeOrgLength(mCPUTrain.GetOrgLength());
		}else if(mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_LENGTH_BTM_SPEED)
		{
			//後方
			ChangeOrgLength(PlayerTrain.GetOrgLength());
		}else{
			//基本位置決めなし
			ChangeOrgLength(0f);
		}
		
		min_len = mCPUTrain.mBtlTrain.m_CPUProc.param[0];
		max_len = mCPUTrain.mBtlTrain.m_CPUProc.param[1];
		max_spd = mCPUTrain.mBtlTrain.m_CPUProc.param[2];
		min_spd = mCPUTrain.mBtlTrain.m_CPUProc.param[3];
	}
	
	/// <summary>
	/// cnt starts each frame with only the accelerate bit set. PlayerOrg is cleared here and set
	/// again only by the branches that track the player.
	/// </summary>
	private void CPU_Proc(float speed, float t)
	{		
		km = SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(speed); //km単位で取得
		
		cnt = 0x10;//加速
		
		mCPUTrain.PlayerOrg = null;
		
		//基本先頭距離はそのままとする
		//パターンを分ける
		if(	(mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_TOP) ||
			(mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_LENGTH_TOP) )
		{
			if(mTrainPos == Define.eTrainBtlPos.eTP_TOP)
			{
				// Beyond org+min, acceleration stops once the km/h speed passes max_spd. Beyond
				// org+max, the slow-down bit is set. More than 150 past org+max, for example org
				// 0, max 300, gap 460, min_spd becomes param[4] with a floor of 60. That min_spd
				// stays until ChangeCPUMode reloads it.
				if(train_len > org_length + min_len)
				{
					if(km > max_spd)
					{
						// Clears only the 0x10 accelerate bit.
						cnt &= 0xFFFFFFEF;//加速していたら停止
					}
					
					if(train_len > org_length + max_len)
					{
						cnt &= 0xFFFFFFEF;//加速していたら停止
						cnt |= 0x200000;  //スピードダウン
						if(train_len - 150f > org_length + max_len)
						{
							//状況が巻き戻るような停止状態ならば、減速中でももう少し遅くする
							min_spd = mCPUTrain.mBtlTrain.m_CPUProc.param[4];
							
							//極端に下げるのは良くないので、60kmまでとしておく
							if(min_spd < 60f)
							{
								min_spd = 60f;
							}
						}
					}
				}else if(train_len < org_length + min_len){
					cnt |= 0x100000; //スピードアップ
				}
			}else if(	(mTrainPos == Define.eTrainBtlPos.eTP_Btm) ||
						(mTrainPos == Define.eTrainBtlPos.eTP_Near) )
			{
				cnt |= 0x100000; //スピードアップ
			}
		}else if(mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_TOP_AND_SPEED)
		{
			//先頭からX
			//基本先頭と、スピード上限両方を調べる必要がある
			if(mTrainPos == Define.eTrainBtlPos.eTP_TOP)
			{
				//先頭
				if(train_len < min_len)
				{
					//近いので減速
					add_speed = (min_len - train_len) * (1f/120f);
					
					//超えた分はＰＬＡＹＥＲ先頭と同じ速度まで
					if(add_speed > SpdMax.Get())
					{
						add_speed = SpdMax.Get();
					}
					
					mCPUTrain.mBtlTrain.SetAdd(PlayerTrain.mBtlTrain.GetAdd() + add_speed, 0f);
					mCPUTrain.mBtlTrain.SetAddPer(PlayerTrain.mBtlTrain.GetAddPer(), 0.1f);
					// The CPU's speed-up value eases toward the player's over 0.5.
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}else if(train_len < max_len)
				{
					//ＯＫ範囲内
					mCPUTrain.PlayerOrg = PlayerTrain; //みんなで同じ
					
					//加速が僅かに減る
					add_speed *= 0.99f;
					
					mCPUTrain.mBtlTrain.SetAdd(PlayerTrain.mBtlTrain.GetAdd() + add_speed, 0f);
					mCPUTrain.mBtlTrain.SetAddPer(PlayerTrain.mBtlTrain.GetAddPer(), 0.1f);
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}else{
					//離れたので加速
					mCPUTrain.PlayerOrg = PlayerTrain; //みんなで同じ
					
					//離れているほど加速
					add_speed = (min_len - train_len) * (1f/120f);
					
					if(add_speed < -SpdMax.Get())
					{
						add_speed = -SpdMax.Get();
					}
					
					mCPUTrain.mBtlTrain.SetAdd(PlayerTrain.mBtlTrain.GetAdd() + add_speed, 0f);
					mCPUTrain.mBtlTrain.SetAddPer(PlayerTrain.mBtlTrain.GetAddPer(), 0.1f);
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}
			}else if(	(mTrainPos == Define.eTrainBtlPos.eTP_Btm) ||
						(mTrainPos == Define.eTrainBtlPos.eTP_Near) )
			{
				//後方は加速あるのみ
				add_speed = (train_len - min_len) * (1f/120f);
				
				if(add_speed < 0.1f)
				{
					add_speed = 0.1f;
				}
				
				//後方を追尾するために、後方にいるのならば上限ギリギリまで出せるようにする
				if(mTrainPos == Define.eTrainBtlPos.eTP_Near)
				{
					if(add_speed > SpdMax.Get())
					{
						add_speed = SpdMax.Get();
					}
				}else{
					//２倍までまでは出るようにする
					if(add_speed > SpdMax.Get() * 2f)
					{
						add_speed = SpdMax.Get() * 2f;
					}
				}
				mCPUTrain.mBtlTrain.SetAdd(PlayerTrain.mBtlTrain.GetAdd() + add_speed, 0f);
				mCPUTrain.mBtlTrain.SetAddPer(PlayerTrain.mBtlTrain.GetAddPer(), 0.1f);
				mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
			}
			
			// Speed is applied first, so the floor below judges the updated speed. Falling under
			// min_spd replaces the acceleration with DSpeed(min_spd) at rate 1.
			mCPUTrain.SpeedUpdate(t);
			
			//最低スピードは維持する
			if(SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(mCPUTrain.GetSpeed()) < min_spd)
			{
				mCPUTrain.mBtlTrain.SetAdd(SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(min_spd), 0f);
				mCPUTrain.mBtlTrain.SetAddPer(1f, 0.1f);
			}
			
		}else if(	(mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_BTM_AND_SPEED) ||
					(mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_LENGTH_BTM_SPEED) )
		{
			//後方固定とその移動距離までのスピード
			if(mTrainPos == Define.eTrainBtlPos.eTP_TOP)
			{
				//基本固定位置Xまでは減速
				mCPUTrain.PlayerOrg = PlayerTrain; //みんなで同じ
				// The result is clamped into [-SpdMax, -0.2], so it always slows the CPU. For
				// example, min 100, org 200 and gap 600 gives -300 / 120 = -2.5, which clamps to
				// -SpdMax.
				add_speed = ((min_len + (org_length - train_len)) * (1f/120f));
				
				if(add_speed > -0.2f)
				{
					add_speed = -0.2f;
				}else if(add_speed < -SpdMax.Get())
				{
					add_speed = -SpdMax.Get();
				}
				
				mCPUTrain.mBtlTrain.SetAdd(PlayerTrain.mBtlTrain.GetAdd() + add_speed, 0f);
				mCPUTrain.mBtlTrain.SetAddPer(PlayerTrain.mBtlTrain.GetAddPer(), 0.1f);
				mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
			}else{
				if(train_len < min_len + org_length)
				{
					//基本固定位置Xの範囲外なら加速
					mCPUTrain.PlayerOrg = PlayerTrain; //みんなで同じ
					// Here the gap is below min+org, so the result is negative and clamped into
					// [-SpdMax, -0.1]. For example, min 100, org 200 and gap 240 gives -0.5.
					add_speed = -((min_len + (org_length - train_len)) * (1f/120f));
					
					if(add_speed > -0.1f)
					{
						add_speed = -0.1f;
					}else if(add_speed < -SpdMax.Get())
					{
						add_speed = -SpdMax.Get();
					}
					
					mCPUTrain.mBtlTrain.SetAdd(PlayerTrain.mBtlTrain.GetAdd() + add_speed, 0f);
					mCPUTrain.mBtlTrain.SetAddPer(PlayerTrain.mBtlTrain.GetAddPer(), 0.1f);
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}else if(train_len < max_len + org_length)
				{
					//ＯＫ範囲内
					mCPUTrain.PlayerOrg = PlayerTrain; //みんなで同じ
					
					//加速が僅かに減る
					add_speed *= 0.9f;					
					mCPUTrain.mBtlTrain.SetAdd(PlayerTrain.mBtlTrain.GetAdd() + add_speed, 0f);
					mCPUTrain.mBtlTrain.SetAddPer(PlayerTrain.mBtlTrain.GetAddPer(), 0.1f);
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}else{
					//離れたので加速
					mCPUTrain.PlayerOrg = PlayerTrain; //みんなで同じ
					
					//離れているほど加速
					add_speed = ((train_len - (min_len + org_length)) * (1f/120f));
					
					if(add_speed < -SpdMax.Get())
					{
						add_speed = -SpdMax.Get();
					}
					
					if(add_speed > SpdMax.Get())
					{
						add_speed = SpdMax.Get();
					}
					
					mCPUTrain.mBtlTrain.SetAdd(PlayerTrain.mBtlTrain.GetAdd() + add_speed, 0f);
					mCPUTrain.mBtlTrain.SetAddPer(PlayerTrain.mBtlTrain.GetAddPer(), 0.1f);
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}
			}
			
			mCPUTrain.SpeedUpdate(t);
			
			//最低スピードは維持する
			if(SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(mCPUTrain.GetSpeed()) < min_spd)
			{
				mCPUTrain.mBtlTrain.SetAdd(SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(min_spd), 0f);
				mCPUTrain.mBtlTrain.SetAddPer(1f, 0.1f);
			}
			
			//最大スピードは抑制
			if(SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(mCPUTrain.GetSpeed()) > max_spd)
			{
				mCPUTrain.mBtlTrain.SetAdd(SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(max_spd), 0f);
				mCPUTrain.mBtlTrain.SetAddPer(1f, 0.1f);
			}
		}
	}
	
	
	/// <summary>
	/// Counts down by t. Once it reaches zero or below, it restarts at 0.1 seconds.
	/// </summary>
	private void CPU_Wait(float t)
	{
		mCPUTrain.mBtlTrain.m_CPUProc.m_WaitFrame -= t;
		if(mCPUTrain.mBtlTrain.m_CPUProc.m_WaitFrame <= 0f)
		{
			mCPUTrain.mBtlTrain.m_CPUProc.m_WaitFrame = 1f/10f;
		}
	}
	
	/// <summary>
	/// The first group is mutually exclusive in priority: accelerate, then brake, then a brake
	/// release on the frame the brake bit drops. The held-button group runs independently of it.
	/// </summary>
	private void CPU_Input(float t)
	{
		
		if((cnt & 0x00000010) > 0)
		{
			//加速処理
			mCPUTrain.SpeedAdd(t);
		}else if((cnt & 0x00000020) > 0)
		{
			//減速処理
			mCPUTrain.Breake(t, min_spd);
		}else if((old_cnt & 0x00000020) > 0 && (cnt & 0x00000020) <= 0)
		{
			//ブレーキ終了
			mCPUTrain.BreakeRelease(t, false);
		}
		
		
		
		//CPUボタン押しっぱなし
		if((cnt & 0x00100000) > 0)
		{
			mCPUTrain.CPUSpeedAdd(t, max_spd, train_len);
		}else if((cnt & 0x00200000) > 0)
		{
			mCPUTrain.CPUBreake(t, min_spd, train_len);
		}
		
		
		
		
		// Saved so the next frame can detect the brake bit turning off.
		old_cnt = cnt;
	}
	
	
	/// <summary>
	/// Casts a ray from the player's front joint along the player's yaw, tested only against
	/// mTrainLength's collider placed at the CPU's top. A forward hit means eTP_TOP and a backward
	/// hit means eTP_Btm. A miss both ways gives eTP_Err and leaves train_len unchanged. The
	/// collider is enabled only for these tests.
	/// </summary>
	private void ChkLength()
	{
		v = PlayerTrain.GetTopTrainBody().FJ.transform.position;
		// Flattening both points to y = 0 keeps the ray and the box on one plane.
		v.y = 0;//空間Yだけ上げておく
		mRay.origin = v;
		
		//ボックスコライダを移動させる
		mTrainLength.transform.position = mRay.origin;
		// The box is rotated to the player's yaw only so that its forward vector supplies the ray
		// direction.
		mTrainLength.transform.rotation = Quaternion.Euler(0f, PlayerTrain.GetTopTrainBody().FJ.transform.rotation.eulerAngles.y, 0f);
		
		//前方向にRayを向ける
		mRay.direction = mTrainLength.transform.forward;
		v = mCPUTrain.GetTopTrainBody().BodyTopPos.position;
		v.y = 0;//空間Yだけ上げておく
		
		// The box then moves to the CPU top with the CPU's yaw, so the ray tests against the CPU's
		// position.
		mTrainLength.transform.position = v;
		mTrainLength.transform.rotation = Quaternion.Euler(0f, mCPUTrain.GetTopTrainBody().BodyTopPos.rotation.eulerAngles.y, 0f);
		mTrainLength.col.enabled = true;
	if(mTrainLength.col.Raycast(mRay, out HitPos, 999999f))
		{
			//自列車から見ての自位置
			//前方の列車をHit
			mTrainPos = Define.eTrainBtlPos.eTP_TOP;
			train_len = Vector3.Distance(mRay.origin, HitPos.point);
			mTrainLength.col.enabled = false;
			return;
		}
	
		//反対方向にRayを向ける
		mRay.direction = -mRay.direction;
	
	if(mTrainLength.col.Raycast(mRay, out HitPos, 999999f))
		{
			//自列車から見ての自位置
			//後方の列車をHit
			mTrainPos = Define.eTrainBtlPos.eTP_Btm;
			train_len = Vector3.Distance(mRay.origin, HitPos.point);
			mTrainLength.col.enabled = false;
			return;
		}

		//どちらもなければ距離が足りなかった
		mTrainLength.col.enabled = false;
		mTrainPos = Define.eTrainBtlPos.eTP_Err;
	}
}
