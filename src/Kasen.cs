/*
 * Stretches a model along its local Z axis so it spans from a start point to an end point, aimed
 * with LookAt.
 */
using UnityEngine;

public class Kasen : MonoBehaviour
{
	public void MathLength()
	{
		this.Length = Vector3.Distance(this.StartPos.position, this.EndPos.position);
		// Scale is reset first because the model points' world distance depends on the current
		// scale.
		base.transform.localScale = Vector3.one;
		this.MdlLength = Vector3.Distance(this.MdlStartPos.position, this.MdlEndPos.position);
		// For example, a span of 10 against a model length of 2 gives a Z scale of 5.
		base.transform.localScale = new Vector3(1f, 1f, this.Length / this.MdlLength);
	}

	public void SetDir()
	{
		if (this.StartPos == null)
		{
			// Missing endpoints fall back to the model's own points.
			this.StartPos = this.MdlStartPos;
		}
		if (this.EndPos == null)
		{
			this.EndPos = this.MdlEndPos;
		}
		base.transform.LookAt(this.EndPos.position);
		this.MathLength();
	}

	public Transform StartPos;

	public Transform EndPos;

	public Transform MdlStartPos;

	public Transform MdlEndPos;

	public float Length;

	public float MdlLength;
}
