/*
 * Configures a car by position: 0 leads, 1 is turned around as the tail, and others couple
 * forward. Init places joints and couplers. TrainOrgCreateComp loads the miz_no number texture,
 * sets lights for positions 0 and 1, and snapshots emission colors.
 */
using UnityEngine;

public class MIZ1000Body : TrainBodyData
{
	[Header("MIZ1000Body")]
	public MeshRenderer BodyNo;

	private Material[] BodyNoMat;

	public override void InitTrainBodyData(TrainOrg p)
	{
		base.InitTrainBodyData(p);
		this.Init();
	}

	private void Init()
	{
		// Joint and pantograph offsets are applied only when BodyOffset is assigned.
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
		case 1:
			// Turned 180 degrees, this car presents its back end, so the previous car's back
			// couplers target its back couplers with the left and right hoses crossed.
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
		default:
			// The previous car's four back couplers are used here without null checks.
			if (base.mBody.PrevTrainBody != null)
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
		this.BodyNoMat = this.BodyNo.materials;
		int m_OrgNo = base.mBody.m_OrgNo;
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect())
		{
			// With IsTrainRect the index is counted from the far end: with 2 bodies, position 0
			// loads miz_no1.
			m_OrgNo = this.mTrainOrg.BodyList.Length - 1 - base.mBody.m_OrgNo;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("miz_no" + m_OrgNo.ToString(), this.BodyNoMat[0], FilterMode.Bilinear, TextureWrapMode.Clamp);
		switch (base.mBody.m_OrgNo)
		{
		case 0:
			// Position 0 lights OutLightMat[1] at triple white and leaves OutLightMat[2] dim red.
			// OutLightMat[0] keeps its material values.
			base.SetShowTailLight(false);
			base.OutLightMat[1].SetColor(Define.Shader_EmissionColor, Color.white * 3f);
			base.OutLightMat[2].SetColor(Define.Shader_Color, new Color(0.2f, 0f, 0f));
			base.OutLightMat[2].SetColor(Define.Shader_EmissionColor, new Color(0.1f, 0f, 0f));
			break;
		case 1:
			base.OutLightMat[1].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[2].SetColor(Define.Shader_Color, Color.red);
			base.OutLightMat[2].SetColor(Define.Shader_EmissionColor, Color.red);
			base.SetActiveLight(false);
			base.SetShowTailLight(true);
			break;
		}
		// Takes the snapshot after the switch, so LightEmission holds the colors set for this
		// position.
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
	}
}
