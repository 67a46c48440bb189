/*
 * One row of the music selection list. Create fills its labels from the cGameMgr music entry at
 * the given index, and the play and select buttons hand this row to the owning MusicSelWnd. The
 * block button is shown while the entry is not open, and pressing it only plays a beep.
 */
using UnityEngine;

public class MusicInfoEntity : MonoBehaviour {
	public UI_OverBtn	PlayBtn;
	public UI_OverBtn	SelectBtn;
    public UILabel      TitleLabel;
    public UILabel      InfoLabel;
	public UI_OverBtn	URLBtn;
	public UI_OverBtn	BlockBtn;

	public int	Index;
	public MusicSelWnd mMusicSelWnd;
	public MusicTbl	mTbl;

	public void Awake() {
		PlayBtn.HoverChkPressEvent		= OnPlay;
		SelectBtn.HoverChkPressEvent	= OnSelect;
		BlockBtn.HoverChkPressEvent		= OnBlock;
	}

	void OnPlay() {
		mMusicSelWnd.OnPlay( this );
	}

	void OnSelect() {
		mMusicSelWnd.OnSelect( this );
	}
	void OnBlock() {
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIBeep();
	}

	public void Show() {
		PlayBtn.Init();
	}

	public void Create( int index, MusicSelWnd p ) {
		Index		= index;
		mMusicSelWnd= p;

		mTbl	= SingletonMonoBehaviour<cGameMgr>.Instance.mMusicList[ Index ];
		TitleLabel.text	= mTbl.Title;
        InfoLabel.text	= mTbl.Info;

		// The URL button appears only for a URL longer than three characters.
		if ( mTbl.URL != null && mTbl.URL.Length > 3 ) {
			URLBtn.gameObject.SetActive( true );
			URLBtn.BtnLabel.text = mTbl.URL;
		} else{
			URLBtn.gameObject.SetActive( false );
		}

		UpdateBlock();
		ChangeLanguage();
		Show();
	}

	public void UpdateBlock() {
		BlockBtn.gameObject.SetActive( mTbl.IsOpenMusic() == false );
	}

	public void ChangeLanguage() {
		SelectBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString( 2, 19 );
	}
}
