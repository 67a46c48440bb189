/*
 * Applies a texture to one material slot of Target through cGameMgr.ChangeMatTex.
 */
using UnityEngine;

public class HomeNo : MonoBehaviour
{
	public MeshRenderer Target;
	
	public void ChangeHomeMat(Texture2D tex, int mat_index)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(Target, tex, mat_index);
	}
}
