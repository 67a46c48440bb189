/*
 * Lets the player preview and pick a track from the cGameMgr music list. Create adds a row for
 * each entry whose MusicType fits an enabled flag: Menu with IsMenu, types below Menu with IsBtl,
 * or Other with IsOther. Show resets SelectIndex to 10000, and OnSelect or a return closes the
 * window through CloseCB. Previews load asynchronously: LoadStartBGM subscribes LoadEndBGM to
 * LoadBGMComp, and LoadEndBGM unsubscribes, checks the result, and plays it while the spectrum
 * display follows.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicSelWnd : UIInputTree {
	public UILabel			WndLabel;
    public UI_OverBtn       CloseBtn;
	public UI_OverBtn		MoreMusicBtn;
	public UIGrid			mGrid;
	public UIScrollView		mScroll;

	public FileCheker		mFileCheker;

	public MusicInfoEntity				MusicInfoPrefab;
	public List<MusicInfoEntity>		mMusicInfoList	= new List<MusicInfoEntity>();

	public int				SelectIndex;
	public SimpleSpectrum	mSimpleSpectrum;

	BGMPlayer				Player;
	/// <summary>
	/// Player and ChkBGM hold the current preview's player and clip; ChkBGM is released on the next
	/// successful load or in Remove.
	/// </summary>
	BGM						ChkBGM;
	public AudioClip		Hone;
	MenuSceneMgr			mMenuSceneMgr;

	public void Awake() {
		CloseBtn.HoverChkPressEvent	= OnClose;
		MoreMusicBtn.HoverChkPressEvent		= OnMusic;
    }

	/// <summary>
	/// Destroys each row and the hidden template, then releases the preview clip; after this,
	/// Create can build the list again.
	/// </summary>
	override public void Remove() {
		base.Remove();
		for ( int i = 0 ; i < mMusicInfoList.Count ; i++ ) {
			if ( mMusicInfoList[ i ] != null ) {
				DestroyImmediate( mMusicInfoList[ i ].gameObject );
				mMusicInfoList[ i ] = null;
			}
		}
		mMusicInfoList.Clear();
		if ( MusicInfoPrefab != null ) DestroyImmediate( MusicInfoPrefab.gameObject );
		MusicInfoPrefab = null;
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveBGM( ChkBGM );
	}

	public void Create( MenuSceneMgr _mgr, bool IsMenu, bool IsBtl, bool IsOther ) {
		// The template doubles as a built marker, so a second Create does nothing.
		if ( MusicInfoPrefab != null ) {
			return;
		}
		mMenuSceneMgr	= _mgr;
		MusicInfoPrefab	= SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject( "prefab/MusicInfoEntity", mScroll.transform ).GetComponent<MusicInfoEntity>();
		MusicInfoPrefab.gameObject.SetActive( false );
		for ( int i = 0 ; i < SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList.Count ; i++ ) {
			MusicInfoEntity newBtn = null;
			if ( SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList[ i ].MusicType == Define.MusicType.Menu &&
				 IsMenu == true ) {
					newBtn	= SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<MusicInfoEntity>( MusicInfoPrefab );
			}
			if ( SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList[ i ].MusicType < Define.MusicType.Menu &&
				 IsBtl == true ) {
					newBtn	= SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<MusicInfoEntity>( MusicInfoPrefab );
			}
			if ( SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList[ i ].MusicType == Define.MusicType.Other &&
				 IsOther == true ) {
					newBtn	= SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<MusicInfoEntity>( MusicInfoPrefab );
			}
			if ( newBtn != null ) {
				SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform( mGrid.transform, newBtn.transform );
				newBtn.Create( i, this );
				newBtn.gameObject.SetActive( true );
				mMusicInfoList.Add( newBtn );
			}
		}
		ChangeLanguage();
		mGrid.Reposition();
	}

	public void ChangeLanguage() {
		WndLabel.text			= SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString( 2, 21 );
		CloseBtn.BtnLabel.text	= SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString( 2, 13 );
		MoreMusicBtn.BtnLabel.text	= SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString( 2, 44 );

		for ( int i = 0 ; i < mMusicInfoList.Count ; i++ ) {
			mMusicInfoList[ i ].ChangeLanguage();
		}
	}

	System.Action	CloseCB;
	public void Show( System.Action close_cb ) {
		SelectIndex	= 10000;
		CloseCB		= close_cb;
		gameObject.SetActive( true );
		mScroll.ResetPosition();
		for ( int i = 0 ; i < mMusicInfoList.Count ; i++ ) {
			mMusicInfoList[ i ].Show();
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIOpen();
	}

	/// <summary>
	/// Keeps the previous request in old_info, so a failed load can fall back to it and a
	/// successful one can stop its player.
	/// </summary>
	void LoadStartBGM( MusicInfoEntity p ) {
		SingletonMonoBehaviour<cGameMgr>.Instance.mFade.ShowLoading();
		old_info			= load_wait_music;
		load_wait_music		= p;
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp 	+= LoadEndBGM;
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadStartAsyncBGM( p.mTbl.FileName );
	}

	MusicInfoEntity		load_wait_music;
	MusicInfoEntity		old_info;
	void LoadEndBGM( string bgm_name, BGM bgm ) {
		SingletonMonoBehaviour<cGameMgr>.Instance.mLoadingBar.Hide();
		SingletonMonoBehaviour<cGameMgr>.Instance.mFade.HideLoading();
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp	-= LoadEndBGM;
		if ( load_wait_music == null ) {
			Debug.LogError( "No Wait!!" );
			LoadFiald();
			return;
		}
		// A completion for a different file than the one requested is rejected.
		if ( load_wait_music.mTbl.FileName.CompareTo( bgm_name ) != 0 ) {
			Debug.LogError( "Not BGM " + bgm_name );
			LoadFiald();
			return;
		}
		if ( bgm == null || bgm.loop == null ) {
			Debug.LogError( "No BGM " + bgm_name );
			LoadFiald();
			return;
		}

		if ( old_info != null ) {
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.StopBGM( old_info.Index, 0 );
		}
		if ( ChkBGM != null ) {
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveBGM( ChkBGM );
		}
		ChkBGM				= bgm;
		// Exceptions while starting playback or wiring the spectrum are caught and ignored; ChkBGM
		// already holds the clip.
		try {
			Player		= SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.PlayBGM( load_wait_music.Index, ChkBGM, true, 100, -1 );
			mSimpleSpectrum.audioSource	= Player.Loop_Player;
			mSimpleSpectrum.RebuildSpectrum();
		} catch {}
	}

	/// <summary>
	/// Restores the previous pending row and shows system message 204.
	/// </summary>
	void LoadFiald() {
		load_wait_music		= old_info;
		SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg( Define.eSysMsgType.MenuMsg, 204 );
	}

	/// <summary>
	/// Ignored while the loader is busy. A row that already has a stopped player restarts with
	/// ChkBGM without loading. Otherwise a load starts, and ChangeBGMVol gets 0 here and 1.0 in
	/// OnClose.
	/// </summary>
	public void OnPlay( MusicInfoEntity p ) {
		if ( SingletonMonoBehaviour<cGameMgr>.Instance.Loader.IsLoad == true ) {
			return;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		BGMPlayer player	= SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.ChkPlayer( p.Index );
		if ( player != null ) {
			if ( player.IsPlay() == true ) {
				return;
			}
			// ストップするとロードしなくていい
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.PlayBGM( p.Index, ChkBGM, true, 100, -1 );
			return;
		}

		LoadStartBGM( p );
		SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.ChangeBGMVol( 5000, 0, 0.5f );
	}

	public void OnSelect( MusicInfoEntity p ) {
		if ( SingletonMonoBehaviour<cGameMgr>.Instance.Loader.IsLoad == true ) {
			return;
		}
		SelectIndex	= p.Index;
		OnClose();
	}
	/// <summary>
	/// A child input tree handles the return first; otherwise the window closes.
	/// </summary>
	public override bool OnReturn() {
		if ( ChildTree != null ) {
			return ChildTree.OnReturn();
		}
		OnClose();
		return true;
	}

	/// <summary>
	/// Stops the pending preview with a 0.5 time, then runs _OnClose after 0.1 through
	/// UIBlockedCall. CloseCB must have been set by Show, since _OnClose calls it directly.
	/// </summary>
	void OnClose() {
		if ( SingletonMonoBehaviour<cGameMgr>.Instance.Loader.IsLoad == true ) {
			return;
		}
		if ( load_wait_music != null ) {
			SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.StopBGM( load_wait_music.Index, 0.5f );
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.ChangeBGMVol( 5000, 1.0f, 0.5f );
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall( 0.1f, _OnClose );
	}

	void _OnClose() {
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIClose();
		CloseCB();
		gameObject.SetActive( false );
	}

	void OnMusic() {
		if ( SingletonMonoBehaviour<cGameMgr>.Instance.Loader.IsLoad == true ) {
			return;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
		SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall( 0.1f, _OnMusic );
	}

	/// <summary>
	/// When OpenFolder returns true, plays Hone and shows message 205. Each row then rechecks
	/// whether its entry is open.
	/// </summary>
	void _OnMusic() {
		if ( mFileCheker.OpenFolder() == true ) {
			SingletonMonoBehaviour<cGameMgr>.Instance.PlaySysSE( Hone );
			SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg( Define.eSysMsgType.MenuMsg, 205 );
		}
		for ( int i = 0 ; i < mMusicInfoList.Count ; i++ ) {
			mMusicInfoList[ i ].UpdateBlock();
		}
	}
}
