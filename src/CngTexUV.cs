/*
 * Hands texture and UV changes on Target to the game manager and keeps the materials it returns.
 * On destroy those materials are passed to RemoveMat. Only the latest array of each kind is held.
 */
using UnityEngine;

public class CngTexUV : MonoBehaviour {

	public MeshRenderer Target;

	private Material[] ChgMat;
	private Material[] UVMat;

	public void ChangeTex(Texture2D tex, int mat_index){
		ChgMat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex (Target, tex, mat_index);
	}

	public void ChangeUV(Vector2 uv, int mat_index){
		UVMat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatUV (Target, uv, mat_index);
	}

	public void ChangeActive(int target_index){
		// Any index above 0 shows the target; 0 or a negative index hides it.
		Target.gameObject.SetActive (target_index > 0 ? true : false);
	}

	void OnDestroy(){
		if (ChgMat != null) {
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat (ChgMat);
		}
		if (UVMat != null) {
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat (UVMat);
		}
	}
}
