/*
 * Shows a texture on a sign. The body renderer is retextured, and of ObjList only the entry at
 * index is shown and retextured. Material arrays returned by cGameMgr.ChangeMatTex are kept and
 * passed to RemoveMat when the object is destroyed.
 */
using UnityEngine;

public class Ekihyo : MonoBehaviour
{
	public Renderer BodyObj;
	public int BodyMatIndex;
	public Material[] body_mat = null;
	public Renderer[] ObjList;
	private Material[] p_mat;
	
	public Vector3 local_rot;
	public bool is_rot;

	public void ChangeBord(int index, Texture2D tex, int mat_index)
	{
		if(BodyObj != null)
		{
			body_mat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(BodyObj, tex, BodyMatIndex);
		
			// Index 2 turns the sign 180 degrees around Y. is_rot makes the turn happen only once,
			// however many times the sign changes.
			if((index == 2) && (is_rot == false))
			{
				local_rot = transform.localRotation.eulerAngles;
				local_rot.y += 180f;
				transform.localRotation = Quaternion.Euler(local_rot);
				
				is_rot = true;
			}
		}
		
		if(ObjList == null)
		{
			return;
		}
		
		// An index outside ObjList hides every entry.
		for(int i = 0;i < ObjList.Length;i++)
		{
			if(i == index)
			{
				ObjList[i].gameObject.SetActive(true);
				p_mat = SingletonMonoBehaviour<cGameMgr>.Instance.ChangeMatTex(ObjList[i], tex, mat_index);
			}else{
				ObjList[i].gameObject.SetActive(false);
			}
		}
	}
	
	private void OnDestroy()
	{
		if(body_mat != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(body_mat);
		}
		
		if(p_mat != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(p_mat);
		}
	}
}
