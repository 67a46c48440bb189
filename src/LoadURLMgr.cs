/*
 * Queues downloads through one LoadURL component. Each GetFile call starts a coroutine that waits
 * until the current load finishes, then installs its callbacks and starts loading. While a load
 * runs, Update sends its progress to the shared loading bar's sub bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadURLMgr : ClassBase 
{
	public LoadURL mLoadURL = null;

	void Awake()
	{
		if ( mLoadURL == null )
		{
			mLoadURL = gameObject.AddComponent<LoadURL>();
		}
	}

	public void GetFile( string path , LoadURL.LoadCompCallBack callback, LoadURL.ErrCallBack err_callback )
	{
		enabled = true;
		StartCoroutine( AddFile( path , callback , err_callback ) );
	}

	IEnumerator AddFile( string path , LoadURL.LoadCompCallBack callback, LoadURL.ErrCallBack err_callback )
	{
		while ( IsLoading() )
		{	
			yield return null;
		}

		mLoadURL.LoadComp = callback;
		mLoadURL.Err = err_callback;
		mLoadURL.Load( path );
	}

	public bool IsLoading()
	{
		return mLoadURL.LoadingFlg;
	}

	void Update()
	{
		if ( mLoadURL.LoadingFlg )
		{
			cGameMgr.Instance.mLoadingBar.SetSub( mLoadURL.LoadProgress , 0.1f );
		}
	}
}
