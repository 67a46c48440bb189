/*
 * Throttles trigger checks. GetDistance records the closest approach so far and sets a wait of 1,
 * 0.5 or 0.25 seconds when that distance exceeds 1500, 1000 or 500. BaseChk counts the wait down
 * and reports false until it expires.
 */
using UnityEngine;

public class HitChecker : MonoBehaviour
{
	public float WaitTime;
	public BoxCollider mBox;
	
	public float Distance = 99999f;
	private float distance;
	
	
	public bool BaseChk(float t)
	{
		if(WaitTime > 0)
		{
			WaitTime -= t;
			if(WaitTime > 0)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Re-arms the checker with no wait and no recorded distance.
	/// </summary>
	public void ChkStart()
	{
		gameObject.SetActive(true);
		Distance = 99999f;
		
		WaitTime = 0f;
		mBox.enabled = true;
	}
	
	
	public void GetDistance(Vector3 pos)
	{
		distance = Vector3.Distance(pos, transform.position);
		
		// A new wait is set only when the train gets closer than before. Within 500, no wait is
		// set.
		if(distance < Distance)
		{
			Distance = distance;
			if(Distance > 1500)
			{
				WaitTime = 1f;
			}else if(Distance > 1000)
			{
				WaitTime = 0.5f;
			}else if(Distance > 500)
			{
				WaitTime = 0.25f;
			}
		}
	}
}
