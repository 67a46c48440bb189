/*
 * Downloads a file from a fixed base address plus the given path, one request at a time: a queued
 * coroutine waits each frame until LoadingFlg clears, then sets it. LoadProgress follows the
 * download, and on finish LoadComp receives the WWW and the path, while an error passes its text
 * to Err. Both callbacks are optional.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// バージョンチェック用
//-----------------------------------------------
public class LoadURL : MonoBehaviour {
    public bool LoadingFlg;                     // ロード中フラグ
    public float LoadProgress;                  // ロードの進行状況

    public LoadCompCallBack LoadComp;           //!< ロードが終わった場合のコールバック
    public ErrCallBack      Err;                //!< ロード時エラーになった場合のコールバック

    /// @brief ロードする
    public void Load( string data_path ) {
        StartCoroutine( _Load( data_path ) );
    }

    IEnumerator _Load( string data_path ) {
        while( LoadingFlg ){
            yield return null;
        }
        LoadingFlg = true;

        // The path is appended exactly as given, without escaping.
        WWW www = new WWW( "http://www.gamedata.example/d5/" + data_path );
        while( www.isDone == false ) {
            if( www.error != null ) {
                LoadingFlg = false;
                if(Err != null ){
                    Err( www.error );
                }
                yield break;
            }
            LoadProgress = www.progress;
            yield return null;
        }
        LoadProgress = 1;

        if(LoadComp != null ){
            LoadComp( www , data_path );
        }

        LoadingFlg = false;
    }
    
    /// @brief ロードが終わった場合のコールバック
    public delegate void LoadCompCallBack( WWW www ,string file_name );
    
    /// @brief ロードが失敗した場合のコールバック
    public delegate void ErrCallBack( string str = null );
}
