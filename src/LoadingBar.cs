/*
 * Drives a main and a sub progress bar, each moved toward a target fraction by its own cInter. Set
 * and SetSub show the bar and start a flat interpolation. Update steps both every frame and writes
 * the fill amount and percent text. The hide flags deactivate a bar only once its interpolation
 * has stopped.
 */
using UnityEngine;

public class LoadingBar : MonoBehaviour
{
    public UI2DSprite Bar;
    public UILabel Per;
    public UILabel BarLabel;
    public GameObject SubBarTree;
    public UI2DSprite SubBar;
    public UILabel SubPer;
    public UILabel SubBarLabel;

    cInter _Per = new cInter();
    cInter _SubPer = new cInter();

    public bool HideFlg = false;
    public bool HideSubFlg = false;

    public void Set( float p , float t = 0.1f )
    {
        HideFlg = false;
        HideSubFlg = false;
        gameObject.SetActive( true );

        // A target below the current value gets a zero duration, so the bar does not animate
        // backwards the way it animates forwards.
        if ( p < _Per.Get() )
        {
            t = 0;
        }
        
        _Per.Set( cInter.eInter.eFlat , p , t );
        Bar.fillAmount = _Per.Get();
        // With F0 rounding, a fraction of 0.456 is shown as "46%".
        Per.text = ( _Per.Get() * 100.0f ).ToString( "F0" ) + "%";
        BarLabel.text = "";
    }

    public void SetSub( float p , float t = 0.1f )
    {
        HideFlg = false;
        HideSubFlg = false;
        gameObject.SetActive( true );
        SubBarTree.SetActive( true );
        
        if ( p < _SubPer.Get() )
        {
            t = 0;
        }
        
        _SubPer.Set( cInter.eInter.eFlat , p , t );
        SubBar.fillAmount = _SubPer.Get();
        SubPer.text = ( _SubPer.Get() * 100.0f ).ToString( "F0" ) + "%";
        SubBarLabel.text = "";
    }

    public void SetLabel( string str )
    {
    }

    public void SetSubLabel( string str )
    {
    }

    public void InitLabel()
    {
        BarLabel.text = "";
        SubBarLabel.text = "";
    }

    public void Hide()
    {
        HideFlg = true;
        HideSubFlg = true;
        InitLabel();
    }

    public void HideSub()
    {
        HideSubFlg = true;
        SubBarLabel.text = "";
    }

    void Update()
    {
        if ( ! _Per.IsStop() )
        {
            _Per.UpDate( cGameMgr.Instance.MgrUpdate );
            Bar.fillAmount = _Per.Get();
            Per.text = ( _Per.Get() * 100.0f ).ToString( "F0" ) + "%";
        }

        if ( ! _SubPer.IsStop() )
        {
            _SubPer.UpDate( cGameMgr.Instance.MgrUpdate );
            SubBar.fillAmount = _SubPer.Get();
            SubPer.text =( _SubPer.Get() * 100.0f ).ToString( "F0" ) + "%";
        }

        // Hiding waits for the interpolation to stop, so the bar finishes its last animation
        // before it disappears. Calling Set or SetSub clears both flags and cancels a pending
        // hide.
        if ( HideFlg && _Per.IsStop() )
        {
            gameObject.SetActive( false );
        }

        if ( HideSubFlg && _SubPer.IsStop() )
        {
            SubBarTree.SetActive( false );
        }
    }
}
