/*
 * Spins this object about Y using a looping two-step interpolation driven by the game manager's
 * update step.
 */
using UnityEngine;

public class AutoRotY : MonoBehaviour {
	public float To = 3600f;
	public float Sec = 12f;
	public float RetSec =13f;

	cInter.eInter InterType = cInter.eInter.eAddSub;

	cListInter Rot = new cListInter();

	void Awake(){

		Rot.Create (2);
		// The default To of 3600 degrees is ten full turns over Sec.
		Rot.Set (0, InterType, 0, To, Sec);
		Rot.Set (1, InterType, 0, RetSec);
		Rot.SetLoop (true);
	}

	void Update () {
		Rot.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
		transform.localRotation = Quaternion.Euler (0, Rot.Get (), 0);
	}
}
