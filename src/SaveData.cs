/*
 * Holds the persistent progress and option flags as bit sets: stories opened and cleared, trains
 * opened and in use, and one option word. The constructor allocates the sets and calls Init, which
 * clears everything, sets the default options and grants the starting unlocks. The save layer
 * moves each set in and out as uint arrays through the Get/Set pairs, and some loaders set
 * starting flags again after overwriting. The rest of the game reads and changes single flags
 * through the enum-based helpers.
 */
using UnityEngine;

public class SaveData
{
    public cBit32Array          OpenStoryFlg;
    public cBit32Array          ClearStoryFlg;
    public cBit32Array          OpenTrainFlg;
    public cBit32Array          UseTrainFlg;    
    public cBit32               OptionFlg;

    //=================================================================================
	//初期化				
	//=================================================================================
    public SaveData()
    {
        // Both train sets use the same size, so a train index means the same slot in the open and
        // in-use sets.
        int Train_ArrayNum          = 2;
        OpenStoryFlg                = new cBit32Array( 2 );
        ClearStoryFlg               = new cBit32Array( 2 );
        OpenTrainFlg                = new cBit32Array( Train_ArrayNum );
        UseTrainFlg                 = new cBit32Array( Train_ArrayNum );
        OptionFlg                   = new cBit32();

        Init();
    }

    public void Init()
    {
        OpenStoryFlg.Init();
        ClearStoryFlg.Init();
        OpenTrainFlg.Init();
        UseTrainFlg.Init();
        // InitOption is separate so the options can be reset to their defaults without touching
        // story or train progress.
        InitOption();
        SetDefaultData();
    }

    public void InitOption()
    {
        OptionFlg.Init();
        OptionFlg.SetFlg( Define.eOption.eStar,     true );
        OptionFlg.SetFlg( Define.eOption.eRain,     true );
        OptionFlg.SetFlg( Define.eOption.eWaterRef, true );
    }

    public void SetDefaultData()
    {
        // Story 0 and trains 0 and 5 start open, and trains 0 and 5 start in use; bits 1 to 10 are
        // then opened as well, so a fresh save has trains 0 through 10 open.
        OpenStoryFlg.SetFlg( 0, true );

        OpenTrainFlg.SetFlg( 0, true );
        OpenTrainFlg.SetFlg( 5, true );

        //開放
        OpenTrainFlg.SetFlg( 1, true );
        OpenTrainFlg.SetFlg( 2, true );
        OpenTrainFlg.SetFlg( 3, true );
        OpenTrainFlg.SetFlg( 4, true );
        OpenTrainFlg.SetFlg( 5, true );
        OpenTrainFlg.SetFlg( 6, true );
        OpenTrainFlg.SetFlg( 7, true );
        OpenTrainFlg.SetFlg( 8, true );
        OpenTrainFlg.SetFlg( 9, true );
        OpenTrainFlg.SetFlg( 10, true );

        UseTrainFlg.SetFlg( 0, true );
        UseTrainFlg.SetFlg( 5, true );
    }



    //=================================================================================
	//	セーブ用
	//=================================================================================
    public void SetOpenStory( uint[] p )
    {
        // Bit 0 is set again after loading so the first story stays open even if the stored array
        // lacks it.
        OpenStoryFlg.Set( p );
        OpenStoryFlg.SetFlg( 0, true );
    }

    public uint[] GetOpenStory()
    {
        return OpenStoryFlg.Get();
    }

    public void SetClearStory( uint[] p )
    {
        ClearStoryFlg.Set( p );
    }
    public uint[] GetClearStory()
    {
        return ClearStoryFlg.Get();
    }


    public void SetOpenTrain( uint[] p )
    {
        // This sets a bit in UseTrainFlg, not in OpenTrainFlg; if SetUseTrain runs after this
        // call, its array replaces that bit.
        OpenTrainFlg.Set( p );
        //0番目は最初からオープン
        UseTrainFlg.SetFlg( 0, true );
    }
    public uint[] GetOpenTrain()
    {
        return OpenTrainFlg.Get();
    }

    public void SetUseTrain( uint[] p )
    {
        UseTrainFlg.Set( p );
    }
    public uint[] GetUseTrain()
    {
        return UseTrainFlg.Get();
    }

    public void SetOption( uint[] p )
    {
        // Only the first element is read, so p must hold at least one value; this pairs with
        // GetOption, which returns a one-element array.
        OptionFlg.Set( p[0] );
    }
    public uint[] GetOption()
    {
        return new uint[ 1 ] { OptionFlg.GetFlg() };
    }

    //===============================================================
    //ストーリーフラグ
    //===============================================================
    public void    SetOpenStory( Define.eStory story )
    {
        OpenStoryFlg.SetFlg( (int)story, true );        
    }

    public bool IsOpenStory( Define.eStory story )
    {
        return OpenStoryFlg.ChkFlg( (int)story );        
    }

