/*
 * Holds the clips and per-clip SoundTables that cAssetLoader.LoadMoterSound fills. Release passes
 * the clips to the game manager's RemoveAudioClip when the manager exists, then drops every table.
 */
using UnityEngine;

public class MoterSound
{
    //------------------------------------------
    public AudioClip[] moter_clip;
    public SoundTable[] moter_tbl;

    //------------------------------------------
    public void Release()
    {
	    if( SingletonMonoBehaviour<cGameMgr>.Instance != null ){
		  SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAudioClip(moter_clip);
	    }

	    for( int i=0 ; i<moter_tbl.Length ; i++ ){
		  if( moter_tbl[i] != null ){
			 moter_tbl[i] = null;
		  }
	    }
	    moter_tbl = null;
    }
}
