/*
 * Data holder naming a renderer, a material slot and an ad type.
 */
using UnityEngine;

public class KoukokuData : MonoBehaviour
{
	public MeshRenderer Mesh;

	public int MatIndex;

	public Define.eKoukoku KoukokuType;
}
