/*
 * Scrolls YTree along local Y and ZTree along local Z by MgrUpdate times a rate each frame,
 * wrapping once past the limit. For example, y 105 with Height 100 becomes 5.
 */
using UnityEngine;

public class Es : MonoBehaviour
{
	public Transform YTree;
	public Transform ZTree;
	public float AddY;
	public float Height;
	public float AddZ;
	public float Width;
	private Vector3 v;
	void Update()
	{
		v = YTree.localPosition;
		v.y += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * AddY;
		
		if(v.y > Height)
		{
			v.y -= Height;
		}
		YTree.localPosition = v;
		
		v = ZTree.localPosition;
		v.z += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * AddZ;
		
		if(v.z > Width)
		{
			v.z -= Width;
		}
		ZTree.localPosition = v;
	}
}
