/*
 * Shows one face cut-in: a cropped face texture that slides and fades in, can take over the crop
 * and position of a preceding cut-in, plays an optional voice, and slides and fades out. Create
 * sets the size, crop and base position from table data. StartFVT starts the entry animations and
 * the voice, and UpdateFVT, driven each frame by its owner, advances the animated values and
 * writes them to the UI texture and transform. Progress is kept as bits in m_FTV_Flg, which other
 * cut-ins and the manager read through ChkFlg.
 */
using UnityEngine;
using System;

public class FVT : MonoBehaviour
{
	public Transform ShakeTree;
	public UITexture FaceTex;
	public AudioClip Voise;
	public AudioSource VoPlayer;

	public int FvtNo;
	public int FaceNo;

	public Vector2 FaceSize;
	public Vector2 CenterPos;
	/// <summary>
	/// Stays zero when Create gets no sprite.
	/// </summary>
	Vector3 BasePos;

	/// <summary>
	/// UV offset and scale of the crop, and the local position, each advanced in UpdateFVT.
	/// </summary>
	cInter2D sprite_offset = new cInter2D();
	cInter2D sprite_scale = new cInter2D();
	cInter2D DrawPos = new cInter2D();
	Vector2 ShakeOffset;

	cInter Alpha = new cInter();

	public string Msg;

	/// <summary>
	/// Bit set of FVT_Mgr.FTV_FLG_* values; StartFVT resets it to none.
	/// </summary>
	public ulong m_FTV_Flg;
	public FVT_Mgr._eFVT mEffet;

	/// <summary>
	/// realtimeSinceStartup taken at StartFVT, compared against the clip length in IsPlayVoice.
	/// </summary>
	public float mVoTime;
	Rect uv_rect;
	
	public Vector2 GetDrawPos()
	{
		return DrawPos.Get();
	}
	public Vector2 GetSpriteOffset()
	{
		return sprite_offset.Get();
	}
	public Vector2 GetSpriteScale()
	{
		return sprite_scale.Get();
	}

	/// <summary>
	/// Takes r.width/r.height as the face size and r.x/r.y as the crop center; the name pads the
	/// number, so 12 gives "FVT0012". Effect 4 selects Shake; any other value leaves mEffet
	/// unchanged.
	/// </summary>
	public void Create( FVTData fvt_data, Sprite sp, AudioClip vo )
	{
		name = "FVT" + fvt_data.FVTNo.ToString( "D4" );
		Create(	fvt_data.FVTNo	,fvt_data.FaceNo, fvt_data.r.width, fvt_data.r.height, fvt_data.r.x, fvt_data.r.y, sp, vo );
		Msg = fvt_data.Str;

		if( fvt_data.Effect == 4 )
		{
			mEffet = FVT_Mgr._eFVT.Shake;
		}
	}
	
	
	void Create( int fvt_no, int face_no, float x, float y, float center_x, float center_y, Sprite sp, AudioClip vo )
	{
		FvtNo = fvt_no;
		FaceNo = face_no;
		
		FaceSize.x = x;
		FaceSize.y = y;
	
		CenterPos.x = center_x;
		CenterPos.y = center_y;
		
		if( sp != null )
		{
			FaceTex.mainTexture = sp.texture;
		}
		Voise = vo;
		if( sp != null )
		{
			// A negative size means the whole texture, centered at half its size.
			if( FaceSize.x < 0 )
			{
				FaceSize.x = FaceTex.mainTexture.width;
				CenterPos.x = FaceSize.x*0.5f;		
			}
			if( FaceSize.y < 0 )
			{
				FaceSize.y = FaceTex.mainTexture.height;
				CenterPos.y = FaceSize.y*0.5f;		
			}
	
			// Example for a 256x256 face: BasePos = (-960+128+10, -540+128+200) = (-822, -212).
			BasePos.x = -960.0f + FaceSize.x* 0.5f + 10;
			BasePos.y = -540 + FaceSize.y * 0.5f + 200;
		}
		InitSprite();
	
		UpdateSprite();

		DrawPos.Set(BasePos);
	}

	public void Remove()
	{
	}

