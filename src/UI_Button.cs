/*
 * Holds two components. ModeSelIcon is a 3D mode icon: its ChangeIcon coroutines put textures on
 * every Icon renderer, Select and Return restart a depth animation that Update applies to Offset,
 * and Start shows CompTree only for a finished save. UI_Button turns UI event messages into
 * delegate calls that carry BtnIndex, so one handler can serve several buttons.
 */
using UnityEngine;
using System;
using System.Collections;

public class ModeSelIcon : MonoBehaviour
{
    public MeshRenderer[] Icon;
    public GameObject CompTree;
    public GameObject Offset;

    /// <summary>
    /// Material slot written by ChangeIcon(int); the two-argument overload takes its slot as a
    /// parameter.
    /// </summary>
    public int MatIndex = 1;

    cInter offset_z = new cInter();
    /// <summary>
    /// Keeps the x and y of Offset from Start, so Update only changes depth.
    /// </summary>
    Vector3 offset_vec = Vector3.zero;

    void Start()
    {
        offset_z.Set(Offset.transform.localPosition.z);
        offset_vec.x = Offset.transform.localPosition.x;
        offset_vec.y = Offset.transform.localPosition.y;

        if (CompTree != null)
        {
            CompTree.SetActive(false);
            // CompTree shows only when the story flag is cleared and trains 0 to 9 are all in use;
            // the count stops at the first unused train, so any gap keeps it hidden.
            if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsClearStory(Define.eStory.eTQ8500Last) == true)
            {
                int cnt = 0;
                for (int i = 0; i < 10; i++)
                {
                    if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseTrain(i) == false) break;
                    cnt++;
                }

                CompTree.SetActive(cnt >= 10);
            }
       }
    }

    /// <summary>
    /// Loads "icon" plus index onto MatIndex of each renderer, yielding a frame whenever more than
    /// 0.016 of real time has passed.
    /// </summary>
    public System.Collections.IEnumerator ChangeIcon(int index)
    {
        float time = Time.realtimeSinceStartup;

        for (int i = 0; i < Icon.Length; i++)
        {
            SingletonMonoBehaviour<MaterialMgr>.Instance.SetMaterialTexE("icon" + index, Icon[i].materials[MatIndex], FilterMode.Bilinear, TextureWrapMode.Clamp);
            if (Time.realtimeSinceStartup - time > 0.016f)
            {
                yield return null;
                time = Time.realtimeSinceStartup;
            }
        }
    }

    public System.Collections.IEnumerator ChangeIcon(int mat_index, string file_name)
    {
        float time = Time.realtimeSinceStartup;

        for (int i = 0; i < Icon.Length; i++)
        {
            SingletonMonoBehaviour<MaterialMgr>.Instance.SetMaterialTexE(file_name, Icon[i].materials[mat_index], FilterMode.Bilinear, TextureWrapMode.Clamp);
            if (Time.realtimeSinceStartup - time > 0.016f)
            {
                yield return null;
                time = Time.realtimeSinceStartup;
            }
        }
    }

    void Update()
    {
        // The position is written only while the animation runs.
        if (offset_z.IsStop() == false)
        {
            offset_z.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
            offset_vec.z = offset_z.Get();
            Offset.transform.localPosition = offset_vec;
        }
    }

    /// <summary>
    /// Select and Return each restart offset_z with their own curve, value and duration.
    /// </summary>
    public void Select()
    {
        offset_z.Set(cInter.eInter.eSub, 65.0f, 0.3f);
    }

    public void Return()
    {
        offset_z.Set(cInter.eInter.eAdd, 50.0f, 0.5f);
    }
}

public class UI_Button : MonoBehaviour
{
    public int BtnIndex;

    /// <summary>
    /// Fires only when a press is released, before PressEvent.
    /// </summary>
    public Action PressCallBack;

    public Action<int> ClickEvent;
    public Action<int, bool> HoverEvent;
    public Action<int, bool> PressEvent;
    public Action<int> DoubleClickEvent;
    public Action<int, bool> SelectEvent;
    public Action<int, Vector2> DragEvent;
    public Action<int, float> ScrollEvent;
    public Action<int> DragStartEvent;
    public Action<int> DragEndEvent;
    public Action<int> DragOverEvent;
    public Action<int> DragOutEvent;

    void OnClick()
    {
        // Each handler skips a delegate that is not assigned, so unhandled events are ignored.
        if (ClickEvent != null) ClickEvent(BtnIndex);
    }

    void OnHover(bool isover)
    {
        if (HoverEvent != null) HoverEvent(BtnIndex, isover);
    }

    void OnPress(bool pressed)
    {
        if ((PressCallBack != null) && (pressed == false)) PressCallBack();

        if (PressEvent != null) PressEvent(BtnIndex, pressed);
    }

    void OnDoubleClick()
    {
        if (DoubleClickEvent != null) DoubleClickEvent(BtnIndex);
    }

    void OnSelect(bool selected)
    {
        if (SelectEvent != null) SelectEvent(BtnIndex, selected);
    }

    void OnDrag(Vector2 delta)
    {
        if (DragEvent != null) DragEvent(BtnIndex, delta);
    }

    void OnScroll(float delta)
    {
        if (ScrollEvent != null) ScrollEvent(BtnIndex, delta);
    }

    void OnDragStart()
    {
        if (DragStartEvent != null) DragStartEvent(BtnIndex);
    }

    void OnDragEnd()
    {
        if (DragEndEvent != null) DragEndEvent(BtnIndex);
    }

    void OnDragOver()
    {
        if (DragOverEvent != null) DragOverEvent(BtnIndex);
    }

    void OnDragOut()
    {
        if (DragOutEvent != null) DragOutEvent(BtnIndex);
    }
}
