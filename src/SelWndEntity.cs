/*
 * One row of a selection window: Create sets its label, shows it, stores its index and makes a
 * button press call back with this row.
 */
using System;
using UnityEngine;

public class SelWndEntity : MonoBehaviour
{
    public UI_OverBtn mBtn;

    public int ListIndex;

    private Action<SelWndEntity> CB;
    public void Create(int index, string btn_label, Action<SelWndEntity> cb)
    {
        mBtn.BtnLabel.text = btn_label;
        gameObject.SetActive(true);
        ListIndex = index;
        CB = cb;
        mBtn.HoverChkPressEvent = OnSel;
    }
    private void OnSel()
    {
        if(CB!=null)
        CB(this);
    }

}
