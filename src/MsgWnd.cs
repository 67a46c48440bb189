/*
 * Reveals text in a UILabel one character per ShowWait seconds and stops at the command that ends
 * each chunk. SetMsg resets through Init, and CopyStr asks Tag.ChkStr to append the next chunk of
 * MsgAll to mMsg, reporting the closing command through mTagCmd. Sync is called each frame with
 * elapsed time. It widens the shown prefix, runs the command once the chunk is fully shown, then
 * either loads the next chunk or returns true.
 */
using UnityEngine;

/// <summary>
/// Filled by Tag.ChkStr: Put is the code of the command ending a chunk, and Param and FParam are
/// its arguments.
/// </summary>
public class TagCmd {
	public string		DstStr;
	public int			Put;
	public int			Param;
	public float		FParam;

	public void Init() {
		DstStr	= "";
		Put		= 0;
		Param	= 0;
		FParam	= 0.0f;
	}
}

public class MsgWnd : ClassBase {
	public float		ShowWait	= 0.017f;
	public UI2DSprite	BG;
	public GameObject	MsgOffset;
	public UILabel		MsgText;
	public GameObject	FVTTree;

	public MsgWnd_Over	mOver;

	cInter			FontDrawY	= new cInter();

	/// <summary>
	/// BR_Size is the y step per line in AddPosY, and a page break scrolls PageShowFont + 1 of
	/// these steps.
	/// </summary>
	public int		BR_Size			= 46;
	public int		PageShowFont	= 3;

	public void SetOver( MsgWnd_Over p ) {
		mOver = p;
		if ( mOver != null ) {
			mOver.transform.localPosition = transform.localPosition;
			mOver.gameObject.SetActive( ShowFlg );
		}
	}
	public void SetMenuMode() {
		MsgOffset.transform.localPosition	= new Vector3( 0,0,0 );
		MsgText.pivot						= UIWidget.Pivot.Center;
		MsgText.transform.localPosition		= new Vector3( 0,0,0 );
		MsgOffset.transform.localPosition	= Vector3.zero;
		transform.localPosition				= new Vector3( 0,-440,0 );
		transform.localScale				= Vector3.one;
		Hide();
	}

	public void SetBtlMode() {
		MsgOffset.transform.localPosition	= new Vector3( -590,75,0 );
		MsgText.pivot						= UIWidget.Pivot.TopLeft;
		MsgText.transform.localPosition		= new Vector3( 0,0,0 );
		transform.localPosition				= new Vector3( -350, -440, 0 );
		Hide();
	}

	public string MsgAll = "";
	public string mMsg = "";
	public bool EndFlg;
	public bool ShowFlg;
	public int CopyPos;							// コピー用
	public bool EndPut;
	public int EndCmd;
	public int EndParam;
	public float End_F_Param;
	public int MsgPos;
	public float MsgWait;
	Tag mTag	= new Tag();
	TagCmd mTagCmd	= new TagCmd();
	Vector3 msg_pos	= Vector3.zero;

