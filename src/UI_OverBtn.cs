/*
 * Adds hover and press feedback to UI_Button: hover fades OverSprite, while a press or drag over
 * moves OffsetTree to Offset and tweens its uniform scale toward OverScale. Awake takes over the
 * inherited press, hover and drag delegates. A release fires HoverChkPressEvent only if the
 * pointer still counts as on the button and no UI block is active, then blocks input for 0.2.
 */
using UnityEngine;
using System;

public class UI_OverBtn : UI_Button
{
    public UILabel BtnLabel;
    public UI2DSprite OverSprite;
    public Transform OffsetTree;
    public Vector3 Offset;

    /// <summary>
    /// Hover fade from 0 to 1, applied to OverSprite's alpha.
    /// </summary>
    public cInter HoverAlpha = new cInter();
    /// <summary>
    /// Scale while pressed; at 1.0 no scale change is started.
    /// </summary>
    public float OverScale = 1.0f;
    Vector3 scale = Vector3.one;
    public cInter HoverScale = new cInter();

    bool is_hover = false;

    public Action HoverChkPressEvent;

    void Awake()
    {
        // Handlers assigned to these slots before Awake are replaced.
        PressEvent = _OnPress;
        HoverEvent = OnHoverEvent;

        DragStartEvent = DragStart;
        DragEndEvent = DragEnd;
        DragOverEvent = _OnDragOver;
        DragOutEvent = _OnDragOut;

        HoverAlpha.Set(0.0f);
        HoverScale.Set(1.0f);
        UpdateAlpha();
        UpdateScale();
    }

    /// <summary>
    /// Fade, scale and offset are reset every time the button is enabled.
    /// </summary>
    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        HoverAlpha.Set(0.0f);
        UpdateAlpha();
        HoverScale.Set(1.0f);
        UpdateScale();
        if (OffsetTree != null) OffsetTree.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Takes over another button's fade and scale animations and restarts them.
    /// </summary>
    public void Copy(cInter alpha, cInter copy)
    {
        HoverAlpha.Copy(alpha);
        HoverAlpha.ReStart();

        HoverScale.Copy(copy);
        HoverScale.ReStart();

        UpdateAlpha();
        UpdateScale();
    }

    void _OnPress(int btn_index, bool pressed)
    {
        if (pressed == true)
        {
            StartDragAction();
            return;
        }

        // is_hover is read before EndDragAction clears it; dragging off the button clears it
        // first, so a release after that fires nothing.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockTime <= 0.0f)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.SetUIBlockTime(0.2f);
            if ((is_hover == true) && (HoverChkPressEvent != null))
            {
                HoverChkPressEvent();
            }
        }

        EndDragAction();
    }

    public virtual void Update()
    {
        if (HoverAlpha.IsStop() == false)
        {
            // Steps with DeltaTime rather than MgrUpdate.
            HoverAlpha.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
            UpdateAlpha();
        }

        if (HoverScale.IsStop() == false)
        {
            HoverScale.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
            UpdateScale();
        }
    }

    void UpdateAlpha()
    {
        if (OverSprite != null) OverSprite.alpha = HoverAlpha.Get();
    }

    void UpdateScale()
    {
        if (OffsetTree != null)
        {
            scale.x = HoverScale.Get();
            // Scale is uniform: x is copied to y and z.
            scale.y = scale.x;
            scale.z = scale.y;
            OffsetTree.localScale = scale;
        }
    }

    void OnHoverEvent(int btn_index, bool _is_hover)
    {
        is_hover = _is_hover;

        if (_is_hover == true)
        {
            HoverAlpha.MathChangeEnd(cInter.eInter.eSub, 1.0f, 0.1f, false);
        }
        else
        {
            HoverAlpha.MathChangeEnd(cInter.eInter.eSub, 0.0f, 0.1f, false);
        }

        UpdateAlpha();
    }

    void DragStart(int btn_index)
    {
        StartDragAction();
    }

    void DragEnd(int btn_index)
    {
        EndDragAction();
    }

    void _OnDragOver(int btn_index)
    {
        StartDragAction();
    }

    void _OnDragOut(int btn_index)
    {
        EndDragAction();
    }

    /// <summary>
    /// UI_TreeSel uses these: ScaleStart gives the pressed look with the hover fade off, ScaleEnd
    /// restores normal scale with the fade on.
    /// </summary>
    public void ScaleStart()
    {
        StartDragAction();
        OnHoverEvent(0, false);
    }

    public void ScaleEnd()
    {
        EndDragAction();
        OnHoverEvent(0, true);
    }

    void StartDragAction()
    {
        // A press or drag over counts as hovering, so a release right after still fires the
        // callback.
        is_hover = true;

        if (OffsetTree != null) OffsetTree.localPosition = Offset;

        if (OverScale != 1.0f)
        {
            HoverScale.MathChangeEnd(cInter.eInter.eSub, OverScale, 0.1f, false);
            UpdateScale();
        }
    }

    void EndDragAction()
    {
        is_hover = false;

        if (OffsetTree != null) OffsetTree.localPosition = Vector3.zero;

        if (OverScale != 1.0f)
        {
            HoverScale.MathChangeEnd(cInter.eInter.eSub, 1.0f, 0.1f, false);
            UpdateScale();
        }
    }
}
