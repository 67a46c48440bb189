/*
 * Gathers the materials of every listed mesh renderer and lets a caller scroll their main texture
 * by one shared offset; Awake collects them when the array is empty or its first entry is unset.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelSmoke : MonoBehaviour {
	public MeshRenderer[] mMesh;
	public Material[] FireUV;

	[Button("GetMaterial", "マテリアル取得")]
	public int get_mat;
	private void GetMaterial()
	{
		FireUV.Initialize();
		List<Material> mZandoMat = new List<Material>();
		for (int i = 0; i < mMesh.Length; i++) {
			mZandoMat.AddRange(mMesh[i].GetComponent<Renderer>().materials);
		}
		FireUV = mZandoMat.ToArray();
	}
	void Awake() {
		if (FireUV == null || FireUV.Length == 0 || FireUV[0] == null) {
			GetMaterial();
		}
	}

	public void UpdateUV(Vector2 offset) {
		for (int i = 0; i < FireUV.Length; i++) {
			FireUV[i].SetTextureOffset(Define.Shader_MainTex, offset);
		}
	}
}
