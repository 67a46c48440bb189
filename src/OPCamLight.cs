/*
 * Drives an opening-camera light's local Z angle. Init links it to a ScriptCam, sets -80 degrees
 * and hides it. Show eases the angle from -80 to -180 over t seconds. CamUpdate advances the angle
 * with unscaled time and copies the given transform.
 */
using UnityEngine;

public class OPCamLight : MonoBehaviour
{
	public ScriptCam mScriptCam;
	public Transform	Pos;
	public Transform	Rot;
	public VolLight		mVolLight;
	public cInter RotZ = new cInter();
	
	float	t;
	public void CamUpdate(Transform _t)
	{
		if(!RotZ.IsStop())
		{
			RotZ.UpDate(Time.unscaledDeltaTime);
			rot.z = RotZ.Get();
			Rot.localRotation = Quaternion.Euler(rot);
		}
		if(mScriptCam != null)
		{
			transform.position = _t.position;
			transform.rotation = _t.rotation;
		}
	}
	Vector3	rot = Vector3.zero;
	public void Init(ScriptCam p)
	{
		mScriptCam = p;
		
		RotZ.Set(-80f);
		rot.z = RotZ.Get();
		Rot.localRotation = Quaternion.Euler(rot);
		
		gameObject.SetActive(false);
		mScriptCam.mOPCamLight = this;
	}
	public void Show(float t,cInter.eInter inter)
	{
		gameObject.SetActive(true);
		RotZ.Set(cInter.eInter.eSub,-80f,-180f,t);
	}
}
