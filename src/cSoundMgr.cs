/*
 * Owns the game's audio players and clips: a pool of BGM players addressed by BGM number, a sound
 * effect source, a system sound source, and a pool of voice sources. PlayBGM and PlayBGMTime reuse
 * the player that already holds a number, and otherwise take a free one from SearchPlayer. Volume,
 * pause and stop calls find players by that same number, while very low numbers address groups of
 * players. Voice playback takes the first idle voice source.
 */
using UnityEngine;
using static Define;
public class cSoundMgr : MonoBehaviour
{


    public BGMPlayer[]            BGM_Player;
    public AudioSource            SE_Player;
    public AudioSource            SysSE_Player;
    public AudioSource[]          VoPlayer;

    public AssetBundle        TitleCall;
    public AudioClip          TitleCallVo;

    public AssetBundle        MenuBGMAB;
    public BGM                MenuBGM;//メニューBGM
    public AudioClip          EnterSE;
    public AudioClip          CanselSE;
    public AudioClip          SelectSE;
    public AudioClip          AssertSE;
    public AudioClip          UI_Save;      //セーブ
    public AudioClip          UI_Select;    //選択
    public AudioClip          UI_TglOn;     //トグルボタン ON
    public AudioClip          UI_TglOff;    //トグルボタン OFF
    public AudioClip          UI_Open;      //ウィンドウ OPEN
    public AudioClip          UI_Close;     //ウィンドウ CLOSE
    public AudioClip          UI_Beep;      //エラー警告
    public AudioClip          BtlSE_Hurange;//バトル中の鳴り物
    public AudioClip          BtlSE_Breake;//ブレーキ

    public AudioClip[]        BrakeOut; //ブレーキアウト


    public AudioClip          Jump;
    public AudioClip          LideOn;
    public AudioClip          OneLideOn;
    public AudioClip          OneTrack;
    public AudioClip          BackDrift;
    public AudioClip[]        Clash;
    public AudioClip[]        RainHit;
    public AudioClip[]        LFull;
    public AudioClip[]        OneClash;
    public AudioClip[]        AmbHit_s;
    public AudioClip[]        AmbHit_m;


    /// <summary>
    /// 2 voiceの音量
    /// </summary>
    /// <param name="v"></param>
    public void SetVoVol(float v)
    {
        // Sets the same volume on every voice source, whether it is playing or not.
        for (int i = 0; i < VoPlayer.Length; i++)
        {
            VoPlayer[i].volume = v;
        }
    }

    /// <summary>
    /// bgm playerを検索
    /// </summary>
    /// <returns></returns>
    private BGMPlayer SearchPlayer()
    {
        // Prefers the first player whose IsPlay is false. Failing that, it logs and takes the
        // first player marked toStop. After a second log it returns null when every player is busy
        // and none is stopping.
        for (int i = 0; i < BGM_Player.Length; i++)
        {
            if (!BGM_Player[i].IsPlay())
            {
                return BGM_Player[i];
            }
        }
        //ないよ
        Debug.LogError("SearchPlayer!!");

        //stopしている物を探す
       
        for (int i = 0; i < BGM_Player.Length; i++)
        {
            if (BGM_Player[i].toStop == true)
            {
                return BGM_Player[i];
            }
        }

        //ないよ
        Debug.LogError("SearchPlayer!!2");

        return null;
    }

