/*
 * Shows a time bonus panel. Show activates it, sets the label, starts the PosX movement and
 * restarts the stars, and UpdateGetBonus advances the stars and both position values by t. When
 * the first PosX movement ends, the stars start one after another. Once the 2 second display time
 * runs out, Hide starts a second PosX movement, and when that ends the panel deactivates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TimeGetBonus : MonoBehaviour {
    public enum eTimeGet {
        Roll = 0,
        Stanp,
        Touch,
    }

    public TimeStar[] Stars;
    public UILabel mLabel;
    public Transform Pos;

    Vector3 v = new Vector3();

    cInter PosX = new cInter();
    cInter PosY = new cInter();

    float ShowTime;

    public void Create()
    {
        for (int i = 0; i < Stars.Length; i++) {
            Stars[i].Create();
        }

        // The panel stays inactive until Show is called.
        gameObject.SetActive(false);
    }

    public void Show(string str)
    {
        gameObject.SetActive(true);

        ShowTime = 2f;

        PosY.Set();

        PosX.Set(cInter.eInter.eSub, 1080f * 0.5f, 0f, 0.5f);

        UpdatePos();

        mLabel.text = str;

        for (int i = 0; i < Stars.Length; i++) {
            Stars[i].Init();
        }
    }

    public void AddY(float add_y, float t)
    {
        // The offset is added to PosY.GetLast(), so each call builds on the previous one instead
        // of starting from zero.
        add_y += PosY.GetLast();
        PosY.Set(cInter.eInter.eSub, add_y, t);

        UpdatePos();
    }

    void Hide()
    {
        PosX.Set(cInter.eInter.eAdd, 1080f * 0.5f, 0.5f);
    }

    void UpdatePos()
    {
        v.x = PosX.Get();
        v.y = PosY.Get();
        Pos.localPosition = v;
    }

    public void UpdateGetBonus(float t)
    {
        for (int i = 0; i < Stars.Length; i++) {
            Stars[i].StarUpdate(t);
        }

        // Crossing zero happens only once and triggers Hide, and after that the value stays at or
        // below 0, so this block is skipped.
        if (ShowTime > 0f) {
            ShowTime -= t;
            if (ShowTime <= 0f) {
                Hide();
            }
        }

        if (!PosY.IsStop()) {
            PosY.UpDate(t);
            UpdatePos();
        }

        if (!PosX.IsStop()) {
            PosX.UpDate(t);
            UpdatePos();
            // ShowTime tells the two PosX movements apart: while it is still positive the entry
            // has ended and the stars start, and once it is used up the exit begun by Hide has
            // ended and the panel turns off.
            if (PosX.IsStop()) {
                if (ShowTime <= 0f) {
                    gameObject.SetActive(false);
                    return;
                }

                ShowStar();
            }
        }
    }

    void ShowStar()
    {
        StartCoroutine(_ShowStar());
    }

    IEnumerator _ShowStar()
    {
        for (int i = 0; i < Stars.Length; i++) {
            Stars[i].StarStart();
            // Real time is used, so the 0.3 second gap between stars does not depend on t or on
            // the time scale.
            float tt = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - tt < 0.3f) {
                yield return null;
            }
        }
    }



}
