/*
 * Holds one train's battle state: a flag bitfield, a CPU controller wrapped by the SetCPU*
 * methods, and additive and multiplicative power values with floors. It also holds timed
 * interpolators for speed-up and clash slow-down, and a displayed level that eases toward
 * m_TrainLv. UpDateBtlParam must be called each step to advance all three interpolators, since
 * nothing else updates them.
 */
using UnityEngine;

public class BtlTrain : MonoBehaviour {

	const ulong GasTarbinFlg = Define.TRAIN_PARAM_TARBIN;
	const ulong CpuEngineFlg = Define.TRAIN_PARAM_ENGINE;

	/// <summary>
	/// More bits in m_Flg. BTF_CLASH is TRAIN_PARAM_CLASH (Bit32_Btl.Btl_FLG_CLASH); the others are set or
	/// tested only under these names and sit above bit 31, clear of every TRAIN_PARAM and literal bit.
	/// </summary>
	public static class eFlgNo {
		public const ulong BTF_CLASH = Define.TRAIN_PARAM_CLASH;
		public const ulong BTF_HIT = 0x0000000100000000ul;
		public const ulong BTF_CLASH_POWER = 0x0000000200000000ul;
		public const ulong BTF_LONG_OUTRUN = 0x0000000400000000ul;
		public const ulong BTF_ONE_DRIFT_END = 0x0000000800000000ul;
		public const ulong BTF_CAR_RUN_WAIT = 0x0000001000000000ul;
	}

	/// <summary>
	/// Bits of CPUProc.m_CPUFlg. eCF_NOT_ADD is CPU_FLG_SCRIPT_SPEED (16, which ScriptTrain sets); the others
	/// are only set, so they take bits no CPU_FLG_* uses (1, 2, 4 and 8 are tested elsewhere).
	/// </summary>
	public enum eCpuFlg : uint {
		eCF_NOT_ADD = Define.CPU_FLG_SCRIPT_SPEED,
		eCF_CPU_LOCK = 0x100,
		eCF_NO_CPU_LOCK = 0x200,
		eCF_AUTO_DRIVE = 0x400
	}

	// Entries of the CPU change table SetCPUMode takes (Define.MAX_CPU_PARAM_2ND)
	public const int CHG_MAX = Define.MAX_CPU_PARAM_2ND;

	public TrainOrgInfo OrgInfo;

	public ulong m_Flg;
	public CPUProc m_CPUProc;

	/// <summary>
	/// Both interpolators start at 1 in Awake. ClashHit, ClashHitUp and SpeedUp set new
	/// interpolations on them.
	/// </summary>
	public cInter m_ClashDownFrame = new cInter();
	public cInter m_SpeedUpFrame = new cInter();

	public enum eControll{
		eAT,
		eMT,
		eCONT_CPU,
		eSCRIPT
	}


	public eControll m_Controll;
	public int Notch;
	public int PlaySENotch;
	public int Break;

	public float m_Breake_Frame;
	public float m_OldBreake_Frame;
	public float m_Breake_ReleaseFrame;

	public float mLightningFullNotchTime;

	public float m_Comp = 500f;
	public float m_TrainLv;
	public bool CompFlg;
	public int m_OutRunCnt;
	public float m_TrainOrg_Add;
	public float m_TrainOrg_AddPer=1f;
	public float m_GasTarbinPower=1f;
	public float NotchPer = 1f;

	/// <summary>
	/// The displayed level lags m_TrainLv. It only moves when a MathLv overload starts an
	/// interpolation.
	/// </summary>
	cInter m_ViewTrainLv = new cInter ();

	public float Tlk;
	public float NotchMaxSpeed;
	public float add_per;
	public float old_add_per;

	public void SetCPUFlg(uint flg, bool f){
		m_CPUProc.SetFlg (flg, f);
	}

	public void SetCPUMode(Define.eCPU mode, float[] p){
		m_CPUProc.Set (mode, p);
	}

	public void SetCPUMode(cpu_data p){
		m_CPUProc.Set (p);
	}

	public void SetCpuBreake(float speed){
		m_CPUProc.SetCpuBreake (speed);
	}


	void Awake(){
		// An m_CPUProc assigned in the inspector is kept; otherwise a new one is created. Either
		// way it is initialised.
		if (m_CPUProc == null) {
			m_CPUProc = new CPUProc ();
		}
		m_CPUProc.Init ();
		m_SpeedUpFrame.Set (1);
		m_ClashDownFrame.Set (1);
		m_ViewTrainLv.Set ();
		InitAdd ();
	}

	public void InitAdd(){
		SetAdd (0f);
		SetAddPer (1f);
		m_GasTarbinPower = 1f;
	}

