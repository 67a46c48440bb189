/*
 * Configures a car at position 0 or 1. Position 1 is turned around, a wing is shown on one end,
 * and the car gets a numbered texture pair and colors for nine light materials. Init runs at
 * creation. TrainOrgCreateComp runs after the formation is built and ends by snapshotting emission
 * colors into LightEmission.
 */
using UnityEngine;

public class H8200Body : TrainBodyData
{
	[Header("H8200Body")]
	public MeshRenderer BodyNo;

	public MeshRenderer Wing;

	private Material[] BodyNoMat;

	public override void InitTrainBodyData(TrainOrg p)
	{
		base.InitTrainBodyData(p);
		this.Init();
	}

	public override void TrainOrgCreateComp()
	{
		base.TrainOrgCreateComp();
		// The number textures are loaded only when BodyNo is assigned. Two names share one index,
		// which IsTrainRect counts from the other end: with two bodies, position 0 uses index 1.
		if (this.BodyNo != null)
		{
			this.BodyNoMat = this.BodyNo.materials;
			int m_OrgNo = base.mBody.m_OrgNo;
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect())
			{
				m_OrgNo = this.mTrainOrg.BodyList.Length - 1 - base.mBody.m_OrgNo;
			}
			SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexEB("h8200_" + m_OrgNo.ToString(), "h8200n_" + m_OrgNo.ToString(), this.BodyNoMat[0], FilterMode.Bilinear, TextureWrapMode.Clamp);
		}
		// Both branches write OutLightMat[0] through [8], so these positions need at least nine
		// light materials.
		if (base.mBody.m_OrgNo == 0)
		{
			base.SetShowTailLight(false);
			base.OutLightMat[0].SetColor(Define.Shader_EmissionColor, Color.white);
			base.OutLightMat[1].SetColor(Define.Shader_EmissionColor, Color.white);
			base.OutLightMat[2].SetColor(Define.Shader_EmissionColor, Color.white);
			base.OutLightMat[3].SetColor(Define.Shader_EmissionColor, Color.white);
			base.OutLightMat[4].SetColor(Define.Shader_EmissionColor, Color.white * 3f);
			base.OutLightMat[5].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[6].SetColor(Define.Shader_EmissionColor, Color.white * 3f);
			base.OutLightMat[7].SetColor(Define.Shader_EmissionColor, Color.white * 3f);
			base.OutLightMat[8].SetColor(Define.Shader_EmissionColor, Color.white * 3f);
		}
		else if (base.mBody.m_OrgNo == 1)
		{
			base.SetActiveLight(false);
			base.SetShowTailLight(true);
			base.OutLightMat[0].SetColor(Define.Shader_EmissionColor, Color.white);
			base.OutLightMat[1].SetColor(Define.Shader_EmissionColor, Color.white);
			base.OutLightMat[2].SetColor(Define.Shader_EmissionColor, Color.white);
			base.OutLightMat[3].SetColor(Define.Shader_EmissionColor, Color.white);
			base.OutLightMat[4].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[5].SetColor(Define.Shader_EmissionColor, Color.red);
			base.OutLightMat[6].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[7].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[8].SetColor(Define.Shader_EmissionColor, new Color(0.2f, 0.2f, 0.2f));
		}
		for (int i = 0; i < base.OutLightMat.Length; i++)
		{
			base.LightEmission[i] = base.OutLightMat[i].GetColor(Define.Shader_EmissionColor);
		}
	}

	private void Init()
	{
		int m_OrgNo = base.mBody.m_OrgNo;
		// Position 1 faces backward and points the previous car's back couplers at its own back
		// couplers, crossing the hoses.
		if (m_OrgNo == 1)
		{
			this.Wing.gameObject.SetActive(false);
			base.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			if (base.mBody.PrevTrainBody != null)
			{
				base.mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = base.BackHolo;
				base.mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo = base.BackRen;
				base.mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = base.BackR_Hose;
				base.mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = base.BackL_Hose;
			}
		}
		// This later SetActive call decides Wing's final state. Wing is shown on position 1 when
		// IsTrainRect is true and on position 0 otherwise, and it must be assigned.
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect())
		{
			this.Wing.gameObject.SetActive(base.mBody.m_OrgNo == 1);
		}
		else
		{
			this.Wing.gameObject.SetActive(base.mBody.m_OrgNo == 0);
		}
	}

	public override void BlindAtk(bool flg)
	{
		base.BlindAtk(flg);
	}

	public override void ChangeColor(int body_color)
	{
		this.SetTex(body_color);
		base.ChangeColor(body_color);
	}

	/// <summary>
	/// Puts the cached number-plate materials back before ChangeColor calls the base.
	/// </summary>
	private void SetTex(int body_color)
	{
		if (this.BodyNo != null)
		{
			this.BodyNo.materials = this.BodyNoMat;
		}
	}
}
