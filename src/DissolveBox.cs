/*
 * Holds a box collider reference and has no behaviour of its own.
 */
using UnityEngine;

public class DissolveBox : MonoBehaviour
{
	public BoxCollider mBox;
}
