/*
 * Scrolls the main texture of the wheel's collected materials vertically, driven by a cInter that
 * Init sets up and Update advances each frame by the manager's step times rate. When the
 * interpolator reports it has stopped, the object is destroyed if IsDestory is set and deactivated
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wheel fire.
/// </summary>
public class Wheel_Fire : MonoBehaviour {
	public MeshRenderer[] mMesh;
	public Material[] FireUV;
	Vector2 UV_Offset;
	public bool IsDestory = false;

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

	public void Init() {
		m_Fire_UV.Set(cInter.eInter.eSub, 0f, 1f, 1f);
	}

	void Update () {
		UpdateUV(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate * rate);
	}

	public void UpdateUV(float t) {
		m_Fire_UV.UpDate(t);
		if (m_Fire_UV.IsStop()) {
			if (IsDestory) {
				Destroy(this.gameObject);
			} else {
				this.gameObject.SetActive(false);
			}
			return;
		}

		// Only y is written, so x keeps its default of zero; the interpolator's value is negated
		// before use.
		UV_Offset.y = - m_Fire_UV.Get();
		for (int i = 0; i < FireUV.Length; i++) {
			FireUV[i].SetTextureOffset(Define.Shader_MainTex, UV_Offset);
		}
	}

	public float rate = 1f;
	cInter m_Fire_UV = new cInter();

}
