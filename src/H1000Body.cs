/*
 * Configures one H1000 car body during train assembly. Init positions the car and couples it to
 * the previous one, TrainOrgCreateComp captures the number materials and sets the lights for each
 * car, and BlindAtk and ChangeColor adjust the lights afterwards. Car 7 is the reversed end car,
 * and colour 0 adds a mask whose tail flash objects are moved to MaskTrailPos.
 */
using UnityEngine;


public class H1000Body : TrainBodyData{
	[Header("H1000Body")]
	public MeshRenderer Mask;
	public MeshRenderer BodyNo;
	private Material[] BodyNoMat;

	/// <summary>
	/// Local position and scale given to the two tail flash objects when the mask is shown on car
	/// 7.
	/// </summary>
	public Vector3 MaskTrailPos;
	public Vector3 MaskTrailScale;

	public override void InitTrainBodyData (TrainOrg p)
	{
		base.InitTrainBodyData (p);
		Init ();
	}
	private void Init(){
		if(BodyOffset!=null){
			BodyOffset.localPosition+=new Vector3(0.0f,0.0f,fBodyOffset);
			
			mBody.FJ.transform.localPosition+=new Vector3(0.0f,0.0f,FJOffset);
			mBody.BJ.transform.localPosition+=new Vector3(0.0f,0.0f,BJOffset);
			mBody.PantaTree.transform.localPosition+=new Vector3(0.0f,0.0f,PantaOffset);
		}
		switch (mBody.m_OrgNo) {
		case 0:
			break;
		// Car 7 faces backwards, so its Back parts meet the preceding car and its hoses cross from
		// left to right.
		case 7:
			transform.localRotation=Quaternion.Euler(0.0f,180.0f,0.0f);
			if(mBody.PrevTrainBody!=null){
				mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo=BackHolo;
				mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo=BackRen;
				mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo=BackR_Hose;
				mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo=BackL_Hose;
			}
			break;
		default:
			if(mBody.PrevTrainBody!=null){
				mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo=FrontHolo;
				mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo=FrontRen;
				mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo=FrontL_Hose;
				mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo=FrontR_Hose;
			}
			break;
		}
	}
	public override void TrainOrgCreateComp(){
		base.TrainOrgCreateComp ();

		// BodyNo is optional here. Without it BodyNoMat stays unset, and SetTex skips the
		// reassignment.
		if(BodyNo!=null){
			BodyNoMat=BodyNo.materials;
			int index=mBody.m_OrgNo;
			// Reversed numbering when IsTrainRect is true: the car index becomes
			// BodyList.Length-1-m_OrgNo.
			if(SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect()){
				index=mTrainOrg.BodyList.Length-1-mBody.m_OrgNo;
			}
			// Two texture names are passed for each car, both built from the same index, so index
			// 3 gives hq1000_no3 and hq1000n_3.
			SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexEB(
				"hq1000_no"+index.ToString(),"hq1000n_"+index.ToString(),BodyNoMat[0]);
		}

		switch (mBody.m_OrgNo) {
		case 0:
			OutLightMat[0].SetColor(Define.Shader_Color,new Color(0.5f,0.0f,0.0f));
			OutLightMat[0].SetColor(Define.Shader_EmissionColor,new Color(0.1f,0.0f,0.0f));
			OutLightMat[1].SetColor(Define.Shader_EmissionColor,Color.white*3.0f);
			SetShowTailLight(false);
			break;
		case 7:
			OutLightMat[0].SetColor(Define.Shader_Color,Color.red);
			OutLightMat[0].SetColor(Define.Shader_EmissionColor,Color.red);
			OutLightMat[1].SetColor(Define.Shader_EmissionColor,new Color(0.2f,0.2f,0.2f));
			SetActiveLight(false);
			SetShowTailLight(true);
			break;
		default:
			SetShowTailLight(false);
			break;
		}

		for(int i=0;i<OutLightMat.Length;i++){
			LightEmission[i]=OutLightMat[i].GetColor(Define.Shader_EmissionColor);
		}
	}
	public override void BlindAtk (bool flg){
		base.BlindAtk (flg);
		switch (mBody.m_OrgNo) {
		case 7:
			SetShowTailLight(!flg);
			// On car 7 the tail light follows the inverse of flg. When the body colour index is 0,
			// the front light is also kept hidden.
			if(mTrainOrg.BodyColorIndex==0){
				SetShowFlontLight(false);
			}
			break;
		default:
			break;
		}
	}
	public override void ChangeColor (int body_color){
		SetTex (body_color);

		// Colour 0 shows the mask, and any other colour hides it.
		if (body_color == 0) {
			Mask.gameObject.SetActive(true);
			SetShowTailLight(false);
			switch (mBody.m_OrgNo) {
			case 7:
				SetShowFlontLight(false);
				SetShowTailLight(true);
				// mFlashObject[3] takes the mirrored position and [4] the unmirrored one, and each
				// one's FlashList children are moved to match. MaskTrailPos (0.4, 1, 2) puts [3]
				// at (-0.4, 1, 2) and [4] at (0.4, 1, 2).
				Vector3 m=MaskTrailPos;
				m.x=-m.x;
				mFlashObject[3].transform.localPosition=m;
				for(int i=0;i<mFlashObject[3].FlashList.Length;i++){
					mFlashObject[3].FlashList[i].transform.localPosition=m;
				}
				mFlashObject[3].transform.localScale=MaskTrailScale;
				m=MaskTrailPos;
				mFlashObject[4].transform.localPosition=m;
				for(int i=0;i<mFlashObject[4].FlashList.Length;i++){
					mFlashObject[4].FlashList[i].transform.localPosition=m;
				}
				mFlashObject[4].transform.localScale=MaskTrailScale;

				SetTailLightLocal(false);
				break;

			default:
				break;
			}

		} else {
			Mask.gameObject.SetActive(false);
			switch (mBody.m_OrgNo) {
			case 7:
				SetShowTailLight(true);
				break;
			default:
				break;
			}
		}

		// The base call runs after the mask and light changes above.
		base.ChangeColor (body_color);
	}
	private void SetTex(int body_color){
		if(BodyNo!=null){
			BodyNo.materials=BodyNoMat;
		}
	}
}
