/*
 * Holds one comic script's loaded sprites, sound effects and BGM wrappers, together with its
 * command table and comic panels. Loading code sizes the command table with CreateCmd and then
 * fills each slot through SetScriptCmd. UpdateScript advances only the panels that are active in
 * the hierarchy. Remove hands the sprites and BGM data back to the game manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Define;

public class ComicScript
{
    public int ScriptNo;

    //画像テクスチャ読み込み数
    public int ImgCnt;
    public List<string> SpriteFileList = new List<string>();
    public List<Sprite> SpriteList = new List<Sprite>();

    //サウンド数
    public int SECnt;
    public List<string> SEFileList = new List<string>();
    public List<AudioClip> SEList = new List<AudioClip>();

    //BGM数
    public int BGMCnt;
    public List<string> BGMFileList = new List<string>();
    public List<ScriptBGM> BGMList = new List<ScriptBGM>();

    //コマ数
    public int KomaCnt;
    public ScriptCmdData[] ScriptCmdList;

    public bool IsLoad = false;
    public List<Koma> KomaList = new List<Koma>();


   

    /// <summary>
    /// Logs and returns null for any number outside BGMList, so callers must check the result
    /// before using it.
    /// </summary>
    public ScriptBGM GetBGM(int bgm_no)
    {
        if (bgm_no < 0 || bgm_no >= BGMList.Count)
        {
            Debug.LogError("Err BGM!! " + bgm_no);
            return null;
        }

        return BGMList[bgm_no];
    }


    //時間キャラ移動
    public void UpdateScript(float t)
    {
        //コマ更新

            for (int i = 0; i < KomaList.Count; i++)
            {
                if (KomaList[i].gameObject.activeInHierarchy)
                {
                    KomaList[i].KomaUpdate(t);
                }
            }
    }

    //リソース開放
    public void Remove()
    {
        SpriteFileList.Clear();
        SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(SpriteList);

        // Each non-null BGM entry has its data released through the game manager before its slot
        // is nulled. The list is then emptied, so GetBGM reports every number as out of range
        // afterwards.
        for (int i = 0; i < BGMList.Count; i++)
        {
            if (BGMList[i] != null )
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.RemoveBGM(BGMList[i].BGMData);
                BGMList[i] = null;
            }
        }
        BGMList.Clear();

    }

    public void CreateCmd(int cnt)
    {
        ScriptCmdList = new ScriptCmdData[cnt];
    }

    /// <summary>
    /// Requires CreateCmd to have run first. An index past the end is logged and ignored. A slot
    /// that is already filled is logged but still overwritten with a new command.
    /// </summary>
    public void SetScriptCmd(int index, short cmd, byte cmd_cnt, float[] cmd_param, string[] p_str)
    {
        if (index >= ScriptCmdList.Length)
        {
            Debug.LogError("SetScriptCmd!!");
            return;
        }

        if (ScriptCmdList[index] != null)
        {
            Debug.LogError("NotNull!!");
        }

        ScriptCmdList[index] = new ScriptCmdData();
        ScriptCmdList[index].cmd = cmd;
        ScriptCmdList[index].cmd_param = cmd_param;
        ScriptCmdList[index].pStr = p_str;
    }
}
