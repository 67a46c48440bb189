/*
 * A trigger box on a chain of checkers linked through Next. Each check is throttled by the
 * HitChecker wait from the train's closest approach. Chk starts the script when a qualifying
 * train's top enters the box, CPUChk hands CpuData to the CPU train, and RainChk applies weather
 * or scenery changes once per train. Entering the box usually arms Next and deactivates this
 * checker.
 */
using UnityEngine;

public class EventChecker : HitChecker
{
	public EventCheckerMgr mEventCheckerMgr = null;
	public EventChecker Next = null;
	public event_data EventData;
	public ScriptLine mScriptLine = null;
	public int Index;
	
	public cpu_data CpuData;
	
	public Vector3 pos;
	
	/// <summary>
	/// Set once the player or CPU train has passed the rain box. Nothing in this class clears them.
	/// </summary>
	bool player_chk;
	bool cpu_chk;
	
	public void Chk(float t)
	{
		if(BaseChk(t) == false)
		{
			return;
		}
		
		// Types 0, 2 and 3 react to the player, and types 1, 2 and 3 react to the CPU.
		if(EventData.event_type == 0 ||
			EventData.event_type == 2 ||
			EventData.event_type == 3 )
		{
			//プレイヤー
			pos = mEventCheckerMgr.PlayerTrain.GetTop();
			if(mBox.bounds.Contains(pos) == true)
			{
				StartEvent(mEventCheckerMgr.PlayerTrain);
				// Returning here skips the CPU test. The checker is already deactivated by then.
				return;
			}else{
				// Updates the closest distance, which sets how long BaseChk waits before the next
				// test.
				GetDistance(pos);
			}
		}
		
		//ＣＰＵ
		if(mEventCheckerMgr.CPUTrain != null)
		{
			if(EventData.event_type == 1 ||
				EventData.event_type == 2 ||
				EventData.event_type == 3 )
			{
				pos = mEventCheckerMgr.CPUTrain.GetTop();
				if(mBox.bounds.Contains(pos) == true)
				{
					StartEvent(mEventCheckerMgr.CPUTrain);
				}else{
					GetDistance(pos);
				}
			}
		}
	}
	
	public void CPUChk(float t)
	{
		if(BaseChk(t) == false)
		{
			return;
		}
		
		if(mEventCheckerMgr.CPUTrain != null)
		{
			pos = mEventCheckerMgr.CPUTrain.GetTop();
			if(mBox.bounds.Contains(pos) == true)
			{
				SetCPUData();
			}else{
				GetDistance(pos);
			}
		}
	}
	
