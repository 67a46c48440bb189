/*
 * Drives one train's audio through the game manager singleton. LoadSound requests a rain track and
 * a motor sound set, and the completion callbacks store them in RainBGM and mMoter. Each frame
 * UpdateSound turns the train's speed and flags into volumes for the running, bridge, SE, motor
 * and rain players. UpdateSound then chains running-sound one-shots and swaps the motor loop. The
 * remaining methods play single effects on mSEAudio, mostly a random pick from SoundMgr arrays.
 */
using System;
using UnityEngine;

public class TrainSound : ClassBase
{
	public AudioSource mAudio;

	public AudioSource mBridghAudio;

	public AudioSource mSEAudio;

	public BGMPlayer mRainAudio;

	public BGM RainBGM;

	public AudioClip[] mClipList;

	/// <summary>
	/// Indexed with the same PlayClipNo as mClipList, so bridge clips line up with running clips by
	/// speed band.
	/// </summary>
	public AudioClip[] mBridghClipList;

	public TrainUI mTrainUI;

	public MoterSound mMoter = new MoterSound();

	public bool IsMoter;

	public BGMPlayer MoterPlayer;

	/// <summary>
	/// Fade factor multiplied into the bridge source's volume; it moves toward 1 while the bridge
	/// flag is set and toward 0 otherwise.
	/// </summary>
	private cInter BridghVol = new cInter();

	/// <summary>
	/// Fade factor for the rain player; RainSE sets its target.
	/// </summary>
	private cInter RainVol = new cInter();

	private float sound_vol = 1f;

	/// <summary>
	/// The manager's SoundVol, forced to 0 while TrainUpdate is false.
	/// </summary>
	private float mgr_vol = 1f;

	/// <summary>
	/// Train speed used as running volume, clamped to 0..1.
	/// </summary>
	public float Vol;

	public float Speed;

	/// <summary>
	/// Last running clip index picked by UpdateRunSound; PlayBridgh reuses it.
	/// </summary>
	public int PlayClipNo;

	[Button("StartRain", "雨音開始")]
	public int _rain_start;

	/// <summary>
	/// Bridge flag from the previous UpdateSound call, used to detect the frame it turns on.
	/// </summary>
	private bool old_bridgh;

	private void Awake()
	{
		Init();
	}

	public void Init()
	{
		BridghVol.Set(0f);
		RainVol.Set(0f);
	}