    public void    SetClearStory( Define.eStory story )
    {
        ClearStoryFlg.SetFlg( (int)story, true );        
    }

    public bool IsClearStory( Define.eStory story )
    {
        return ClearStoryFlg.ChkFlg( (int)story );        
    }
   
    //===============================================================
    //列車フラグ
    //===============================================================
    public int GetOpenTrainCnt()
    {
        // Counts the open bits at indices below both Define.eOrg.NUM and SeedData.Org_Base_Max;
        // for example, with the defaults (bits 0 to 10 open) and a limit of 8, the result is 8.
        int Cnt = 0;

        for( int i = 0; i < (int)Define.eOrg.NUM; i++ )
        {
            if( i >= SeedData.Org_Base_Max )
            {
                continue;
            }

            if( OpenTrainFlg.ChkFlg( i ) == false )
            {
                continue;
            }
            Cnt++;
        }

        return Cnt;
    }

    public bool IsUseTrain( int no )
    {
        // Indices at or beyond Org_Base_Max report false whatever their stored bit holds.
        if( no >= SeedData.Org_Base_Max )
        {
            return false;
        }

        return UseTrainFlg.ChkFlg( no );
    }
    public bool IsOpenTrain( int no )
    {
        if( no >= SeedData.Org_Base_Max )
        {
            return false;
        }

        return OpenTrainFlg.ChkFlg( no );
    }

    public void UseTrain( Define.eOrg org )
    {
        // Orgs from EURO upward are ignored, so neither flag changes for them.
        if( org >= Define.eOrg.EURO )
        {
            return;
        }

        // Opening the train first keeps the rule that a train in use is also open.
        OpenTrain( org );

        UseTrainFlg.SetFlg( (int)org, true );
    }

    public void OpenTrain( Define.eOrg org )
    {
        if( org >= Define.eOrg.EURO )
        {
            return;
        }

        OpenTrainFlg.SetFlg( (int)org, true );
    }

    //===============================================================
    //オプションフラグ
    //===============================================================
    public void SetFullScreen( bool flg )
    {
        // The value goes straight to the screen and is not stored in OptionFlg, so it is not part
        // of the saved options.
        Screen.fullScreen               = flg;
    }

    public void SetLightEffect( bool flg )
    {
        OptionFlg.SetFlg( Define.eOption.eStar,     flg );      
        // The game manager reapplies the camera effects right after the flag changes; the other
        // option setters only store their flag.
        cGameMgr.Instance.ChangeCamEffect(); 
    }

    public bool IsLightEffect()
    {
        return OptionFlg.ChkFlg( Define.eOption.eStar );
    }

    public void SetRain( bool flg )
    {
        OptionFlg.SetFlg( Define.eOption.eRain,     flg );      
    }

    public bool IsRain()
    {
        return OptionFlg.ChkFlg( Define.eOption.eRain );
    }

   
    public void SetRef( bool flg )
    {
        OptionFlg.SetFlg( Define.eOption.eWaterRef,     flg );      
    }

    public bool IsRef()
    {
        return OptionFlg.ChkFlg( Define.eOption.eWaterRef );
    }

    /// <summary>
    /// Each music unlock takes a flag that defaults to true, so a plain call unlocks the track and
    /// passing false locks it again.
    /// </summary>
    public void OpenLSMusic( bool flg = true )
    {
        OptionFlg.SetFlg( Define.eOption.eLSMusic,      flg );
    }

    public bool IsLSMusic()
    {
        return OptionFlg.ChkFlg( Define.eOption.eLSMusic );
    }

    public void OpenBSMusic( bool flg = true )
    {
        OptionFlg.SetFlg( Define.eOption.eBSMusic,      flg );
    }

    public bool IsBSMusic()
    {
        return OptionFlg.ChkFlg( Define.eOption.eBSMusic );
    }

    public void OpenCSMusic( bool flg = true )
    {
        OptionFlg.SetFlg( Define.eOption.eCSMusic,      flg );
    }

    public bool IsCSMusic()
    {
        return OptionFlg.ChkFlg( Define.eOption.eCSMusic );
    }

    public void OpenRSMusic( bool flg = true )
    {
        OptionFlg.SetFlg( Define.eOption.eRSMusic,      flg );
    }

    public bool IsRSMusic()
    {
        return OptionFlg.ChkFlg( Define.eOption.eRSMusic );
    }

    public void OpenEuro( bool flg = true )
    {
    }

    public void OpenSme( bool flg = true )
    {
    }

    public void SetOpTrainRand( bool flg )
    {
        OptionFlg.SetFlg( Define.eOption.eEnemyRand,     flg );      
    }

    public bool IsOpTrainRand()
    {
        return OptionFlg.ChkFlg( Define.eOption.eEnemyRand );
    }

}
