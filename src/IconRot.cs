/*
 * Animates a menu icon and its selection cursor. Awake builds three interpolation lists: a looping
 * spin, a looping vertical bob and a two-step scale that starts finished at 1. Update advances
 * them with the manager's step and applies the results to transforms, and Show, Hide, the scale
 * helpers and Select only rewrite and restart those lists. Select sets one bit per selection
 * number, and ChangeColor mixes the cursor colour from bits 0 to 3.
 */
using System;
using UnityEngine;

public class IconRot : MonoBehaviour
{
	private void SetFlg(uint flg, bool b = true)
	{
		this.IconFlg.SetFlg(flg, b);
	}

	public void InitFlg()
	{
		this.IconFlg.Init();
	}

	public bool IsChk(int np)
	{
		// Bit np is tested, so np must lie in 0..31 for the shift to select a distinct bit.
		return this.IconFlg.ChkFlg(1U << np);
	}

	private void Awake()
	{
		this.IconFlg.Init();
		this.RotY.Create(2);
		// The spin goes from 0 to ToAngle and back, each leg lasting RotTime, and loops.
		this.RotY.Set(0, cInter.eInter.eAddSub, 0f, this.ToAngle, this.RotTime);
		this.RotY.Set(1, cInter.eInter.eAddSub, this.ToAngle, 0f, this.RotTime);
		this.RotY.SetLoop(true);
		this.PosY.Create(2);
		this.PosY.Set(0, cInter.eInter.eAddSub, this.PosY_From, this.PosY_To, this.PosY_Time);
		this.PosY.Set(1, cInter.eInter.eAddSub, this.PosY_From, this.PosY_Time);
		this.PosY.SetLoop(true);
		this.CubeScale.Create(2);
		// With both steps at 1 and marked ended, the icon starts at full size and Update leaves
		// the scale alone until a later restart.
		this.CubeScale.Set(0, 1f);
		this.CubeScale.Set(1, 1f);
		this.CubeScale.SetEnd();
	}

	private void SelectScale()
	{
		// Each scale helper starts from the current value so a new animation continues without a
		// jump.
		float num = this.CubeScale.Get();
		this.CubeScale.Set(0, cInter.eInter.eSub, num, 1.1f, 0.3f);
		this.CubeScale.Set(1, cInter.eInter.eSub, 1.1f, 0f);
		this.CubeScale.ReStart();
	}

	private void DisableScale()
	{
		float num = this.CubeScale.Get();
		this.CubeScale.Set(0, cInter.eInter.eSub, num, 1f, 0.3f);
		this.CubeScale.Set(1, cInter.eInter.eSub, 1f, 0f);
		this.CubeScale.ReStart();
	}

	public void EnterScale()
	{
		float num = this.CubeScale.Get();
		this.CubeScale.Set(0, cInter.eInter.eAdd, num, 1.2f, 0.15f);
		this.CubeScale.Set(1, cInter.eInter.eSub, 1.1f, 0.15f);
		this.CubeScale.ReStart();
	}

	public void CanselScale()
	{
		float num = this.CubeScale.Get();
		this.CubeScale.Set(0, cInter.eInter.eAdd, num, 0.8f, 0.15f);
		this.CubeScale.Set(1, cInter.eInter.eSub, 1.1f, 0.15f);
		this.CubeScale.ReStart();
	}

	public void Select(int no, bool flg = true)
	{
		// Setting or clearing the bit immediately recomputes the cursor colour.
		this.SetFlg(1U << no, flg);
		this.ChangeColor();
	}

	private void ChangeColor()
	{
		this.r = 0f;
		this.g = 0f;
		this.b = 0f;
		this.mix_cnt = 0;
		// Only bits 0 to 3 take part; higher bits set through Select are ignored by the colour.
		for (int i = 0; i < 4; i++)
		{
			if (this.IsChk(i))
			{
				this.mix_cnt++;
			}
		}
		if (this.IsChk(0))
		{
			this.r += 1f;
			this.g += 1f;
			this.b += 0f;
		}
		if (this.IsChk(1))
		{
			this.r += 0f;
			this.g += 1f;
			this.b += 1f;
		}
		if (this.IsChk(2))
		{
			this.r += 0f;
			this.g += 0.3f;
			this.b += 1f;
		}
		if (this.IsChk(3))
		{
			this.r += 1f;
			this.g += 0f;
			this.b += 0f;
		}
		// The colour is the average of the selected contributions: bits 0 and 3 give (2, 1, 0) / 2
		// = (1, 0.5, 0). With no bit set, 0 / 0 is NaN, every comparison below is false, and the
		// cursor is disabled.
		this.r /= (float)this.mix_cnt;
		this.g /= (float)this.mix_cnt;
		this.b /= (float)this.mix_cnt;
		if (this.r > 0f || this.g > 0f || this.b > 0f)
		{
			this.SetColor(new Color(this.r, this.g, this.b));
			return;
		}
		this.DisableCur();
	}

