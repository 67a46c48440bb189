/*
 * On Awake, if SetMatFlg is set and Mesh is assigned, the MatList array becomes Mesh's materials.
 */
using UnityEngine;

public class Materials : MonoBehaviour {
	public Material[]	MatList;
	public MeshRenderer	Mesh;
	public bool			SetMatFlg;

	// Use this for initialization
	void Awake () {
		if ( SetMatFlg == true ) {
			if ( Mesh != null ) {
				Mesh.materials = MatList;
			}
		}
	}
}
