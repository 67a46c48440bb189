/*
 * Moves the layers of a city backdrop up and down and zooms the sky camera, each through its own
 * cInter. Event handlers or the Set methods start a tween toward a target over a given time;
 * UpdateYakei, which the owner must call with the elapsed time, advances every tween that has not
 * stopped and writes the result.
 */
using UnityEngine;

public class YakeiDoom : MonoBehaviour {
	public GameObject CityBG;
	public GameObject Bill_Mdl0;
	public GameObject Bill_Mdl1;
	public GameObject Bill0;
	public GameObject Bill1;
	public GameObject Mount;

	public cInter BG_PosY = new cInter();
	public cInter Bill_Mdl0_PosY = new cInter();
	public cInter Bill_Mdl1_PosY = new cInter();
	public cInter Bill0_PosY = new cInter();
	public cInter Bill1_PosY = new cInter();
	public cInter MountPos = new cInter();
	/// <summary>
	/// Shared scratch vector: only y is ever written, so every layer ends up at local (0, y, 0).
	/// </summary>
	Vector3 py = Vector3.zero;

	public cInter Scale = new cInter();

	public void SetScale(cInter.eInter inter, float to, float t) {
		Scale.Set(inter, to, t);
		UpdateScale();
	}
	void UpdateScale() {
		if (SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr != null) {
			// The field of view is 45 degrees times the scale value, so a scale of 1.2 gives 54
			// degrees.
			SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SkyCam.fieldOfView = 45f * Scale.Get();
		}
	}

	public void SetCityY(cInter.eInter inter, float to, float t) {
		BG_PosY.Set(inter, to, t);
		// With a zero duration the position is written at once rather than left to UpdateYakei.
		if (t == 0f) {
			py.y = BG_PosY.Get();
			CityBG.transform.localPosition = py;
		}
	}

	public void SetBillMdl0(cInter.eInter inter, float to, float t) {
		Bill_Mdl0_PosY.Set(inter, to, t);
		if (t == 0f) {
			py.y = Bill_Mdl0_PosY.Get();
			Bill_Mdl0.transform.localPosition = py;
		}
	}

	public void SetBillMdl1(cInter.eInter inter, float to, float t) {
		Bill_Mdl1_PosY.Set(inter, to, t);
		if (t == 0f) {
			py.y = Bill_Mdl1_PosY.Get();
			Bill_Mdl1.transform.localPosition = py;
		}
	}

	public void SetBill0(cInter.eInter inter, float to, float t) {
		Bill0_PosY.Set(inter, to, t);
		if (t == 0f) {
			py.y = Bill0_PosY.Get();
			Bill0.transform.localPosition = py;
		}
	}

	public void SetBill1(cInter.eInter inter, float to, float t) {
		Bill1_PosY.Set(inter, to, t);
		if (t == 0f) {
			py.y = Bill1_PosY.Get();
			Bill1.transform.localPosition = py;
		}
	}

	public void SetMount(cInter.eInter inter, float to, float t) {
		MountPos.Set(inter, to, t);
		if (t == 0f) {
			py.y = MountPos.Get();
			Mount.transform.localPosition = py;
		}
	}
	public void SetCityPos(event_data p) {
		if (p == null || p.param == null || p.param.Length < 6) {
			Debug.LogError("SetCityPos Err!!");
			return;
		}
		// Param 0 is the CityBG target, 1 Bill_Mdl1, 2 Bill_Mdl0, 3 Bill0 and 4 Bill1, and 5 is
		// the duration all five share.
		SetCityY(cInter.eInter.eAddSub, p.param[0], p.param[5]);
		SetBillMdl0(cInter.eInter.eAddSub, p.param[2], p.param[5]);
		SetBillMdl1(cInter.eInter.eAddSub, p.param[1], p.param[5]);
		SetBill0(cInter.eInter.eAddSub, p.param[3], p.param[5]);
		SetBill1(cInter.eInter.eAddSub, p.param[4], p.param[5]);
	}

	public void SetCityScale(event_data p) {
		// Param 0 is the target scale and param 1 the duration.
		SetScale(cInter.eInter.eAddSub, p.param[0], p.param[1]);
	}

	public void SetMountPos(event_data p) {
		SetMount(cInter.eInter.eAddSub, p.param[0], p.param[1]);
	}

	public void UpdateYakei(float t) {
		if (!BG_PosY.IsStop()) {
			BG_PosY.UpDate(t);
			py.y = BG_PosY.Get();
			CityBG.transform.localPosition = py;
		}
		if (!Bill_Mdl0_PosY.IsStop()) {
			Bill_Mdl0_PosY.UpDate(t);
			py.y = Bill_Mdl0_PosY.Get();
			Bill_Mdl0.transform.localPosition = py;
		}
		if (!Bill_Mdl1_PosY.IsStop()) {
			Bill_Mdl1_PosY.UpDate(t);
			py.y = Bill_Mdl1_PosY.Get();
			Bill_Mdl1.transform.localPosition = py;
		}
		if (!Bill0_PosY.IsStop()) {
			Bill0_PosY.UpDate(t);
			py.y = Bill0_PosY.Get();
			Bill0.transform.localPosition = py;
		}
		if (!Bill1_PosY.IsStop()) {
			Bill1_PosY.UpDate(t);
			py.y = Bill1_PosY.Get();
			Bill1.transform.localPosition = py;
		}
		if (!MountPos.IsStop()) {
			MountPos.UpDate(t);
			py.y = MountPos.Get();
			Mount.transform.localPosition = py;
		}

		// The camera is updated here only while the scale tween runs, so a zero-time SetScale
		// depends on its own UpdateScale call.
		if (!Scale.IsStop()) {
			Scale.UpDate(t);
			UpdateScale();
		}
	}

}
