/*
 * Keeps a fixed pool of banners and a queue of waiting messages: Set uses the first inactive
 * banner or queues the message, and EndMsg frees a banner and shows the oldest queued message.
 * UpdateMsg advances each active banner.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class _InfoMsg
{
	public string str;
	public Color col;
	public float t;
	public string icon_name;

	public _InfoMsg( string _str, Color _col, float _t, string _icon_name )
	{
		str = _str;
		col = _col;
		t = _t;
		icon_name = _icon_name;
	}

}

public class InfoMsgMgr : MonoBehaviour
{
	public List< InfoMsg > InfoList = new List< InfoMsg >();
	
	[Button("AddTrain", "車両追加")]
	public int _text;
	
	public Define.eOrg Org;
	void AddTrain()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.UseTrain( Org, false );
	}

	[Button("OpenStory", "ストーリーオープン")]
	public int _open_story;
	
	public Define.eStory Story;
	void OpenStory()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.OpenStory( Story, false );
	}
	
	public List< _InfoMsg > Que = new List< _InfoMsg >();
	
	/// <summary>
	/// Needs at least one banner in the pool; true when the first one is active.
	/// </summary>
	public bool IsCam()
	{
		return ( InfoList[ 0 ].gameObject.activeInHierarchy );
	}
	public void Set( string str, Color col, float t, string icon_name )
	{
		InfoMsg info = Search();
		if( info != null )
		{
			// Every banner is placed at y 0.
			info.Set( str, col, 0, t, icon_name );
		}
		else
		{
			// Up to 32 messages wait; more are logged and dropped.
			if( Que.Count < 32 )
			{
				_InfoMsg q = new _InfoMsg( str, col, t, icon_name );
				Que.Add( q );
			}
			else
			{
				Debug.LogError( "InfoMsg Err!!" );
			}
		}
	}
	
	InfoMsg Search()
	{
		for( int i = 0 ; i < InfoList.Count ; i++ )
		{
			if( !InfoList[ i ].gameObject.activeInHierarchy )
			{
				return InfoList[ i ];	
			}	
		}
		return null;
	}
	
	public void EndMsg( InfoMsg p )
	{
		p.gameObject.SetActive( false );
		// The banner just deactivated is free, so Set shows the queued message on it at once.
		if( Que.Count > 0 )
		{
			Set( Que[ 0 ].str, Que[ 0 ].col, Que[ 0 ].t, Que[ 0 ].icon_name );
			Que.RemoveAt( 0 );
		}
	}
	public void UpdateMsg( float t )
	{
		for( int i = 0 ; i < InfoList.Count ; i++ )
		{
			if( InfoList[ i ].gameObject.activeSelf )
			{
				InfoList[ i ].PosUpdate( t ); 
			}	
		}
	}
}
