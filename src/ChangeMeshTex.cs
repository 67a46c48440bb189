/*
 * Loads the texture at a given index in TexName through the material manager and applies it to one
 * material slot as the main texture and, when named, the emission texture. A MeshRenderer target
 * takes priority over a SkinnedMeshRenderer. The slot is found by MatName when it is set, and
 * otherwise MatIndex is used. In play mode the renderer's material instances are edited in place;
 * outside play mode the material is cloned and the whole array is assigned back.
 */
using UnityEngine;
using System;

public class ChangeMeshTex : ClassBase {

	public MeshRenderer Target;
	public SkinnedMeshRenderer Target2;

	public int MatIndex;
	public string MatName;

	public string asset_name;
	public string[] TexName;

	public string shader_tex_name = "_MainTex";
	public string shader_emission_name = "_EmissionMap";

	public void Change(int no){
		// Index, empty-name and failed-load cases each log and leave the materials unchanged.
		if (no < 0 || no >= TexName.Length) {
			Debug.LogError ("ChangeMeshTex Err!!");
			return;
		}
		if (TexName [no] == null || TexName [no].Length <= 0) {
			Debug.LogError (name+" "+asset_name + " No:" + no + " " + TexName[no] + " LoadErr!!");
			return;
		}
		Texture tex = SingletonMonoBehaviour<cGameMgr>.Instance.mMaterialMgr.LoadTex(TexName[no], FilterMode.Bilinear, TextureWrapMode.Clamp, false);
		if (tex == null) {
			Debug.LogError (asset_name + " " + TexName[no] + " LoadErr!!");
		} else {
			if (MatName != null && MatName.Length > 0) {
				if (Target != null) {
					for (int i = 0; i < Target.materials.Length; i++) {
						// An exact name match stores the slot. With no match, MatIndex keeps its
						// previous value.
						if (Target.materials [i].name.CompareTo (MatName) == 0) {
							MatIndex = i;
							break;
						}
					}
				} else if (Target2 != null) {
					for (int i = 0; i < Target2.materials.Length; i++) {
						if (Target2.materials [i].name.CompareTo (MatName) == 0) {
							MatIndex = i;
							break;
						}
					}
				}

			}
			if (Application.isPlaying) {
				if (Target != null) {
					// Copies the wrap mode of the slot's current main texture onto the loaded
					// texture, replacing the Clamp requested from LoadTex.
					tex.wrapMode = Target.materials[MatIndex].mainTexture.wrapMode;
					Target.materials [MatIndex].SetTexture (shader_tex_name, tex);
				} else if (Target2 != null) {
					tex.wrapMode = Target2.materials [MatIndex].mainTexture.wrapMode;
					Target2.materials [MatIndex].SetTexture (shader_tex_name, tex);
				}
				// A name of one character or less skips the emission texture.
				if (shader_emission_name != null
					&& shader_emission_name.Length > 1) {
					if (Target != null) {
						Target.materials [MatIndex].SetTexture (shader_emission_name, tex);
					} else if (Target2 != null) {
						Target2.materials [MatIndex].SetTexture (shader_emission_name, tex);
					}
				}
			} else {
				Material edit_mat = null;
				if (Target != null) {
					edit_mat = GameObject.Instantiate<Material> (Target.materials [MatIndex]);
				} else if (Target2 != null) {
					edit_mat = GameObject.Instantiate<Material> (Target2.materials [MatIndex]);
				}
				edit_mat.SetTexture (shader_tex_name, tex);
				if (shader_emission_name != null && shader_emission_name.Length > 1) {
					edit_mat.SetTexture (shader_emission_name, tex);
				}
				// The materials getter returns an array copy, so the edited array has to be
				// assigned back to take effect.
				if (Target != null) {
					Material[] mats = Target.materials;
					mats [MatIndex] = edit_mat;
					Target.materials = mats;
				} else if (Target2 != null) {
					Material[] mats = Target2.materials;
					mats [MatIndex] = edit_mat;
					Target2.materials = mats;
				}
			}
		}
	}
}
