/*
 * Gathers keyboard and gamepad input each frame and turns it into train actions. UpdateAxis reads
 * sticks, triggers and arrow keys into per-pad PadAxis slots. ControllUpdate then reads each human
 * player's bound keys from the game manager's key data and calls speed, brake, drift and camera
 * methods on that player's train; when control is off it handles only camera switching.
 * Update_Sync drives the CPU opponent built by SetCPU. Create must run first, since the PadBtn and
 * PadAxis slots start null.
 */
using UnityEngine;
using static Define;

/// <summary>
/// One decoded script command: its number, its numeric parameters and the strings it uses, filled
/// by ComicScript.SetScriptCmd.
/// </summary>
public class ScriptCmdData
{
    public short cmd;//コマンド番号
    public float[] cmd_param;//コマンドパラメータ
    public string[] pStr;//使用する文字列
}

public class PadBtn
{
    public ulong Put;
    public ulong Cnt;
    public ulong Pull;

    public KeyCode Speed;
    public KeyCode Breake;
    public KeyCode E_Breake;
    public KeyCode L_Drift;
    public KeyCode R_Drift;
}

/// <summary>
/// Per-pad analog readings refreshed by UpdateAxis: the D-pad, the left and right sticks, and the
/// left and right triggers packed into x and y.
/// </summary>
public class PadAxis
{
   
    public Vector2 Digital;
    public Vector2 Left;
    public Vector2 Right;
    public Vector2 Trigger;
}


public class Controll : ClassBase
{
    /// <summary>
    /// Index 0 and index 1 read the input axes whose names end in _1 and _2. Both arrays hold nulls
    /// until Create fills them.
    /// </summary>
    public PadBtn[] mPadBtn = new PadBtn[2];
    public PadAxis[] mPadAxis = new PadAxis[2];


    /// <summary>
    /// Arrow-key edges set by UpdateAxis: -1, 0 or 1, nonzero only on the frame a key goes down.
    /// </summary>
    public int KeyBordX;
    public int KeyBordY;
    public int KeyBord_Enter;
    public int KeyBord_Escape;

    public Vector2 Debug_Digital;
    public Vector2 Debug_Left;
    public Vector2 Debug_Right;
    public Vector2 Debug_Trigger;

    

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="mgr"></param>
    public void Create(cGameMgr mgr)
    {
        for (int i = 0; i < 2; i++)
        {
            mPadBtn[i] = new PadBtn();
            mPadAxis[i] = new PadAxis();
        }

    }

    public CPURoot mCPURoot;

