using UnityEngine;

/// <summary>
/// Billboards this object toward the main camera; does nothing if no camera is tagged main.
/// </summary>
public class CamDir : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if (Camera.main != null) {
			transform.LookAt (Camera.main.transform.position);
		}
	}
}
