/*
 * Stretches a centre piece in X and gives the other listed transforms the inverse X scale.
 */
using UnityEngine;

public class KasenChu : MonoBehaviour
{
	public void SetScale(float scale = 1f)
	{
		this.v.x = scale;
		this.Center.localScale = this.v;
		// For example, a scale of 2 gives 0.5 here; a scale of 0 makes this infinite.
		this.v.x = 1f / scale;
		if (this.LeftDel != null)
		{
			this.LeftDel.localScale = this.v;
		}
		if (this.RightDel != null)
		{
			this.RightDel.localScale = this.v;
		}
		if (this.DelObj != null && this.DelObj.Length != 0)
		{
			for (int i = 0; i < this.DelObj.Length; i++)
			{
				this.DelObj[i].localScale = this.v;
			}
		}
	}

	public Transform Center;

	public Transform LeftDel;

	public Transform RightDel;

	public Transform[] DelObj;

	private Vector3 v = Vector3.one;
}
