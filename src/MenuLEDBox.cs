/*
 * Drives one LED panel whose title and detail meshes sample the same RenderTexture. Index selects
 * a row by shifting the texture offset by Index × Offset. Every 3 units of manager time, the title
 * alternates between two rows that are EnglishOffset apart. SetIndex also puts the "home" +
 * home_no texture on HomeNo, and OnDestroy removes the "home" + Index texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuLEDBox : ClassBase {
	public MeshRenderer TitleMesh;
	public MeshRenderer DetailMesh;
	public MeshRenderer HomeNo;
	
	public int Index;
	public float Offset;
	public Rect TitleUV;
	public Rect DetailUV;
	public float EnglishOffset;
	
	private int IsEnglish;
	private float mTime;
	
	private void OnDestroy(){
		if(SingletonMonoBehaviour<MaterialMgr>.Instance != null){
			SingletonMonoBehaviour<MaterialMgr>.Instance.RemoveTex("home" + Index.ToString());
		}
	}
	
	public void Init(int index, RenderTexture tx, int home_no){
		// Derived from Offset: an Offset of 0.1 gives 0.052.
		EnglishOffset = Offset/2 + 0.002f;
		
		TitleMesh.material.SetTexture(Define.Shader_MainTex, tx);
		TitleMesh.material.SetTexture(Define.Shader_EmissionMap, tx);
		DetailMesh.material.SetTexture(Define.Shader_MainTex, tx);
		DetailMesh.material.SetTexture(Define.Shader_EmissionMap, tx);
		
		
		SetIndex(index, home_no);
	}
	
	public void SetIndex(int index, int home_no){
		Index = index;
		SetOffset();
		SingletonMonoBehaviour<MaterialMgr>.Instance.SetMaterialTexE("home" + home_no.ToString(),this.HomeNo.material, FilterMode.Point, TextureWrapMode.Clamp);
	}
	
	private void SetOffset(){
		Vector4 TitleTex = Vector4.zero;
		Vector4 DetailTex = Vector4.zero;
		
		TitleTex.x = TitleUV.width;
		// With Index 2, Offset 0.1 and EnglishOffset 0.052, y is the height plus 0.2, or plus
		// 0.252 in the alternate phase. SetTextureOffset takes a Vector2, so only x and y reach
		// the material.
		TitleTex.y = TitleUV.height + (Index * Offset) + (EnglishOffset * IsEnglish);
		TitleTex.z = TitleUV.width;
		TitleTex.w = TitleUV.height;
		
		DetailTex.x = DetailUV.width;
		DetailTex.y = DetailUV.height + (Index * Offset);
		DetailTex.z = DetailUV.width;
		DetailTex.w = DetailUV.height;
		
		TitleMesh.material.SetTextureOffset(Define.Shader_MainTex,TitleTex);
		DetailMesh.material.SetTextureOffset(Define.Shader_MainTex,DetailTex);
	}
	
	// Update is called once per frame
	void Update () {
		mTime += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
		if(mTime >= 3){
			// Subtracting 3, not resetting to 0, keeps the overshoot so the toggle interval does
			// not drift.
			mTime-=3;
			if(IsEnglish != 0){
				IsEnglish = 0;
			}else{
				IsEnglish = 1;
			}
			SetOffset();
		}
	}
}
