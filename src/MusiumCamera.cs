/*
 * Runs a free-look camera for viewing a train formation. CreateMusium creates or reuses a
 * TrainCamPos under MusiumCamTree, sets it to mode 4 and resets MovePos. MusiumCreateComp must run
 * next, once the formation exists: it sets the body color, computes the Z range from the first to
 * the last car, starts the camera at the front, and swaps in rain windows when raining.
 * MusiumUpdate runs each frame. It turns left-button drags into clamped targets, eases toward
 * them, writes MovePos and updates the free camera.
 */
using UnityEngine;

public class MusiumCamera : MonoBehaviour
{
	public	TrainCamPos	mMusiumCamera;
	public	Transform	MusiumCamTarget;
	public	Transform	MusiumCamTree;
	public	Transform	MovePos;
	
	float	toCamY;
	float	toCamZ;
	public float top_pos;
	public float btm_pos;
	public Vector3 Rot;
	
	cInter CamPosY = new cInter();
	cInter CamPosZ = new cInter();
	
	Vector3 pos_z;
	
	public void CreateMusium()
	{
		if(mMusiumCamera == null)
		{
			mMusiumCamera = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject ("Prefab/TrainCamPos",MusiumCamTree).GetComponent<TrainCamPos>();
		}
		
		mMusiumCamera.CamModeChange(4);
		
		MovePos.transform.localPosition = Vector3.zero;
		
		pos_z = Vector3.zero;
	}
	
	public void MusiumCreateComp(int body_color_index)
	{
		if(SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg != null
			&& SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0] != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].SetBodyColor(body_color_index);
		
			TrainBody top = SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList[0];
			TrainBody btm = SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList[SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList.Length - 1];
		
			TrainTrack top_track = top.TopTrack();
			TrainTrack btm_track = btm.m_Track[btm.m_Track.Length - 1];
		
			// Both bounds are relative to MovePos's world Z and padded 10 units outward. For
			// example, front track at 50, last track at -70 and MovePos at 0 give top_pos 60 and
			// btm_pos -80.
			top_pos = (top_track.MdlTree.transform.position.z - MovePos.transform.position.z) + 10f;//編成の上
			btm_pos = (btm_track.MdlTree.transform.position.z - MovePos.transform.position.z) - 10f;//編成の下
		
			toCamY = 0.0f;
			toCamZ = top_pos;
			
			CamPosY.Set(toCamY);
			CamPosZ.Set(toCamZ);
			
			SetCamParam();
			
			if(SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsRain())
			{
				//窓付きに差し替え
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].SetWindowRain(1);
				
				for(int i = 0;i < SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList.Length;i++)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList[i].mTrainBodyData.ShowWnd(true);
				
					SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList[i].mTrainBodyData.SetRainRate(1.0f);
					SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList[i].mTrainBodyData.RateRainParticle(1.0f,false);
				}
			}
		}
	}
	void LimitPosY()
	{
		// Camera height offset stays within -2 to 1.
		if(toCamY >= 1.0f)
		{
			toCamY = 1.0f;
		}
		if(toCamY <= -2.0f)
		{
			toCamY = -2.0f;
		}
	}
	void LimitPosZ()
	{
		// Before MusiumCreateComp runs, both bounds are 0 and Z is pinned to 0.
		if(toCamZ >= top_pos)
		{
			toCamZ = top_pos;
		}
		if(toCamZ <= btm_pos)
		{
			toCamZ = btm_pos;
		}
	}
	
	public void MusiumUpdate()
	{
		Rot = mMusiumCamera.CamRotY.transform.right;
		if(Input.GetMouseButton(0))
		{
			// Horizontal drag is scaled by the Z component of the camera's right axis. It moves
			// along the train in the direction the view shows, and not at all when looking
			// straight down the track.
			toCamZ += Input.GetAxis("MouseX") * 0.1f * mMusiumCamera.CamRotY.transform.right.z;
			toCamY -= Input.GetAxis("MouseY") * 0.05f;
			LimitPosZ();
			LimitPosY();
			// Each drag frame restarts a 0.3 s ease from the current value toward the new target.
			CamPosY.Set(cInter.eInter.eSub,toCamY,0.3f);
			CamPosZ.Set(cInter.eInter.eSub,toCamZ,0.3f);
		}
		
		CamPosY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
		CamPosZ.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
		
		
		SetCamParam();
		
		if(mMusiumCamera != null)
		{
			mMusiumCamera.UpdateFreeCam(SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.mMainCamera.transform,MusiumCamTarget);
		}
	}
	void SetCamParam()
	{
		pos_z.y = CamPosY.Get();
		pos_z.z = CamPosZ.Get();
		MovePos.transform.localPosition = pos_z;
	}
}
