/*
 * Runs the title opening: a caution screen with a randomly chosen voice, a credit sequence timed
 * to the music over a scripted train scene, then a logo screen with a randomly chosen title-call
 * voice, after which the whole sequence starts again. Create starts _Create, which waits for the
 * splash screen, the old BGM, game init and the loaded music, reads the staff and train tables
 * from the op asset bundle, and then hands off to _OP. _OP fires each cue once the music's
 * playback time passes a mark, checking through WaitTime, and ends in Logo, which calls ReStart to
 * loop back through the caution screen. The integer Mode is shared by OnSkip, Update, ChkToLogo
 * and ChkToMenu to track which stage is running and where a skip leads. Remove releases the music,
 * the caution voice, the effects, the train data and the op bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 　OP.
/// </summary>
public class Opening : ClassBase {

	/// <summary>
	/// 　Optraindata.
	/// </summary>
	public List<OPTrainData> mOPTrainData = new List<OPTrainData>();

	/// <summary>
	/// 　stff.
	/// </summary>
	public List<StaffNameData> mStaffNameData = new List<StaffNameData>();

	/// <summary>
	/// 　SKIP.
	/// </summary>
	public UI_Button SkipBtn;

	/// <summary>
	/// 　NAME.
	/// </summary>
	public StaffName Kiyo;

	/// <summary>
	/// 　NAME.
	/// </summary>
	public StaffName Jinushi;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public GameObject Staff0Tree;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel Staff0_0;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel Staff0_1;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel Staff0_2;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public GameObject Staff1Tree;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel Staff1_0;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel Staff1_1;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel Staff1_2;

	/// <summary>
	/// 　UTAワク.
	/// </summary>
	public GameObject Music0Tree;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel Music0_0;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel Music0_1;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel Music0_2;

	/// <summary>
	/// 　MUSIC.
	/// </summary>
	public UI2DSprite Sugano;

	/// <summary>
	/// 　MUSIC.
	/// </summary>
	public UI2DSprite Euro;

	/// <summary>
	/// 　OPスタッフ.
	/// </summary>
	public GameObject OPTeamaTree;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel OPLabel0;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel OPLabel1;

	/// <summary>
	/// 　スタッフ.
	/// </summary>
	public UILabel OPLabel2;

	/// <summary>
	/// 　デモ.
	/// </summary>
	public GameObject DemoTree;

	/// <summary>
	/// 　LOGO.
	/// </summary>
	public OpLogo mLogo;

	/// <summary>
	/// 　LIGHT.
	/// </summary>
	public OPCamLight mOPCamLight;

	/// <summary>
	/// 　CAUTION.
	/// </summary>
	public GameObject CautionTree;

	/// <summary>
	/// 　CAUTION.
	/// </summary>
	public Caution mCaution;

	/// <summary>
	/// 　CHARAFADE.
	/// </summary>
	public OPFade mOPFade;

	/// <summary>
	/// 　CHARA.
	/// </summary>
	public OPChara mOPChara;

	/// <summary>
	/// 　OP丸.
	/// </summary>
	public UI2DSprite CircleLogo;

	/// <summary>
	/// 　TRAINスクリプト.
	/// </summary>
	ScriptLine TrainScript;

	/// <summary>
	/// 　TRAINスクリプト.
	/// </summary>
	ScriptLine TrainEndScript;

	/// <summary>
	/// 　SKYBOXマテリアル.
	/// </summary>
	Material NormSkyBoxMat;

	/// <summary>
	/// 　SKYBOXマテリアル.
	/// </summary>
	Material RedSkyBoxMat;

	/// <summary>
	/// 背景パーティクル
	/// </summary>
	public ParticleSystem OPParticle;

	/// <summary>
	/// 　OPAB.
	/// </summary>
	AssetBundle OPAB;

	/// <summary>
	/// 　TRAINLISTTEXT.
	/// </summary>
	TextAsset TrainListText;

	/// <summary>
	/// 　STAFFNAMETEXT.
	/// </summary>
	TextAsset StaffNameText;

	/// <summary>
	/// 　VOICEC数.
	/// </summary>
	public int cautiion_vo_cnt;

	/// <summary>
	/// 　VOICET数.
	/// </summary>
	public int titlecall_vo_cnt;

	/// <summary>
	/// 　VOICE.
	/// </summary>
	AudioClip CautionVo;

	/// <summary>
	/// 　バックミュージックプレーヤー.
	/// </summary>
	BGMPlayer mPlayer;

	/// <summary>
	/// 　BGM.
	/// </summary>
	BGM OPBGM;

	/// <summary>
	/// モード.
	/// </summary>
	public int Mode;
		
	/// <summary>
	/// OPライティング時間.
	/// </summary>
	float light_sec = 1.0f;

	/// <summary>
	/// 　開始処理.
	/// </summary>
	public void Create() {
		// Both sky materials are loaded up front so SetRedSky and the end of _OP can swap
		// RenderSettings.skybox without loading anything mid-sequence.
		NormSkyBoxMat = Resources.Load<Material> ("Sky/FantasySky_Night1");
		RedSkyBoxMat = Resources.Load<Material> ("Sky/Space_Nebula_Red");
		// Deactivating then reactivating DemoTree makes Unity run OnDisable and OnEnable on its
		// components again.
		if( DemoTree != null ) {
			DemoTree.SetActive( false );
			DemoTree.SetActive( true );
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.IsOP = true;
		SingletonMonoBehaviour<cGameMgr>.Instance.StopTrainSound = true;
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Hide();
		SingletonMonoBehaviour<cGameMgr>.Instance.mFade.HideLoading();
		// The titlecall bundle is loaded only once and kept on SoundMgr; LoadTitleCall needs it
		// and logs an error without it.
		if( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCall == null ) {
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCall = SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle( "titlecall" );
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.Loader.OutofAssetList( "titlecall" );
		// Voices are picked before _Create starts because _Create passes CautionVo to the caution
		// screen.
		LoadTitleCall();
		StartCoroutine( _Create() );
	}

	/// <summary>
	/// 列車を探す.
	/// </summary>
	/// <returns>The train.</returns>
	/// <param name="p">P.</param>
	OPTrainData SearchTrain( Define.eOrg p ) {
		// Linear search that returns the first entry whose Train matches, so with duplicate rows
		// the later ones are never found. On no match it logs an error and returns null.
		for( int index = 0; index < mOPTrainData.Count; index++ ) {
			if( mOPTrainData[ index ].Train == p ) {
				return mOPTrainData[ index ];
			}
		}
		Debug.LogError( "NoSearchTrain" );
		return null;
	}

	/// <summary>
	/// 　開始処理.
	/// </summary>
	IEnumerator _Create() {
		// Mode 0 covers setup and the caution screen, where OnSkip can only skip the caution.
		Mode = 0;
		// Nothing below starts until Unity's splash screen has finished.
		while( !UnityEngine.Rendering.SplashScreen.isFinished ) {
			yield return null;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.StopAllBGM( 0.5f );
		// One frame is yielded before polling IsBGMPlay, giving StopAllBGM's 0.5 s fade a chance
		// to begin; the loop then holds until nothing plays, so the menu BGM and its bundle are
		// removed only after they fall silent.
		yield return null;
		while( SingletonMonoBehaviour<cGameMgr>.Instance.IsBGMPlay() ) {
			yield return null;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAB( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.MenuBGMAB, true );
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveBGM( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.MenuBGM );
		// The skip button is hooked up here; keyboard skips from Update go through the same OnSkip
		// guards.
		SkipBtn.PressCallBack = OnSkip;
		yield return StartCoroutine( mCaution.Show( CautionVo, false ) );
		yield return null;
		// The camera light is created from a prefab only if none is assigned, and is attached to
		// the comic script camera.
		if( mOPCamLight == null ) {
			mOPCamLight = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject( "Prefab/OPCamLight", null ).GetComponent<OPCamLight>();
		}
		mOPCamLight.Init( SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.mScriptCam );
		InitObject();
		// Waits for the game manager's init; OnSkip also ignores presses until IsInit is true.
		while( !SingletonMonoBehaviour<cGameMgr>.Instance.IsInit ) {
			yield return null;
		}
		yield return null;
		if( OPAB == null ) {
			OPAB = SingletonMonoBehaviour<MaterialMgr>.Instance.AddAssetBundle( "op" );
		}
		// The tables are read only when the lists are empty, so another pass keeps the rows
		// already loaded. Staff_No values read by LoadTrainData are row indexes into
		// mStaffNameData.
		if( mStaffNameData.Count <= 0 ) {
			LoadStaffName();
		}
		if( mOPTrainData.Count <= 0 ) {
			LoadTrainData();
		}
		// The music arrives asynchronously through LoadEndBGM, which stores it in OPBGM; the loop
		// further down waits on that field.
		LoadStartBGM( "breakehanmer" );
		while( SingletonMonoBehaviour<cGameMgr>.Instance.WaitOP ) {
			yield return null;
		}
		TrainScript = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 4001 );
		TrainEndScript = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine( 4002 );
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.ComicList[ 0 ].StartScript();
		while( OPBGM == null ) {
			yield return null;
		}
		// The background particles are parented under the rail block tree at local offset (0, 5,
		// 1075), turned 180 degrees; SetRedSky plays them and the 83 s cue in _OP stops them.
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform( SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.BlockTree, OPParticle.transform );
		OPParticle.transform.localPosition = new Vector3( 0, 5f, 1075f );
		OPParticle.transform.localRotation = Quaternion.Euler( 0, 180, 0 );
		// The far plane stays at 200 during the red-sky part; _OP raises it to 1200 at the 80 s
		// cue and Logo sets 200 again.
		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SetFar( 200f );
		// The credits start only after the caution screen finishes.
		yield return StartCoroutine( mCaution.CallWait() );
		yield return StartCoroutine( _OP() );
	}

	/// <summary>
	/// 　TITLECALLを読む.
	/// </summary>
	void LoadTitleCall() {
		// Without the titlecall bundle no new voice is chosen, and CautionVo and TitleCallVo keep
		// their previous clips.
		if( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCall == null ) {
			Debug.LogError( "No TitleCall AB!!" );
			return;

		}
		// Asset names are counted only once; if either count is zero, both are recounted. A name
		// containing "titlecall_" counts as a title call, and otherwise one containing "caution_"
		// counts as a caution voice.
		if( cautiion_vo_cnt <= 0 || titlecall_vo_cnt <= 0 ) {
			cautiion_vo_cnt = titlecall_vo_cnt = 0;
			string[] ab_list = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCall.GetAllAssetNames();
			for( int index = 0; index < ab_list.Length; index++ ) {
				if( ab_list[ index ].IndexOf( "titlecall_" ) >= 0 ) {
					titlecall_vo_cnt++;
				} else if( ab_list[ index ].IndexOf( "caution_" ) >= 0 ) {
					cautiion_vo_cnt++;
				}
			}
		}
		// Integer Random.Range excludes the maximum, so with 3 caution assets the index is 0, 1 or
		// 2 and the clip loaded is caution_0, caution_1 or caution_2; with a count of 0 it returns
		// 0. The asset numbers must start at 0 with no gaps for every index to find a clip.
		int cautiion_vo = UnityEngine.Random.Range( 0, cautiion_vo_cnt );
		int titlecall_vo = UnityEngine.Random.Range( 0, titlecall_vo_cnt );

		// The previously loaded clips are released before new ones replace them, which happens
		// again on each pass through _ReStart.
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAudioClip( CautionVo );
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAudioClip( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCallVo );
		CautionVo = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCall.LoadAsset<AudioClip>( "caution_" + cautiion_vo.ToString() );
		SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCallVo = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCall.LoadAsset<AudioClip>( "titlecall_" + titlecall_vo.ToString() );
	}

	/// <summary>
	/// 　オブジェクト初期化.
	/// </summary>
	void InitObject() {
		// Returns every credit element to hidden; called before each pass of the opening and again
		// as the logo screen starts, so nothing from the credits stays on screen.
		mOPChara.ToHide();
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.HideBG();
		mLogo.gameObject.SetActive( false );
		Kiyo.gameObject.SetActive( false );
		Jinushi.gameObject.SetActive( false );
		Staff0Tree.SetActive( false );
		Staff1Tree.SetActive( false );
		Music0Tree.SetActive( false );
		OPTeamaTree.SetActive( false );
		CircleLogo.gameObject.SetActive( false );
	}

	/// <summary>
	/// 　再開始.
	/// </summary>
	void ReStart() {
		StartCoroutine( _ReStart() );
	}

	/// <summary>
	/// 　再開始.
	/// </summary>
	IEnumerator _ReStart() {
		// _ReStart repeats the caution, script and credits steps of _Create but skips the waits
		// for the splash screen, old BGM and init, and reuses the tables, OPBGM and script lines
		// already loaded.
		Mode = 0;
		InitObject();
		// New random voices are picked for every loop.
		LoadTitleCall();
		yield return StartCoroutine( mCaution.Show( CautionVo, false ) );
		// The loop that follows holds while WaitOP is set after ReCreateOPTrain.
		SingletonMonoBehaviour<cGameMgr>.Instance.ReCreateOPTrain();
		while( SingletonMonoBehaviour<cGameMgr>.Instance.WaitOP ) {
			yield return null;
		}
		// Illustrations missing from the selected trains' rows are loaded before GC.Collect runs
		// and the script restarts.
		ChkLoadIllust();
		GC.Collect();
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.ComicList[ 0 ].StartScript();
		yield return StartCoroutine( mCaution.CallWait() );
		yield return StartCoroutine( _OP() );
	}

	/// <summary>
	/// 　スタッフ名を読み込む.
	/// </summary>
	void LoadStaffName() {
		// Each table line becomes one StaffNameData that holds its cells in order, with <br>
		// turned into a line break; its position in the list is the staff number that trainlist
		// rows refer to. Reading stops at the first line with no cells.
		mStaffNameData.Clear();
		// The text asset is kept once loaded, so a later reload parses it again without fetching
		// it from OPAB.
		if( StaffNameText == null ) {
			StaffNameText = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadTextAsset ( OPAB, "staff_name" );

		}
		string[] t = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTblLine( StaffNameText.text );
		for( int index = 0; index < t.Length; index++ ) {
			String[] p = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl( t[ index ] );
			if( p.Length == 0 ) {
				break;
			}
			StaffNameData staff_name = new StaffNameData();
			for( int s = 0; s < p.Length; s++ ) {
				p[ s ] = p[ s ].Replace( "<br>", "\n" );
				staff_name.StrList.Add( p[ s ] );
			}
			mStaffNameData.Add( staff_name );
		}
	}

	/// <summary>
	/// 　列車データを読み込む.
	/// </summary>
	void LoadTrainData() {
		// Each row's cells are the train name, the illustration sprite name, then any number of
		// staff numbers. For example, cells {name, illust, "3", "7"} give Staff_No [3, 7], so
		// SetChara shows staff rows 3 and 7. A non-numeric staff cell makes int.Parse throw.
		mOPTrainData.Clear();
		if( TrainListText == null ) {
			TrainListText = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadTextAsset( OPAB, "trainlist" );

		}
		string[] t = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTblLine( TrainListText.text );
		for( int index = 0; index < t.Length; index++ ) {
			string[] p = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl( t[ index ] );
			if( p.Length == 0 ) {
				break;
			}
			OPTrainData op_train_data = new OPTrainData();
			op_train_data.Train = GetOrg( p[0] );
			op_train_data.Illust_Name = p[ 1 ];
			// Only trains listed in cGameMgr.SelTrain get their illustration loaded now; the
			// others keep an empty Illust list.
			if( IsOPTrain( op_train_data.Train ) ) {
				op_train_data.Illust.Add( SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite( op_train_data.Illust_Name, FilterMode.Bilinear ) );
			}
			for( int s = 2; s < p.Length; s++ ) {
				op_train_data.Staff_No.Add( int.Parse( p[ s ] ) );
			}
			mOPTrainData.Add( op_train_data );
		}
	}

	/// <summary>
	/// 　画像を必要その時読み込む
	/// </summary>
	void ChkLoadIllust() {
		// For each train in SelTrain, the sprite is loaded and appended when Illust is empty or
		// its first entry is null; rows for other trains are left as they are.
		for( int index = 0; index < mOPTrainData.Count; index++ ) {
			if( IsOPTrain( mOPTrainData[index].Train ) == true ) {
				if( ( mOPTrainData[ index ].Illust == null ) || ( mOPTrainData[ index ].Illust.Count < 1 ) || ( mOPTrainData[ index ].Illust[ 0 ] == null ) ) {
					mOPTrainData[ index ].Illust.Add( SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite( mOPTrainData[ index ].Illust_Name, FilterMode.Bilinear ) );
				}
			}
		}
	}

	/// <summary>
	/// 　列車名を取得.
	/// </summary>
	/// <returns>The org.</returns>
	Define.eOrg GetOrg( string str ) {
		// Only values below SelectMax are compared, by exact name. Any other text maps to
		// SelectMax.
		return Define.SearchOrg( str );
	}

	/// <summary>
	/// 　OPトレーン.
	/// </summary>
	bool IsOPTrain( Define.eOrg org ) {
		// Linear search of cGameMgr.SelTrain, the same array SetChara indexes to pick the credited
		// trains.
		for( int index = 0; index < SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain.Length; index++ ) {
			if( SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[ index ] == org ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 　立ち絵を設定.
	/// </summary>
	void SetChara( int index ) {
		// index is a position in SelTrain; _OP passes 0 to 9, so SelTrain needs at least ten
		// entries, each with a trainlist row.
		mOPChara.op_train_data = SearchTrain( SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[ index ] );
		// With no illustration the error is logged and the character keeps its previous sprite and
		// names, although op_train_data already points to the new row.
		if( ( mOPChara.op_train_data.Illust == null ) || ( mOPChara.op_train_data.Illust.Count <= 0 ) ) {
			Debug.LogError( SingletonMonoBehaviour<cGameMgr>.Instance.SelTrain[ index ].ToString() + " NoIllust" );
			return;
		}
		// The shadow uses the same sprite as the illustration; NGUI's MakePixelPerfect sizes each
		// widget to its sprite's pixel size.
		mOPChara.mIllust.sprite2D = mOPChara.op_train_data.Illust[ 0 ];
		mOPChara.mIllust.MakePixelPerfect();
		mOPChara.mShadow.sprite2D = mOPChara.op_train_data.Illust[ 0 ];
		mOPChara.mShadow.MakePixelPerfect();
		// The first two cells of the staff row fill the name label, so each staff row used here
		// needs at least two cells.
		mOPChara.mName.Set( mStaffNameData[ mOPChara.op_train_data.Staff_No[ 0 ] ].StrList[ 0 ],
							mStaffNameData[ mOPChara.op_train_data.Staff_No[ 0 ] ].StrList[ 1 ] );
		// A second name is set only when the train row lists a second staff number; otherwise
		// mName2 keeps its old text.
		if( mOPChara.op_train_data.Staff_No.Count > 1 ) {
			mOPChara.mName2.Set( mStaffNameData[ mOPChara.op_train_data.Staff_No[ 1 ] ].StrList[ 0 ],
							 mStaffNameData[ mOPChara.op_train_data.Staff_No[ 1 ] ].StrList[ 1 ] );
		}
	}

	/// <summary>
	/// 　バックミュージックプレーヤー読み込み完了.
	/// </summary>
	/// <param name="bgm_name">Bgm name.</param>
	/// <param name="bgm">Bgm.</param>
	public override void LoadEndBGM( string bgm_name, BGM bgm) {
		// The handler unsubscribes on its first call; only the name breakehanmer sets OPBGM, which
		// _Create is waiting on.
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp -= LoadEndBGM;
		if( bgm_name == "breakehanmer" ) {
			OPBGM = bgm;
		}
	}

	/// <summary>
	/// 　スキップ.
	/// </summary>
	void OnSkip() {
		// Presses are ignored while WaitOP is set or before init completes.
		if( SingletonMonoBehaviour<cGameMgr>.Instance.WaitOP || SingletonMonoBehaviour<cGameMgr>.Instance.IsInit == false ) {
			return;
		}
		// The first accepted press only skips the caution screen; later presses act on the credits
		// or the logo.
		if( mCaution.IsSkip == false ) {
			mCaution.OnSkip();
			return;
		}
		// Presses during a running fade are ignored, so a skip cannot start a second fade over the
		// first.
		if( mOPFade.IsFade() == true ) {
			return;
		}
		// Mode 1 (credits) moves on to the logo; ToLogo sets Mode 11, so the Mode 2 check below
		// does not also fire on the same press.
		if( Mode == 1 ) {
			ToLogo();
		}
		// Mode 2 is the logo screen; ToMenu has an empty body.
		if( Mode == 2 ) {
			ToMenu();
		}
	}

	/// <summary>
	/// 　ロゴへ移行.
	/// </summary>
	void ToLogo() {
		// The music fades out over one second while the screen fades to black; Mode 11 makes
		// ChkToLogo start Logo once the fade completes.
		mPlayer.Stop( 1f );
		Mode = 11;
		mOPFade.NormFadeIn( 1f, Color.black );
	}

	/// <summary>
	/// 　メニューへ移行.
	/// </summary>
	void ToMenu() {
		
	}

	/// <summary>
	/// 　更新.
	/// </summary>
	void Update() {
		// From Mode 22 on, both input handling and logo updates stop.
		if( Mode >= 22 ) {
			return;
		}
		// Any of these keys, or a positive KeyBord_Enter or KeyBord_Escape value, acts like the
		// skip button.
		if( ( Input.GetKeyDown( SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[ 0 ].SpeedUp ) == true )
			|| ( SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Enter > 0 )
			|| ( Input.GetKeyDown( SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[ 0 ].Breake ) == true )
			|| ( SingletonMonoBehaviour<cGameMgr>.Instance.mControll.KeyBord_Escape > 0 )
			|| ( Input.GetKeyDown( SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[ 0 ].EBreake ) == true )
			|| ( Input.GetKeyDown( SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[ 0 ].LDrift ) == true )
			|| ( Input.GetKeyDown( SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[ 0 ].RDrift ) == true ) ) {
			OnSkip();
		}
		// The logo is updated every frame while the object exists, whether or not it is showing.
		if( mLogo != null ) {
			mLogo.LogoUpdate();
		}
	}

	/// <summary>
	/// 　空を赤にする.
	/// </summary>
	void SetRedSky() {
		// Used at the start of the credits and again on the logo screen. The 83 s cue in _OP
		// reverts the sky, fog colour, fog (through SetFog), mYakei and particles, while
		// LineWork.Per is set to 0 separately at the 91 s cue.
		RenderSettings.skybox = RedSkyBoxMat;
		RenderSettings.fogColor = Color.white;
		SingletonMonoBehaviour<cGameMgr>.Instance.FogDensity = 0.01f;
		SingletonMonoBehaviour<cGameMgr>.Instance.LongFogDensity = 0.01f;
		if( SingletonMonoBehaviour<cGameMgr>.Instance.mYakei != null ) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.gameObject.SetActive( false );
		}
		OPParticle.Play();
		SingletonMonoBehaviour<cGameMgr>.Instance.mLineWork.Per = 2.5f;
	}

	/// <summary>
	/// 　OP.
	/// </summary>
	IEnumerator _OP() {
		// Any player left over from a previous loop has BGMNo set to -1 and its loop source
		// stopped before the music plays again.
		if( mPlayer != null ) {
			mPlayer.BGMNo = -1;
			mPlayer.Loop_Player.Stop();
		}
		// TrainScript starts one frame before the music.
		TrainScript.StartScript();
		yield return null;
		mPlayer = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.PlayBGM( 100, OPBGM, false, 100, -1 );
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		yield return null;
		mCaution.End();
		mCaution.gameObject.SetActive( false );
		mOPChara.Init();
		SetRedSky();
		// Every wait below compares the music's playback time with an absolute mark in seconds,
		// not a delay: the first character cue, for example, fires once Loop_Player.time reaches
		// 16. If the music stops, each wait ends at once.
		while( WaitTime( 0.1f ) == true ) {
			yield return null;
		}
		// From here on, Mode 1 lets OnSkip jump to the logo.
		Mode = 1;
		mOPFade.NormFadeOut( 0f );
		Kiyo.Show( 0.5f, -1250 );
		while( WaitTime( 2f ) == true ) {
			yield return null;
		}
		// After a skip, the wait loops keep yielding until the music has faded out; this check
		// then ends the coroutine, because ChkToLogo has already started Logo.
		if( ChkToLogo() == true ) {
			yield break;
		}
		Kiyo.Hide( 0.5f, 1250 );
		while( WaitTime( 2.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		Jinushi.Show( 0.5f, 1250 );
		while( WaitTime( 4.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		Jinushi.Hide( 0.5f, -1250 );
		while( WaitTime( 5.1f ) == true ) {
			yield return null;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		while( WaitTime( 8.1f ) == true ) {
			yield return null;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		while( WaitTime( 10.6f ) == true ) {
			yield return null;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		while( WaitTime( 12.1f ) == true ) {
			yield return null;
		}
		// The logo shows at 12.1 s and is hidden at 16 s, when the first character appears.
		StartCoroutine( mLogo.Show() );
		while( WaitTime( 15.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		// Each character change is framed by a flash: half a second before it, the light runs in
		// eSub mode with FadeIn, and at the change it runs FadeOut in eAdd mode, here at 15.5 s
		// and 16 s.
		mOPCamLight.Show( light_sec, cInter.eInter.eSub );
		mOPFade.FadeIn( 0.5f );
		while( WaitTime( 16f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		mLogo.Hide();
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		mOPFade.FadeOut( 0.5f );
		mOPCamLight.Show( light_sec, cInter.eInter.eAdd );
		// Characters 0 to 9 appear in SelTrain order, each slide lasting until the next cue; for
		// example 16 + 5.5 = 21.5, when character 1 appears.
		SetChara( 0 );
		StartCoroutine( mOPChara.ShowLR( 5.5f ) );
		while( WaitTime( 21.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		SetChara( 1 );
		StartCoroutine( mOPChara.ShowRL( 5.0f, 1 ) );
		while( WaitTime( 26f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		mOPCamLight.Show( light_sec, cInter.eInter.eSub );
		mOPFade.FadeIn( 0.5f );
		while( WaitTime( 26.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		mOPFade.FadeOut( 0.5f );
		mOPCamLight.Show( light_sec, cInter.eInter.eAdd );
		SetChara( 2 );
		StartCoroutine( mOPChara.ShowRL( 5.5f, 1 ) );
		while( WaitTime( 32f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		SetChara( 3 );
		StartCoroutine( mOPChara.ShowLR( 4.5f ) );
		while( WaitTime( 36f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		mOPCamLight.Show( light_sec, cInter.eInter.eSub );
		mOPFade.FadeIn( 0.5f );
		while( WaitTime( 36.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		mOPFade.FadeOut( 0.5f );
		mOPCamLight.Show( light_sec, cInter.eInter.eAdd );
		SetChara( 4 );
		StartCoroutine( mOPChara.ShowRL( 5.5f, 1 ) );
		while( WaitTime( 42f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		SetChara( 5 );
		StartCoroutine( mOPChara.ShowRL( 5f, 1 ) );
		while( WaitTime( 46.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		mOPCamLight.Show( light_sec, cInter.eInter.eSub );
		mOPFade.FadeIn( 0.5f );
		while( WaitTime( 47f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		mOPFade.FadeOut( 0.5f );
		mOPCamLight.Show( light_sec, cInter.eInter.eAdd );
		SetChara( 6 );
		StartCoroutine( mOPChara.ShowLR( 5.5f ) );
		while( WaitTime( 52.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		SetChara( 7 );
		StartCoroutine( mOPChara.ShowLR( 3.5f ) );
		while( WaitTime( 55.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		while( WaitTime( 56f ) == true ) {
			yield return null;
		}
		SetChara( 8 );
		StartCoroutine( mOPChara.ShowLR( 3.5f ) );
		while( WaitTime( 59f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		while( WaitTime( 59.5f ) == true ) {
			yield return null;
		}
		SetChara( 9 );
		StartCoroutine( mOPChara.ShowLR( 4f ) );
		while( WaitTime( 63.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		mOPCamLight.Show( light_sec, cInter.eInter.eSub );
		mOPFade.FadeIn( 0.5f );
		while( WaitTime( 64f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		mOPFade.FadeOut( 0.5f );
		mOPCamLight.Show( light_sec, cInter.eInter.eAdd );
		// The staff groups replace one another at 64, 69.1, 74.5 and 80 s, and the last group is
		// hidden at 85.5 s.
		Staff0Tree.SetActive( true );
		while( WaitTime( 69.1f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		Staff0Tree.SetActive( false );
		Staff1Tree.SetActive( true );
		while( WaitTime( 74.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		Staff1Tree.SetActive( false );
		Music0Tree.SetActive( true );
		while( WaitTime( 80f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		Music0Tree.SetActive( false );
		OPTeamaTree.SetActive( true );
		// The far plane goes to 1200 for the final part; Logo sets it back to 200.
		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SetFar( 1200f );
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		while( WaitTime( 81.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		while( WaitTime( 83f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		// At 83 s the normal night sky, black fog and mYakei return, and the particles stop.
		RenderSettings.skybox = NormSkyBoxMat;
		RenderSettings.fogColor = Color.black;
		SingletonMonoBehaviour<cGameMgr>.Instance.SetFog();
		if( SingletonMonoBehaviour<cGameMgr>.Instance.mYakei != null ) {
			SingletonMonoBehaviour<cGameMgr>.Instance.mYakei.gameObject.SetActive( true );
		}
		OPParticle.Stop();
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		while( WaitTime( 84f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		while( WaitTime( 85.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		OPTeamaTree.SetActive( false );
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		while( WaitTime( 87f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		while( WaitTime( 90.5f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}

		mOPCamLight.Show( light_sec, cInter.eInter.eSub );
		mOPFade.FadeIn( 0.5f );
		while( WaitTime( 91f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.InqWait = true;
		mOPFade.FadeOut( 0.5f );
		mOPCamLight.Show( light_sec, cInter.eInter.eAdd );
		// At 91 s LineWork.Per is zeroed and the circle logo shows; at 96 s the screen fades to
		// black over 1.5 s, and Logo starts at 98 s.
		SingletonMonoBehaviour<cGameMgr>.Instance.mLineWork.Per = 0f;
		CircleLogo.gameObject.SetActive( true );
		while( WaitTime( 96f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		mOPFade.NormFadeIn( 1.5f, Color.black );
		while( WaitTime( 98f ) == true ) {
			yield return null;
		}
		if( ChkToLogo() == true ) {
			yield break;
		}
		// Reaching the end without a skip enters Logo here, with Mode still at 1.
		yield return StartCoroutine( Logo() );
	}

	/// <summary>
	/// 　ロゴ画面.
	/// </summary>
	IEnumerator Logo() {
		// Entered either from the end of _OP or from ChkToLogo after a skip; it resets the scene
		// to the red sky with everything hidden and swaps TrainScript for TrainEndScript.
		SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SetFar( 200f );
		SetRedSky();
		InitObject();
		TrainScript.End();
		TrainEndScript.StartScript();
		yield return null;
		// Mode 2 makes ChkToLogo return true, so any _OP loop still running stops, and OnSkip now
		// calls ToMenu.
		Mode = 2;
		mOPFade.NormFadeOut( 1f );
		StartCoroutine( mLogo.Show() );
		// The screen stays up for the length of the title-call voice but never less than 10 s: a
		// 12.3 s voice gives 12.3, while a 6 s voice or no voice gives 10.
		float wait_time = 10f;
		if( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCallVo != null ) {
			SingletonMonoBehaviour<cGameMgr>.Instance.PlaySysSE( SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCallVo );
			wait_time = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCallVo.length;
		}
		if( wait_time < 10f ) {
			wait_time = 10f;
		}
		// Real time is used, so Time.timeScale does not stretch this wait.
		float r = Time.realtimeSinceStartup;
		while( ( Time.realtimeSinceStartup - r ) < wait_time ) {
			if( ChkToMenu() == true ) {
				yield break;
			}
			yield return null;
		}
		// Mode 3 makes ChkToMenu report true; after a 1.5 s fade to black and 2 s of real time,
		// the opening restarts from the caution screen.
		Mode = 3;
		mOPFade.NormFadeIn( 1.5f, Color.black );
		r = Time.realtimeSinceStartup;
		while( ( Time.realtimeSinceStartup - r ) < 2f ) {
			yield return null;
		}
		ReStart();
		mOPFade.NormFadeOut( 0f );
	}

	/// <summary>
	/// 　再生チェック.
	/// </summary>
	/// <returns><c>true</c>, if time was waited, <c>false</c> otherwise.</returns>
	/// <param name="t">T.</param>
	bool WaitTime( float t ) {
		// Returns true while the caller should keep waiting. With the music stopped it returns
		// false, so no loop hangs. For t = 2, a playback time of 1.4 gives true and 2.0 gives
		// false. It also calls ChkToLogo every frame, which is how a finished skip fade starts
		// Logo; after that it returns true until the music stops.
		if( mPlayer.Loop_Player.isPlaying == false ) {
			return false;
		}
		if( ChkToLogo() == true ) {
			return true;
		}
		return mPlayer.Loop_Player.time < t;
	}

	/// <summary>
	/// ロゴへの移行チェック.
	/// </summary>
	/// <returns><c>true</c>, if to main was chked, <c>false</c> otherwise.</returns>
	bool ChkToLogo() {
		// Modes 12 and 2 mean the logo stage has begun, either from a skip or from the end of the
		// credits.
		if( ( Mode == 12 ) || ( Mode == 2 ) ) {
			return true;
		}
		// Mode is set to 12 before Logo starts, so later calls return true at the first test and
		// Logo starts only once per skip.
		if( Mode == 11 ) {
			if( mOPFade.IsFadeComp() == true ) {
				Mode = 12;
				mOPChara.ToHide();
				StartCoroutine( Logo() );
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// メニューへの移行チェック.
	/// </summary>
	/// <returns><c>true</c>, if menu was chked, <c>false</c> otherwise.</returns>
	bool ChkToMenu() {
		// Works like ChkToLogo for the logo screen: Mode 3 or 22 means the logo stage is over, and
		// Mode 21 with a finished fade moves to 22 and calls Menu.
		if( ( Mode == 22 ) || ( Mode == 3 ) ) {
			return true;
		}
		if( Mode == 21 ) {
			if( mOPFade.IsFadeComp() == true ) {
				Mode = 22;
				Menu();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 　メニュー.
	/// </summary>
	void Menu() {
		// This is the same restart as at the end of Logo: the sequence begins again and the fade
		// is cleared at once.
		ReStart();
		mOPFade.NormFadeOut( 0f );
	}

	/// <summary>
	/// 　Remove.
	/// </summary>
	public void Remove() {
		// Releases what the opening loaded: the music, the caution voice, the light and particle
		// objects (destroyed immediately, not at frame end), each train row's own resources, and
		// the op bundle, which MaterialMgr removes and the Loader unloads. The title-call voice
		// and the titlecall bundle stay on SoundMgr.
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveBGM( OPBGM );
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveAudioClip( CautionVo );
		if( mOPCamLight != null) {
			DestroyImmediate( mOPCamLight.gameObject );
		}
		DestroyImmediate( OPParticle.gameObject );
		for( int index = 0; index < mOPTrainData.Count; index++ ) {
			mOPTrainData[ index ].Remove();
			// Each entry is nulled before Clear, so no row stays referenced after its Remove.
			mOPTrainData[ index ] = null;
		}
		mOPTrainData.Clear();
		SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveAssetBundle( "op" );
		SingletonMonoBehaviour<cGameMgr>.Instance.Loader.UnloadAssetBundle( "op" );
	}
}
