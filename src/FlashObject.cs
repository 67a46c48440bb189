/*
 * Drives a light flare. UpdateLightTex, given the camera position, hides the flare pieces when the
 * camera is outside the AngleXY limits. It also advances the LightPow fade and pushes screen UVs,
 * alpha and rotation into every FlashObjectData and into the Ref line. ShowLight and HideLight
 * rebuild the fade as two half-length segments that pass through 1.1. ScreenPos is only read in
 * this class, so whatever calls it must fill it in.
 */
using UnityEngine;

public class FlashObject : MonoBehaviour {
	public int PixelSizeX = 2;
	public int PixelSizeY = 2;
	cListInter LightPow = new cListInter();
	public float RenderSubLength = 100;
	public float SizeLength=100;
	public float AnglePer=3;
	public Color ObjectColor;
	public Vector3 ScreenPos;
	public Vector3 Sub=Vector3.zero;
	public Vector3 CamEye=new Vector3(0,-3,0);
	public FlashObjectData[] FlashList;
	public Vector3 TexUV;
	public float DrawDisTance=500;
	public float distance=500;
	Color base_col=Color.white;
	public Color RefColor;
	public LineRenderer Ref;
	public float WaitTime;
	public VolLight mVolLight;

	[Button("show_light","点灯")] 
	public int show_l;

	[Button("hide_light","消灯")] 
	public int hide_l;

	public void SetActive(bool flg)
	{
		for (int i = 0; i < FlashList.Length; i++) {
			FlashList[i].gameObject.SetActive(flg);
		}
		if(Ref!=null)Ref.gameObject.SetActive(flg);
		gameObject.SetActive(flg);
	}

	void Awake()
	{
		if(Ref!=null)
		{
			Color c=RefColor;
			c.a=0;
			Ref.material.SetColor(Define.Shader_TintColor,c);
			Ref.SetPosition(0,transform.position);
			Ref.SetPosition(1,transform.position);
		}
		// Two segments are created because ShowLight and HideLight each reset segments 0 and 1.
		LightPow.Create(2);
		LightPow.Set(0,1);
		LightPow.Set(1,1);
		LightPow.SetEnd();
		// Limits of zero or below on both axes become 90 degrees.
		if(AngleXY.x<=0 && AngleXY.y <= 0) {
			AngleXY.x=90;
			AngleXY.y=90;
		}
	}

	LightCamera RenderCam;
	public void SetUp(LightCamera p)
	{
		RenderCam=p;
		if(Ref!=null)Ref.material.SetTexture(Define.Shader_RenderTex,RenderCam.m_LightCamColorTex);
	}
	void show_light()
	{
		ShowLight(0.5f);
	}
	void hide_light()
	{
		HideLight(0.5f);
	}
	public void ShowLight(float t)
	{
		// Skipped if the fade already ends at 1 or more. Otherwise the segments run from the
		// current value to 1.1 and then from 1.1 to 1, each taking t/2; e.g. t = 0.5 gives two
		// 0.25 s segments.
		if(LightPow.GetLast()>=1) return;
		float m=LightPow.Get();
		LightPow.Set(0,cInter.eInter.eAdd,m,1.1f,t/2);
		LightPow.Set(1,cInter.eInter.eSub,1.1f,1f,t/2);
		LightPow.ReStart();
	}
	public void HideLight(float t)
	{
		// Same shape as ShowLight, but the second segment ends at 0, so the light briefly rises
		// before fading out.
		if(LightPow.GetLast()<=0) return;
		float m=LightPow.Get();
		
		LightPow.Set(0,cInter.eInter.eAdd,m,1.1f,t/2);
		LightPow.Set(1,cInter.eInter.eSub,1.1f,0f,t/2);
		LightPow.ReStart();
	}
	public Transform tCamDir;
	public Vector2 AngleXY;
	float angle_x, angle_y;
	public void UpdateLightTex(Vector3 cam_pos)
	{
		if (!gameObject.activeInHierarchy) return;

		// A point behind the camera or at infinite depth clears Sub and updates nothing.
		if (float.IsInfinity(ScreenPos.z) || ScreenPos.z <= 0)
		{
			Sub = Vector3.zero;
			return;
		}

		if(tCamDir!=null) {
			tCamDir.LookAt(cam_pos);
			angle_x=tCamDir.localRotation.eulerAngles.x;
			angle_y=tCamDir.localRotation.eulerAngles.y;
			// eulerAngles run from 0 to 360, so values above 180 are shifted into -180..180 before
			// the limit test; e.g. 350 becomes -10, which is inside a 90 limit.
			if(angle_x>180) angle_x=angle_x-360;
			if(angle_y>180) angle_y=angle_y-360;
			if(angle_x<=-AngleXY.x ||
			   angle_x>=AngleXY.x ||
			   angle_y<=-AngleXY.y ||
			   angle_y>=AngleXY.y) {
				Ref.gameObject.SetActive(false);
				for (int i = 0; i < FlashList.Length; i++) {
					FlashList[i].gameObject.SetActive(false);
				}
				return;
			} else {
				Ref.gameObject.SetActive(true);
				for (int i = 0; i < FlashList.Length; i++) {
					FlashList[i].gameObject.SetActive(true);
				}
			}
		}

		// Alpha is pushed only while the fade runs; after it ends, the pieces keep their last
		// ShowColor.
		if (!LightPow.IsEnd()) {
			LightPow.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			for (int i=0;i<FlashList.Length;i++) FlashList [i].SetLightPow (LightPow.Get ());
			if(mVolLight!=null) mVolLight.SetLightPow(LightPow.Get());
		}

		// Converts pixel position to a screen fraction; e.g. x = 960 on a 1920-wide screen gives
		// 0.5.
		TexUV.x = ScreenPos.x / Screen.width;
		TexUV.y = ScreenPos.y / Screen.height;

		for (int i=0;i<FlashList.Length;i++) {
			// The z rotation grows with depth; e.g. z = 10 with AnglePer 3 gives 30 degrees.
			if(FlashList[i].IsLengthRot)FlashList[i].Rot.localRotation=Quaternion.Euler(0,0,ScreenPos.z*AnglePer);

			base_col=FlashList[i].BaseColor;
			FlashList[i].BaseColor=base_col;

			FlashList[i].ScreenUV = TexUV;
			FlashList[i].UpdateFlash();
		}
		if(Ref!=null) {
				distance=Vector3.Distance(cam_pos, transform.position);
				if(distance>DrawDisTance) {
					RefColor.a=0;
				} else {
					// Alpha falls linearly to 0 at DrawDisTance, is scaled by light power and 0.5,
					// and is clamped to 0..0.5; e.g. distance 250 of 500 at power 1 gives 0.25.
					RefColor.a=Mathf.Clamp(((1-distance/DrawDisTance)*LightPow.Get()*0.5f),0,0.5f);
				}
				Ref.material.SetVector(Define.Shader_TexPos,TexUV);
				Ref.material.SetColor(Define.Shader_TintColor,RefColor);
				if (RefColor.a > 0) {
					// The line starts at the camera's height, but never less than 1 unit below the
					// light, and runs to the camera plus CamEye.
					Sub.y=-(transform.position.y-cam_pos.y);
					if(Sub.y>-1)Sub.y=-1;
					Ref.SetPosition(0,transform.position+Sub);
					Ref.SetPosition(1,cam_pos+CamEye);

				}
		}
	}
}