	public void StartFVT( float cutin_speed, FVT prev )
	{
		// Clearing all flags here also drops FTV_FLG_TIMESCALE, so SetNoTimeScale has to be called
		// after StartFVT.
		m_FTV_Flg = FVT_Mgr.FTV_FLG_NONE;

		gameObject.SetActive( true );

		// The predecessor is expected to be waiting for inheritance and to show the same face;
		// mismatches are only logged. It is ended at once, and this cut-in animates its crop and
		// position from the predecessor's current values at full alpha, so no fade is seen.
		if( prev != null )
		{
			if( !prev.ChkFlg( FVT_Mgr.FTV_FLG_INHERIT_WAIT ) )
			{
				Debug.LogError( prev.FvtNo + " FTV_FLG_INHERIT_WAIT !!" );
			}
			if( prev.FaceNo != FaceNo )
			{
				Debug.LogError( "FaceNo !!" + prev.FaceNo+ " " + FaceNo );
			}
			prev.SetFlg( FVT_Mgr.FTV_FLG_INHERIT );
			prev.EndFVT( false, 0.0f );

			if( FaceNo >= 0 )
			{		
				MathSprite( prev, cutin_speed );
				InitDrawPos( prev, cutin_speed );
			}
			Alpha.Set( 1 );
		}
		else
		{
			// Without a predecessor it slides from one face width left of the current position to
			// BasePos while alpha goes 0 to 1, both over cutin_speed.
			if( mEffet == FVT_Mgr._eFVT.Norm
			|| mEffet == FVT_Mgr._eFVT.Shake )
			{
				DrawPos.Set( cInter.eInter.eSub, GetDrawPos() - new Vector2( FaceSize.x, 0 ), BasePos, cutin_speed );	
			}
			Alpha.Set( cInter.eInter.eFlat, 0, 1, cutin_speed );	
		}

		SetFlg( FVT_Mgr.FTV_FLG_START );	

		if( Voise != null )
		{		
			VoPlayer = SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.PlayVoice( Voise );
		}
		mVoTime = Time.realtimeSinceStartup;
		UpdateAlpha();
	}

	/// <summary>
	/// is_inherit only marks FTV_FLG_INHERIT_WAIT and keeps the cut-in visible for a following
	/// StartFVT to take over. Otherwise a t of 0 hides it at once; a positive t starts a slide left
	/// and fade out, and UpdateFVT calls End when the fade stops with FTV_FLG_END_WAIT set. The
	/// voice is stopped in every case.
	/// </summary>
	public void EndFVT( bool is_inherit, float t )
	{
		if( is_inherit == true )
		{
			SetFlg( FVT_Mgr.FTV_FLG_INHERIT_WAIT );
		}
		else
		{
			SetFlg( FVT_Mgr.FTV_FLG_END_WAIT );
			if( t == 0.0f )
			{
				End();
			}
			else
			{
				if( mEffet == FVT_Mgr._eFVT.Norm
				|| mEffet == FVT_Mgr._eFVT.Shake )
				{
					DrawPos.Set( cInter.eInter.eSub, GetDrawPos() - new Vector2( FaceSize.x, 0 ), t );	
					Alpha.Set( cInter.eInter.eFlat, 0, t );	
				}
				else
				{
					Debug.LogError( "!?" );
				}
			
			}
		}
		if( Voise != null )
		{
			if( VoPlayer != null )
			{
				VoPlayer.Stop();
			}
		}
	}

	public void SetNoTimeScale()
	{
		SetFlg( FVT_Mgr.FTV_FLG_TIMESCALE );
	}

	/// <summary>
	/// UV scale is face size over texture size and offset is 1 minus scale, so offset + scale = 1
	/// on both axes. Example: a 256x256 face in a 512x512 texture gives scale 0.5 and offset 0.5.
	/// </summary>
	void InitSprite()
	{
		Vector2 inverse = FaceSize;
		if( FaceTex.mainTexture != null )
		{
			inverse.x /= FaceTex.mainTexture.width;
			inverse.y /= FaceTex.mainTexture.height;
		}

		InitScale( inverse );

		inverse.x = 1 - inverse.x;
		inverse.y = 1 - inverse.y;

		InitOffset( inverse );

	}

	/// <summary>
	/// Same calculation as InitSprite, but animated from the predecessor's offset and scale over t.
	/// </summary>
	void MathSprite( FVT prev, float t )
	{
		Vector2 inverse = FaceSize;
		if( FaceTex.mainTexture != null )
		{
			inverse.x /= FaceTex.mainTexture.width;
			inverse.y /= FaceTex.mainTexture.height;
		}

		SetScale( prev.GetSpriteScale(), inverse, t );

		inverse.x = 1 - inverse.x;
		inverse.y = 1 - inverse.y;

		SetOffset( prev.GetSpriteOffset(), inverse, t );

	}
	void InitOffset( Vector2 offset )
	{
		sprite_offset.Set( offset );
	}
	void InitScale( Vector2 scale )
	{
		sprite_scale.Set( scale );
	}
	
