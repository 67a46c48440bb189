/*
 * A slot button in the custom music window. Create binds it to one cGameMgr music entry, labels it
 * by story and track, and sends presses to mCustomMusicWnd. UpdateLabel shows the title of the
 * track saved for this slot in SaveMusicList.
 */
using UnityEngine;

public class MusicSelEntity : MonoBehaviour {
	public UI_OverBtn	mBtn;
	public UILabel		mTitle;
	public UI2DSprite	Icon;
	public UI2DSprite	TrainIcon;

	public int			ListIndex;

	MusicTbl			mMusicTbl;
	MenuSceneMgr		mMenuSceneMgr;

	public void Create( int index, MenuSceneMgr _mgr ) {
		ListIndex		= index;
		mMenuSceneMgr	= _mgr;

		mMusicTbl		= SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList[ ListIndex ];
		ChangeLanguage();

		TrainIcon.sprite2D	= mMenuSceneMgr.mBookSelect.MsgOverSprite[ (int)mMusicTbl.Story ];
		TrainIcon.MakePixelPerfect();

		mBtn.HoverChkPressEvent		= OnMusic;
	}

	public void ChangeLanguage() {
		// TrackNo is zero-based, so track 0 shows as BGM 1.
		mTitle.text	=
			SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString( 2, 100 + (int)mMusicTbl.Story ) + " BGM " +
			( mMusicTbl.TrackNo + 1 ).ToString();
	}

	void OnMusic() {
		mMenuSceneMgr.mOptionWnd.mCustomMusicWnd.OnMusic( this );
	}

	public void UpdateLabel() {
		int music	= (int)SingletonMonoBehaviour<cGameMgr>.Instance.SaveMusicList[ ListIndex ];
		// A saved value outside 0 to 9999, such as 10000, falls back to the slot's own title.
		if ( music < 0 || music >= 10000 ) {
			mBtn.BtnLabel.text = mMusicTbl.Title;
			return;
		}
		var tbl = SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList[ music ];
		mBtn.BtnLabel.text = tbl.Title;
	}
}
