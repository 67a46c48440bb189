/*
 * Holds two inspector-filled arrays, mesh renderers and integer material indices, with no
 * behaviour.
 */
using UnityEngine;

public class OutLightMesh : MonoBehaviour
{
	public MeshRenderer[] MeshList;
	public int[] MatIndexList;
}
