/*
 * Shows a row of icon-plus-text prompts over a background, centred horizontally. Callers hide
 * everything with AllHide, fill slots with SetText, then call Show to lay them out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayMsg : MonoBehaviour
{
	public enum eMsgImg
	{
		key_le = 0,
		key_all,
		btn_a,
		btn_b,
		btn_c,
		btn_l,
		btn_r,
	}


	public List<ControllText> TextList = new List<ControllText>();
	public Sprite[] Sp;
	public UI2DSprite BG;
	public void AllHide()
	{
		BG.gameObject.SetActive(false);
		for (int i = 0; i < TextList.Count; ++i)
		{
			TextList[i].Hide();
		}
	}
	public void SetText(int index, eMsgImg img, string str)
	{
		if(index<0 || index >= TextList.Count)
		{
			Debug.LogError("No Index!");
			return;
		}
		// img indexes Sp directly, so Sp must list its sprites in eMsgImg order.
		TextList[index].Set(Sp[(int)img], str);
		TextList[index].gameObject.SetActive(true);
	}

	public void Show()
	{
		BG.gameObject.SetActive(true);
		int w = 0;
		for (int i = 0; i < TextList.Count; ++i)
		{
			w += TextList[i].W;
		}

		// Entries sit side by side from minus half the total width, e.g. widths 40 and 60 give x
		// positions -50 and -10. Every entry in TextList counts, shown or not.
		int start = -w / 2;
		int pos = 0;

		for (int i = 0; i < TextList.Count; ++i)
		{
			TextList[i].transform.localPosition = new Vector3(start + pos, 0);
			pos += TextList[i].W ;
		}

	}
}
