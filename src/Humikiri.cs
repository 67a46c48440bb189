/*
 * Animates a crossing from values shared by the scene manager: two light groups follow its flash
 * flag, two bars take their angles from its rotation values, and the audio volume comes from the
 * game manager. Each optional part is skipped when unassigned, and any exception in Update is
 * logged instead of propagating.
 */
using System;
using UnityEngine;

public class Humikiri : MonoBehaviour
{
	private void Start()
	{
		this.UpdateFlash();
	}

	private void Update()
	{
		try
		{
			// The lights are reset only when the manager's flag differs from the copy stored by
			// the last UpdateFlash.
			if (this.flash_flg != SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.FlashFlg)
			{
				this.UpdateFlash();
			}
			if (this.BarRot1Object != null)
			{
				// The first bar turns about its local Z axis and the second about its local X
				// axis.
				this.BarRot1Object.transform.localRotation = Quaternion.Euler(0f, 0f, SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.BarRot1.Get());
			}
			if (this.BarRot2Object != null)
			{
				this.BarRot2Object.transform.localRotation = Quaternion.Euler(SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.BarRot2.Get(), 0f, 0f);
			}
			if (this.mAudio != null)
			{
				this.mAudio.volume = SingletonMonoBehaviour<cGameMgr>.Instance.HumikiriVol();
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString());
		}
	}

	private void UpdateFlash()
	{
		if (this.Light0 != null)
		{
			for (int i = 0; i < this.Light0.Length; i++)
			{
				// The lights are set from the stored flag before it is refreshed below, so each
				// group is driven by the previous value.
				this.Light0[i].SetActive(!this.flash_flg);
			}
		}
		if (this.Light1 != null)
		{
			for (int j = 0; j < this.Light1.Length; j++)
			{
				this.Light1[j].SetActive(this.flash_flg);
			}
		}
		this.flash_flg = SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.FlashFlg;
	}

	public GameObject[] Light0;

	public GameObject[] Light1;

	public GameObject BarRot1Object;

	public GameObject BarRot2Object;

	public AudioSource mAudio;

	private bool flash_flg;
}
