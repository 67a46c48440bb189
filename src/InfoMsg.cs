/*
 * Shows one notification banner: Set activates it and slides it in from its own width left of x 0
 * over 0.5 s. PosUpdate counts down ShowTime, slides it back out when time runs out, and asks the
 * parent to release it once that slide stops at a negative x.
 */
using UnityEngine;

public class InfoMsg : MonoBehaviour
{
	public InfoMsgMgr Parent;
	public UILabel Label;
	public UI2DSprite BG;
	public UI2DSprite Icon;
	public cInter PosX = new cInter();
	public cInter PosY = new cInter();
	public float ShowTime;
	Vector3 v = Vector3.zero;
	
	public void Set( string str, Color col, float y, float t, string icon_name )
	{
		gameObject.SetActive( true );
		Label.text = str;
		// The background is the label width plus 104 units.
		BG.width = Label.width + 104;
		BG.color = col;
		
		PosX.Set( cInter.eInter.eAddSub, - BG.width, 0, 0.5f );
		PosY.Set( y );
		ShowTime = t;
		UpdatePos();
	}
	
	public void PosUpdate( float t )
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.FrontCamChk = true;

		// A non-positive t never starts the exit slide, so the banner stays at x 0.
		if( ShowTime > 0 )
		{
			ShowTime -= t;
			if( ShowTime <= 0 )
			{
				End();	
			}
		}
		
		if( !PosX.IsStop() || !PosY.IsStop() )
		{
			PosX.UpDate(t);
			PosY.UpDate(t);
			UpdatePos();
		}
		if( PosX.IsStop() && ShowTime <= 0 )
		{
			if( PosX.Get() < 0 )
			{
				Parent.EndMsg( this );	
			}
		}
	}
	
	void UpdatePos()
	{	
		v.x = PosX.Get();
		v.y = PosY.Get();
		transform.localPosition = v;	
	}
	void End()
	{
		PosX.Set( cInter.eInter.eAdd, -BG.width, 0.5f );
	}
	
	
}
