/// <summary>
/// Configures one car of a formation by its position index m_OrgNo (positions 0 to 4), then
/// animates its front door and LED texture scroll. InitTrainBodyData runs Init, which shifts joints
/// and turns cars 2 and 4 around. After the formation is built, TrainOrgCreateComp sets lights,
/// number textures and track drawing for each position, then snapshots emission colors into
/// LightEmission. UpdateProc steps the cInter values LedUV and DoorRotY each frame while they run;
/// KaisoToDuel and FrontDoor start them.
/// </summary>
public class H4050Body : TrainBodyData
{
	public UnityEngine.MeshRenderer BodyNo;

	private UnityEngine.Material[] BodyNoMat;

	private UnityEngine.Vector2 led_uv = UnityEngine.Vector2.zero;

	private cInter LedUV = new cInter();

	/// <summary>
	/// The Button attributes name _FrontDoorOpen and _FrontDoorClose by string. Each calls
	/// FrontDoor with a time of 1 and eSub.
	/// </summary>
	[Button("_FrontDoorOpen", "前面ドア開く")]
	public int _frontdooropen;

	[Button("_FrontDoorClose", "前面ドア閉じる")]
	public int _frontdoorclose;

	public UnityEngine.Transform FrontDoorRot;

	private UnityEngine.Vector3 door_rot;

	private cInter DoorRotY = new cInter();

	private void _FrontDoorOpen()
	{
		this.FrontDoor(true, 1f, cInter.eInter.eSub);
	}

	private void _FrontDoorClose()
	{
		this.FrontDoor(false, 1f, cInter.eInter.eSub);
	}

	public override void InitTrainBodyData(TrainOrg p)
	{
		base.InitTrainBodyData(p);
		this.Init();
	}

	private void Init()
	{
		// Positions 3 and 4 overwrite FJOffset and BJOffset before the offsets are applied below.
		// The front joint therefore moves +1 and the back joint -1 along local z.
		if (base.mBody.m_OrgNo == 3 || base.mBody.m_OrgNo == 4)
		{
			this.FJOffset = 1f;
			this.BJOffset = -1f;
		}
		if (this.BodyOffset != null)
		{
			this.BodyOffset.localPosition += new UnityEngine.Vector3(0f, 0f, this.fBodyOffset);
			base.mBody.FJ.transform.localPosition += new UnityEngine.Vector3(0f, 0f, this.FJOffset);
			base.mBody.BJ.transform.localPosition += new UnityEngine.Vector3(0f, 0f, this.BJOffset);
			base.mBody.PantaTree.transform.localPosition += new UnityEngine.Vector3(0f, 0f, this.PantaOffset);
		}
		if (base.mBody.m_OrgNo == 2 || base.mBody.m_OrgNo == 4)
		{
			base.transform.localRotation = UnityEngine.Quaternion.Euler(0f, 180f, 0f);
			// Position 4 presents its back end forward, so the previous car's back couplers target
			// this car's back couplers. The left and right hoses are crossed because the
			// 180-degree turn mirrors the sides.
			if (base.mBody.m_OrgNo == 4 && base.mBody.PrevTrainBody != null)
			{
				base.mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo = base.BackHolo;
				base.mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo = base.BackRen;
				base.mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo = base.BackR_Hose;
				base.mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo = base.BackL_Hose;
			}
		}
	}