	/// <summary>
	/// Releases the motor set only when mMoter is not null.
	/// </summary>
	public void Remove()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveBGM(RainBGM);
		if (mMoter != null)
		{
			mMoter.Release();
		}
	}

	/// <summary>
	/// The rain track is requested only when the selected story's IsRain is above 0. The motor set
	/// comes from the first selected train's table entry, or from fixed fallback names when no
	/// entry is found.
	/// </summary>
	public void LoadSound()
	{
		StoryTbl storyTbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl(SingletonMonoBehaviour<cGameMgr>.Instance.SelectStory);
		if (storyTbl != null && storyTbl.IsRain > 0)
		{
			LoadStartBGM("rain_in");
		}
		// Plain assignment replaces any callback already held in LoadMoterComp.
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadMoterComp = new Action<string, MoterSound>(LoadEndMoter);
		TrainTbl trainTbl = SingletonMonoBehaviour<cGameMgr>.Instance.SearchTrainTbl(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[0]);
		if (trainTbl != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.LoadStartMoterSound(trainTbl.moter_asset, trainTbl.moter_tbl, trainTbl.moter_filename, mMoter);
		}
		else
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.LoadStartMoterSound("moter", "MoterTbl", "Moter", mMoter);
		}
	}

	public void LoadEndMoter(string name, MoterSound moter)
	{
		// Completions for other MoterSound objects are ignored.
		if (!(moter != mMoter))
		{
			IsMoter = true;
		}
	}

	public override void LoadEndBGM(string bgm_name, BGM bgm)
	{
		if (bgm_name == "rain_in")
		{
			// Unsubscribes itself once the rain track arrives.
			SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp = (Action<string, BGM>)Delegate.Remove(SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp, new Action<string, BGM>(LoadEndBGM));
			RainBGM = bgm;
		}
	}

	/// <summary>
	/// Fades RainVol toward vol times MasterRainVol over t, e.g. 0.5 and 0.8 give a target of 0.4.
	/// Looping starts only if the track is loaded and not already playing.
	/// </summary>
	public void RainSE(float vol, float t = 1f)
	{
		RainVol.Set(cInter.eInter.eSub, vol * SingletonMonoBehaviour<cGameMgr>.Instance.MasterRainVol, t);
		if (!mRainAudio.IsPlay() && RainBGM != null)
		{
			mRainAudio.Play(RainBGM.loop, RainBGM.sound_table, loop: true);
		}
	}

	public void StopRain(float t)
	{
		// RainVol is left as is, so a later RainSE fades from its current level.
		mRainAudio.Stop(t);
	}

	/// <summary>
	/// Per-frame update; the train's speed serves as running volume, clamped to 0..1 and muted
	/// while FLG_SLEEP or the sky or clash states are set.
	/// </summary>
	public void UpdateSound(float update_speed, TrainOrg train)
	{
		if (train == null)
		{
			return;
		}
		// Clamped to 0..1 further down, after the mute checks.
		Vol = train.GetSpeed();
		if (train.mBtlTrain.ChkFlg(TrainOrg.FLG_SLEEP))
		{
			Vol = 0f;
		}
		if (train.GetTopTrainBody().ChkBtlFlg(TrainBody.eTrailBtlFlg.eTBF_DOSAN_SKY, TrainBody.eTrailBtlFlg.eTBF_CLASH_STOP, TrainBody.eTrailBtlFlg.eTBF_CLASH_FLY))
		{
			Vol = 0f;
		}
		if (train.mBtlTrain.ChkFlg(Common.Bit32_Btl.Btl_FLG_BRIDGE))
		{
			// Btl_FLG_BRIDGE fades the bridge volume toward 1, and the bridge sound is played only on
			// the frame the flag turns on.
			BridghVol.MathChangeEnd(cInter.eInter.eSub, 1f, 0f, isForceChange: false);
			if (!old_bridgh)
			{
				PlayBridgh();
			}
			old_bridgh = true;
		}
		else
		{
			// Off the bridge, the bridge volume fades back to 0.
			BridghVol.MathChangeEnd(cInter.eInter.eSub, 0f, 1f, isForceChange: false);
			old_bridgh = false;
		}
		// Both fades advance once per call by update_speed.
		BridghVol.UpDate(update_speed);
		RainVol.UpDate(update_speed);
		if (Vol < 0f)
		{
			Vol = 0f;
		}
		if (Vol >= 1f)
		{
			Vol = 1f;
		}
		mgr_vol = SingletonMonoBehaviour<cGameMgr>.Instance.SoundVol();
		if (!SingletonMonoBehaviour<cGameMgr>.Instance.TrainUpdate)
		{
			mgr_vol = 0f;
			Vol = 0f;
		}
		// Example: Vol 0.5 and mgr_vol 0.8 give sound_vol 0.4. The running source then gets 0.32,
		// because mgr_vol is applied twice.
		sound_vol = Vol * mgr_vol;
		mAudio.volume = sound_vol * mgr_vol;
		mSEAudio.volume = mgr_vol;
		mBridghAudio.volume = sound_vol * BridghVol.Get();
		// Motor and rain use mgr_vol squared, e.g. 0.8 becomes 0.64.
		MoterPlayer.OverRideVol(mgr_vol * mgr_vol, is_master_bgm: false);
		mRainAudio.OverRideVol(SingletonMonoBehaviour<cGameMgr>.Instance.GetRainVol() * RainVol.Get() * mgr_vol * mgr_vol, is_master_bgm: false);
		// Motor and running sounds are not restarted while FLG_SLEEP is set.
		if (!train.mBtlTrain.ChkFlg(TrainOrg.FLG_SLEEP))
		{
			UpdateMoter(train);
			UpdateRunSound(train);
		}
	}

	/// <summary>
	/// PlaySENotch stores the motor clip index plus one on the battle train, and values of 0 or
	/// below mean no loop is playing. The loop restarts only when OrgInfo.Sound(Notch) changes. For
	/// example, Notch 3 mapping to 1 stores 2 and plays moter_clip[1].
	/// </summary>
	private void UpdateMoter(TrainOrg train)
	{
		if (train.mBtlTrain.Notch > 0)
		{
			if (train.mBtlTrain.PlaySENotch != train.mBtlTrain.OrgInfo.Sound(train.mBtlTrain.Notch) + 1)
			{
				if (train.mBtlTrain.PlaySENotch > 0)
				{
					MoterPlayer.Loop_Player.Stop();
				}
				train.mBtlTrain.PlaySENotch = train.mBtlTrain.OrgInfo.Sound(train.mBtlTrain.Notch) + 1;
				if (train.mBtlTrain.PlaySENotch - 1 < 0 || train.mBtlTrain.PlaySENotch - 1 >= mMoter.moter_clip.Length || train.mBtlTrain.PlaySENotch - 1 >= mMoter.moter_tbl.Length)
				{
					// PlaySENotch stays updated here, so the error is not repeated until the
					// mapped index changes.
					Debug.LogError("UpdateMoter!!");
				}
				else
				{
					MoterPlayer.Play(mMoter.moter_clip[train.mBtlTrain.PlaySENotch - 1], mMoter.moter_tbl[train.mBtlTrain.PlaySENotch - 1], loop: true, mgr_vol * 100f);
				}
			}
		}
		else if (train.mBtlTrain.PlaySENotch > 0)
		{
			// Notch is 0 or below here, so the stop is not repeated and the next positive notch
			// starts a loop again.
			train.mBtlTrain.PlaySENotch = train.mBtlTrain.Notch;
			MoterPlayer.Loop_Player.Stop();
		}
	}

	/// <summary>
	/// Returns while a clip is still playing, so clips chain one after another. PlayClipNo is
	/// Speed/5 minus 3, truncated, with Speed floored at 15. For example, 15 gives 0 and 42 gives
	/// 5, and the result is capped at the last clip.
	/// </summary>
	private void UpdateRunSound(TrainOrg train)
	{
		if (mAudio.isPlaying)
		{
			return;
		}
		Speed = mTrainUI.km;
		if (Speed < 15f)
		{
			Speed = 15f;
		}
		PlayClipNo = (int)(Speed / 5f) - 3;
		if (PlayClipNo < 0)
		{
			PlayClipNo = 0;
		}
		if (PlayClipNo >= mClipList.Length)
		{
			PlayClipNo = mClipList.Length - 1;
		}
		if (train.mBtlTrain.ChkFlg(Common.Bit32_Btl.Btl_FLG_BRIDGE))
		{
			// On a bridge, the running clip and its matching bridge clip play together.
			PlayBridgh();
		}
		else
		{
			mAudio.PlayOneShot(mClipList[PlayClipNo]);
		}
	}

	/// <summary>
	/// UpdateSound also calls this on the frame the bridge flag turns on, reusing the last
	/// PlayClipNo.
	/// </summary>
	public void PlayBridgh()
	{
		mAudio.PlayOneShot(mClipList[PlayClipNo]);
		mBridghAudio.PlayOneShot(mBridghClipList[PlayClipNo]);
	}

	public void PlayBackDrift()
	{
		// Uses Unity's null comparison on SoundMgr.
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null))
		{
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BackDrift);
		}
	}

	/// <summary>
	/// Plays one random BrakeOut clip when the array is non-empty.
	/// </summary>
	public void PlayBreakeOut()
	{
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null) && SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BrakeOut.Length != 0)
		{
			int num = UnityEngine.Random.Range(0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BrakeOut.Length);
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.BrakeOut[num]);
		}
	}

	public void PlayClash(float vol)
	{
		// A vol of 0 or below plays nothing; otherwise vol scales the clip.
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null) && SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Clash.Length != 0 && !(vol <= 0f))
		{
			int num = UnityEngine.Random.Range(0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Clash.Length);
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Clash[num], vol);
		}
	}

	public void PlayLightningFullNotch()
	{
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null) && SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LFull.Length != 0)
		{
			int num = UnityEngine.Random.Range(0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LFull.Length);
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LFull[num]);
		}
	}

	public void PlayOneClash()
	{
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null) && SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneClash.Length != 0)
		{
			int num = UnityEngine.Random.Range(0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneClash.Length);
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneClash[num]);
		}
	}

	public void PlayBodyHit_S()
	{
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null) && SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneClash.Length != 0)
		{
			int num = UnityEngine.Random.Range(0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_s.Length);
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_s[num]);
		}
	}

	/// <summary>
	/// Plays at full volume when org_no is 0, and at half volume otherwise.
	/// </summary>
	public void PlayBodyHit_M(int org_no)
	{
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null) && SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneClash.Length != 0)
		{
			int num = UnityEngine.Random.Range(0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_m.Length);
			if (org_no == 0)
			{
				mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_m[num]);
			}
			else
			{
				mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.AmbHit_m[num], 0.5f);
			}
		}
	}

	/// <summary>
	/// Plays at full volume when org is 0, and at half volume otherwise.
	/// </summary>
	public void PlayRainHit(int org)
	{
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null) && SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Clash.Length != 0)
		{
			int num = UnityEngine.Random.Range(0, SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RainHit.Length);
			if (org == 0)
			{
				mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RainHit[num]);
			}
			else
			{
				mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.RainHit[num], 0.5f);
			}
		}
	}

	public void PlayJump()
	{
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null))
		{
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.Jump);
		}
	}

	public void PlayLideOn()
	{
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null))
		{
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.LideOn);
		}
	}

	public void PlayOneLideOn()
	{
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null))
		{
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneLideOn);
		}
	}

	/// <summary>
	/// Plays the OneTrack clip.
	/// </summary>
	public void PlayOneWheel()
	{
		if (!(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr == null))
		{
			mSEAudio.PlayOneShot(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.OneTrack);
		}
	}
}