	/// <summary>
	/// b true sets every bit in flg, and false clears them. ChkFlg is true if any one of the bits
	/// is set.
	/// </summary>
	public void SetFlg(ulong flg, bool b=true){
		if (b) {
			m_Flg |= flg;
		} else {
			m_Flg &= ~flg;
		}
	}

	public bool ChkFlg(ulong flg){
		if ((m_Flg & flg) != 0) {
			return true;
		}
		return false;
	}

	public void SpeedUp(float per, float t){
		// Uses the same interpolation form as the clash slow-down, with per and 1 over t.
		m_SpeedUpFrame.Set (cInter.eInter.eAdd, per, 1f, t);
	}

	public void InitTrainLv(float param){
		m_TrainLv = param;
	}
	public void AddTrainLv(float add){
		m_TrainLv += add;
	}
	public void MathLv(int cnt, bool is_back){
		// Eases the displayed level to m_TrainLv with eAddSub over 0.5. The overload without
		// arguments uses eAdd over 1.
		m_ViewTrainLv.Set (cInter.eInter.eAddSub, m_TrainLv, 0.5f);
	}
	public void MathLv(){
		m_ViewTrainLv.Set (cInter.eInter.eAdd, m_TrainLv, 1f);
	}

	public float GetTrainLv(){
		return m_ViewTrainLv.Get ();
	}

	public bool IsUpDateLv(){
		// True once the display interpolation has stopped.
		return m_ViewTrainLv.IsStop ();
	}

	public void UpDateBtlParam(float update_frame){
		m_SpeedUpFrame.UpDate (update_frame);
		m_ClashDownFrame.UpDate (update_frame);
		m_ViewTrainLv.UpDate (update_frame);
	}

	public void ClashHit(float add, float per, float sub_per=0.7f, float t=1f){
		SetAdd (add);
		SetAddPer (per);
		m_TrainOrg_AddPer = per;
		m_ClashDownFrame.Set (cInter.eInter.eAdd, sub_per, 1f,t);
	}

	public void ClashHitUp(float add, float per){
		// Caps each new value at 110% of the current one, and only when the current value is
		// positive. With a current add of 10, a request of 15 becomes 11. The floors in SetAdd and
		// SetAddPer then apply.
		if (m_TrainOrg_Add > 0f) {
			if (add >= m_TrainOrg_Add * 1.1f) {
				add = m_TrainOrg_Add * 1.1f;
			}
		}
		if (m_TrainOrg_AddPer > 0f) {
			if (per >= m_TrainOrg_AddPer * 1.1f) {
				per = m_TrainOrg_AddPer * 1.1f;
			}
		}
		SetAdd (add);
		SetAddPer (per);
		m_ClashDownFrame.Set (cInter.eInter.eAdd, 1.1f, 1f, 1f);
	}

	public void GasTarbin(){
		// InitAdd puts the power back to 1 but leaves GasTarbinFlg set.
		m_GasTarbinPower = 1.2f;
		SetFlg (GasTarbinFlg, true);
	}
	public bool IsGasTarbin(){
		return ChkFlg(GasTarbinFlg);
	}

	void Engine(){
		SetFlg(CpuEngineFlg);

	}
	bool IsEngine(){
		return ChkFlg(CpuEngineFlg);
	}

	public bool IsScriptSpeed(){
		// 16 is the same bit as eCpuFlg.eCF_NOT_ADD.
		return m_CPUProc.ChkFlg(16u);
	}

	public void SetAdd(float add, float min=0f){
		m_TrainOrg_Add = add;
		// Floors the value, so SetAdd(-3) leaves 0.
		if (m_TrainOrg_Add < min) {
			m_TrainOrg_Add = min;
		}
	}

	public void SetAddPer(float add, float min=0.1f){
		m_TrainOrg_AddPer = add;
		// The floor defaults to 0.1, so the multiplier never drops below that unless a smaller min
		// is passed.
		if (m_TrainOrg_AddPer < min) {
			m_TrainOrg_AddPer = min;
		}
	}

	public float GetAdd(){
		return m_TrainOrg_Add;
	}
	public float GetAddPer(){
		return m_TrainOrg_AddPer;
	}

	public void SumAdd(float add, float min=0f){
		SetAdd (m_TrainOrg_Add + add, min);
	}
	/// <summary>
	/// The 0.1 default floor here also applies to the additive value. For example, 0.15 × 0.5 =
	/// 0.075 becomes 0.1.
	/// </summary>
	public void MulAdd(float mul, float min=0.1f){
		SetAdd (m_TrainOrg_Add * mul, min);
	}

	public void MulAddPer(float mul, float min=0.1f){
		SetAddPer (m_TrainOrg_AddPer * mul, min);
	}

	public void AddOutRunCnt(){
		m_OutRunCnt++;
	}
}