	/// <summary>
	/// Each branch sets lights and drawing for one position. Position 3 reads BodyList[1], so this
	/// must run after the whole formation exists.
	/// </summary>
	public override void TrainOrgCreateComp()
	{
		base.TrainOrgCreateComp();
		if (base.mBody.m_OrgNo == 0)
		{
			base.SetShowTailLight(false);
			base.OutLightMat[0].SetColor(Define.Shader_EmissionColor, UnityEngine.Color.white * 3f);
			base.OutLightMat[1].SetColor(Define.Shader_EmissionColor, UnityEngine.Color.white * 3f);
			base.OutLightMat[2].SetColor(Define.Shader_EmissionColor, UnityEngine.Color.white * 3f);
		}
		else if (base.mBody.m_OrgNo == 1)
		{
			base.SetShowTailLight(false);
			base.SetShowFlontLight(false);
			base.OutLightMat[0].SetColor(Define.Shader_EmissionColor, new UnityEngine.Color(0.2f, 0.2f, 0.2f));
			base.mBody.SetDraw(false);
			base.mBody.pTrack(0).SetDraw(true);
			base.mBody.pTrack(0).SetTrackDraw(1);
		}
		else if (base.mBody.m_OrgNo == 2)
		{
			base.SetShowTailLight(true);
			base.OutLightMat[0].SetColor(Define.Shader_EmissionColor, UnityEngine.Color.red);
			base.mBody.SetDraw(false);
		}
		else if (base.mBody.m_OrgNo == 3)
		{
			// Position 3 loads the number texture h6114 and copies its first track from body 1, so
			// BodyList needs at least two entries.
			if (this.BodyNo != null)
			{
				this.BodyNoMat = this.BodyNo.materials;
			}
			if (this.BodyNoMat != null && this.BodyNoMat.Length > 0)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("h6114", this.BodyNoMat[0], UnityEngine.FilterMode.Bilinear, UnityEngine.TextureWrapMode.Clamp);
			}
			base.OutLightMat[0].SetColor(Define.Shader_EmissionColor, new UnityEngine.Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[1].SetColor(Define.Shader_EmissionColor, new UnityEngine.Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[2].SetColor(Define.Shader_Color, new UnityEngine.Color(0.2f, 0f, 0f));
			base.OutLightMat[2].SetColor(Define.Shader_EmissionColor, new UnityEngine.Color(0.2f, 0f, 0f));
			base.OutLightMat[2].SetColor(Define.Shader_Color, new UnityEngine.Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[2].SetColor(Define.Shader_EmissionColor, new UnityEngine.Color(0.2f, 0.2f, 0.2f));
			base.SetActiveLight(false);
			base.SetShowTailLight(false);
			base.SetShowFlontLight(false);
			base.mBody.pTrack(0).SetCopyTrack(this.mTrainOrg.BodyList[1].pTrack(0));
			base.mBody.TrackCol.ChangeParentTrack(this.mTrainOrg.BodyList[1].pTrack(0));
			base.mBody.SetDraw(true);
			base.mBody.pTrack(0).SetDraw(false);
			base.mBody.pTrack(1).SetTrackDraw(1);
		}
		else if (base.mBody.m_OrgNo == 4)
		{
			if (this.BodyNo != null)
			{
				this.BodyNoMat = this.BodyNo.materials;
			}
			if (this.BodyNoMat != null && this.BodyNoMat.Length > 0)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("h6014", this.BodyNoMat[0], UnityEngine.FilterMode.Bilinear, UnityEngine.TextureWrapMode.Clamp);
			}
			base.OutLightMat[0].SetColor(Define.Shader_EmissionColor, new UnityEngine.Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[1].SetColor(Define.Shader_EmissionColor, new UnityEngine.Color(0.2f, 0.2f, 0.2f));
			base.OutLightMat[2].SetColor(Define.Shader_Color, UnityEngine.Color.red);
			base.OutLightMat[2].SetColor(Define.Shader_EmissionColor, UnityEngine.Color.red);
			base.SetActiveLight(false);
			base.SetShowTailLight(true);
			base.mBody.SetDraw(true);
		}
		// Copies the emission colors just set into LightEmission, index for index. It must stay
		// after every SetColor above, and LightEmission must be at least as long as OutLightMat.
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

	/// <summary>
	/// For the back-facing positions 2 and 4, the tail lights follow the flag inversely: shown when
	/// flg is false, hidden when true.
	/// </summary>
	public override void BlindAtk(bool flg)
	{
		base.BlindAtk(flg);
		if (base.mBody.m_OrgNo == 2 || base.mBody.m_OrgNo == 4)
		{
			base.SetShowTailLight(!flg);
		}
	}

	public override void UpdateProc(float t)
	{
		base.UpdateProc(t);
		if (!this.LedUV.IsStop())
		{
			this.LedUV.UpDate(t);
			this.UpdateLEDUV();
		}
		if (!this.DoorRotY.IsStop())
		{
			this.DoorRotY.UpDate(t);
			this.UpdateFrontDoor();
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
	/// Writes the same V offset into the main texture of every material listed in MeshTexList,
	/// chosen by each entry's MatIndex.
	/// </summary>
	private void UpdateLEDUV()
	{
		this.led_uv.y = this.LedUV.Get();
		for (int i = 0; i < this.MeshTexList.Length; i++)
		{
			this.MeshTexList[i].Target.materials[this.MeshTexList[i].MatIndex].SetTextureOffset(Define.Shader_MainTex, this.led_uv);
		}
	}

	/// <summary>
	/// The door target is -85 degrees when flg is true and 0 otherwise, with t and inter passed to
	/// DoorRotY. The immediate UpdateFrontDoor applies the first value in the same call, and
	/// UpdateProc continues it afterwards.
	/// </summary>
	public override void FrontDoor(bool flg, float t, cInter.eInter inter)
	{
		this.door_rot = UnityEngine.Vector3.zero;
		if (flg)
		{
			this.DoorRotY.Set(inter, -85f, t);
		}
		else
		{
			this.DoorRotY.Set(inter, 0f, t);
		}
		this.UpdateFrontDoor();
	}

	private void UpdateFrontDoor()
	{
		this.door_rot.y = this.DoorRotY.Get();
		if (this.FrontDoorRot != null)
		{
			this.FrontDoorRot.localRotation = UnityEngine.Quaternion.Euler(this.door_rot);
		}
	}
}
