using UnityEngine;

/// <summary>
/// One rain splash of an ObjLengthMgr pool: where it is and how far it has flown.
/// </summary>
public class ObjLength
{
	public bool IsActive = false;
	public Vector3 Pos;
	// 飛んだ距離
	public float Length;
}