	private void SetColor(Color col)
	{
		for (int i = 0; i < this.Cur.Length; i++)
		{
			this.Cur[i].gameObject.SetActive(true);
			this.Cur[i].material.SetColor(Define.Shader_EmissionColor, col);
		}
		this.SelectScale();
	}

	public void DisableCur()
	{
		for (int i = 0; i < this.Cur.Length; i++)
		{
			this.Cur[i].gameObject.SetActive(false);
		}
		this.DisableScale();
	}

	private void Update()
	{
		if (this.IsPosY)
		{
			this.PosY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			this.PosY1.localPosition = new Vector3(0f, this.PosY.Get(), 0f);
			this.PosY2.localPosition = new Vector3(0f, -this.PosY.Get(), 0f);
		}
		if (this.IsFlatRot)
		{
			// The flat spin adds a fixed AddRot degrees each frame, not scaled by the manager's
			// step.
			this.Rot.Rotate(0f, this.AddRot, 0f);
		}
		else if (!this.RotY.IsEnd())
		{
			this.RotY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			this.Rot.localRotation = Quaternion.Euler(0f, this.RotY.Get(), 0f);
		}
		if (!this.CubeScale.IsEnd())
		{
			this.CubeScale.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			this.UpdateScale();
		}
	}

	public void Show()
	{
		this.RotY.ReStart();
		this.PosY.ReStart();
		// The icon pops from 0 to 1.1 over 0.3 and settles to 1 over 0.2.
		this.CubeScale.Set(0, cInter.eInter.eAdd, 0f, 1.1f, 0.3f);
		this.CubeScale.Set(1, cInter.eInter.eSub, 1.1f, 1f, 0.2f);
		this.CubeScale.ReStart();
		this.UpdateScale();
	}

	public void Hide()
	{
		// Hide swells to 1.1 before shrinking to 0, the reverse of Show.
		this.CubeScale.Set(0, cInter.eInter.eAdd, 1f, 1.1f, 0.2f);
		this.CubeScale.Set(1, cInter.eInter.eSub, 1.1f, 0f, 0.3f);
		this.CubeScale.ReStart();
		this.UpdateScale();
	}

	public void HideNow()
	{
		// Both steps are 0, so the icon vanishes at once on the UpdateScale call below.
		this.CubeScale.Set(0, 0f);
		this.CubeScale.Set(1, 0f);
		this.CubeScale.ReStart();
		this.UpdateScale();
	}

	private void UpdateScale()
	{
		// The same value is used on all three axes, so scaling stays uniform.
		this.scale.x = this.CubeScale.Get();
		this.scale.y = this.CubeScale.Get();
		this.scale.z = this.CubeScale.Get();
		for (int i = 0; i < this.Img.Length; i++)
		{
			this.Img[i].transform.localScale = this.scale;
		}
		this.ScaleTree.localScale = this.scale;
	}

	public Transform Rot;

	public Transform ScaleTree;

	public Transform PosY1;

	public Transform PosY2;

	public MeshRenderer[] Img;

	public MeshRenderer[] Cur;

	private cListInter RotY = new cListInter();

	public float ToAngle = 1080f;

	public float RotTime = 15f;

	public bool IsFlatRot;

	public float AddRot = 1f;

	private cListInter PosY = new cListInter();

	public float PosY_From = 0.5f;

	public float PosY_To = 1.5f;

	public float PosY_Time = 5f;

	public bool IsPosY;

	private cListInter CubeScale = new cListInter();

	private Vector3 scale;

	public int Index;

	public int Line;

	public int LineIndex;

	private float r;

	private float g;

	private float b;

	private int mix_cnt;

	private cBit32 IconFlg = new cBit32();
}
