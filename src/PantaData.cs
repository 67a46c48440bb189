/*
 * Creates one Panta per PantaPos entry from the game manager's PantaSparkParticle, placed at that
 * entry, and passes creation, rain, update and hide calls on to every instance. When IsMusiumMode
 * returns true, or PantaPos is empty, CreatePanta does not assign mPanta. SetRainRate, UpdatePanta
 * and HideSperk check mPanta for null; CreateComp and Remove expect it to have been created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PantaData : MonoBehaviour
{
	public GameObject[] PantaPos;
	public Panta[] mPanta;
	public int[] TrackIndex;
	public List<MeshRenderer> ChangeLayerList = new List<MeshRenderer>();

	public void Remove()
	{
		for (int i = 0; i < mPanta.Length; i++)
		{
			mPanta[i].Remove();
			// Each instance is removed and its object destroyed at once, and mPanta is then set to
			// null so the null-checked calls do nothing afterwards.
			DestroyImmediate(mPanta[i].gameObject);
			mPanta[i] = null;
		}
		mPanta = null;
		return;
	}

	public void CreatePanta()
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsMusiumMode())
		{
			return;
		}
		if (PantaPos.Length > 0)
		{
			mPanta = new Panta[PantaPos.Length];
			for (int i = 0; i < PantaPos.Length; i++)
			{
				Panta p = SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<Panta>(SingletonMonoBehaviour<cGameMgr>.Instance.PantaSparkParticle);
				
				SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(PantaPos[i].transform, p.transform);
				p.gameObject.SetActive(true);

				mPanta[i] = p;
            }
        }
		// This check runs even when no instances were made, and it only logs the error.
		if (ChangeLayerList == null || ChangeLayerList.Count <= 0)
		{
			Debug.LogError(name + "PantaMesh!!");
		}
	}

	public void CreateComp(TrainOrg org)
	{
		for (int i = 0; i < mPanta.Length; i++)
		{
			mPanta[i].CreateComp(org);
		}
		return;
	}

	public void SetRainRate(float rate)
	{
		if (mPanta != null)
		{
			for (int i = 0; i < mPanta.Length; i++)
			{
				mPanta[i].SetRainRate(rate);
			}
		}
		return;
	}

	public void UpdatePanta(float train_speed)
	{
		if (mPanta != null)
		{
			for (int i = 0; i < mPanta.Length; i++)
			{
				mPanta[i].UpdatePanta(train_speed);
			}
		}
		return;
	}

	public void HideSperk()
	{
		if (mPanta != null)
		{
			for (int i = 0; i < mPanta.Length; i++)
			{
				mPanta[i].HideSperk();
			}
		}
		return;
	}
}
