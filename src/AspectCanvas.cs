/*
 * Scrolls two sets of UI images as endless bands while the aspect layer is on. mImageU moves left
 * and mImageD moves right, at a speed scaled by the game manager's update step.
 */
using UnityEngine;
using UnityEngine.UI;

public class AspectCanvas : MonoBehaviour {

	public bool IsAspectLayer;
	public Image[] mImageU;
	public Image[] mImageD;

	public Vector3 Add=Vector3.zero;


	/// <summary>
	/// Turns every image on or off together, and also gates Update.
	/// </summary>
	public void SetAspectLayer(bool flg){
		IsAspectLayer = flg;
		for (int i = 0; i < mImageU.Length; i++) {
			mImageU [i].gameObject.SetActive (IsAspectLayer);
		}
		for (int i = 0; i < mImageD.Length; i++) {
			mImageD [i].gameObject.SetActive (IsAspectLayer);
		}
	}

	void Update () {
		if (!IsAspectLayer) {
			return;
		}
		// The step is 100 UI units per unit of MgrUpdate.
		Add.x = 100f * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
		for (int i = 0; i < mImageU.Length; i++) {
			mImageU [i].rectTransform.localPosition -= Add;
			// Once an image has moved its full width past the left edge, it jumps right by width ×
			// count to sit behind the others. With 3 images 200 wide, one reaching x = -200 moves
			// to x = 400.
			if (mImageU [i].rectTransform.localPosition.x <= -mImageU [i].rectTransform.rect.width) {
				mImageU [i].rectTransform.localPosition = mImageU [i].rectTransform.localPosition + new Vector3 (mImageU [i].rectTransform.rect.width * mImageU.Length, 0, 0);
			}
		}
		for (int i = 0; i < mImageD.Length; i++) {
			mImageD [i].rectTransform.localPosition += Add;
			// Mirrors the wrap for the right-moving set: at x = +width it jumps left by width ×
			// count.
			if (mImageD [i].rectTransform.localPosition.x >= mImageD [i].rectTransform.rect.width) {
				mImageD [i].rectTransform.localPosition = mImageD [i].rectTransform.localPosition - new Vector3 (mImageD [i].rectTransform.rect.width * mImageD.Length, 0, 0);
			}
		}
	}
}
