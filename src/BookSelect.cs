/*
 * Builds a ring of book icons, one per story, under the Rot transform, and lets the player spin
 * the ring and pick a story. CreateIcon runs as a coroutine. It loads the shared textures into
 * TexList and clones one of two template icons for each story. It yields to the next frame
 * whenever about 16 ms have passed since the last yield. OnLeft and OnRight move ModeSelCur and
 * start a tween in ModeRotY toward the target angle to, and Update copies that tween onto Rot.
 * SelectBook hands the chosen story to mMenuMgr. Remove releases the sprites, textures and asset
 * bundle loaded during creation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BookSelect : UIInputTree
{
	//-------------------------------------------------
	public MenuSceneMgr mMenuMgr;
	/// <summary>
	/// Icons and their message overlay sprites are appended in the same loop pass, so one index,
	/// ModeSelCur, selects both.
	/// </summary>
	public List<BookIcon> BookIconList = new List<BookIcon>();
	public List<Sprite> MsgOverSprite = new List<Sprite>();
	/// <summary>
	/// Tween for the Y rotation of Rot, in degrees. angle is the spacing between neighbouring
	/// icons, and to is the tween target accumulated by OnLeft and OnRight.
	/// </summary>
	private cInter ModeRotY = new cInter();
	private float angle;
	private float to;
	/// <summary>
	/// Stays eStoryMax until SelectBook stores a chosen story.
	/// </summary>
	public Define.eStory SelectStory = Define.eStory.eStoryMax;

	public int CreateModeCnt;
	public GameObject Rot;

	//-------------------------------------------------
	public List<IndexTex> TexList = new List<IndexTex>();
	
	public IEnumerator CreateIcon(int cnt)
	{
		DeActiveMode();

		// The frame-budget clock: each check below yields once 0.016 s have passed and then
		// restarts the clock. For example, if the two template loads take 20 ms, the coroutine
		// yields once before loading textures.
		float timer = Time.realtimeSinceStartup;
		CreateModeCnt = cnt;
		
		//パーツ用意
		//とりあえず１作品用
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(0.05f, 0.1f);
		// The two templates are only used as sources for MgrInstantiate, and both are destroyed
		// once every icon exists.
		BookIcon one_icon = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/Book1").GetComponent<BookIcon>();
		//２作品用
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(0.1f, 0.1f);
		BookIcon two_icon = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/Book2").GetComponent<BookIcon>();
		// Added here and released in Remove, so the two calls must stay paired.
		SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle("book");
		if((Time.realtimeSinceStartup - timer) >= 0.016f){
			yield return null;
			timer = Time.realtimeSinceStartup;
		}
		
		// Textures must be in TexList before the loop, because ChangeImage receives the list for
		// every icon.
		LoadTexComp();
		
		//-------------------------------------------
		angle = 360f / CreateModeCnt;
		for(int mode=0; mode<CreateModeCnt; mode++)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.SetSub(mode/(float)CreateModeCnt, 0.1f);
			
			//該当ストーリー取得
			StoryTbl story = SingletonMonoBehaviour<cGameMgr>.Instance.SearchStoryTbl((Define.eStory)mode);
			if(story == null){
				Debug.LogError("NoStory");
				continue;
			}
			
			//作成
			BookIcon icon = null;
			// Stories with two or more book numbers get the two-book template and use only the
			// first two numbers. The others use BookNo[0], which therefore must exist.
			if(story.BookNo.Count >= 2){
				icon = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<BookIcon>(two_icon);
				icon.ChangeImage(story.BookNo[0], story.BookNo[1], TexList);
			}
			else
			{
				icon = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<BookIcon>(one_icon);
				icon.ChangeImage(story.BookNo[0], TexList);
			}
			
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Rot.transform, icon.transform);
			icon.transform.localRotation = Quaternion.Euler(0,angle * mode,0);
			icon.Init((Define.eStory)mode);
			BookIconList.Add(icon);
			// Modes 0 to 4 each load their own "story_" sprite, and every mode from 5 upward
			// shares the sprite for 5.
			if(mode < 5){
				MsgOverSprite.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite("story_" + mode.ToString(), FilterMode.Point));
			}
			else{
				MsgOverSprite.Add(SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite("story_" + 5.ToString(), FilterMode.Point));
			}
			if((Time.realtimeSinceStartup - timer) >= 0.016f){
				yield return null;
				timer = Time.realtimeSinceStartup;
			}
		}
		
		DestroyImmediate(one_icon.gameObject);
		DestroyImmediate(two_icon.gameObject);
	}
	
	/// <summary>
	/// Loads the textures for numbers 31 to 43, each paired with its number in an IndexTex so
	/// entries can be matched by index.
	/// </summary>
	private void LoadTexComp(){
		TexList.Add(new IndexTex(31, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d31", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(32, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d32", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(33, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d33", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(34, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d34", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(35, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d35", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(36, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d36", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(37, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d37", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(38, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d38", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(39, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d39", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(40, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d40", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(41, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d41", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(42, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d42", FilterMode.Point, TextureWrapMode.Clamp, false)));
		TexList.Add(new IndexTex(43, SingletonMonoBehaviour<MaterialMgr>.Instance.LoadTex("book_d43", FilterMode.Point, TextureWrapMode.Clamp, false)));
	}
	
	/// <summary>
	/// The ring starts unrotated with the first book selected, which matches the default of 0 for
	/// to.
	/// </summary>
	void Awake(){
		ModeRotY.Set(0);
		ModeSelCur = 0;
	}
	
	/// <summary>
	/// Frees what CreateIcon loaded: the overlay sprites, the TexList textures and the "book"
	/// bundle.
	/// </summary>
	public override void Remove()
	{
		base.Remove();
	
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroySprite(MsgOverSprite);
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(TexList);
		SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle("book");
	}
	
	public int ModeSelCur;
	
	/// <summary>
	/// Set to 0.1 by ShowBook. While it is positive, Update only counts it down by the manager's
	/// time step and does not rotate the ring.
	/// </summary>
	private float Wait;
	void Update () {
		if(Wait > 0){
			Wait -= SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
			return;
		}
		
		// Rot is written only while the tween is still running.
		if(ModeRotY.IsStop() == false)
		{
			ModeRotY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			Rot.transform.localRotation = Quaternion.Euler(0,ModeRotY.Get(),0);
		}
	}
	
	/// <summary>
	/// Wraps around both ends. With 6 modes, 0 - 1 gives 5 and 5 + 1 gives 0. The message is then
	/// refreshed for the new book.
	/// </summary>
	private void AddModeSelCur(int add_cur)
	{
		ModeSelCur += add_cur;
		if(ModeSelCur < 0){ ModeSelCur = CreateModeCnt -1; }
		else if(ModeSelCur >= CreateModeCnt){ ModeSelCur = 0; }
		SetMsg();
	}
	
	public void ShowBook()
	{
		StartMode();
		
		for(int i=0; i<BookIconList.Count; i++){
			BookIconList[i].Show();
		}
		
		Wait=0.1f;
		SetMsg();
	}
	
	public void HideBook()
	{
		DeActiveMode();
		
		for(int i=0; i<BookIconList.Count; i++){
			BookIconList[i].Hide();
		}
	}
	
	/// <summary>
	/// If the story is open and mMenuMgr.IstoBtl is false, the story is stored and input here ends.
	/// In free mode (SelectedMode 0) with the story never cleared, the icon scales up and
	/// NoTrainSelect follows. Otherwise the icon moves to Z 54.5 over 0.5 s, the LED line asks for
	/// a vehicle, and the flow continues to toTrainSelect. A locked story shows the message window
	/// with the assert sound and cancels the icon's scale.
	/// </summary>
	private void SelectBook()
	{
		if(SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOpenStory(BookIconList[ModeSelCur].StoryIndex) == true)
		{
			if(mMenuMgr.IstoBtl){return;}
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
			SelectStory = BookIconList[ModeSelCur].StoryIndex;
			EndMode();
			
			//フリーモードかつ一度もクリアしていないとき
			if(mMenuMgr.SelectedMode == 0 && SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsClearStory(BookIconList[ModeSelCur].StoryIndex) == false){
				BookIconList[ModeSelCur].EnterScale();
				mMenuMgr.NoTrainSelect(SelectStory);
			}else{
				BookIconList[ModeSelCur].GoPosZ(54.5f, 0.5f);
				mMenuMgr.mLED.ChangeText(mMenuMgr.mMenuMode.ModeSelCur, "車輌を選択してください");
				mMenuMgr.toTrainSelect(SelectStory);
			}
				                  
		}else{
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Show();
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayAssertSE();
			BookIconList[ModeSelCur].CanselScale();
		}
	}
	
	/// <summary>
	/// Looks up a system message in group 5. The id is StoryIndex in mode 0 and StoryIndex + 30
	/// otherwise, so story 2 gives 2 or 32. If the window has an overlay, it also shows the current
	/// book's sprite at pixel-perfect size.
	/// </summary>
	private void SetMsg(){
		if(mMenuMgr.SelectedMode == 0){
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetMsg(SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(5,(int)BookIconList[ModeSelCur].StoryIndex));
		}else{
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetMsg(SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(5,(int)BookIconList[ModeSelCur].StoryIndex + 30));
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.SetEnd();
		if(SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.mOver != null){
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.mOver.OverSprite.sprite2D = MsgOverSprite[ModeSelCur];
			SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.mOver.OverSprite.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// A child tree gets the input first. An inactive mode returns false so the input is left
	/// unhandled.
	/// </summary>
	public override bool OnLeft () {
		if(ChildTree!=null){return ChildTree.OnLeft();}
		if(IsActiveMode() == false){return false;}
		
		AddModeSelCur(1);
		
		// Moving the selection by +1 turns the ring by -angle. With 60 degrees, to goes 0, -60,
		// ..., -360, then -420. That is below -360, so it becomes -60, and from is shifted by the
		// same +360, keeping the tween's direction and length.
		to -= angle;
		float from = ModeRotY.Get();
		if(to < -360){
			to += 360;
			from += 360;
		}
		ModeRotY.Set(cInter.eInter.eSub,from,to,0.5f);
		
		// Applied at once so the ring shows the tween's current value on this frame, not only from
		// the next Update.
		Rot.transform.localRotation = Quaternion.Euler(0,ModeRotY.Get(),0);
		
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
		return true;
	}
	
	public override bool OnRight () {
		if(ChildTree!=null){return ChildTree.OnRight();}
		if(IsActiveMode() == false){return false;}
		
		AddModeSelCur(-1);
		
		// This mirrors OnLeft: the selection moves by -1, the angle grows by angle, and both ends
		// shift by -360 once to passes 360.
		to += angle;
		float from = ModeRotY.Get();
		if(to > 360){
			to -= 360;
			from -= 360;
		}
		ModeRotY.Set(cInter.eInter.eSub,from,to,0.5f);
		
		Rot.transform.localRotation = Quaternion.Euler(0,ModeRotY.Get(),0);
		
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
		return true;
	}
	
	public override bool OnEnter () {
		if(ChildTree!=null){return ChildTree.OnEnter();}
		if(IsActiveMode() == false){return false;}
		
		SelectBook();
				
		return true;
	}
	
	/// <summary>
	/// Plays the cancel sound, hides the books and returns the menu to its previous mode with
	/// argument 0.
	/// </summary>
	public override bool OnReturn () {
		if(ChildTree!=null){return ChildTree.OnReturn();}
		if(IsActiveMode() == false){return false;}
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayCanselSE();
		HideBook();
		mMenuMgr.PrevMode(0);

		return true;
	}
	
	/// <summary>
	/// Undoes a selection. The current book moves back in Z over 0.5 s, ChildTree is cleared so
	/// input comes here again, and the mode and message are restored.
	/// </summary>
	public void PrevMode()
	{
		BookIconList[ModeSelCur].BackPosZ(0.5f);
		
		ChildTree = null;
		StartMode();
		SetMsg();
	}
}

/// <summary>
/// Pairs a texture with its number. Remove destroys the texture through cGameMgr.
/// </summary>
public class IndexTex{
	public int index;
	public Texture2D tex;
	
	public IndexTex(int i, Texture2D t){
		index = i;
		tex = t;
	}
	
	public void Remove(){
		SingletonMonoBehaviour<cGameMgr>.Instance.DestroyTex(tex);
	}
}
