/*
 * Holds one track model's pieces and its per-frame effects. Create spawns four spark prefabs from
 * the game manager under FireTree and collects per-renderer materials whose texture offsets
 * AddUV_X scrolls. Remove tears down what Create built, so the two are called as a pair.
 * SetTrackDraw picks which TrackBaseList piece is visible.
 */
using UnityEngine;

using System.Collections.Generic;

public class TrackMdlData:MonoBehaviour
{

	//レール分割データ
	public GameObject[] TrackBaseList;

	//たまに出す火花演出
	public List<TrackFirePrefab> FireList=new List<TrackFirePrefab>();
	/// <summary>
	/// Four mount points are read, at indices 0 to 3.
	/// </summary>
	public Transform[] FireTree;


	public MeshRenderer[] UVMesh;
	public int[] UVMatIndex;
	public float[] UVAddPer;
	public Material[] UVMat;
	Vector2 v;

	public TrackFire[] FireMesh;

	public ParticleSystem[] RainParticle;


	public void Create(){
		if(this.FireTree==null || this.FireTree.Length==0){
			Debug.LogError("NoFireTree!!");
			return;
		}

		// A missing left prefab is only an error outside the menu scene. In the menu, Create
		// returns quietly before spawning anything.
		if(SingletonMonoBehaviour<cGameMgr>.Instance.TrackFire_L==null){
			if(SingletonMonoBehaviour<cGameMgr>.Instance.mMenuSceneMgr!=null){
				return;
			}
			Debug.LogError("No TrackFirePrefab!!");
			return;
		}
		// Mount points 0 and 1 receive left prefabs, and 2 and 3 receive right ones.
		TrackFirePrefab fire1=SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<TrackFirePrefab>(SingletonMonoBehaviour<cGameMgr>.Instance.TrackFire_L);
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(FireTree[0],fire1.transform);
		fire1.gameObject.SetActive(true);
		TrackFirePrefab fire2=SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<TrackFirePrefab>(SingletonMonoBehaviour<cGameMgr>.Instance.TrackFire_L);
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(FireTree[1],fire2.transform);
		fire2.gameObject.SetActive(true);
		TrackFirePrefab fire3=SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<TrackFirePrefab>(SingletonMonoBehaviour<cGameMgr>.Instance.TrackFire_R);
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(FireTree[2],fire3.transform);
		fire3.gameObject.SetActive(true);
		TrackFirePrefab fire4=SingletonMonoBehaviour<cGameMgr>.Instance.MgrInstantiate<TrackFirePrefab>(SingletonMonoBehaviour<cGameMgr>.Instance.TrackFire_R);
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(FireTree[3],fire4.transform);
		fire4.gameObject.SetActive(true);

		FireList.Add(fire1);
		FireList.Add(fire2);
		FireList.Add(fire3);
		FireList.Add(fire4);

		FireMesh=new TrackFire[4];

		FireMesh[0]=fire1.mTrackFire;
		FireMesh[1]=fire2.mTrackFire;
		FireMesh[2]=fire3.mTrackFire;
		FireMesh[3]=fire4.mTrackFire;
		for(int i=0;i<FireMesh.Length;i++){
			FireMesh[i].Init();
		}

		// UV scrolling is set up only when all three arrays exist, are not empty and have equal
		// lengths. Otherwise UVMat keeps its previous value, and AddUV_X does nothing if that is
		// null or empty.
		if(UVMesh!=null && UVMatIndex!=null && UVAddPer!=null
			&& UVMesh.Length!=0 && UVMesh.Length==UVMatIndex.Length && UVMesh.Length==UVAddPer.Length)
		{
			UVMat=new Material[UVMesh.Length];
			for(int i=0;i<UVMesh.Length;i++){
				// Reading materials creates this renderer's own material instances, so scrolling
				// them does not move other renderers that share the original material.
				UVMat[i]=UVMesh[i].materials[UVMatIndex[i]];
			}
		}
	}
	public void Remove(){
		// Expects Create to have filled FireMesh. Each fire runs its own Remove before the spawned
		// objects are destroyed.
		for(int i=0;i<FireMesh.Length;i++){
			FireMesh[i].Remove();
			FireMesh[i]=null;
		}
		FireMesh=null;

		for(int i=0;i<FireList.Count;i++){
			DestroyImmediate(FireList[i].gameObject);
			FireList[i]=null;
		}
		FireList.Clear();

		// UVMat holds the material instances made in Create, and they are handed to the manager's
		// RemoveMat.
		SingletonMonoBehaviour<cGameMgr>.Instance.RemoveMat(UVMat);
	}
	public void AddUV_X(float x){
		if(UVMat==null || UVMat.Length==0){
			return;
		}

		for(int i=0;i<UVMat.Length;i++){
			v=UVMat[i].GetTextureOffset(Define.Shader_MainTex);
			// Each material scrolls at its own rate: offset 0.3, x 0.1 and UVAddPer 2 give 0.5.
			// The same offset goes to the main, bump and emission maps so they stay aligned.
			v.x+=x*UVAddPer[i];
			UVMat[i].SetTextureOffset(Define.Shader_MainTex,v);
			UVMat[i].SetTextureOffset(Define.Shader_BumpMap,v);
			UVMat[i].SetTextureOffset(Define.Shader_EmissionMap,v);
		}
	}
	public void SetTrackDraw(int index){
		if(TrackBaseList==null){
			return;
		}
		for(int i=0;i<TrackBaseList.Length;i++){
			// Only the piece matching index stays active. An index outside the list hides every
			// piece.
			TrackBaseList[i].gameObject.SetActive(index==i);
		}
	}
}