	public void RainChk(float t)
	{
		// Both trains are done, so the checker stays active but does nothing.
		if(player_chk == true && cpu_chk == true)
		{
			//つきぬけていた場合は、何もしない
			return;
		}
		
		if(BaseChk(t) == false)
		{
			return;
		}
		
		// Types 1 and 2 start rain and 0 and 3 stop it, with 2 and 3 also switching the wiper.
		// Types 10 to 102 change the city, sky and night-scene settings.
		if(player_chk == false)
		{
			pos = mEventCheckerMgr.PlayerTrain.GetTop();
			if(mBox.bounds.Contains(pos) == true)
			{
				player_chk = true;
				
				if(EventData.event_type == 1 ||
					EventData.event_type == 2 )
				{
					//雨
					SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StartRain();
					mEventCheckerMgr.PlayerTrain.mTrainSound.RainSE(1f);
					mEventCheckerMgr.PlayerTrain.SetWindowRain(1);
					if(EventData.event_type == 2)
					{
						//ワイパー
						mEventCheckerMgr.PlayerTrain.SetWiper(true);
					}
				}else if(EventData.event_type == 0 ||
					EventData.event_type == 3 )
				{
					//晴れ
					SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StopRain();
					mEventCheckerMgr.PlayerTrain.mTrainSound.RainSE(0f);
					mEventCheckerMgr.PlayerTrain.SetWindowRain(0);
					if(EventData.event_type == 3)
					{
						//ワイパー止める
						mEventCheckerMgr.PlayerTrain.SetWiper(false);
					}
				}else if(EventData.event_type == 10)
				{
					//都市と空に影
					SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.ChangeAMBBkBox(1f, 1f);
				}else if(EventData.event_type == 11)
				{
					//都市と空の影なし
					SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.ChangeAMBBkBox(0f, 1f);
				}else if(EventData.event_type == 100)
				{
					//YAKEIの都市位置
					SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.SetCityPos(EventData);
				}else if(EventData.event_type == 101)
				{
					//YAKEIの都市密集度
					SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.SetCityScale(EventData);
				}else if(EventData.event_type == 102)
				{
					//YAKEIの山位置
					SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.SetMountPos(EventData);
				}
				
				mEventCheckerMgr.PlayerTrain.SetRainEvent(this);
				StartRainChk();
			}
			// Runs even after entry, so the wait throttle keeps updating.
			GetDistance(pos);
		}
		
		if(cpu_chk == false)
		{
			if(mEventCheckerMgr.CPUTrain != null)
			{
				pos = mEventCheckerMgr.CPUTrain.GetTop();
				if(mBox.bounds.Contains(pos) == true)
				{
					cpu_chk = true;
					if(EventData.event_type == 1 ||
						EventData.event_type == 2 )
					{
						//雨
						mEventCheckerMgr.CPUTrain.SetWindowRain(1);
						if(EventData.event_type == 2)
						{
							//ワイパー
							mEventCheckerMgr.CPUTrain.SetWiper(true);
						}
					}else if(EventData.event_type == 0 ||
						EventData.event_type == 3 )
					{
						//晴れ
						mEventCheckerMgr.CPUTrain.SetWindowRain(0);
						if(EventData.event_type == 3)
						{
							//ワイパー止める
							mEventCheckerMgr.CPUTrain.SetWiper(false);
						}
					}
					
					mEventCheckerMgr.CPUTrain.SetRainEvent(this);
					StartRainChk();
				}
				GetDistance(pos);
			}else{
				// With no CPU train, the CPU side counts as done, so the early exit can trigger
				// after the player passes.
				cpu_chk = true;
			}
		}
	}
	
	/// <summary>
	/// Type 3 is the goal. The first train to arrive is recorded only while WinTrain is negative,
	/// and flag 0x8 skips the script but still advances the chain.
	/// </summary>
	void StartEvent(TrainOrg p)
	{
		//ゴール処理
		if(EventData.event_type == 3)
		{
			if(SingletonMonoBehaviour<cGameMgr>.Instance.WinTrain < 0)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.WinTrain = p.TrainNo;
			}
			
			if(SingletonMonoBehaviour<cGameMgr>.Instance.TrainUI != null)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.TrainUI.Goal(this);
			}
			
			//ＧＯＡＬコメント再生中の場合は処理しない
			if(SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(0x00000008) == true)
			{
				SetNext();
				return;
			}
		}
		
		//スクリプト開始
		ScriptLine line = mScriptLine;
		if(line == null)
		{
			Debug.LogError("Script Null!!");
		}else{
			line.StartScript();
		}
		
		SetNext();
	}
	
	/// <summary>
	/// Always re-arms Next through ChkStart, which resets its distance and wait, then hides this
	/// checker.
	/// </summary>
	void SetNext()
	{
		if(Next != null)
		{
			Next.ChkStart();
		}
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Next is started only if it is inactive, so a checker that is already running keeps its
	/// distance and wait state.
	/// </summary>
	void SetCPUData()
	{
		mEventCheckerMgr.CPUTrain.mBtlTrain.SetCPUMode(CpuData);
		
		if(Next != null)
		{
			if(Next.gameObject.activeInHierarchy == false)
			{
				Next.ChkStart();
			}
		}
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Arms an inactive Next but leaves this checker active, so the other train can still be
	/// tested.
	/// </summary>
	void StartRainChk()
	{
		if(Next != null)
		{
			if(Next.gameObject.activeInHierarchy == false)
			{
				Next.ChkStart();
			}
		}
	}
}
