/*
 * Shows a spark where this object meets an overhead segment, and optional rain particles. Each
 * UpdatePanta call advances a spark phase counter. While speed is at least 2 in magnitude, it
 * line-casts along every KasenObject segment of the rail under each checked wheel, against this
 * object's own layer. A hit moves SparkPos to the hit point, resizes the spark and, when it is
 * raining, turns rain emission on. CreateComp must run first, because it caches the emission
 * modules and mOrg that later calls use.
 */
using UnityEngine;

public class Panta : MonoBehaviour
{
	public void Remove()
	{
		return;
	}

	/// <summary>
	/// Starts at -1, so the first SetRainRate call with any rate of 0 or more is applied. Rain only
	/// shows while this is above 0.
	/// </summary>
	public float rain_rate = -1f;

	public BoxCollider Collider;
	public Transform SparkPos;
	public GameObject SparkObject;
	public GameObject RotTree;
	public GameObject SparckMesh0;
	public GameObject SparckMesh1;
	public ParticleSystem SparkParticle;
	public ParticleSystem.EmissionModule SparkEm;
	public ParticleSystem RainParticle;
	public ParticleSystem.EmissionModule RainEm;
	public ParticleSystem.MinMaxCurve RainEm_Curve;
	public float BaseRainRate;
	public bool IsDebugHit;
	public Vector3 KasenStart;
	public Vector3 KasenEnd;
	private RaycastHit HitPos;
	private float SparkNo;
	private int OldSparkNo;
	private Vector3 spark_scale = Vector3.one;

	public TrainOrg mOrg;

	public TrainWheel[] ChkWheel;

	private bool big_spark;

	public void HideSperk()
	{
		SparkObject.transform.localScale = Vector3.zero;
		if (RainParticle != null)
		{
			RainEm.enabled = false;
		}
		return;
	}

	public void CreateComp(TrainOrg org)
	{
		if (SparkParticle != null)
		{
			SparkParticle.Stop();
			SparkEm = SparkParticle.emission;
			SparkEm.enabled = false;
		}
		if (RainParticle != null)
		{
			RainParticle.Stop();
			RainEm = RainParticle.emission;
			RainEm_Curve = RainEm.rateOverTime;
			RainEm.enabled = false;
		}
		mOrg = org;
		return;
	}

	public void SetRainRate(float rate)
	{
		if (RainParticle == null)
		{
			return;
		}
		if (rate == rain_rate)
		{
			return;
		}
		rain_rate = rate;
		// The curve is read back so its other settings are kept, and it is assigned again because
		// MinMaxCurve is a struct. Example: BaseRainRate 50 and rate 0.4 set both min and max to
		// 20.
		RainEm_Curve = RainEm.rateOverTime;
		RainEm_Curve.constantMin = BaseRainRate * rain_rate;
		RainEm_Curve.constantMax = RainEm_Curve.constantMin;
		RainEm.rateOverTime = RainEm_Curve;
		return;
	}

	public void UpdatePanta(float speed)
	{
		UpdatePantaSpark();
		// Within the dead band of -2 to 2, the spark and both emissions are switched off.
		if (speed < 2f && speed > -2f)
		{
			SparkObject.transform.localScale = Vector3.zero;
			if (RainParticle != null)
			{
				RainEm.enabled = false;
			}
			if (SparkParticle != null)
			{
				SparkEm.enabled = false;
			}
		}
		else
		{
			// The loop stops at the first wheel whose check returns true. Only a wheel whose
			// segments were all missed moves on to the next wheel.
			for (int i = 0; i < ChkWheel.Length; i++)
			{
				if (ChkKasenHit(ChkWheel[i]))
				{
					break;
				}
			}
		}
		return;
	}

	private void UpdatePantaSpark()
	{
		// SparkNo grows by the game speed, at least 0.2 per call, and wraps to 0 once it passes 3.
		// At speed 1 it goes 1, 2, 3, then 4 becomes 0. At 0.1 it uses 0.2, so its floor changes
		// every 5 calls. OldSparkNo keeps the previous floor so UpdateSparckSize can detect a
		// phase change.
		OldSparkNo = Mathf.FloorToInt(SparkNo);
		if (SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed() < 0.2f)
		{
			SparkNo += 0.2f;
		}
		else
		{
			SparkNo += SingletonMonoBehaviour<cGameMgr>.Instance.GameSpeed();
		}
		if (SparkNo > 3f)
		{
			SparkNo = 0f;
		}
		return;
	}

