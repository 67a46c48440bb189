/*
 * Bends a coupler or hose between two cars, each Holo paired with a TargetHolo. While the two
 * pivots are in range, UpdatePos moves its Bone to their midpoint and drives the partner's bone
 * through SetHoloPos. Out of range, the blend factor Per moves toward 0.1 and the last connected
 * pose is scaled by it.
 */
using UnityEngine;

public class Holo : MonoBehaviour
{
	public Transform Rot;

	public Transform Pos;

	public Transform OtherTarget;

	public Transform Bone;

	public Holo TargetHolo;

	public Transform TargetCenter;

	public Transform TargetCenter_Inverse;

	public float Length;

	public float MaxLen = 3f;

	public Vector3 MaxDir;

	public Vector3 MinDir;

	private Vector3 v = Vector3.zero;

	private Vector3 r = Vector3.zero;

	public Vector3 math_local_pos;

	public Vector3 math_local_rot;

	public Vector3 local_pos = Vector3.zero;

	public Vector3 local_rot = Vector3.zero;

	public cInter Per = new cInter();

	/// <summary>
	/// Per starts at 1, and UpdatePos(0) runs at once so the bone is placed before the first frame.
	/// </summary>
	public void Init(Holo p)
	{
		this.TargetHolo = p;
		this.Per.Set(1f);
		this.UpdatePos(0f);
	}

	public void UpdatePos(float t)
	{
		if (this.TargetHolo == null)
		{
			return;
		}
		this.TargetCenter.position = Vector3.Lerp(this.Rot.position, this.TargetHolo.Rot.position, 0.5f);
		// Length is half the pivot distance. Pivots 4 apart give 2, under the default MaxLen of 3,
		// so the pair stays joined; pivots 7 apart give 3.5 and separate.
		this.Length = Vector3.Distance(this.Rot.position, this.TargetCenter.position);
		if (this.Length > this.MaxLen)
		{
			this.UpdatePer(0.1f, cInter.eInter.eSub, t);
			this.v.z = this.MaxLen * this.Per.Get();
			this.Pos.localPosition = this.v;
			if (!this.Per.IsStop())
			{
				this.math_local_pos = this.local_pos;
				this.math_local_pos.x *= this.Per.Get();
				this.math_local_pos.y *= this.Per.Get();
				this.math_local_pos.z *= this.Per.Get();
				this.math_local_rot = this.local_rot;
				this.math_local_rot.x *= this.Per.Get();
				this.math_local_rot.y *= this.Per.Get();
				this.math_local_rot.z *= this.Per.Get();
				this.Bone.localPosition = this.math_local_pos;
				this.Bone.localRotation = Quaternion.Euler(this.math_local_rot);
			}
		}
		else if (this.Length < 0.05f)
		{
			this.UpdatePer(0.1f, cInter.eInter.eSub, t);
			// For example, Per 0.5 gives 0.025, which is raised to the 0.05 floor.
			this.v.z = 0.05f * this.Per.Get();
			if (this.v.z < 0.05f)
			{
				this.v.z = 0.05f;
			}
			this.Pos.localPosition = this.v;
		}
		else
		{
			this.UpdatePer(1f, cInter.eInter.eAdd, t);
			this.Pos.position = this.TargetCenter.position;
			this.TargetCenter.rotation = Quaternion.Lerp(this.Rot.rotation, this.TargetHolo.OtherTarget.rotation, 0.5f * this.Per.Get());
			this.Rot.LookAt(this.TargetCenter.position);
			this.r = SingletonMonoBehaviour<cGameMgr>.Instance.NormAngle(this.TargetCenter.localRotation.eulerAngles);
			// Each Euler angle, after NormAngle, is clamped between MinDir and MaxDir.
			this.r.x = Mathf.Clamp(this.r.x, this.MinDir.x, this.MaxDir.x);
			this.r.y = Mathf.Clamp(this.r.y, this.MinDir.y, this.MaxDir.y);
			this.r.z = Mathf.Clamp(this.r.z, this.MinDir.z, this.MaxDir.z);
			this.TargetCenter.localRotation = Quaternion.Euler(this.r);
			this.Bone.SetPositionAndRotation(this.Pos.position, this.TargetCenter.rotation);
			// The pose saved here is what the out-of-range branch scales by Per.
			this.local_pos = this.Bone.localPosition;
			this.local_rot = this.Bone.localRotation.eulerAngles;
			this.TargetHolo.SetHoloPos(this.TargetCenter_Inverse.position, this.TargetCenter_Inverse.rotation, this.Per.Get());
		}
	}

	public void SetHoloPos(Vector3 pos, Quaternion q, float per)
	{
		// Blends from this holo's own pivot toward the given pose by per: per 0 leaves the bone on
		// Rot, and per 1 puts it on the pose.
		pos = Vector3.Lerp(this.Rot.position, pos, per);
		q = Quaternion.Lerp(this.Rot.rotation, q, per);
		this.Bone.SetPositionAndRotation(pos, q);
	}

	private void UpdatePer(float to, cInter.eInter inter, float t)
	{
		this.Per.MathChangeEnd(inter, to, 0.5f, false);
		if (!this.Per.IsStop())
		{
			this.Per.UpDate(t);
		}
	}
}
