/*
 * Shows a station name as a slide-and-fade cut-in. CutIn switches to the text label and starts
 * LoadStation. That coroutine waits for the loader and for any name still on screen to slide out,
 * then fills the labels and starts the slide, alpha and display timer. Update advances the PosX,
 * Alpha and HuriganaAlpha interpolators by cGameMgr.MgrUpdate each frame and calls SetHide when
 * ShowTime runs out.
 */
using UnityEngine;
using System.Collections;

public class StationName : ClassBase
{
	public UI2DSprite StationNameImage = null;
	public UILabel StationNameLabel = null;
	public UILabel HuriganaLabel = null;
	
	/// <summary>
	/// Seconds left on screen; a value above zero means a name is showing, and Update counts it
	/// down.
	/// </summary>
	public float ShowTime = 0.0f;
	public float ImagePosY = 520.0f;

	cInter PosX = new cInter();
	cInter Alpha = new cInter();
	cInter HuriganaAlpha = new cInter();
	
	Vector3 hurigana_pos = Vector3.zero;
	Vector3 pos = Vector3.zero;
	Color font_alpha = Color.white;

	public void CutIn(StationData p){
		gameObject.SetActive(true);
		
		StationNameLabel.gameObject.SetActive(true);
		StationNameImage.gameObject.SetActive(false);
		
		StartCoroutine( LoadStation(p) );
	}
	
	IEnumerator wait_proc(){
		while( SingletonMonoBehaviour<cGameMgr>.Instance.Loader.IsLoad)yield return null;
		
		// Runs at most once: a name still showing is cut short and sent out, then the wait
		// continues until PosX stops.
		while( ShowTime > 0.0f ){
			ShowTime = 0.0f;
			SetHide();
			yield return null;
		}
		while(!PosX.IsStop())yield return null;
	}

	IEnumerator LoadStation(StationData p){
		yield return wait_proc();

		// Nothing is shown for a null station or an empty name.
		if(p != null && p.StationName != null && p.StationName.Length > 0){
			StationNameLabel.text = "[i]" + p.StationName;
			StationNameLabel.MakePixelPerfect();
			
			if(p.Hurigana != null && p.Hurigana.Length > 0){
				// The reading is placed at the name label's right edge and one label height below
				// it.
				hurigana_pos.x = StationNameLabel.width;
				hurigana_pos.y = - StationNameLabel.height;
				HuriganaLabel.transform.localPosition = hurigana_pos;
				HuriganaLabel.text = "[i]" + p.Hurigana;
				HuriganaLabel.MakePixelPerfect();
			}else{
				HuriganaLabel.text = "";
			}

			yield return null;
			// The second position depends on the label width after the one-frame wait; a 300-wide
			// label gives 620.
			PosX.Set(cInter.eInter.eSub, 970.0f, 920.0f - StationNameLabel.width, 0.5f );
			ShowProc();
		}
	}

	void ShowProc(){
		pos.x = PosX.Get();
		pos.y = ImagePosY;
		StationNameImage.transform.localPosition = pos;
		
		Alpha.Set(cInter.eInter.eSub, 0.0f, 1.0f, 0.5f );
		font_alpha.a = Alpha.Get();
		StationNameImage.color = font_alpha;
		
		HuriganaAlpha.Set(cInter.eInter.eSub, 0.0f, 2.0f, 1.0f );
		font_alpha.a = HuriganaAlpha.Get();
		HuriganaLabel.gradientTop = font_alpha;
		HuriganaLabel.gradientBottom = font_alpha;
		
		//表示時間
		ShowTime = 5.5f;
	}
		
	void Update ()
	{
		if(!PosX.IsStop() ){
			PosX.UpDate( SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate );
			pos.x = PosX.Get();
			
			if(StationNameImage.gameObject.activeInHierarchy){
				StationNameImage.transform.localPosition = pos;
			}
			if(StationNameLabel.gameObject.activeInHierarchy){
				StationNameLabel.transform.localPosition = pos;
			}
		}
		
		if(!Alpha.IsStop() ){
			Alpha.UpDate( SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate );
			
			font_alpha.a = Alpha.Get();
			
			if(StationNameImage.gameObject.activeInHierarchy){
				StationNameImage.color = font_alpha;
			}
			if(StationNameLabel.gameObject.activeInHierarchy){
				StationNameLabel.color = font_alpha;
			}
		}else if(!HuriganaAlpha.IsStop() ){
			HuriganaAlpha.UpDate( SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate );
			
			font_alpha.a = HuriganaAlpha.Get();
			HuriganaLabel.gradientTop = font_alpha;
			
			font_alpha.a *= 0.5f;
			HuriganaLabel.gradientBottom = font_alpha;
		}
		
		//表示設定になってたら表示
		if( ShowTime > 0.0f ){
			ShowTime -= SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
			
			//表示設定になってなかったら非表示
			if( ShowTime <= 0.0f){
				SetHide();
			}
		}
	}
	
	/// <summary>
	/// Starts the fade and the slide back toward x 970; wait_proc waits for PosX to stop after
	/// this.
	/// </summary>
	void SetHide() {
		Alpha.Set(cInter.eInter.eAddSub, 0.0f, 1.0f );
		PosX.Set(cInter.eInter.eAdd, 970.0f, 1.0f );
	}
}
