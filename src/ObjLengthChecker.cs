using System;
using UnityEngine;

/// <summary>
/// Receives the rain splashes thrown at this train; HitProc is called for each one that reaches
/// this transform.
/// </summary>
public class ObjLengthChecker : MonoBehaviour
{
	public Action<ObjLength> HitProc;
}
