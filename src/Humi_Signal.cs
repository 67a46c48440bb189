/*
 * Toggles FlashObject on and off each FlashTime seconds of manager time, and logs the object's
 * name on Awake.
 */
using UnityEngine;

public class Humi_Signal : MonoBehaviour
{
	private void Awake()
	{
		Debug.LogError(base.name + " Humi_Signal使用");
	}

	private void Update()
	{
		this.TimeLine += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
		if (this.TimeLine >= this.FlashTime)
		{
			this.UpdateFlash();
			// Subtracting rather than zeroing keeps the overshoot, so the blink period does not
			// drift with frame length.
			this.TimeLine -= this.FlashTime;
		}
	}

	private void UpdateFlash()
	{
		this.FlashObject.SetActive(this.flg);
		this.flg = !this.flg;
	}

	public GameObject FlashObject;

	public float TimeLine;

	public float FlashTime = 0.5f;

	public bool flg;
}
