/*
 * Extends UI_OverBtn with an on/off switch: Set picks the label text and tweens a knob value
 * between -1 and 1, which Update applies to CircleTree's x and ToggleSprite's alpha next to the
 * inherited hover animations.
 */
using UnityEngine;

public class UI_TogleBtn : UI_OverBtn
{
    public string OnStr;
    public string OffStr;
    public float ToggleSize;

    public Transform CircleTree;
    public UI2DSprite ToggleSprite;
    public UI2DSprite ToggleFrame;

    public bool ToggleFlg;

    cInter TogglePos = new cInter();
    Vector3 toggle_pos;

    /// <summary>
    /// Re-applies the label for the current state with no animation or sound.
    /// </summary>
    public void ChangeLanguage()
    {
        if (ToggleFlg == true) BtnLabel.text = OnStr;
        else BtnLabel.text = OffStr;
    }

    /// <summary>
    /// A t above 0 also plays the on or off sound; 0 changes the state silently.
    /// </summary>
    public void Set(bool flg, float t)
    {
        ToggleFlg = flg;
        if (ToggleFlg == true) SetOn(t);
        else SetOff(t);
    }

    void SetOn(float t)
    {
        BtnLabel.text = OnStr;
        TogglePos.Set(cInter.eInter.eSub, 1.0f, t);
        UpdateTogglePos();
        if (t > 0.0f) SingletonMonoBehaviour<cGameMgr>.Instance.PlayUITglOn();
    }

    void SetOff(float t)
    {
        BtnLabel.text = OffStr;
        TogglePos.Set(cInter.eInter.eSub, -1.0f, t);
        UpdateTogglePos();
        if (t > 0.0f) SingletonMonoBehaviour<cGameMgr>.Instance.PlayUITglOff();
    }

    void UpdateTogglePos()
    {
        // Knob x is the tween value times ToggleSize; alpha is (1 + value) / 2, so off (-1) gives
        // 0, on (1) gives 1 and midway gives 0.5.
        toggle_pos.x = TogglePos.Get() * ToggleSize;
        CircleTree.localPosition = toggle_pos;

        if (ToggleSprite != null)
        {
            ToggleSprite.alpha = (1.0f + TogglePos.Get()) * 0.5f;
        }
    }

    public override void Update()
    {
        base.Update();

        if (TogglePos.IsStop() == false)
        {
            TogglePos.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
            UpdateTogglePos();
        }
    }
}
