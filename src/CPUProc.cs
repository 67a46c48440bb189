/*
 * Holds one train's CPU driving mode, five float parameters, a bit-flag set and a brake target,
 * and reports each change to the game manager's CPU root. Init resets everything to normal mode
 * and asks the root to re-evaluate with ChangeCPUMode(-1). The two Set overloads load a mode and
 * its parameters either from a caller's array or from map cpu_data; map entries with run_type 100
 * only set a speed range. SetCpuBreake stores a converted speed and toggles flag bit 8u, which
 * IsCpuBreake reads back.
 */
using UnityEngine;


[System.Serializable]
public class CPUProc
{
	public Define.eCPU m_CPU;											// CPUモード
	public cBit32 m_CPUFlg = new cBit32();
	/// <summary>
	/// Init zeroes all five slots and Set(cpu, pa) copies exactly five, so pa must hold at least
	/// five values.
	/// </summary>
	public float[] param = new float[5];								// ＣＰＵ動作パラメータ
	public float m_WaitFrame;											// 停車中
	public float m_ModeChangeFrame;										// モード切換後ディレイ

	/// <summary>
	/// -1 means no brake target; SetCpuBreake replaces it with the converted speed.
	/// </summary>
	public float m_BreakeSpeed = -1;									// 指定速度までブレーキ
	public float m_CPUBreakeTime = -1;									// Ａｉの持っているブレーキ特性
	public void Init()
	{
		m_CPUFlg.Set(0);
		m_CPU = Define.eCPU.eCPU_NORM;
		for (int loop = 0; loop < 5; loop++) {
			param[loop] = 0.0f;
			param[loop] = 0.0f;
		}
		m_WaitFrame = 0.0f;
		m_ModeChangeFrame = 0.0f;

		m_BreakeSpeed = -1;
		m_CPUBreakeTime = -1;

		// Each link in the chain is checked before the next is read; Init calls ChangeCPUMode only
		// when the battle train exists, while the Set overloads check only the controller and CPU
		// root.
		if ((SingletonMonoBehaviour<cGameMgr>.Instance.mControll != null) &&
		    (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null) && 
		    (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mCPUTrain != null) &&
		    (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.mCPUTrain.mBtlTrain != null))
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.ChangeCPUMode(-1);
		}
	}

	public void Set(Define.eCPU cpu, float[] pa)
	{
		m_CPU = cpu;														// ＣＰＵモード
		for (int loop = 0; loop < 5; loop++) {
			param[loop] = pa[loop];											// ＣＰＵ動作パラメータ
		}
		// Only this overload restarts the post-change delay; the map overload leaves
		// m_ModeChangeFrame as it was.
		m_ModeChangeFrame = 0.0f;

		if ((SingletonMonoBehaviour<cGameMgr>.Instance.mControll != null) && (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null)) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.ChangeCPUMode(-1);
		}
	}

	// Mapから
	public void Set(cpu_data p)
	{
		// run_type 100 is not a mode: min_len and max_len go to SetSpdMax, and the mode,
		// parameters and flags stay unchanged.
		if (p.run_type == 100) {
			if ((SingletonMonoBehaviour<cGameMgr>.Instance.mControll != null) && (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null)) {
				SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.SetSpdMax(p.min_len, p.max_len);
			}
			return;
		}
		m_CPU = (Define.eCPU)p.run_type;													// ＣＰＵモード
		// Order matters for readers of param: min_len to 0, max_len to 1, max_speed to 2,
		// min_speed to 3, p1 to 4, with max_speed before min_speed.
		param[0] = p.min_len;										// ＣＰＵ動作パラメータ
		param[1] = p.max_len;
		param[2] = p.max_speed;
		param[3] = p.min_speed;
		param[4] = p.p1;

		if ((SingletonMonoBehaviour<cGameMgr>.Instance.mControll != null) && (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot != null)) {
			// The map's rail value is passed instead of the -1 used by the other callers.
			SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mCPURoot.ChangeCPUMode(p.rail);
		}
	}

	public void SetCpuBreake(float speed)
	{
		m_BreakeSpeed = SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(speed);
		// The test uses the converted value, so a speed that converts to 0 or below clears flag 8u
		// but is still stored.
		SetFlg(8u, (m_BreakeSpeed > 0));
	}

	public bool IsCpuBreake()
	{
		return ChkFlg(8u);
	}
	///////////////////////////////////////////////////////////////////////////////////////////
	// Flags
	///////////////////////////////////////////////////////////////////////////////////////////
	public void SetFlg(uint flg, bool f)
	{
		m_CPUFlg.SetFlg(flg, f);
	}
	
	public bool ChkFlg(uint flg)
	{
		return m_CPUFlg.ChkFlg(flg);
	}
}
