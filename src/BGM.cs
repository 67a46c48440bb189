/*
 * Holds one background-music track: a title, an AudioClip and optional SoundTable timings. SetBGM
 * ignores null and renames the clip to Title, and Release unloads the clip's audio data and drops
 * both references.
 */
using System;

using UnityEngine;


[System.Serializable]
public class BGM
{
 //------------------------------------------
    public string Title;       // タイトル名

    public AudioClip loop;  // ワークエリアメモリ効率テスト用

    public SoundTable sound_table;

    //------------------------------------------
    public BGM(string t)
    {
	    Title = t;
    }

    ~BGM()
    {
    }

    public void SetBGM(AudioClip p)
    {
	    if(p != null){
		    loop = p;
		    loop.name = Title;
    	}
    }

    public void Release()
    {
	    if(loop != null){
		  loop.UnloadAudioData();
		  loop = null;
	    }
	    sound_table = null;
    }

}
