/*
 * Pools rain drop objects cloned from one prefab and, while IsEmit is on, activates idle ones at
 * random points in a box at a steady rate. Init must run first to fill the pool; Update turns
 * elapsed time into spawn attempts, CreateDrop places a drop, and SearchDrop hands back the first
 * inactive one.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Window rain mgr.
/// </summary>
public class WindowRainMgr : ClassBase{
	public List<RainDrop> mRainDropList = new List<RainDrop>();

	public int ListMax = 50;
	public int CreateParam = 1;
	public float DropInterValTime = 0.2f;
	public float CreateTimePer = 3f; // ×雨の隙間速度
	public float CreateInterval = 1f; //雨の隙間
	public float SpeedMinX = -0.05f;
	public float SpeedMaxX = 0.05f;
	public float SpeedMinY = 0.01f;
	public float SpeedMaxY = 0.05f;

	public float ScaleMin = 0.04f;
	public float ScaleMax = 0.08f;

	public float ActiveTimeMin = 1f;
	public float ActiveTimeMax = 2f;

	public Vector3 SpownRect;
	Vector3 line_size;

	public bool IsEmit = false;
	public float CreateWaitTime = 0f;

	public Vector3 CreatePos;

	public void Init(cGameMgr p) {
		GameObject main_drop_object = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/WindowRain1");
		RainDrop main = main_drop_object.GetComponent<RainDrop>();
		main.ParentMgr = this;
		main.transform.parent = this.transform;
		main.transform.localPosition = Vector3.zero;
		main.transform.localRotation = Quaternion.Euler(Vector3.zero);

		// The template is cloned ListMax times and then destroyed, so the pool holds exactly
		// ListMax drops and none are added later.
		for (int i = 0; i < ListMax; i++) {
			RainDrop item = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<RainDrop>(main);
			item.transform.parent = this.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localRotation = Quaternion.Euler(Vector3.zero);
			mRainDropList.Add(item);
		}
		GameObject.Destroy(main_drop_object.gameObject);

		CreateWaitTime = 0f;
	}

	void Update () {
		if (!IsEmit)
			return;

		// Time is scaled by CreateTimePer, and one drop is due per CreateInterval; with DeltaTime
		// 0.1 and CreateTimePer 3 the counter gains 0.3 a frame, so a 1.0 interval fires on the
		// fourth frame and leaves 0.2.
		CreateWaitTime += SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime * CreateTimePer;
		while(CreateInterval > 0f && CreateWaitTime >= CreateInterval) {
			CreateWaitTime -= CreateInterval;
			// When every drop is active the loop stops, and the interval already subtracted for
			// that attempt is not given back.
			if (!CreateDrop())
				break;
			if (CreateWaitTime <= 0f)
				break;
		}
	}

	private bool CreateDrop () {
		CreatePos.x = UnityEngine.Random.Range(-SpownRect.x / 2f, SpownRect.x / 2f);
		CreatePos.y = UnityEngine.Random.Range(-SpownRect.y / 2f, SpownRect.y / 2f);
		CreatePos.z = UnityEngine.Random.Range(-SpownRect.z / 2f, SpownRect.z / 2f);

		RainDrop Drop = SearchDrop();
		if (Drop != null) {
			Drop.transform.localPosition = CreatePos;
			Drop.Show(UnityEngine.Random.Range(ActiveTimeMin, ActiveTimeMax)
				, UnityEngine.Random.Range(SpeedMinY, SpeedMaxY)
				, UnityEngine.Random.Range(ScaleMin, ScaleMax));
			return true;
		}
		return false;
	}

	private RainDrop SearchDrop() {
		for (int i = 0; i < mRainDropList.Count; i++) {
			if (mRainDropList[i].gameObject.activeSelf)
				continue;
			return mRainDropList[i];
		}
		return null;
	}

	public void Hit(GameObject hit_object) {
		hit_object.SetActive(false);
	}
}
