/*
 * Animates an opening credit: an illustration, its shadow and one or two staff names slide in,
 * drift, then slide out while fading. ShowRL runs the one-name sequence, or hands off to ShowRL_12
 * when op_train_data lists several staff numbers. In both, dir -1 mirrors every X position. Each
 * phase sets Alpha and the position interpolators, then waits on IllustPosX, which Update advances
 * with unscaled time. ToHide sets IsHide, which blocks a sequence from starting or deactivates the
 * object at its next wait; Init clears it.
 */
using UnityEngine;
using System.Collections;

public class OPChara : MonoBehaviour {

	public	OPTrainData	op_train_data;
	
	public	StaffName	mName;
	public	StaffName	mName2;
	public	UI2DSprite	mIllust;
	public	UI2DSprite	mShadow;
	public float ShadowAlpha = 0.5f;
	
	cInter	Alpha		= new cInter();
	cInter	IllustPosX	= new cInter();
	cInter	ShadowPosX	= new cInter();
	
	float illust_sub;
	float font_sub;
	
	bool	IsHide;
	
	float show_time;
	
	void UpdateAlpha()
	{
		mName.NameLabel.alpha = Alpha.Get();
		mName.StaffLabel.alpha = Alpha.Get();
		mName2.NameLabel.alpha = Alpha.Get();
		mName2.StaffLabel.alpha = Alpha.Get();
		
		mIllust.alpha = Alpha.Get();
		// With the default ShadowAlpha, full alpha gives the shadow 0.5.
		mShadow.alpha = Alpha.Get() * ShadowAlpha;
	}
	void UpdatePos()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(mIllust.transform,IllustPosX);
		SingletonMonoBehaviour<cGameMgr>.Instance.SetPosX(mShadow.transform,ShadowPosX);
	}
	
	public void Init()
	{
		IsHide = false;
	}
	
	public void ToHide()
	{
		IsHide = true;
	}
	void Hide()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the R.
	/// 左から右
	/// </summary>
	/// <returns>The L.</returns>
	/// <param name="_t">_t R.</param>
	/// <param name="dir">Dir.</param>
	public IEnumerator ShowRL(float _t,int dir=1)
	{
		if(op_train_data.Staff_No.Count > 1)
		{
			// The two-name sequence is started on its own and this coroutine ends at once, so a
			// caller yielding on ShowRL does not wait for it.
			StartCoroutine(ShowRL_12(_t,dir));
			yield break;
		}
		if(IsHide)
		{
			yield break;
		}
		
		gameObject.SetActive(true);
		// Width beyond 500, halved, shifts every position. For example, width 700 gives 100, and
		// narrower art gives 0.
		illust_sub = (mIllust.width - 500)/2;
		if(illust_sub < 0)
		{
			illust_sub = 0;
		}
		font_sub = (mName.GetWidth() - 500)/2;
		if(font_sub < 0)
		{
			font_sub = 0;
		}
		
		gameObject.SetActive(true);
		mName2.gameObject.SetActive(false);
		
		// The middle phase takes the total minus one second, leaving 0.5 s to enter and 0.5 s to
		// leave. For example, _t 4 gives 3 s.
		show_time = _t - 1.0f;//名前位置移動時間
		
		Alpha.Set(cInter.eInter.eFlat,0,1,0.5f);
		UpdateAlpha();
		mName.Show((-1350.0f+font_sub)*dir,(-450.0f+font_sub)*dir,0.5f);
		StartIllustPos(dir);
		while(!IllustPosX.IsStop())
		{
			if(IsHide)
			{
				Hide();
				yield break;
			}
			yield return null;
		}
		mName.Move((-300.0f+font_sub)*dir,show_time);
		MidIllustPos(dir);
	
		while(!IllustPosX.IsStop())
		{
			if(IsHide)
			{
				Hide();
				yield break;
			}
			yield return null;
		}
		Alpha.Set(cInter.eInter.eFlat,1,0,0.5f);
		UpdateAlpha();
		mName.Hide(0.5f,(1350.0f+font_sub)*dir);
		EndIllustPos(dir);
	}
	
	
	
	/// <summary>
	/// Shows the L.
	/// 右から左
	/// </summary>
	/// <returns>The L.</returns>
	/// <param name="_t">_t R.</param>
	public IEnumerator ShowLR(float _t)
	{
		if(IsHide)
		{
			yield break;
		}
		
		gameObject.SetActive(true);
		yield return StartCoroutine(ShowRL(_t,-1));
	}
	public IEnumerator ShowRL_12(float _t)
	{
		if(IsHide)
		{
			yield break;
		}
		
		gameObject.SetActive(true);
		// Runs the two-name sequence mirrored, with dir -1.
		yield return StartCoroutine(ShowRL_12(_t,-1));
	}
	
	public IEnumerator ShowRL_12(float _t,int dir=1)
	{
		if(IsHide)
		{
			yield break;
		}
		
		gameObject.SetActive(true);
		illust_sub = (mIllust.width - 500)/2;
		if(illust_sub < 0)
		{
			illust_sub = 0;
		}
		font_sub = (mName.GetWidth() - 500)/2;
		if(font_sub < 0)
		{
			font_sub = 0;
		}
		
		gameObject.SetActive(true);
		mName2.gameObject.SetActive(true);
		
		show_time = _t - 1.0f;//名前位置移動時間
		
		Alpha.Set(cInter.eInter.eFlat,0,1,0.5f);
		UpdateAlpha();
		
		// The second name runs 600 units beyond the first, on the side that dir picks.
		float offset = 600.0f*dir;
		
		mName.Show((-1350.0f+font_sub)*dir,(-450.0f+font_sub)*dir,0.5f);
		mName2.Show((-1350.0f+font_sub)*dir + offset,(-450.0f+font_sub)*dir + offset,0.5f);
		StartIllustPos(dir);
		while(!IllustPosX.IsStop())
		{
			if(IsHide)
			{
				Hide();
				yield break;
			}
			yield return null;
		}
		mName.Move((-300.0f+font_sub)*dir,show_time);
		mName2.Move((-300.0f+font_sub)*dir + offset,show_time);
		MidIllustPos(dir);
	
		while(!IllustPosX.IsStop())
		{
			if(IsHide)
			{
				Hide();
				yield break;
			}
			yield return null;
		}
		Alpha.Set(cInter.eInter.eFlat,1,0,0.5f);
		UpdateAlpha();
		mName.Hide(0.5f,(1350.0f+font_sub)*dir);
		mName2.Hide(0.5f,(1350.0f+font_sub)*dir + offset);
		EndIllustPos(dir);
	}
	
	
	void StartIllustPos(int dir)
	{
		// The illustration enters from +1200 and the shadow from -1200; both reach -405, times
		// dir, in 0.5 s.
		IllustPosX.Set(cInter.eInter.eSub,(1200.0f+illust_sub) * dir,(-405.0f+illust_sub) * dir,0.5f);
		ShadowPosX.Set(cInter.eInter.eSub,(-1200.0f+illust_sub) * dir,(-405.0f+illust_sub) * dir,0.5f);
		UpdatePos();
	}
	void MidIllustPos(int dir)
	{
		// During the middle phase the illustration drifts to -645 and the shadow to -585, so the
		// two separate slightly.
		IllustPosX.Set(cInter.eInter.eFlat,(-645.0f+illust_sub) * dir,show_time);
		ShadowPosX.Set(cInter.eInter.eFlat,(-585.0f+illust_sub) * dir,show_time);
	}
	void EndIllustPos(int dir)
	{
		// On exit the illustration and shadow leave in opposite directions, to -1320 and +1320.
		IllustPosX.Set(cInter.eInter.eSub,(-1320.0f+illust_sub) * dir,0.5f);
		ShadowPosX.Set(cInter.eInter.eSub,(1320.0f+illust_sub) * dir,0.5f);
	}
	
	float t;
	void Update()
	{
		t = Time.unscaledDeltaTime;
		if(!Alpha.IsStop())
		{
			Alpha.UpDate(t);
			UpdateAlpha();
		}
		// ShadowPosX is advanced only inside this check. Every phase gives it the same duration as
		// IllustPosX, so both finish together.
		if(!IllustPosX.IsStop())
		{
			IllustPosX.UpDate(t);
			ShadowPosX.UpDate(t);
			UpdatePos();
		}
	}
}
