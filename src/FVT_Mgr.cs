/*
 * Reads the cut-in table, optionally overlays mod text, loads face sprites and voice clips for a
 * requested set of cut-ins, and builds one FVT per number from a hidden template. Create must run
 * first, since it builds the template and fills mFVTData, which LoadFVT and AddFVT search. Callers
 * then start, stop and poll cut-ins by number; StartFVT hands the text to the shared message
 * window, and IsStop waits on both the voice and that window. Remove, also run on destroy,
 * destroys the cut-ins and unloads the asset bundles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class FVT_Mgr : ClassBase
{
	public List< FVT > FVTList = new List< FVT >();
	public MsgWnd mMsgWnd;



	/// <summary>
	/// Each flag is a separate bit so several can be held together in FVT.m_FTV_Flg.
	/// </summary>
	public const ulong FTV_FLG_NONE = 0x0000000000000000;
	
	public const ulong FTV_FLG_START = 0x0000000000000001;
	
	public const ulong FTV_FLG_END = 0x0000000000000002;
	
	public const ulong FTV_FLG_END_WAIT = 0x0000000000000004;
	
	public const ulong FTV_FLG_INHERIT_WAIT = 0x0000000000000008;
	
	public const ulong FTV_FLG_INHERIT = 0x0000000000000010;
	
	
	
	public const ulong FTV_FLG_SHAKE = 0x0000000000000020;
	
	public const ulong FTV_FLG_TIMESCALE = 0x0000000000000040;
	

	public List< int > debug_fvt_list = new List< int >();
	public FVT mFVT;

	[Button("DebugLoadStart", "読込開始")]
	public int loadstart;
	
	void DebugLoadStart()
	{
		StartCoroutine( _DebugLoadStart() );
	}
	IEnumerator _DebugLoadStart()
	{
		yield return StartCoroutine( LoadFVT( debug_fvt_list ) );
	}	
	
	public FVT OldFVT;
	public int debug_fvt_no;

	[Button("DebugStart", "カットイン")]
	public int debugstart;
	
	/// <summary>
	/// Adds the debug number at depth 30 and starts it after OldFVT over 0.5 s.
	/// </summary>
	void DebugStart()
	{
		AddFVT( 0, debug_fvt_no );	
		StartFVT( debug_fvt_no, 0.5f, OldFVT );
	}
	
	[Button("DebugEnd", "消去")]
	public int debugend;

	/// <summary>
	/// Starts a 0.5 s exit on every active cut-in and hides the message window.
	/// </summary>
	void DebugEnd()
	{
		for( int i = 0 ; i < FVTList.Count ; i++ )
		{
			if( FVTList[ i ].gameObject.activeSelf )
			{
				FVTList[ i ].EndFVT( false, 0.5f );
			}
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Hide();
	}
		
		

	public FVTData[] mFVTData;
	/// <summary>
	/// Linear search returning the first row with that number, or null; OpenFVT must already have
	/// filled mFVTData.
	/// </summary>
	FVTData SearchFVTData( int fvt_no )
	{
		for( int i = 0 ; i < mFVTData.Length ; i++ )
		{
			if( mFVTData[ i ].FVTNo == fvt_no )
			{
				return mFVTData[ i ];
			}
		}	
		return ( null );
	}

	public List< FVTSprite > FaceSprite = new List< FVTSprite >();
	/// <summary>
	/// LoadFVT adds one entry per requested cut-in, so a face can be listed several times and the
	/// first match wins; entries for negative face numbers hold no sprite.
	/// </summary>
	Sprite SearchFaceSprite( int face_no )
	{
		for( int i = 0 ; i < FaceSprite.Count ; i++ )
		{
			if( FaceSprite[ i ].FaceNo == face_no )
			{
				return FaceSprite[ i ].SP;
			}
		}
		return ( null );
		
	}
	/// <summary>
	/// Destroys each loaded sprite before emptying the list.
	/// </summary>
	void ClearFace()
	{
		for( int i = 0 ; i < FaceSprite.Count ; i++ )
		{
			if( FaceSprite[ i ] != null )
			{
				DestroyImmediate( FaceSprite[ i ].SP );
				FaceSprite[ i ] = null;
			}	
		}	
		FaceSprite.Clear();
	}

	public List< FVTVoice > VoiceList = new List< FVTVoice >();
	AudioClip SearchVoice( int voice_no )
	{
		for( int i = 0 ; i < VoiceList.Count ; i++ )
		{
			if( VoiceList[ i ].VoiceNo == voice_no )
			{
				return VoiceList[ i ].Vo;
			}
		}
		return ( null );
		
	}
	/// <summary>
	/// Empties the list; the clips themselves are not destroyed here.
	/// </summary>
	void ClearVoice()
	{
		for( int i = 0 ; i < VoiceList.Count ; i++ )
		{
			if( VoiceList[ i ] != null )
			{
				if( VoiceList[ i ].Vo != null )
				{
					VoiceList[ i ] = null;
				}
			}	
		}	
		VoiceList.Clear();
	}



	/// <summary>
	/// Destroys every cut-in object and cached face, then unloads the "face" and "vo" bundles when
	/// the game manager and its loader exist.
	/// </summary>
	public void Remove()
	{
		for( int i = 0 ; i < FVTList.Count ; i++ )
		{
			if( FVTList[ i ] != null )
			{
				FVTList[ i ].Remove();
				DestroyImmediate( FVTList[ i ].gameObject );
				FVTList[ i ] = null;
			}
		}	
		FVTList.Clear();
		
		ClearFace();
		ClearVoice();

		if( SingletonMonoBehaviour<cGameMgr>.Instance != null )
		{
			if( SingletonMonoBehaviour<cGameMgr>.Instance.Loader != null )
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.Loader.UnloadAssetBundle( "face" );
				SingletonMonoBehaviour<cGameMgr>.Instance.Loader.UnloadAssetBundle( "vo" );
			}
		}

	}
	
	void OnDestroy()
	{
		Remove();
	}



	/// <summary>
	/// Coroutine. Clears cached faces, then per requested cut-in loads its face sprite (face 7
	/// gives "face007") from the bundle, or directly when the bundle is absent, and its voice ("vo"
	/// plus three digits) only from the bundle. Whenever more than 0.016 s has passed since the
	/// last yield it waits a frame, spreading the work. Bundles are unloaded with false, keeping
	/// loaded assets, before the cut-ins are created.
	/// </summary>
	public IEnumerator LoadFVT( List< int > fvt_list )
	{
		float load_time = Time.realtimeSinceStartup;
		
		ClearFace();
		
		if( fvt_list.Count <= 0 )
		{
			yield break;
		}

		AssetBundle face_asset = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle( "face" );
		AssetBundle vo_asset	= SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle( "vo" );
	
		for( int i = 0 ; i < fvt_list.Count ; i++ )
		{
			FVTData fvt_data = SearchFVTData( fvt_list[ i ] );
			if( fvt_data == null )
			{
				Debug.LogError( "fvt_data null!! " + fvt_list[ i ] );
				continue;	
			}
	
			FVTSprite fvt_sp = new FVTSprite();
			fvt_sp.FaceNo = fvt_data.FaceNo;
			if( fvt_data.FaceNo >= 0 )
			{
				if( face_asset != null )
				{
					fvt_sp.SP = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite( face_asset, "face" + fvt_data.FaceNo.ToString( "D3" ), FilterMode.Bilinear );
				}
				else
				{
					fvt_sp.SP = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite_Direct( "face", "face" + fvt_data.FaceNo.ToString( "D3" ), FilterMode.Bilinear );
				}
			}
			FaceSprite.Add( fvt_sp );
			
			if( Time.realtimeSinceStartup - load_time > 0.016f  )
			{
				yield return null;
				load_time = Time.realtimeSinceStartup;
			}
			
			FVTVoice fvt_vo = new FVTVoice();
			fvt_vo.VoiceNo = fvt_data.VoiceNo;
			// A voice entry is added only for a non-negative number with the bundle present, while
			// face entries are always added.
			if( fvt_vo.VoiceNo >= 0 )
			{
				if( vo_asset != null )
				{
					fvt_vo.Vo = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadAudioClip( vo_asset, "vo" + fvt_data.VoiceNo.ToString( "D3" ) );
					VoiceList.Add( fvt_vo );
				}
			}
			
			if( Time.realtimeSinceStartup - load_time > 0.016f  )
			{
				yield return null;
				load_time = Time.realtimeSinceStartup;
			}
		}
		
		if( face_asset != null )
		{
			face_asset.Unload( false );
		}
		if( vo_asset != null )
		{
			vo_asset.Unload( false );
		}
		
		for( int i = 0 ; i < fvt_list.Count ; i++ )
		{
			AddFVT( i, fvt_list[ i ] );
			if( Time.realtimeSinceStartup - load_time > 0.016f  )
			{
				yield return null;
				load_time = Time.realtimeSinceStartup;
			}
		}

	}
	

	/// <summary>
	/// Does nothing when the number already has a cut-in, so repeated loading creates no
	/// duplicates. Depth is 30 plus index, so index 2 gives 32 and later list positions get larger
	/// depths.
	/// </summary>
	public void AddFVT( int index, int fvt_no )
	{
		if( SearchFVT( fvt_no ) != null )
		{
			return;
		}
		FVTData fvt_data = SearchFVTData( fvt_no );
		
		if( fvt_data == null )
		{
			Debug.LogError( "fvt_data null!! " + fvt_no );
			return;
		}
		
		FVT fvt = CreateFVT();
		fvt.Create( fvt_data, SearchFaceSprite( fvt_data.FaceNo ), SearchVoice( fvt_data.VoiceNo ) );
		fvt.FaceTex.depth = 30 + index;
		FVTList.Add( fvt );
		
	}
	/// <summary>
	/// Negative numbers always give null, which StartFVT(int, int) uses for no predecessor.
	/// </summary>
	public FVT SearchFVT( int fvt_no )
	{
		if( fvt_no < 0 )
		{
			return ( null );	
		}
		for( int i = 0 ; i < FVTList.Count ; i++ )
		{
			if( FVTList[ i ].FvtNo == fvt_no )
			{
				return FVTList[ i ];
			}
		}
		return ( null );
	}
	
	/// <summary>
	/// Fixed 0.5 s entry; a prev_no below 0 or not found starts without takeover.
	/// </summary>
	public void StartFVT( int fvt_no, int prev_no )
	{
		FVT prev = SearchFVT( prev_no );
		StartFVT( fvt_no, 0.5f, prev );
	}
	

	
	/// <summary>
	/// A negative fvt_no applies with no exit time to every started, not yet ended cut-in: flg true
	/// leaves them visible waiting for inheritance, false hides them at once. A single number gets
	/// a 0.5 s exit instead.
	/// </summary>
	public void StopFVT( int fvt_no, bool flg )
	{
		if( fvt_no < 0 )
		{
			for( int i = 0 ; i < FVTList.Count ; i++ )
			{
				if( FVTList[ i ].ChkFlg( FTV_FLG_START ) && !FVTList[ i ].ChkFlg( FTV_FLG_END ) )
				{
					FVTList[ i ].EndFVT( flg, 0.0f );	
				}
			}	
			return;
		}
		FVT fvt = SearchFVT( fvt_no );
		if( fvt == null )
		{
			Debug.LogError( "StopFVT!!" );
			return;
		}
		fvt.EndFVT( flg, 0.5f );

	}
	
	/// <summary>
	/// Meant for polling: false while the voice plays; true when there is no text; with text and
	/// the window hidden it shows the window and returns false; after that it returns the window's
	/// IsEnd. The number must name an added cut-in.
	/// </summary>
	public bool IsStop( int fvt_no )
	{
		FVT fvt = SearchFVT( fvt_no );
		if( !fvt.ChkFlg( FTV_FLG_START ) )
		{
			Debug.LogError( fvt.FvtNo + " NoStart" );
			return false;
		}
		if( fvt.IsPlayVoice() )
		{
			return false;
		}
		if( fvt.Msg == null || fvt.Msg.Length <= 0)
		{
			return true;	
		}
		if( mMsgWnd.ShowFlg == false )
		{
			mMsgWnd.Show();
			return false;
		}
		return mMsgWnd.IsEnd();

	}

	/// <summary>
	/// The window text is set even when the cut-in has none.
	/// </summary>
	void StartFVT( int fvt_no, float cutin_speed, FVT prev )
	{
		FVT fvt = SearchFVT( fvt_no );	
		if( fvt == null )
		{
			Debug.LogError( "FVT Null!!" + fvt_no  );
			return;
		}
		fvt.StartFVT( cutin_speed, prev );
		
		mMsgWnd.SetMsg( fvt.Msg );
	}

	/// <summary>
	/// Has to be called after StartFVT for that number, because starting clears its flags.
	/// </summary>
	public void SetNoTimeScale( int fvt_no )
	{
		FVT fvt = SearchFVT( fvt_no );	
		if( fvt == null )
		{
			Debug.LogError( "FVT Null!!" + fvt_no  );
			return;
		}
		fvt.SetNoTimeScale();
	}
	
	public enum _eFVT
	{
		Norm,
		
		Shake,
		
		Btm,
		
		Btm_Left,
	}

	
	/// <summary>
	/// Builds the hidden template once, then reads the base table and, when mods are used, the mod
	/// text; OpenModFVT only edits rows that OpenFVT created, so the order matters.
	/// </summary>
	public void Create( cGameMgr mgr )
	{
		mMsgWnd = SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd;
			
		if( mFVT == null )
		{
			mFVT = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject( "Prefab/FVT" ).GetComponent< FVT >();
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, mFVT.transform);
			mFVT.gameObject.SetActive(false);
		}
				
		OpenFVT();	
		if( SingletonMonoBehaviour<cGameMgr>.Instance.IsUseMod )
		{
			OpenModFVT();
		}
		
	}
	
	FVT CreateFVT()
	{
		FVT ftv = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<FVT>( mFVT );
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(transform, ftv.transform);
		return ( ftv );
	}


	public void UpdateFVT(float t)
	{
		for( int i = 0 ; i < FVTList.Count ; i++ )
		{
			if( FVTList[ i ] != null )
			{
				if( FVTList[ i ].gameObject.activeSelf )
				{		
					FVTList[ i ].UpdateFVT(t);
				}
			}	
		}
	}
	
	/// <summary>
	/// Layout: a line containing "fvt_cnt:" whose second field is the row count, then that many
	/// rows of number, face, r.x, r.y, r.width, r.height, and optional effect, voice and text.
	/// </summary>
	public void OpenFVT()
	{
		string tblBuffer = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString( "fvt", "fvt_data" );
		
		string[] sTbl = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTblLine(tblBuffer);
		
		int index_cnt = -1;
		for( int i = 0 ; i < sTbl.Length ; i++ )
		{
			if( sTbl[ i ].Contains( "fvt_cnt:" ) )
			{
				index_cnt = i;
				break;	
			}
		}	
		
		
		int cnt = int.Parse( SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(sTbl[index_cnt])[1] );
		// The count should equal the line count minus the header line; a mismatch is only logged.
		if( cnt != ( sTbl.Length - 1 ) )
		{
			Debug.LogError( "fvt_cnt:" + cnt + "line:" + ( sTbl.Length - 1 ) );
		}
		
		mFVTData = new FVTData[ cnt ];
		int j = 0;
		
		for( int i = 0 ; i < cnt ; i++ )
		{	
			j = 0;
			mFVTData[ i ] = new FVTData();
			string[] tbl = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(sTbl[index_cnt + 1 + i]);
			mFVTData[ i ].FVTNo = int.Parse( tbl[ j++ ] );
			mFVTData[ i ].FaceNo = int.Parse( tbl[ j++ ] );
			mFVTData[ i ].r.x = float.Parse( tbl[ j++ ] );
			mFVTData[ i ].r.y = float.Parse( tbl[ j++ ] );
			mFVTData[ i ].r.width = float.Parse( tbl[ j++ ] );
			mFVTData[ i ].r.height = float.Parse( tbl[ j++ ] );

			// A missing effect is logged and stays 0; a missing voice becomes -1; "<BR>" in the
			// text becomes a newline. A parse error skips the rest of that row's optional fields,
			// which keep their defaults.
			try
			{
				if( tbl.Length > j )
				{
					mFVTData[ i ].Effect = int.Parse( tbl[ j++ ] );
				}
				else
				{
					Debug.LogError( i + "Err" );
				}
				if( tbl.Length > j )
				{
					mFVTData[ i ].VoiceNo = int.Parse( tbl[ j++ ] );
				}
				else
				{
					mFVTData[ i ].VoiceNo = -1;
				}
				if( tbl.Length > j )
				{
					mFVTData[ i ].Str = tbl[ j++ ];	
					mFVTData[ i ].Str = mFVTData[ i ].Str.Replace( "<BR>", "\n" );
				}
			}
			catch
			{
				Debug.LogError( i + "Err" );
			}
		}
				
	}
	
	/// <summary>
	/// Each mod row holds a cut-in number and replacement text; numbers not in the base table are
	/// ignored, and any exception while reading is reported through cGameMgr.SetMsg.
	/// </summary>
	public void OpenModFVT()
	{
		try
		{
			string tblBuffer = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadString( "mod", "fvt_data" );

			string[] sTbl = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTblLine(tblBuffer);
			
			int index_cnt = -1;
			for( int i = 0 ; i < sTbl.Length ; i++ )
			{
				if( sTbl[ i ].Contains( "fvt_cnt:" ) )
				{
					index_cnt = i;
					break;	
				}
			}	
			
			
			int cnt = int.Parse( SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(sTbl[index_cnt])[1] );
			if( cnt != ( sTbl.Length - 1 ) )
			{
				Debug.LogError( "fvt_cnt:" + cnt + "line:" + ( sTbl.Length - 1 ) );
			}

			int j = 0;
			
			for( int i = 0 ; i < cnt ; i++ )
			{	
				j = 0;
				string[] tbl = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(sTbl[index_cnt + 1 + i]);
				
				int fvt_no = int.Parse( tbl[ j++ ] );
				FVTData fvt_data = SearchFVTData( fvt_no );
				if( fvt_data != null )
				{
					if( tbl.Length > j )
					{
						fvt_data.Str = null;
						fvt_data.Str = tbl[ j++ ];	
						fvt_data.Str = fvt_data.Str.Replace( "<BR>", "\n" );					
					}
				}
			}
		}
		catch
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg( Define.eSysMsgType.MenuMsg, 204 );
		}
				
	}

}
