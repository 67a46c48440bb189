/*
 * Track line record whose Create allocates a four-entry rail check only once, then zeroes Length
 * and MoveLength and resets that check.
 */
using UnityEngine;

public class DosanLine
{
	public int DataNo;
	public RailChkInt Rail_Chk;
	
	public Transform StartPos = null;
	public Transform EndPos = null;
	
	public float Length;
	public float MoveLength;
	
	public void Create()
	{
		//線路条件
		//伸ばすことが考えられるので、領域を確保しておく
		if(Rail_Chk == null)
		{
			Rail_Chk = new RailChkInt();
			Rail_Chk.CreateInt(4); //仮に４本分
		}
		
		Init();
	}
	
	
	private void Init()
	{
		Length = 0f;
		MoveLength = 0f;
		
		Rail_Chk.Init();
	}
}