    /// <summary>
    /// 2 voice鳴らす
    /// </summary>
    /// <param name="vo"></param>
    public AudioSource PlayVoice(AudioClip vo)
    {
        // Takes the first voice source that is not playing. When all are busy, the voice is
        // dropped and null is returned.
        for (int i = 0; i < VoPlayer.Length; i++)
        {
            if (!VoPlayer[i].isPlaying)
            {
                VoPlayer[i].clip = vo;
                VoPlayer[i].Play();
                return VoPlayer[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on BGMNo alone, not on play state, and logs on every match.
    /// </summary>
    public BGMPlayer ChkPlayer(int bgm_no)
    {
        for (int i = 0; i < BGM_Player.Length; i++)
        {
            if (BGM_Player[i].BGMNo == bgm_no)
            {//すでになってる
                Debug.LogError("PlayBGM!! " + bgm_no);
                return BGM_Player[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 2 bgmを鳴らす
    /// </summary>
    /// <param name="bgm"></param>
    public BGMPlayer PlayBGM(int bgm_no, BGM bgm, bool is_loop = true, float vol = 100.0f, float t = -1)
    {
        // bgm must not be null. A BGM without a loop clip is logged and refused.
        if(bgm.loop == null)
        {
            Debug.LogError("BGM Null!!");
            return null;
        }

        // A number already assigned to a player returns that player unchanged, so the clip, loop
        // flag, volume and time passed in are ignored.
        BGMPlayer zp = ChkPlayer(bgm_no);
        if (zp != null)
        {
            return zp;
        }

        BGMPlayer player = SearchPlayer();

        if (player != null)
        {
            // The number is assigned before Play so that later calls by number find this player. t
            // defaults to -1 and goes into the same Play slot that PlayBGMTime fills with
            // start_time.
            player.BGMNo = bgm_no;

            player.Play(bgm.loop, bgm.sound_table, is_loop, vol, t);

            return player;
        }

        return null;
    }

    /// <summary>
    /// 2 timenを指定してbgmを鳴らす
    /// </summary>
    /// <param name="bgm"></param>
    public BGMPlayer PlayBGMTime(int bgm_no, BGM bgm, float start_time, bool is_loop = true, float vol = 100.0f)
    {
        if (bgm.loop == null)
        {
            Debug.LogError("BGM Null!!");
            return null;
        }
        BGMPlayer zp = ChkPlayer(bgm_no);
        if (zp != null)
        {//時間再生
            // For a number already held by a player, the position moves to start_time only when
            // IsTimeMin approves it; otherwise the player carries on as it was.
            if (zp.IsTimeMin(start_time))
            {
                zp.SetTime(start_time);
            }

            return zp;
        }

        BGMPlayer player = SearchPlayer();

        if (player != null)
        {
            player.BGMNo = bgm_no;

            player.Play(bgm.loop, bgm.sound_table, is_loop, vol, start_time);

            return player;
        }

        return null;
    }


    /// <summary>
    /// A bgm_no at or below -1000 changes the volume of every player whose BGMNo is negative. Any
    /// other number changes only the first player with that exact number. Example: -1000 fades
    /// players numbered -1 and -5 but not 3.
    /// </summary>
    public void ChangeBGMVol(int bgm_no, float to, float t)
    {
        if (bgm_no <= -1000)
        {
            for (int i = 0; i < BGM_Player.Length; i++)
            {
                if (BGM_Player[i].BGMNo < 0)
                {
                    BGM_Player[i].Vol(to, t);
                }
            }
        }
        else
        {
            for (int i = 0; i < BGM_Player.Length; i++)
            {
                if (BGM_Player[i].BGMNo == bgm_no)
                {
                    BGM_Player[i].Vol(to, t);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// A flg above 0 pauses and 0 or below resumes, with the same grouping as ChangeBGMVol: a
    /// number at or below -1000 covers every negative-numbered player.
    /// </summary>
    public void PauseBGM(int bgm_no, int flg)
    {
        Debug.Log("PauseBGM:" + bgm_no + " " + flg);
        if (bgm_no <= -1000)
        {
            for (int i = 0; i < BGM_Player.Length; i++)
            {
                if (BGM_Player[i].BGMNo < 0)
                {
                    if (flg > 0)
                    {
                        BGM_Player[i].Pause();
                    }
                    else
                    {
                        BGM_Player[i].Resume();
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < BGM_Player.Length; i++)
            {
                if (bgm_no == BGM_Player[i].BGMNo)
                {
                    if (flg > 0)
                    {
                        BGM_Player[i].Pause();
                    }
                    else
                    {
                        BGM_Player[i].Resume();
                    }
                    return;
                }
            }
        }
    }

    public bool IsBGMPlay()
    {
        for (int i = 0; i < BGM_Player.Length; i++)
        {
            if (BGM_Player[i].IsPlay())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 2 playerノーによるBGMChk
    /// </summary>
    public bool IsBGMPlay(int player_no)
    {
        // player_no indexes the pool directly, unlike the other methods, which search by BGM
        // number.
        return BGM_Player[player_no].IsPlay();
    }

    /// <summary>
    /// 2 bgmを止める
    /// </summary>
    public void StopBGM(int bgm_no, float fade_time)
    {
        // The split differs from ChangeBGMVol: here -1000 itself still looks for a player numbered
        // -1000, and only numbers below -1000 stop every player in the pool.
        if (bgm_no >= -1000)
        {
            for (int i = 0; i < BGM_Player.Length; i++)
            {
                if (BGM_Player[i].BGMNo == bgm_no)
                {
                    BGM_Player[i].Stop(fade_time);
                    return;
                }
            }
        }
        else
        {
            for (int i = 0; i < BGM_Player.Length; i++)
            {
                BGM_Player[i].Stop(fade_time);
            }
        }
    }

    /// <summary>
    /// 2 全部とめる
    /// </summary>
    /// <param name="fade_time"></param>
    public void StopAllBGM(float fade_time)
    {
        for (int i = 0; i < BGM_Player.Length; i++)
        {
            BGM_Player[i].Stop(fade_time);
        }
    }

    /// <summary>
    /// 2 音楽の音量更新
    /// </summary>
    public void UpdateBGMVol()
    {
        // Asks each player to refresh its own volume; no value is passed in.
        for (int i = 0; i < BGM_Player.Length; i++)
        {
            BGM_Player[i].UpdateVol();
        }
    }

    /// <summary>
    /// 2 音楽の音量更新
    /// </summary>
    public void UpdateSEVol(float vol)
    {
        // Sound effects share this single source, so one volume setting covers every effect played
        // through SE_Player.
        SE_Player.volume = vol;
    }

    public void SetSysSEVol(float vol)
    {
        SysSE_Player.volume = vol;
    }
}