	public bool Sync( float t ) {
		if ( ShowFlg == false ) {
			return false;
		}
		// 順次アニメ中
		if ( FontDrawY.IsStop() == false ) {
			FontDrawY.UpDate( t );
			msg_pos.y = FontDrawY.Get();
			MsgText.transform.localPosition = msg_pos;
			return false;
		}

		// 描画が終わったけどポーズが残っている時
		if ( MsgPos >= mMsg.Length ) {
			MsgPos	= mMsg.Length;
			if ( EndPut == false ) {
				MsgWait	= 0;
			}
			if ( EndFlg == false ) {
				EndFlg	= true;
			}
		}
		MsgText.text	= mMsg.Substring( 0, MsgPos );
		// A revealed '[' pulls in up to 16 more characters until ']', so a bracketed tag appears
		// in one step rather than letter by letter.
		if ( MsgText.text.Length >= 1 ) {
			if ( MsgText.text[ MsgText.text.Length-1 ] == '[' ) {
				for ( int p = 0 ; p < 16 ; p++ ) {
					MsgPos++;
					MsgText.text	= mMsg.Substring( 0, MsgPos );
					if ( MsgText.text[ MsgText.text.Length-1 ] == ']' ) {
						break;
					}
				}
			}
		}
		if ( EndFlg == true ) {
			if ( EndPut == false ) {
				PutEndCmd();
			}
			// 改行
			if ( EndCmd == 1 ) {
				EndFlg	= false;
				if ( MsgWait > 0.0f ) {
					MsgWait -= t;
					return false;
				}
				CopyStr();
				return false;
			} else {
				// フォント待ち
				if ( EndCmd == 5 ) {
					EndFlg	= false;
					// 読み上げフォント待機状態なら待つ
					if ( IsPlayWait() == true ) {
						if ( VoiceWaitFVT == null ) {
							Debug.LogError( "VoiceWaitFVT Err!!" );
							return false;
						}
						if ( ( Time.realtimeSinceStartup - VoiceWaitFVT.mVoTime ) >= VoiceTime ) {
							SetWaitFlg( false );
						} else {
							return false;
						}
					}
					if ( PlayWaitFlg == true ) {
						return false;
					}
					CopyStr();
					return false;
				}
				// 改ページ
				else if ( EndCmd == 2 ) {
					EndFlg	= false;
					AddPosY( PageShowFont + 1 );
					CopyStr();
					return false;
				}
				// フォントの順次処理終了まで動作を止める
				else if ( EndCmd == 4 ) {
					EndFlg	= false;
					CopyStr();
					return false;
				}
				// テロップキャラ
				else if ( EndCmd == 8 ) {
					EndFlg	= false;
				} else {
					// フォントの順次処理終了まで動作を止める
					if ( EndCmd == 6 ) {
						EndFlg	= false;
						CopyStr();
						return false;
					} else if ( EndCmd == 7 ) {
						EndFlg	= false;
						CopyStr();
						return false;
					}
				}
			}
		}

		if ( MsgWait > 0.0f ) {
			MsgWait -= t;
			return false;
		}

		// 次の行のアニメが終わっていなければ止める
		if ( FontDrawY.IsStop() == false ) {
			return false;
		}
		// 次章の本文
		if ( EndFlg == false ) {
			MsgPos		+= 1;
			MsgWait		= ShowWait;
		}
		return EndFlg;
	}

	/// <summary>
	/// Null or empty input only sets EndFlg after Init. Otherwise the window shows, and the first
	/// character is visible at once.
	/// </summary>
	public void SetMsg( string msg ) {
		Init();
		if ( msg == null ) {
			EndFlg	= true;
			return;
		}
		if ( msg.Length <= 0 ) {
			EndFlg	= true;
			return;
		}
		SetShowFlg( true );
		MsgPos		= 1;
		MsgAll		= msg;
		// 呼び出すたびにチェック文字列を設定しなおす
		CopyStr();
	}

