/*
 * Makes a marker bob between heights 1.5 and 1.6 in a one-second-per-leg loop using Unity's frame
 * time, while holding its depth at OffsetZ.
 */
using UnityEngine;

public class IconUser : MonoBehaviour
{
	private void Awake()
	{
		this.LocalPos.Create(2);
		this.LocalPos.Set(0, cInter.eInter.eAddSub, 1.5f, 1.6f, 1f);
		this.LocalPos.Set(1, cInter.eInter.eAddSub, 1.6f, 1.5f, 1f);
		this.LocalPos.SetLoop(true);
		// X stays 0; Update rewrites only y and z.
		this.v = Vector3.zero;
	}

	private void Update()
	{
		this.LocalPos.UpDate(Time.deltaTime);
		this.v.y = this.LocalPos.Get();
		this.v.z = this.OffsetZ;
		this.Offset.localPosition = this.v;
	}

	public Transform Offset;

	public MeshRenderer mMesh;

	private cListInter LocalPos = new cListInter();

	public float OffsetZ;

	private Vector3 v;
}
