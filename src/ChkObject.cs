/*
 * Holds a TextMesh and a MeshRenderer reference, and has no behaviour.
 */
using UnityEngine;

public class ChkObject : MonoBehaviour {

	public TextMesh mTextMesh;
	public MeshRenderer mMesh;

}