	/// <summary>
	/// Each call appends one chunk and resets EndPut, so Sync runs the new closing command once.
	/// For code 4 the FVT number is stored before enabling the shake, since SetShakeFlg reads
	/// ShakeFTV_No.
	/// </summary>
	void CopyStr() {
		CopyPos		= mTag.ChkStr( MsgAll, ref mMsg, CopyPos, mTagCmd );
		EndPut		= false;
		EndCmd		= mTagCmd.Put;
		EndParam	= mTagCmd.Param;
		End_F_Param	= mTagCmd.FParam;
		if ( EndCmd == 5 ) {
			SetWaitParam( EndParam, End_F_Param );
			SetWaitFlg( true );
		} else if ( EndCmd == 4 ) {
			SetShakeParam( EndParam );
			SetShakeFlg( true );
		} else if ( EndCmd == 2 ) {
			// Pads a page break with blank lines. For example, height 150, fontSize 40 and
			// spacingY 6 give show_y 3, and with PageShowFont 3 that appends 2 newlines.
			int show_y	= MsgText.height / (MsgText.fontSize + MsgText.spacingY );
			int cnt		= ( PageShowFont + 2 ) - show_y;
			for ( int i = 0 ; i < cnt ; i++ ) {
				mMsg	+= "\n";
			}
		}
		MsgText.text	= mMsg.Substring( 0, MsgPos );
		if ( MsgText.text.Length >= 1 ) {
			if ( MsgText.text[ MsgText.text.Length-1 ] == '[' ) {
				for ( int p = 0 ; p < 16 ; p++ ) {
					MsgPos++;
					MsgText.text	= mMsg.Substring( 0, MsgPos );
					if ( MsgText.text[ MsgText.text.Length-1 ] == ']' ) {
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears reveal state, scroll position, any voice wait and any running shake, but leaves
	/// ShowFlg unchanged.
	/// </summary>
	public void Init() {
		EndFlg		= false;
		MsgPos		= 0;
		MsgWait		= 0.0f;
		ShowWait	= 0.017f;

		PlayWaitFlg	= false;
		FontDrawY.Set();
		msg_pos.y = FontDrawY.Get();
		MsgText.transform.localPosition = msg_pos;
		SetWaitFlg( false );
		SetShakeFlg( false );

		CopyPos		= 0;
		mMsg		= "";
		MsgText.text	= "";
		MsgAll		= "";
	}

	public void SetEnd() {
		MsgPos			= mMsg.Length;
		MsgText.text	= mMsg;
	}

	/// <summary>
	/// True only once the chunk end was reached, its command started, and no wait remains.
	/// </summary>
	public bool IsEnd() {
		if ( MsgWait > 0.0f ) {
			return false;
		}
		if ( EndFlg == false ) {
			return false;
		}
		return EndPut;
	}

	public void AddPosY( int cnt ) {
		FontDrawY.AddEnd( cInter.eInter.eAddSub, cnt * BR_Size, 0.3f );
	}

	public void Show() {
		SetShowFlg( true );
	}
	public void Hide() {
		SetShowFlg( false );
	}
	void SetShowFlg( bool f ) {
		ShowFlg = f;
		gameObject.SetActive( ShowFlg );
		if ( mOver != null ) {
			mOver.gameObject.SetActive( ShowFlg );
		}
	}
	public bool IsPlayWait() {
		return PlayWaitFlg;
	}
	public float GetVoiceTime() {
		return VoiceTime;
	}

	public bool PlayWaitFlg;
	FVT VoiceWaitFVT;
	float VoiceTime;

	void SetWaitParam( int fvt_no, float t ) {
		VoiceWaitFVT	= SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.SearchFVT( fvt_no );
		VoiceTime		= t;
	}

	void SetWaitFlg( bool f ) {
		PlayWaitFlg		= f;
		if ( PlayWaitFlg == false ) {
			VoiceWaitFVT	= null;
			VoiceTime		= -1;
		}
	}

	int		ShakeFTV_No = -1;
	bool	ShakeFlg;

	/// <summary>
	/// Switches shaking on the FVT numbered ShakeFTV_No; switching it off also resets that number
	/// to -1.
	/// </summary>
	void SetShakeFlg( bool f ) {
		ShakeFlg	= f;
		var pFVT	= SingletonMonoBehaviour<cGameMgr>.Instance.FVTMgr.SearchFVT( ShakeFTV_No );
		if ( pFVT != null ) {
			pFVT.Shake( ShakeFlg );
		}
		if ( ShakeFlg == false ) {
			ShakeFTV_No = -1;
		}
	}

	public int GetShakeFTVNo() {
		return ShakeFTV_No;
	}
	public bool IsShake() {
		return ShakeFlg;
	}

	void SetShakeParam( int fvt_no ) {
		ShakeFTV_No = fvt_no;
	}

	/// <summary>
	/// For code 1, EndParam becomes the wait in seconds.
	/// </summary>
	void PutEndCmd() {
		EndPut = true;
		// 改行
		if ( EndCmd == 1 ) {
			MsgWait = EndParam;
		}
	}
}
