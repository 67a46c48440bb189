/*
 * Loads a stage's model prefabs and hands out instances of them. CreateMdlList, run as a
 * coroutine, builds one MdlInfo under MdlTree per table entry and keeps the loaded prefab inside
 * it as an inactive template. MdlCreate then clones a template by index and counts the clone.
 * DeleteMdlList destroys everything and starts with empty lists.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MdlMgr : MonoBehaviour 
{
	public	MdlInfo			MdlInfoPrefab = null;
	public	Transform		MdlTree = null;
    public  List<MdlInfo>   MdlList = null;
    public  List<int>       MdlCnt = null;
    public List<mdl_list> mdl_list_data = new List<mdl_list>();

    /// <summary>
    /// Expects MdlList and MdlCnt to already exist, as they do after DeleteMdlList. It yields once
    /// 0.016 s or more of real time has passed since the last yield, spreading the loading over
    /// frames.
    /// </summary>
    public IEnumerator CreateMdlList(StageTblMgr  tbl_mgr)
    {
        CreateMdlInfo();

        NGUITools.DestroyChildren(MdlTree);
        cGameMgr.Instance.AddLoadProgress();

        float stime = Time.realtimeSinceStartup;

        mdl_list_data.Clear();
        mdl_list_data.AddRange(tbl_mgr.MdlList);


        for (int i = 0; i < tbl_mgr.MdlList.Length; i++)
        {
            MdlInfo mdl_info = cGameMgr.Instance.MgrInstantiate<MdlInfo>(MdlInfoPrefab);
            JointMdl joint_mdl = null;
            mdl_info.name = tbl_mgr.MdlList[i].mdl_name;
            mdl_info.transform.parent = MdlTree.transform;
            mdl_info.transform.localPosition = Vector3.zero;
            mdl_info.transform.localRotation = Quaternion.identity;
            GameObject mdl_obj = null;
            // A throwing CreateObject is logged and treated like a missing prefab, so one bad
            // entry does not stop the loop.
            try
            {
                mdl_obj = cGameMgr.Instance.CreateObject("prefab/" + tbl_mgr.MdlList[i].mdl_name, mdl_info.transform );
                
            }
            catch ( Exception err )
            {
                Debug.LogError( err.ToString() + " prefab/" + tbl_mgr.MdlList[i].mdl_name );
            }

            if ( mdl_obj != null )
            {
                // The prefab stays inactive as a template; MdlCreate activates it only while
                // cloning.
                mdl_obj.SetActive( false );
                mdl_obj.name = mdl_obj.name.Replace("(Clone)", "");
                mdl_info.MdlPrefab = mdl_obj;
                mdl_info.KasenChu = tbl_mgr.MdlList[i].kasenchu_mdl;
                mdl_info.MdlFlg = tbl_mgr.MdlList[i].flg;
               // Lights are pruned when either save setting is off, and DeActiveLight then checks
               // each setting on its own.
               if( cGameMgr.Instance.mSaveData.IsLightEffect() == false || cGameMgr.Instance.mSaveData.IsRef() == false )
               {
                    joint_mdl = mdl_obj.GetComponent<JointMdl>();
                    if ( joint_mdl == null )
                    {
                        Debug.LogError("joint_mdl Null!!");
                    }
                    else
                    {
                        DeActiveLight( joint_mdl );
                    }
               }
                                
                // MdlList and MdlCnt grow together. A failed entry is skipped, so MdlList indices
                // match table indices only when every prefab loads.
                MdlList.Add(mdl_info);
                MdlCnt.Add(0);
            }
            else
            {
                Debug.LogError("prefab/" + tbl_mgr.MdlList[i].mdl_name + "Null!!");
            }

            if (Time.realtimeSinceStartup - stime >= 0.016f)
            {
                yield return null;
                stime = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Deactivates every Light when IsRef is off and every flash object when IsLightEffect is off.
    /// Null entries are logged rather than touched.
    /// </summary>
    void DeActiveLight( JointMdl joint_mdl )
    {
        if (cGameMgr.Instance.mSaveData.IsRef() == false)
        {
            for (int i = 0; i < joint_mdl.Light.Length; i++)
            {
                if (joint_mdl.Light[i] == null)
                {
                    Debug.LogError(joint_mdl.name + " Light" + i + " Null!!");
                }
                else
                {
                    joint_mdl.Light[i].gameObject.SetActive(false);
                }
            }
        }

        if (cGameMgr.Instance.mSaveData.IsLightEffect() == false)
        {
            for (int i = 0; i < joint_mdl.mFlashObject.Length; i++)
            {
                if (joint_mdl.mFlashObject[i] == null)
                {
                    Debug.LogError(joint_mdl.name + " FlashObject" + i + " Null!!");
                }
                else
                {
                    joint_mdl.mFlashObject[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// When MdlList has more models than mdl_list_data, appends a default entry (flag 0,
    /// kasenchu_mdl -1) for each extra model. For example, 5 models and 3 entries adds entries 3
    /// and 4. It then strips "(Clone)" from every stored name.
    /// </summary>
    public void ChkMdlList()
    {
        if (MdlList.Count > mdl_list_data.Count)
        {
            for (int i = 0; i < MdlList.Count; i++)
            {
                if (i >= mdl_list_data.Count)
                {
                    mdl_list add_data = new mdl_list();
                    add_data.mdl_name = MdlList[i].name;
                    add_data.flg = 0;
                    add_data.kasenchu_mdl = -1;
                    mdl_list_data.Add(add_data);
                }
            }
        }

        for (int j = 0; j < mdl_list_data.Count; j++)
        {
            mdl_list_data[j].mdl_name = mdl_list_data[j].mdl_name.Replace("(Clone)", "");
        }
    }

	void CreateMdlInfo()
	{
		if( MdlInfoPrefab == null )
		{
		    MdlInfoPrefab = cGameMgr.Instance.CreateObject("prefab/MdlInfo" , this.transform ).GetComponent<MdlInfo>();
		    MdlInfoPrefab.name = "MdlInfoPrefab";
		}
	}

    public  List<GameObject>  GetAllMdl()
    {
        List<GameObject> obj = new List<GameObject>();
        for ( int i = 0; i < MdlList.Count; i++ )
        {
            obj.Add(MdlList[i].MdlPrefab);
        }
        return obj;
    }

    /// <summary>
    /// An out-of-range index returns null instead of throwing.
    /// </summary>
    public	GameObject  GetMdl( int index )
    {
        if(index < 0 || index >= MdlList.Count)
        {
            return null;
        }
        return MdlList[index].MdlPrefab;
    }

    /// <summary>
    /// Destroys each MdlInfo component in MdlList and replaces both lists with empty ones. It then
    /// destroys whatever objects remain under MdlTree, keeping MdlTree itself.
    /// </summary>
    public	void		DeleteMdlList()
    {
        mdl_list_data.Clear();
        for(int i = 0; i < MdlList.Count; i++)
        {
            if(MdlList[i] == null)
            {
                continue;
            }
            GameObject.DestroyImmediate(MdlList[i]);
            MdlList[i] = null;
        }
        MdlList = null;
        MdlCnt = null;

        System.GC.Collect();


        MdlList = new List<MdlInfo>();
        MdlCnt = new List<int>();

        // The array includes MdlTree itself and the children of objects destroyed earlier in the
        // loop. The null check skips objects that are already gone.
        Transform[] t = MdlTree.GetComponentsInChildren<Transform>();
        
        if(t != null)
        {
            for(int i = 0; i < t.Length; i++)
            {
                if(t[i] == null || t[i] == MdlTree.transform)
                {
                    continue;
                }
                
                GameObject.DestroyImmediate(t[i].gameObject);
                t[i] = null;
            }
        }
        
        t = null;
    }


    /// <summary>
    /// Sets the template to is_active only for the clone and then deactivates it again, so the
    /// clone starts in the requested state. MdlCnt counts clones per model, and an invalid no logs
    /// an error and returns null.
    /// </summary>
    public GameObject MdlCreate( int no , bool is_active = true , Transform parent = null )
    {
        if(no < 0 || no >= MdlList.Count)
        {
            Debug.LogError("MdlCreate Err!! no:" + no);
            return null;
        }
        
        MdlList[no].MdlPrefab.SetActive(is_active);
        
        GameObject obj = cGameMgr.Instance.MgrInstantiate(MdlList[no].MdlPrefab);
        cGameMgr.Instance.InitTransform(parent , obj.transform );
        obj.name = MdlList[no].MdlPrefab.name;
        
        MdlList[no].MdlPrefab.SetActive(false);
        MdlCnt[no]++;
        
        return obj;
    }

    /// <summary>
    /// Validates a JointMdl only outside play mode. It logs missing renderers and materials, and
    /// lights that GetLight finds but that were not assigned.
    /// </summary>
    void ChkMdl( JointMdl p )
	{
		if( Application.isPlaying == false && p != null )
		{
			// Reports an error only when both renderer arrays exist and are empty.
			if( p.mMeshRenderer != null && p.mMeshRenderer.Length == 0 && p.mSkinnedMeshRenderer != null && p.mSkinnedMeshRenderer.Length == 0 )
			{
				Debug.LogError( p.name + " Mesh Null!!" );
			}
			
			if( p.Light == null || p.Light.Length == 0 )
			{
				p.GetLight();

				if( p.Light != null && p.Light.Length != 0 )
				{
					Debug.LogError( p.name + " Light!!" );
				}
			}

			if( p.mMeshRenderer != null )
			{
				for( int i = 0; i < p.mMeshRenderer.Length; i++ )
				{
					if( p.mMeshRenderer[ i ] == null )
					{
						Debug.LogError( p.name + " MeshNull!!" );
					}
					else
					{
						MatChk( p , p.mMeshRenderer[ i ].sharedMaterials );
					}
				}
			}

			if( p.mSkinnedMeshRenderer != null )
			{
				for( int i = 0; i < p.mSkinnedMeshRenderer.Length; i++ )
				{
					if( p.mSkinnedMeshRenderer[ i ] == null )
					{
						Debug.LogError( p.name + " SkinnedMeshNull!!" );
					}
					else
					{
						MatChk( p , p.mSkinnedMeshRenderer[ i ].sharedMaterials );
					}
				}
			}
		}
	}

	void MatChk( JointMdl p , Material[] p_mat )
	{
		for( int j = 0; j < p_mat.Length; j++ )
		{
			if( p_mat[ j ] == null )
			{
				Debug.LogError( p.name + " m:" + j + " MatNull!!" );
			}
		}
	}
}
