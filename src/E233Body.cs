/*
 * Configures one E233 car body when a train is assembled, on top of the shared TrainBodyData
 * behaviour. InitTrainBodyData runs Init, which applies the z offsets and links the preceding
 * car's rear coupling parts to this car. TrainOrgCreateComp later captures the number-plate
 * materials and sets the lights by car position, and ChangeColor relies on what it captured.
 */
using UnityEngine;


public class E233Body : TrainBodyData{
	[Header("E233Body")]
	public MeshRenderer BodyNo;
	public GameObject JRObj;
	public GameObject RinkaiObj;

	private Material[] BodyNoMat;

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

		// Car 0 has nothing in front of it to couple to. Car 9 is turned 180 degrees, so its Back
		// parts face the preceding car and its left and right hoses trade sides, which is why they
		// are assigned crossed.
		switch (mBody.m_OrgNo) {
		case 0:
			break;
		case 9:
			transform.localRotation=Quaternion.Euler(0.0f,180.0f,0.0f);
			if(mBody.PrevTrainBody!=null){
				mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo=BackHolo;
				mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo=BackRen;
				mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo=BackR_Hose;
				mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo=BackL_Hose;
			}
			break;
		default:
			if(mBody.PrevTrainBody!=null && mBody.PrevTrainBody.mTrainBodyData.BackHolo!=null){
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

		// A renderer's materials property hands back that renderer's own material instances. The
		// array is kept so SetTex can assign it again, so ChangeColor must not run before this
		// method.
		BodyNoMat=BodyNo.materials;
		int index=mBody.m_OrgNo;
		// When IsTrainRect is true the numbering is reversed: with 10 bodies, car 2 uses texture
		// index 7.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect()){
			index=mTrainOrg.BodyList.Length-1-mBody.m_OrgNo;
		}
		SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexE("e233_"+index.ToString(),BodyNoMat[0]);

		switch (mBody.m_OrgNo) {
		case 0:
			SetShowTailLight(false);
			OutLightMat[4].SetColor(Define.Shader_EmissionColor,Color.white*3.0f);
			OutLightMat[0].SetColor(Define.Shader_Color,new Color(0.5f,0.0f,0.0f));
			OutLightMat[0].SetColor(Define.Shader_EmissionColor,new Color(0.1f,0.0f,0.0f));
			break;
		case 9:
			OutLightMat[4].SetColor(Define.Shader_EmissionColor,new Color(0.2f,0.2f,0.2f));
			OutLightMat[0].SetColor(Define.Shader_Color,Color.red);
			OutLightMat[0].SetColor(Define.Shader_EmissionColor,Color.red);
			
			SetActiveLight(false);
			SetShowTailLight(true);
			break;
		default:
			SetShowTailLight(false);
			break;
		}

		// Records each light material's emission as it stands after the position-specific settings
		// above.
		for(int i=0;i<OutLightMat.Length;i++){
			LightEmission[i]=OutLightMat[i].GetColor(Define.Shader_EmissionColor);
		}
	}
	public override void ChangeColor (int body_color){
		SetTex (body_color);
		base.ChangeColor (body_color);
	}
	private void SetTex(int body_color){
		if(BodyNo!=null){
			BodyNo.materials=BodyNoMat;
		}
		UpdateColor (body_color);
	}
	private void UpdateColor(int body_color){
		if(JRObj!=null){
			// Body colour 9 swaps JRObj for RinkaiObj, and every other colour shows JRObj.
			JRObj.SetActive(body_color!=9);
		}
		RinkaiObj.SetActive(body_color==9);
	}
}