	void SetOffset( Vector2 old_offset, Vector2 load_pos, float t )
	{
		sprite_offset.Set( cInter.eInter.eSub, old_offset, load_pos, t );
	}
	void SetScale( Vector2 old_scale, Vector2 scale, float t )
	{
		sprite_scale.Set( cInter.eInter.eSub, old_scale, scale, t );
	}
	
	void InitDrawPos( FVT prev, float t )
	{
		if( prev != null )
		{
			DrawPos.Set( cInter.eInter.eSub, prev.GetDrawPos(), BasePos, t );	
			return;
		}
		DrawPos.Set( BasePos );
	
	}

	/// <summary>
	/// With FTV_FLG_TIMESCALE the passed t is replaced by cGameMgr.DeltaTime. The transform is
	/// written only while DrawPos is moving.
	/// </summary>
	public void UpdateFVT(float t)
	{
		if( ChkFlg( FVT_Mgr.FTV_FLG_TIMESCALE ) )
		{
			t = SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime;	
		}

		if( !sprite_offset.IsStop() || !sprite_scale.IsStop() )
		{
			sprite_offset.UpDate(t);
			sprite_scale.UpDate(t);
			UpdateSprite();
		}

		
		if( !Alpha.IsStop() )
		{
			Alpha.UpDate( t );
			UpdateAlpha();
			if( Alpha.IsStop() )
			{
				if( ChkFlg( FVT_Mgr.FTV_FLG_END_WAIT ) )
				{
					End();
				}
			}
		}	
		
		if( !DrawPos.IsStop() )
		{
			DrawPos.UpDate( t );
		
			transform.localPosition = DrawPos.Get();
		}

		if( mEffet == FVT_Mgr._eFVT.Shake )
		{
			// Integer Random.Range excludes its maximum, so each offset is a whole number from -3
			// to 2.
			ShakeOffset.x = UnityEngine.Random.Range( -3,3 );
			ShakeOffset.y = UnityEngine.Random.Range( -3,3 );
			ShakeTree.localPosition = ShakeOffset;
		}
	}
	/// <summary>
	/// Once inactive, FVT_Mgr.UpdateFVT no longer updates this cut-in.
	/// </summary>
	void End()
	{
		SetFlg( FVT_Mgr.FTV_FLG_END );
		gameObject.SetActive( false );
	}

	void UpdateSprite()
	{
		uv_rect.x = sprite_offset.Get().x;
		uv_rect.y = sprite_offset.Get().y;
		uv_rect.width = sprite_scale.Get().x;
		uv_rect.height = sprite_scale.Get().y;

		FaceTex.uvRect = uv_rect;
		FaceTex.MakePixelPerfect();
		
		// Width is the texture size times the UV scale, so the crop is shown at its pixel size.
		if( FaceTex.mainTexture != null )
		{
			FaceTex.width = ( int )( FaceTex.mainTexture.width * uv_rect.width );
			FaceTex.height = ( int )( FaceTex.mainTexture.height * uv_rect.height );
		}
	}
	void UpdateAlpha()
	{
		FaceTex.alpha = Alpha.Get();
	}

	/// <summary>
	/// True when any bit of flg is set, so a combined mask tests for any of its flags.
	/// </summary>
	public bool ChkFlg( ulong flg )
	{
		if( ( m_FTV_Flg & flg ) > 0 )
		{
			return true;
		}
		return false;
	}

	void SetFlg( ulong flg, bool set = true )
	{
		if( set == true )
		{
			m_FTV_Flg |= flg;
		}
		else
		{
			m_FTV_Flg &= ~flg;
		}
	}
	
	/// <summary>
	/// Reports playing until the clip length has passed since StartFVT, even if the source stopped
	/// sooner; after that it follows the source's isPlaying. False when no source was obtained.
	/// </summary>
	public bool IsPlayVoice()
	{
		if( VoPlayer == null )
		{
			return false;
		}
		if( Time.realtimeSinceStartup - mVoTime < Voise.length )
		{
			return true;
		}                                
		return VoPlayer.isPlaying;	
	}

	public void Shake( bool flg )
	{
		if( flg == true )
		{
			mEffet = FVT_Mgr._eFVT.Shake;
		}
		else
		{
			mEffet = FVT_Mgr._eFVT.Norm;
		}
	}


}
