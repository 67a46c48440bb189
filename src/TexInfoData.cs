/*
 * Plain record of integer indices and two floats used when setting up textures and materials.
 */
using UnityEngine;

public class TexInfoData {
	public int		amb;			// この数値は正のとき回転情報なし
	public int		amb_child;		// 回転情報がついているときは、    
	public int		res_data_index;	// テクスチャの静動データ種類　   
	public int		tex_type;		// テクスチャの静動データ種類　   
	public int		change_index;	// 切り替えマテリアル
	public int		mat_index;		// 設定するマテリアルのインデックス
	public float	f1,f2;
};