    /// <summary>
    /// Creates the CPU root prefab under this object only once. On every call it rebinds train 0 as
    /// the player and train 1 as the CPU, switches train 1 to CPU control when that train exists,
    /// and runs Init again.
    /// </summary>
    public void SetCPU()
    {
        if (mCPURoot == null)
        {
            mCPURoot = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/CPURoot", this.transform).GetComponent<CPURoot>();
        }

        if (mCPURoot != null)
        {
            mCPURoot.PlayerTrain = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0);
            mCPURoot.mCPUTrain = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(1);
            if(mCPURoot.mCPUTrain != null)
            {
                //CPUにする
                mCPURoot.mCPUTrain.mBtlTrain.m_Controll = BtlTrain.eControll.eCONT_CPU;

            }
            mCPURoot.Init();
		}
    }

    public void ControllUpdate(float update_frame)
	{
        // A capture is requested either on a key-down poll or on a key-up GUI event for SysReq or
        // Print. Both paths only set the capture component's flag.
        if(Input.GetKeyDown(KeyCode.SysReq) || Input.GetKeyDown(KeyCode.Print))
        {
			SingletonMonoBehaviour<cGameMgr>.Instance.mScreeenCapture.IsCap = true;
		}

		if (Event.current != null && 
            Event.current.type == EventType.KeyUp)
		{
			if (Event.current.keyCode == KeyCode.SysReq || Event.current.keyCode == KeyCode.Print)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mScreeenCapture.IsCap = true;
			}
		}

		// With control off, only the first human's camera keys are handled during play. The method
		// returns before any driving input is read.
		if (!SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(cGameMgr.eFLG.ON_CONTROL))
        {
            if (SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(cGameMgr.eFLG.ON_INGAME))
            {
                int num = SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt;
                for (int pad_index = 0; pad_index < num; pad_index++)
                {
                    if (pad_index == 0)
                    {
                        {
                            // Key codes 282 through 286 select camera modes 0 through 4; for
                            // example, key code 284 gives mode 2. Only the first pressed key in
                            // that range counts.
                            for (int k = 282; k <= 286; k++)
                            {

                                if (Input.GetKeyDown((KeyCode)k))
                                {
                                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[pad_index].CamModeChange(k - 282);
                                    break;
                                }
                            }
                        }
                    }
				}
			}
            return;
        }

        int n = SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt;
        for (int j = 0; j < n; j++)
        {
            // Leaves the whole method, not just this player, if the train array is missing or
            // shorter than the human count.
            if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg == null ||
                 SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length <= j)
            {
                return;
            }

            // Pressing either brake key also sets the front suspension and starts an eSub change
            // on BTrack_Suspention with the arguments 0 and 0.3.
            if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].Breake) ||
                Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].EBreake))
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].SetFrontSuspention();
                SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].BTrack_Suspention.Set(cInter.eInter.eSub, 0, 0.3f);
            }

            // A release counts only when the key came up this frame and is not still held. The
            // normal brake is checked first, so if both brakes come up on one frame, only
            // BreakeRelease(update_frame, false) runs.
            if (!Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].Breake) &&
             Input.GetKeyUp(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].Breake))
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].BreakeRelease(update_frame, false);
            }
            else if (!Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].EBreake) &&
             Input.GetKeyUp(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].EBreake))
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].BreakeRelease(update_frame, true);
            }

            {
                // While trains are not updating, the break leaves the player loop, so later
                // players get no driving input this frame. The brake handling above has already
                // run for this player.
                if (!SingletonMonoBehaviour<cGameMgr>.Instance.TrainUpdate)
                {
                    break;
                }




                // Exactly one of SpeedAdd, Breake, BreakeSP or Speed runs each frame, in that
                // order of priority. Holding SpeedUp together with a brake key therefore
                // accelerates.
                if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].SpeedUp))
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].SpeedAdd(update_frame);
                }
                else if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].Breake))
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].Breake(update_frame);
                }
                else if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].EBreake))
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].BreakeSP(update_frame);
                }
                else
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].Speed(update_frame);
                }

                if (j == 0)
                {
                    for (int k = 282; k <= 286; k++)
                    {

                        if (Input.GetKeyDown((KeyCode)k))
                        {
                            SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].CamModeChange(k - 282);
                            break;
                        }
                    }

                    // Space starts one of the gas turbine script lines, and only when player 0's
                    // train is an H4050. The line chosen depends on IsGasTarbin and on whether a
                    // combo or UI-call script flag is set or the fly camera is running.
                    if (Input.GetKeyDown(KeyCode.Space))
                    {
                        if ((SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr != null  && SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.ChkFlg(cScriptEngine.FLG_COMBO | cScriptEngine.FLG_UI_CALL)) ||
                            SingletonMonoBehaviour<cGameMgr>.Instance.FlyCamTime > 0.0f)
                        {

                            if(SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].mBtlTrain.OrgInfo.Org == eOrg.H4050)
                            {
                                if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].mBtlTrain.IsGasTarbin())
                                {
                                    //ガソリンエンジン
                                    ScriptLine coma = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine((int)eMGScrlInfo.GasTarbin2);
                                    // A line may start when it has not started, or when it has
                                    // started and ended, so a line that is still running is not
                                    // restarted.
                                    if ((coma != null && !coma.IsStart) || (coma != null && coma.IsStart && coma.IsEnd))
                                    {
                                        coma.StartScript();
                                    }
                                }
                                else
                                {
                                    ScriptLine coma = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine((int)eMGScrlInfo.GasTarbin);
                                    // With IsGasTarbin false, GasTarbin must be idle or finished
                                    // before GasTarbin2 is checked. Only GasTarbin2 is then
                                    // started.
                                    if ((coma != null && !coma.IsStart) || (coma != null && coma.IsStart && coma.IsEnd))
                                    {
                                        coma = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine((int)eMGScrlInfo.GasTarbin2);
                                        if ((coma != null && !coma.IsStart) || (coma != null && coma.IsStart && coma.IsEnd))
                                        {
                                            coma.StartScript();
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].mBtlTrain.OrgInfo.Org == eOrg.H4050)
                            {
                                if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].mBtlTrain.IsGasTarbin())
                                {
                                    //ガソリンエンジン
                                    ScriptLine coma = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine((int)eMGScrlInfo.GasTarbin3);
                                    if ((coma != null && !coma.IsStart) || (coma != null && coma.IsStart && coma.IsEnd))
                                    {
                                        coma.StartScript();
                                    }
                                }
                                else
                                {
                                    //コンプレッサー
                                    ScriptLine coma = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine((int)eMGScrlInfo.GasTarbin);
                                    // This line starts only if it has never started; a line that
                                    // has finished is not replayed here.
                                    if ((coma != null && !coma.IsStart))
                                    {
                                        coma.StartScript();
                                    }
                                }
                            }
                        }
                    }

                }

                // Right drift is checked first and calls ChkRight_Rail only while the D-pad x is
                // at or below 0. Left drift needs x at or above 0. Example: x = 0.5 blocks right
                // drift but allows left drift, and x = 0 allows both.
                if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].RDrift))
                {//右移動
                    if (mPadAxis[j].Digital.x <= 0.0f)
                    {
						SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].ChkRight_Rail(0, mPadAxis[j].Digital.y, true, -1);
					}


                }
                else if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[j].LDrift))
                {//左移動
                    if (mPadAxis[j].Digital.x >= 0.0f)
                    {
						SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[j].ChkLeft_Rail(0, mPadAxis[j].Digital.y, true, -1);
					}
                }

            }
          


        }//for i


    }

    /// <summary>
    /// Runs the CPU opponent only while control is on and trains are updating. A call made before
    /// SetCPU does nothing.
    /// </summary>
    public void Update_Sync(float update_frame)
     {
        if (SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(cGameMgr.eFLG.ON_CONTROL))
        {

            if (SingletonMonoBehaviour<cGameMgr>.Instance.TrainUpdate)
            {

                if(mCPURoot != null)
                {
                    mCPURoot.UpdateCPURoot(update_frame);
                }
            }
        }
    }

    /// <summary>
    /// Returns the lowest held key code from 0 to 999, skipping joystick buttons 0 through 19. It
    /// returns None when nothing is held, and also when an exception during the scan is logged.
    /// </summary>
    public KeyCode ChkInput()
    {
        //入力チェック
        if (Input.anyKey)
        {
            try
            {
                for (int i = 0; i <= 999; i++)
                {
                    if (!((i >= (int)KeyCode.JoystickButton0 && i <= (int)KeyCode.JoystickButton19)))
                    {
                        if (Input.GetKey((KeyCode)i))
                        {
                            return (KeyCode)i;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }

        return KeyCode.None;
    }

    /// <summary>
    /// アナログスティック等の入力値取得
    /// </summary>
    public void UpdateAxis()
    {
        for (int i = 0; i < 2; i++)
        {
            GetAxis(i + 1, mPadAxis[i]);

            GetTrigger(i + 1, mPadAxis[i]);
        }

        // Only key-down edges are used, so KeyBordX and KeyBordY are nonzero for a single frame
        // per press. Left is -1, right 1, up 1 and down -1. Left and up win if both keys of a pair
        // go down on the same frame.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            KeyBordX = -1;
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            KeyBordX = 1;
        }
        else
        {
            KeyBordX = 0;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            KeyBordY = 1;
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            KeyBordY = -1;
        }
        else
        {
            KeyBordY = 0;
        }
        ///キーボードは特別処理
        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Held arrow keys override pad 0's D-pad y with the opposite sign to KeyBordY: up
            // gives -1 and down gives 1. With neither key held, the gamepad value read above
            // stays.
            mPadAxis[0].Digital.y = -1;
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            mPadAxis[0].Digital.y = 1;
        }

        if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
        {
            KeyBord_Enter = 1;
        }
        else
        {
            KeyBord_Enter = 0;
        }

        if (Input.GetKey(KeyCode.Escape))
        {
            KeyBord_Escape = 1;
        }
        else
        {
            KeyBord_Escape = 0;
        }

        Debug_Digital = mPadAxis[0].Digital;
        Debug_Left = mPadAxis[0].Left;
        Debug_Right = mPadAxis[0].Right;
        Debug_Trigger = mPadAxis[0].Trigger;

    }

    public void GetAxis(int pad_index, PadAxis axis)
    {
        if (axis == null)
        {
            return;
        }

        // Each vector comes from a named x axis and y axis; for example, pad_index 2 reads
        // DPad_XAxis_2 and DPad_YAxis_2.
        axis.Digital = GetAxis("DPad_XAxis_" + pad_index, "DPad_YAxis_" + pad_index);
        axis.Left = GetAxis("L_XAxis_" + pad_index, "L_YAxis_" + pad_index);
        axis.Right = GetAxis("R_XAxis_" + pad_index, "R_YAxis_" + pad_index);
    }

    public void GetTrigger(int pad_index, PadAxis trigger)
    {
        if (trigger == null)
        {
            return;
        }

        // The left trigger goes into x and the right trigger into y.
        trigger.Trigger = GetAxis("TriggersL_" + pad_index, "TriggersR_" + pad_index);

    }

    /// <summary>
    /// Input.GetAxis throws when an axis name is not set up. The exception is logged, and any
    /// component not yet read stays zero.
    /// </summary>
    private Vector2 GetAxis(string x_name, string y_name)
    {
        Vector2 v = Vector2.zero;
        try
        {
            v.x = Input.GetAxis(x_name);
            v.y = Input.GetAxis(y_name);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }

        return v;
    }
}
