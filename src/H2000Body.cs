/*
 * Sets up one H2000 car body when the train is assembled. Init, called through InitTrainBodyData,
 * handles the per-car track offset, the 180-degree turns and the coupling to the preceding car.
 * TrainOrgCreateComp then assigns the number textures, chooses which end box is visible and sets
 * the outer light colours for cars 0, 3, 4 and 7. Cars 3 and 4 show an end box but have their
 * lights switched off and dimmed.
 */
using UnityEngine;


public class H2000Body :TrainBodyData{
	[Header("H2000Body")]
	public GameObject FrontBox;
	public GameObject BackBox;
	public GameObject BreakeBox;
	public MeshRenderer BodyNo;

	public GameObject KanbanTree;
	private Material[] BodyNoMat;

	public override void InitTrainBodyData (TrainOrg p)
	{
		base.InitTrainBodyData (p);
		Init ();
	}
	public override void TrainOrgCreateComp(){
		base.TrainOrgCreateComp ();
		if(BodyNo!=null){
			BodyNoMat=BodyNo.materials;
			int index=mBody.m_OrgNo;
			// Reversed numbering when IsTrainRect is true: with 8 bodies, car 1 uses index 6.
			if(SingletonMonoBehaviour<cGameMgr>.Instance.IsTrainRect()){
				index=mTrainOrg.BodyList.Length-1-mBody.m_OrgNo;
			}
			SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.SetMaterialTexEB(
				"h2000_"+index.ToString(),"h2000n_"+index.ToString(),BodyNoMat[0]);
		}
		// Only cars 0, 3, 4 and 7 change the boxes and light colours. Other cars keep whatever
		// state the boxes and materials already have.
		if(mBody.m_OrgNo==0){
			FrontBox.SetActive(true);
			BackBox.SetActive(false);
			BreakeBox.SetActive(false);

			SetShowTailLight(false);
			// Car 0's three light materials get strong white emission, while its tail light stays
			// hidden.
			OutLightMat[0].SetColor(Define.Shader_EmissionColor,Color.white*5.0f);
			OutLightMat[1].SetColor(Define.Shader_EmissionColor,Color.white*3.0f);
			OutLightMat[2].SetColor(Define.Shader_EmissionColor,Color.white*5.0f);
		}else if(mBody.m_OrgNo==3){
			// Car 3, which Init turns around, shows BackBox, hides KanbanTree when it is present
			// and switches every light off with dim grey emission.
			if(KanbanTree!=null){
				KanbanTree.SetActive(false);
			}
			FrontBox.SetActive(false);
			BackBox.SetActive(true);
			BreakeBox.SetActive(false);

			SetActiveLight(false);
			SetShowTailLight(false);
			SetShowFlontLight(false);
			OutLightMat[0].SetColor(Define.Shader_EmissionColor,new Color(0.2f,0.2f,0.2f));
			OutLightMat[1].SetColor(Define.Shader_EmissionColor,new Color(0.2f,0.2f,0.2f));
			OutLightMat[2].SetColor(Define.Shader_EmissionColor,new Color(0.2f,0.2f,0.2f));

		}else if(mBody.m_OrgNo==4){
			// Car 4 matches car 3 but keeps FrontBox, since Init does not turn it.
			if(KanbanTree!=null){
				KanbanTree.SetActive(false);
			}
			FrontBox.SetActive(true);
			BackBox.SetActive(false);
			BreakeBox.SetActive(false);

			SetActiveLight(false);
			SetShowTailLight(false);
			SetShowFlontLight(false);
			OutLightMat[0].SetColor(Define.Shader_EmissionColor,new Color(0.2f,0.2f,0.2f));
			OutLightMat[1].SetColor(Define.Shader_EmissionColor,new Color(0.2f,0.2f,0.2f));
			OutLightMat[2].SetColor(Define.Shader_EmissionColor,new Color(0.2f,0.2f,0.2f));

		}else if(mBody.m_OrgNo==7){
			// Car 7 is the reversed end car: its tail light is on, OutLightMat[2] is red and the
			// other two are dim.
			FrontBox.SetActive(false);
			BackBox.SetActive(true);
			BreakeBox.SetActive(false);

			SetActiveLight(false);
			SetShowTailLight(true);
			OutLightMat[0].SetColor(Define.Shader_EmissionColor,new Color(0.2f,0.2f,0.2f));
			OutLightMat[1].SetColor(Define.Shader_EmissionColor,new Color(0.2f,0.2f,0.2f));
			OutLightMat[2].SetColor(Define.Shader_EmissionColor,Color.red);
		}

		// Records each light material's emission after the per-car settings above.
		for(int i=0;i<OutLightMat.Length;i++){
			LightEmission[i]=OutLightMat[i].GetColor(Define.Shader_EmissionColor);
		}
	}
	private void Init(){
		switch (mBody.m_OrgNo) {
		// Cars 0 and 4 get a 0.1 TrackOffset on pTrack(1) instead of the body offsets. Only cars
		// outside the four listed cases receive BodyOffset and the joint shifts.
		case 0:
		case 4:
			mBody.pTrack(1).TrackOffset=0.1f;
			break;
		case 3:
		// Cars 3 and 7 are turned 180 degrees, so their Back parts couple to the preceding car and
		// the left and right hoses swap.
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
			if(BodyOffset!=null){
				BodyOffset.localPosition+=new Vector3(0.0f,0.0f,fBodyOffset);
				
				mBody.FJ.transform.localPosition+=new Vector3(0.0f,0.0f,FJOffset);
				mBody.BJ.transform.localPosition+=new Vector3(0.0f,0.0f,BJOffset);
				mBody.PantaTree.transform.localPosition+=new Vector3(0.0f,0.0f,PantaOffset);
			}
			if(mBody.PrevTrainBody!=null){
				mBody.PrevTrainBody.mTrainBodyData.BackHolo.TargetHolo=FrontHolo;
				mBody.PrevTrainBody.mTrainBodyData.BackRen.TargetHolo=FrontRen;
				mBody.PrevTrainBody.mTrainBodyData.BackL_Hose.TargetHolo=FrontL_Hose;
				mBody.PrevTrainBody.mTrainBodyData.BackR_Hose.TargetHolo=FrontR_Hose;
			}
			break;
		}
	}
	public override void BlindAtk (bool flg){
		base.BlindAtk (flg);
		switch (mBody.m_OrgNo) {
		case 7:
			// Car 7's tail light is shown only while flg is false.
			SetShowTailLight(!flg);
			break;
		default:
			break;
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
	}
}
