/*
 * Measures how far a moving target is from a set length and turns that into a correction ratio.
 * The target position blends from Target_From to Target_To as TargetPer runs; Chk aims tRot at it,
 * measures the distance and stores the difference from Length. Inside Allowance LenPer is 0,
 * otherwise it is the difference times SubPer. A checker with CopyParent copies the parent's
 * results instead of measuring.
 */
using UnityEngine;

public class LengthChecker : MonoBehaviour
{
	public void InitTargetPer()
	{
		this.TargetPer.Set(0f);
		base.transform.localPosition = Vector3.zero;
	}

	public void MoveStart(cInter.eInter inter, float t)
	{
		// TargetPer runs from 0 to 1 over t with the given curve.
		this.TargetPer.Set(inter, 0f, 1f, t);
		base.transform.localPosition = Vector3.zero;
	}

	public void SetLength(float len, float max_sub_len)
	{
		this.Length = len;
		this.pos.z = this.Length;
		// tPos marks the target length on the local Z axis.
		this.tPos.localPosition = this.pos;
		this.MaxSubLength = max_sub_len;
	}

	public void SetAllowance(float p)
	{
		this.Allowance = p;
		this.pos.z = this.Allowance;
		this.tMax.localPosition = this.pos;
		// tMax and tMin mark the allowance on either side along Z.
		this.pos.z = -this.Allowance;
		this.tMin.localPosition = this.pos;
	}

	public void Chk(float t)
	{
		if (this.Target_From == null)
		{
			return;
		}
		if (this.LengthChkT == null)
		{
			this.LengthChkT = base.transform;
		}
		if (!this.TargetPer.IsStop())
		{
			this.TargetPer.UpDate(t);
		}
		if (this.CopyParent != null)
		{
			// Results are copied as they stand, so the parent must run Chk first for current-frame
			// values.
			this.SubLength = this.CopyParent.SubLength;
			this.LenPer = this.CopyParent.LenPer;
			return;
		}
		// At exactly 0 or 1 the endpoint is used directly; between them LerpTarget is moved to the
		// blended point.
		if (this.TargetPer.Get() == 0f)
		{
			this.tRot.LookAt(this.Target_From);
			this.TargetLength = Vector3.Distance(this.LengthChkT.position, this.Target_From.position);
			this.tPosMin = Vector3.Distance(this.tMin.position, this.Target_From.position);
			this.tPosMax = Vector3.Distance(this.tMax.position, this.Target_From.position);
		}
		else if (this.TargetPer.Get() == 1f)
		{
			this.tRot.LookAt(this.Target_To);
			this.TargetLength = Vector3.Distance(this.LengthChkT.position, this.Target_To.position);
			this.tPosMin = Vector3.Distance(this.tMin.position, this.Target_To.position);
			this.tPosMax = Vector3.Distance(this.tMax.position, this.Target_To.position);
		}
		else
		{
			this.LerpTarget.position = Vector3.Lerp(this.Target_From.position, this.Target_To.position, this.TargetPer.Get());
			this.tRot.LookAt(this.LerpTarget);
			this.TargetLength = Vector3.Distance(this.LengthChkT.position, this.LerpTarget.position);
			this.tPosMin = Vector3.Distance(this.tMin.position, this.LerpTarget.position);
			this.tPosMax = Vector3.Distance(this.tMax.position, this.LerpTarget.position);
		}
		this.Rot_LocalRot = this.tRot.localRotation.eulerAngles;
		this.SubLength = this.TargetLength - this.Length;
		// An out-of-range difference is only logged; the result is still computed from it.
		if (this.SubLength > this.MaxSubLength || this.SubLength <= -this.MaxSubLength)
		{
			Debug.LogError(string.Concat(new object[]
			{
				"距離ありすぎ ",
				this.SubLength,
				" Per:",
				this.TargetPer.Get()
			}));
		}
		this.LenPer = 0f;
		if (this.TargetLength > this.Length)
		{
			if (this.SubLength < this.Allowance)
			{
				this.LenPer = 0f;
				return;
			}
			// For example, with Length 5, Allowance 0.5 and SubPer 0.2, a target 7 away gives 2 ×
			// 0.2 = 0.4, while one 5.3 away gives 0.
			this.LenPer = this.SubLength * this.SubPer;
			return;
		}
		else if (this.TargetLength < this.Length)
		{
			if (this.SubLength > -this.Allowance)
			{
				this.LenPer = 0f;
				return;
			}
			this.LenPer = this.SubLength * this.SubPer;
			return;
		}
		else
		{
			// Here the distances are equal, so SubLength is 0 and LenPer is always 0.
			if (this.SubLength < this.Allowance || this.SubLength > -this.Allowance)
			{
				this.LenPer = 0f;
				return;
			}
			return;
		}
	}

	public int CheckerType;

	public LengthChecker CopyParent;

	public Transform Target_From;

	public Transform Target_To;

	public Transform LerpTarget;

	public cInter TargetPer = new cInter();

	public Transform tRot;

	public Vector3 Rot_LocalRot;

	public Transform tPos;

	private Vector3 pos = Vector3.zero;

	public Transform tMin;

	public Transform tMax;

	public float TargetLength;

	public float tPosMin;

	public float tPosMax;

	public float SubLength;

	public float RangeOver = 0.3f;

	public float SubPer = 0.2f;

	public float LenPer;

	public float Length;

	public float Allowance;

	public Transform LengthChkT;

	public float MaxSubLength = 10f;
}
