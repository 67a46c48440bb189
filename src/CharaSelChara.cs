/*
 * Shows one sprite on three renderers plus a name sprite. Each frame it bobs the name node between
 * y -1.2 and -1 on a looping two-step interpolation driven by the game manager's update step.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaSelChara : MonoBehaviour {

	public SpriteRenderer Img;
	public SpriteRenderer BK;
	public SpriteRenderer CutOut;
	public GameObject NameTree;
	public SpriteRenderer NameRender;

	void Awake(){
		NamePosY.Create (2);
		// Rises from -1.2 to -1 over 2, then step 1 falls back over 2 before the loop repeats.
		NamePosY.Set (0, cInter.eInter.eAddSub, -1.2f, -1f, 2f);
		NamePosY.Set (1, cInter.eInter.eAddSub, -1f,-1.2f, 2f);
		NamePosY.SetLoop (true);
	}

	public void SetSprite(Sprite sp, Sprite name_sp){
		Img.sprite = sp;
		BK.sprite = sp;
		CutOut.sprite = sp;
		NameRender.sprite = name_sp;
	}

	public void Hide(){
		// Clears every sprite. The object stays active and the name keeps bobbing.
		SetSprite (null,null);
	}

	Vector3 name_pos_y = Vector3.zero;
	cListInter NamePosY = new cListInter();

	void Update(){
		NamePosY.UpDate (SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
		name_pos_y.y = NamePosY.Get ();
		NameTree.transform.localPosition = name_pos_y;
	}

}
