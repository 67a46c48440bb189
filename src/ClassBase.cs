using UnityEngine;

/// <summary>
/// Empty serializable base so managers share one MonoBehaviour parent type.
/// </summary>
[System.Serializable]
public class ClassBase : MonoBehaviour
{
    /// <summary>
    /// Starts loading a BGM; LoadEndBGM is called once when it is loaded (overrides remove themselves).
    /// </summary>
    public void LoadStartBGM(string bgm_name)
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp += LoadEndBGM;
        SingletonMonoBehaviour<cGameMgr>.Instance.LoadStartBGM(bgm_name);
    }

    public virtual void LoadEndBGM(string bgm_name, BGM bgm)
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp -= LoadEndBGM;
    }

    /// <summary>
    /// Clears the screen fade over t seconds. Every caller passes false for flg, whose meaning is unknown.
    /// </summary>
    public void FadeIn(float t, bool flg)
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.FadeIn(t);
    }
}
