/*
 * Configures one car by its position m_OrgNo: position 0 leads, position 7 is turned around as the
 * tail, and any other position couples forward. Init places joints and couplers when the car is
 * created. TrainOrgCreateComp later applies the numbered texture and per-position lights, then
 * snapshots the resulting emission colors. UpdateProc scrolls the LED texture once KaisoToDuel
 * starts LedUV.
 */
using UnityEngine;

public class H7011Body : TrainBodyData
{
	[Header("7011Body")]
	public MeshRenderer BodyNo;

	private Material[] BodyNoMat;

	private Vector2 led_uv = Vector2.zero;

	private cInter LedUV = new cInter();

	public override void InitTrainBodyData(TrainOrg p)
	{
		base.InitTrainBodyData(p);
		this.Init();
	}

	private void Init()
	{
		if (this.BodyOffset != null)
		{
			this.BodyOffset.localPosition += new Vector3(0f, 0f, this.fBodyOffset);
			base.mBody.FJ.transform.localPosition += new Vector3(0f, 0f, this.FJOffset);
			base.mBody.BJ.transform.localPosition += new Vector3(0f, 0f, this.BJOffset);
			base.mBody.PantaTree.transform.localPosition += new Vector3(0f, 0f, this.PantaOffset);
		}
		switch (base.mBody.m_OrgNo)
		{
		case 0:
			break;
		// Position 7 faces backward, so the previous car's back couplers target this car's back
		// couplers, with the left and right hoses crossed.
		case 7:
			base.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			if (base.mBody.PrevTrainBody != null)
			{
				base.mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = base.BackHolo;
				base.mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo = base.BackRen;
				base.mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = base.BackR_Hose;
				base.mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = base.BackL_Hose;
				return;
			}
			break;
		// Forward-facing middle cars couple the previous car's back to this car's front. The
		// previous car's BackHolo is checked first, so a predecessor without one is skipped.
		default:
			if (base.mBody.PrevTrainBody != null && base.mBody.PrevTrainBody.mTrainBodyData.BackHolo != null)
			{
				base.mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = base.FrontHolo;
				base.mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo = base.FrontRen;
				base.mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = base.FrontL_Hose;
				base.mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = base.FrontR_Hose;
			}
			break;
		}
	}

	public override void TrainOrgCreateComp()
	{
		base.TrainOrgCreateComp();
		// BodyNo is read without a null check here, so it must be assigned.
		this.BodyNoMat = this.BodyNo.materials;
		int m_OrgNo = base.mBody.m_OrgNo;
		// When IsTrainRect is true, the number is counted from the other end. With 8 bodies,
		// position 2 loads h7011_no5 instead of h7011_no2.
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect())
		{
			m_OrgNo = this.mTrainOrg.BodyList.Length - 1 - base.mBody.m_OrgNo;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("h7011_no" + m_OrgNo.ToString(), this.BodyNoMat[0], FilterMode.Bilinear, TextureWrapMode.Clamp);
		switch (base.mBody.m_OrgNo)
		{
		case 0:
			base.SetShowTailLight(false);
			base.OutLightMat[0].SetColor(Define.Shader_EmissionColor, Color.white);
			base.OutLightMat[1].SetColor(Define.Shader_EmissionColor, Color.white * 3f);
			base.OutLightMat[2].SetColor(Define.Shader_Color, new Color(0.5f, 0f, 0f));
			base.OutLightMat[2].SetColor(Define.Shader_EmissionColor, new Color(0.1f, 0f, 0f));
			base.OutLightMat[3].SetColor(Define.Shader_EmissionColor, Color.white);
			break;
		case 7:
			base.OutLightMat[0].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[1].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[2].SetColor(Define.Shader_Color, Color.red);
			base.OutLightMat[2].SetColor(Define.Shader_EmissionColor, Color.red);
			base.OutLightMat[3].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
			base.SetActiveLight(false);
			base.SetShowTailLight(true);
			break;
		// Positions other than 0 and 7 only hide their tail lights and keep their material colors.
		default:
			base.SetShowTailLight(false);
			break;
		}
		// Copies the emission colors just set into LightEmission, so it must follow the SetColor
		// calls.
		for (int i = 0; i < base.OutLightMat.Length; i++)
		{
			base.LightEmission[i] = base.OutLightMat[i].GetColor(Define.Shader_EmissionColor);
		}
	}

	public override void ChangeColor(int body_color)
	{
		this.SetTex(body_color);
		base.ChangeColor(body_color);
	}

	private void SetTex(int body_color)
	{
		if (this.BodyNo != null)
		{
			this.BodyNo.materials = this.BodyNoMat;
		}
		switch (base.mBody.m_OrgNo)
		{
		case 0:
		case 7:
			this.UpdateColor(body_color);
			break;
		}
	}

	private void UpdateColor(int body_color)
	{
	}

	public override void UpdateProc(float t)
	{
		base.UpdateProc(t);
		if (!this.LedUV.IsStop())
		{
			this.LedUV.UpDate(t);
			this.UpdateLEDUV();
		}
	}

	public override void ChangeForTex(int no)
	{
		base.ChangeForTex(no);
	}

	public override void KaisoToDuel()
	{
		this.LedUV.Set(cInter.eInter.eFlat, 0f, 0.5f, 3f);
	}

	/// <summary>
	/// Scrolls only the V offset; the U offset stays 0.
	/// </summary>
	private void UpdateLEDUV()
	{
		this.led_uv.y = this.LedUV.Get();
		for (int i = 0; i < this.MeshTexList.Length; i++)
		{
			this.MeshTexList[i].Target.materials[this.MeshTexList[i].MatIndex].SetTextureOffset(Define.Shader_MainTex, this.led_uv);
		}
	}
}
