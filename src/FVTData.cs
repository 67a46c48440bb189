/*
 * Plain records: one cut-in table row, a loaded face sprite keyed by face number, and a loaded
 * voice clip keyed by voice number.
 */
using UnityEngine;

public class FVTData
{
	public int FVTNo;
	
	public int FaceNo;
	public Rect r;
	public int Effect;
	public int VoiceNo;
	public string Str;

}




public class FVTSprite
{
	public Sprite SP;
	public int FaceNo;
	
	~FVTSprite()
	{
		if( SP != null )
		{
			MonoBehaviour.DestroyImmediate( SP );
			SP = null;
		}	
	}
}
public class FVTVoice
{
	public AudioClip Vo;
	public int VoiceNo;

}
