/*
 * Places a box collider along a line from a parent toward a target, then tests a segment against
 * objects on this object's own layer. Set moves the object to the parent, aims Rot at the target
 * and pushes Pos out len units along that aim. Chk activates the object only for the linecast and
 * returns the hit point, or Vector3.zero when nothing is hit.
 */
using UnityEngine;

/// <summary>
/// 障害物判定クラス
/// </summary>
public class RailPosChecker : MonoBehaviour
{
	
	public Transform Rot;
	public Transform Pos;
	public BoxCollider Col;

	public Transform TargetTransform;
	public Transform TargetPos;

	Vector3 target_localpos = Vector3.zero;
	Vector3 local_pos = Vector3.zero;
	
	RaycastHit HitPos;

	public Transform StartPos;
	public Transform EndPos;

	void Awake()
	{
		Col.enabled = false;
	}
	
	public void Set(Transform parent, Transform target, float pos, float len)
	{
		TargetTransform.position = target.position;
		TargetTransform.rotation = target.rotation;
		// This overload first moves TargetTransform onto target and slides TargetPos pos units
		// along its local z, then aims at that point.
		target_localpos.z = pos;
		TargetPos.localPosition = target_localpos;
		Set(parent, TargetPos, len);
	}

	public void Set(Transform parent, Transform target, float len)
	{
		transform.position = parent.position;
		transform.rotation = parent.rotation;
		Rot.LookAt(target);
		local_pos.z = len;
		Pos.localPosition = local_pos;
	}
	
	public Vector3 Chk(Vector3 start_pos, Vector3 end_pos)
	{
		StartPos.position = start_pos;
		EndPos.position = end_pos;
		gameObject.SetActive(true);
		Col.enabled = true;
		if (Physics.Linecast(start_pos, end_pos, out HitPos, 1 << gameObject.layer))
		{
			gameObject.SetActive(false);
			return HitPos.point;
		}
		else
		{
			Col.enabled = false;
			gameObject.SetActive(false);
			return Vector3.zero;
		}
	}
}