	public bool ChkKasenHit(TrainWheel wheel)
	{
		int i;

		// In phase 1 the spark is hidden and no cast is made, which makes it flicker. Rain
		// emission is left unchanged.
		if (Mathf.FloorToInt(SparkNo) == 1)
		{
			SparkObject.transform.localScale = Vector3.zero;
			return true;
		}

		if (wheel.NowRail.Parent == null || wheel.NowRail.Parent.KasenObject == null)
		{
			SparkObject.transform.localScale = Vector3.zero;
			if (RainParticle != null)
			{
				RainEm.enabled = false;
			}
			return true;
		}

		if (wheel.ParentTrack != null && wheel.ParentTrack.ParentBody.mParentOrg.IsBlind)
		{
			SparkObject.transform.localScale = Vector3.zero;
			if (RainParticle != null)
			{
				RainEm.enabled = false;
			}
			return true;
		}

		// The collider is enabled only for the casts, and the mask 1 << gameObject.layer limits
		// hits to this object's layer.
		Collider.enabled = true;
		for (i = 0; i < wheel.NowRail.Parent.KasenObject.Length; i++)
		{
			if (Physics.Linecast(wheel.NowRail.Parent.KasenObject[i].StartPos.position, wheel.NowRail.Parent.KasenObject[i].EndPos.position, out HitPos, 1 << gameObject.layer))
			{
				SparkPos.position = HitPos.point;
				UpdateSparckSize();
				Collider.enabled = false;

				// Rain plays only when the save data reports rain, a rain system exists and
				// rain_rate is above 0.
				if (SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsRain() && RainParticle != null && rain_rate > 0f)
				{
					if (!RainParticle.isPlaying)
					{
						RainParticle.Play();
					}
					RainEm.enabled = true;
				}
				return true;
			}
			else
			{
				// A missed segment hides the spark, but the remaining segments are still tried.
				SparkObject.transform.localScale = Vector3.zero;
			}
		}
		Collider.enabled = false;
		if (RainParticle != null)
		{
			RainEm.enabled = false;
		}
		if (SparkParticle != null)
		{
			SparkEm.enabled = false;
		}
		return false;
	}

	private void UpdateSparckSize()
	{
		// Spark emission is turned off on every call, so a big spark's emission lasts only until
		// the next hit is processed.
		if (SparkParticle != null)
		{
			SparkEm.enabled = false;
		}
		if (OldSparkNo != Mathf.FloorToInt(SparkNo))
		{
			// Range(0, 1000) gives 0 to 999, so values 951 to 999 make a big spark: 49 in 1000.
			big_spark = (UnityEngine.Random.Range(0, 1000) > 950);
			if (big_spark || mOrg.mBtlTrain.ChkFlg((ulong)cBlindTrain.eFlg.Indictment))
			{
				if (big_spark && SparkParticle != null)
				{
					SparkEm.enabled = true;
				}
				spark_scale.x = UnityEngine.Random.Range(1f, 2f);
				spark_scale.y = UnityEngine.Random.Range(1f, 2f);
				spark_scale.z = UnityEngine.Random.Range(1f, 2f);
				SparkObject.transform.localScale = spark_scale;
			}
			else
			{
				spark_scale.x = UnityEngine.Random.Range(0.05f, 0.2f);
				spark_scale.y = UnityEngine.Random.Range(0.05f, 0.2f);
				spark_scale.z = UnityEngine.Random.Range(0.05f, 0.2f);
				SparkObject.transform.localScale = spark_scale;
			}
			RotTree.transform.localRotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f));
		}
		// Phase 0 shows the first mesh and phase 2 shows the second. Phase 3 keeps whichever was
		// last shown, and phase 1 returns earlier in ChkKasenHit.
		if (Mathf.FloorToInt(SparkNo) == 0)
		{
			SparckMesh0.SetActive(true);
			SparckMesh1.SetActive(false);
		}
		if (Mathf.FloorToInt(SparkNo) == 2)
		{
			SparckMesh0.SetActive(false);
			SparckMesh1.SetActive(true);
		}

		SparkPos.localScale = Vector3.one;

		return;
	}
}
