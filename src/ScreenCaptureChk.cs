/*
 * Registers a camera with ScreeenCapture on Awake, falling back to the game manager's instance,
 * and asks it to capture after that camera renders.
 */
using UnityEngine;

public class ScreenCaptureChk : MonoBehaviour {

    public Camera ChkCam;
    public ScreeenCapture mScreeenCapture;

    // Use this for initialization 
    void Awake()
    {
        if (mScreeenCapture == null)
        {
            mScreeenCapture = SingletonMonoBehaviour<cGameMgr>.Instance.mScreeenCapture;
        }
        if (mScreeenCapture != null)
        {
            mScreeenCapture.AddCapChk(this);
        }
    }

    /// <summary> 
    /// 撮影処理 
    /// </summary> 
    void OnPostRender()
    {
        // mScreeenCapture must be set by then; Awake registers only when one was found.
        if (mScreeenCapture.IsCap)
        {
            if (ChkCam != null)
            {
                if (ChkCam.enabled)
                {
                    mScreeenCapture.Take(this);
                }
            }
        }
    }
}
