/*
 * Plays one music clip with a fading volume and an optional loop region. Update advances the
 * volume interpolator and, once a fade started by Stop finishes, clears the clip. It also jumps
 * playback from the SoundTable's EndTime back toward LoopTime. The output volume is always the
 * interpolated value times the master BGM volume. Play and Resume start coroutines that keep
 * retrying until the source reports it is playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BGMPlayer : MonoBehaviour {

	public AudioSource Loop_Player;
	SoundTable PlayTable;

	cInter mVol = new cInter ();

	public int BGMNo=-1;

	public bool toStop;

	float stop_time;

	float play_vol = 1f;

	void Awake(){
		// Sets the volume to 1 at once, with no fade.
		Vol (1f, 0f);
	}

	void Update () {
		if (!mVol.IsStop ()) {
			mVol.UpDate (cGameMgr.Instance.DeltaTime);
			UpdateVol ();
			if (mVol.IsStop ()) {
				// Only a fade that Stop began clears the clip. A fade from Vol leaves the music
				// playing.
				if (toStop) {
					ClearBGM ();
				}
			}
		}
		if (PlayTable != null) {
			// Keeps the overshoot when it wraps. With Loop 10 and End 70, a time of 70.1 becomes
			// 10.1.
			if (Loop_Player.time > PlayTable.EndTime) {
				Loop_Player.time -= PlayTable.EndTime - PlayTable.LoopTime;
			}
		}

	}

	void ClearBGM(){
		Loop_Player.Stop ();
		Loop_Player.clip = null;
		BGMNo = -1;
	}

	public void Play(AudioClip main , SoundTable playtable, bool loop=true,float vol = 100f, float t=-1f){
		if (main == null) {
			Debug.LogError ("Main Null!!");
			return;
		}
		PlayTable = playtable;
		Loop_Player.clip = main;
		Loop_Player.loop = loop;
		if (PlayTable != null) {
			Loop_Player.time = PlayTable.StartTime;
			// Writes the clip length into the SoundTable passed in, so later plays using the same
			// table see it.
			if (PlayTable.EndTime <= 0f) {
				PlayTable.EndTime = main.length;
			}

		} else {
			Loop_Player.time = 0f;
		}
		// A positive t overrides the table's start time.
		if (t > 0f) {
			Loop_Player.time = t;
		}

		// vol is a percentage, so 100 maps to 1.
		play_vol = vol / 100f;
		mVol.Set (play_vol);
		UpdateVol ();

		Loop_Player.Play ();
		toStop = false;

		StartCoroutine (PlayChk ());
	}

	public bool IsPlay(){
		return Loop_Player.isPlaying;
	}

	public void Stop(float fade_time){
		// Ignores the call when nothing is playing or a stop is already under way.
		if ((!Loop_Player.isPlaying) || toStop) {
			return;
		}
		toStop = true;
		mVol.Set (cInter.eInter.eFlat, 0f, fade_time);
		UpdateVol ();

		// A zero or negative fade time clears the clip at once instead of waiting for Update.
		if (fade_time <= 0f) {
			ClearBGM ();
		}
	}

	public bool IsTimeMin(float t){
		return Loop_Player.time < t;
	}

	public void SetTime(float t){
		Loop_Player.time = t;
	}

	/// <summary>
	/// Waits 0.02 s, then calls Play again every 0.02 s until isPlaying is true, with no retry
	/// limit.
	/// </summary>
	IEnumerator PlayChk(){
		yield return new WaitForSeconds (0.02f);
		while (true) {
			if (Loop_Player.isPlaying) {
				break;
			}
			Debug.LogError ("No Playng!!");
			Loop_Player.Play ();
			yield return new WaitForSeconds (0.02f);
		}
	}

	IEnumerator ResumeChk(){
		yield return new WaitForSeconds (0.02f);
		while (true) {
			if (Loop_Player.isPlaying) {
				break;
			}
			Debug.LogError ("No Resume!!");
			Loop_Player.UnPause ();
			Loop_Player.time = stop_time;
			Loop_Player.Play ();
			Vol (play_vol, 1);
			toStop = false;
			yield return new WaitForSeconds (0.02f);
		}
	}

	public void Vol(float to, float t){
		if (t <= 0f) {
			mVol.Set (to);
		} else {
			mVol.Set (cInter.eInter.eFlat, to, t);
		}
		UpdateVol ();
	}

	public void Pause(){
		// Saves the position so Resume can seek back to it.
		stop_time = Loop_Player.time;
		Loop_Player.Pause ();
	}

	public void Resume(){
		Loop_Player.UnPause ();
		Loop_Player.time = stop_time;
		Loop_Player.Play ();
		// Fades back to the volume last given to Play over a span of 1.
		Vol (play_vol, 1);
		toStop = false;
		StartCoroutine (ResumeChk ());
	}

	/// <summary>
	/// Sets the source volume directly. While a fade runs, the next UpdateVol overwrites it.
	/// </summary>
	public void OverRideVol(float vol, bool is_master_bgm=true){
		if (is_master_bgm) {
			Loop_Player.volume = vol * SingletonMonoBehaviour<cGameMgr>.Instance.MasterBGMVol.Get ();
		} else {
			Loop_Player.volume = vol;
		}
	}

	public void UpdateVol(){
		Loop_Player.volume = mVol.Get () * SingletonMonoBehaviour<cGameMgr>.Instance.MasterBGMVol.Get ();
	}
}
