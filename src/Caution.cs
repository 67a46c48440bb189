/*
 * Runs a caution screen as a coroutine. Show scales the panel in, plays a sound and loads the
 * opening rail if no formation exists yet. It then plays an optional voice clip and waits for the
 * manager's WaitOP flag. CallWait holds the screen for wait_time and then fades to black; OnSkip
 * sets IsSkip, which either wait loop turns into End. Update advances the interpolators with
 * unscaled time and fills the loading bar. Show and CallWait share r as the start time of the
 * current wait.
 */
using UnityEngine;
using System.Collections;

public class Caution : ClassBase
{
	public AudioSource CautionCall;
	public AudioClip Bom;
	public UILabel CautionTitle;
	public UILabel CautionMain;
	public UILabel CautionSub;
	public UILabel CautionSub2;
	
	public UI2DSprite LoadingBar;
	
	public GameObject ScaleTree;
	
	cInter Vol 		= new cInter();
	cInter Scale 	= new cInter();
	
	/// <summary>
	/// Minimum hold in seconds. Show replaces it with the voice clip length, then raises it back to
	/// 3, so a 2.1 s clip still holds 3 s.
	/// </summary>
	float wait_time 	= 3.0f;	
	
	public Opening mOpening;
	
	Vector3 v;
	public bool IsSkip;
	
	public void Awake ()
	{
		CautionTitle.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,300);
		CautionMain.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,301);
		CautionSub.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,302);
		CautionSub2.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2,303);
	}
	public IEnumerator Show(AudioClip caution_vo,bool is_all = true)
	{
		gameObject.SetActive(true);
		ScaleTree.gameObject.SetActive(false);
		IsSkip = false;
		
		FadeIn(0.0f,false);
		
		mOpening.mOPFade.NormFadeOut(0.0f);
		// One frame passes before ScaleTree is shown, so the panel appears only after the instant
		// fade-out has taken effect.
		yield return null;
		ScaleTree.gameObject.SetActive(true);
		
		// Scales from 2.0 to 1.0 over 0.5 s. Update advances it; the loop below only waits.
		Scale.Set(cInter.eInter.eFlat,2.0f,1.0f,0.5f);
		UpdateScale();
		while(!Scale.IsStop())
		{
			yield return null;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySysSE(Bom);
		r = Time.realtimeSinceStartup;
		if(SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg == null || SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length == 0)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.LoadOPRail();
		}
		while((Time.realtimeSinceStartup - r) < 0.5f)
		{
			yield return null;
		}
		if(caution_vo != null)
		{
			Vol.Set(1.0f);
			CautionCall.volume = Vol.Get();
			CautionCall.PlayOneShot(caution_vo);
			wait_time = caution_vo.length;
		}
		if(wait_time < 3f)
		{
			wait_time = 3f;
		}
		// CallWait measures from this point, so time spent waiting on WaitOP counts toward
		// wait_time.
		r = Time.realtimeSinceStartup;
		while(SingletonMonoBehaviour<cGameMgr>.Instance.WaitOP)
		{
			yield return null;
		}
		// Clears any skip made before the opening was ready, so only a skip during CallWait ends
		// the screen early.
		IsSkip = false;
		if(is_all)
		{
			yield return StartCoroutine(CallWait());
		}
	}
	float r;
	public IEnumerator CallWait()
	{
		while((Time.realtimeSinceStartup - r) < wait_time)
		{
			if(IsSkip)
			{
				// Volume eases to 0 over 0.5 s, and Update keeps applying it after End.
				Vol.Set(cInter.eInter.eFlat,0.0f,0.5f);
				End();
				yield break;
			}
			yield return null;
		}
		mOpening.mOPFade.NormFadeIn(1.0f,Color.black);
		r = Time.realtimeSinceStartup;
		while((Time.realtimeSinceStartup - r) < 1.0f)
		{
			if(IsSkip)
			{
				End();
				yield break;
			}
			yield return null;
		}
		
	}
	
	void UpdateScale()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetScale (ScaleTree.transform, Scale);
	}
	
	void Update()
	{
		if(!Scale.IsStop())
		{
			Scale.UpDate(Time.unscaledDeltaTime);
			UpdateScale();
		}
		
		
		if(!Vol.IsStop())
		{
			Vol.UpDate(Time.unscaledDeltaTime);
			CautionCall.volume = Vol.Get();
		}
		
		//ローディングバー
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain != null)
		{
			LoadingBar.fillAmount = (float)SingletonMonoBehaviour<cGameMgr>.Instance.CreatedOPTrainCnt / (float)SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length;
		}
		else
		{
			LoadingBar.fillAmount = 0f;
		}
		// Hidden once full. For example, 3 of 6 trains created gives 0.5.
		LoadingBar.gameObject.SetActive(LoadingBar.fillAmount < 1f);
	}
	
	public void OnSkip()
	{
		IsSkip = true;
	}
	public void End()
	{
		FadeIn(0.0f,false);
		// Fades out only when no fade is running, so a fade already under way is not cut.
		if(!mOpening.mOPFade.IsFade())
		{
			mOpening.mOPFade.NormFadeOut(0.0f);
		}
		IsSkip = true;
		
		SingletonMonoBehaviour<cGameMgr>.Instance.StopSE();
	}
}
