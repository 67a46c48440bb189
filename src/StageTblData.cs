/*
 * Plain data records for stage tables: rail index pairs, objects placed along rails, CPU train
 * placement, events, stations and resource names. They carry no logic; fields keep their defaults
 * until filled.
 */
using System.Collections.Generic;
using UnityEngine;

//レール線路情報管理総合
//終点リストなどはEntだから入っていない
public class rail_pri_list
{
	public int	rail_index;
	public int	pri_rail_index;
}


//線路上にあるアセットの情報
public class amb_list
{
	public int rail_no;
	public float length;
	/// <summary>
	/// Created empty, so entries can be added without a null check.
	/// </summary>
	public List<amb_data> datalist = new List<amb_data>();
}
public class amb_data
{
	public int	 	mdl_no;				// ＭＤＬ番号
	public int 		parentindex;		// 正面建物の時係数が入る
	public Vector3	offsetpos;				// 周囲
	public Vector3	dir;				// 回転
	public Vector3	joint_dir;			// 曲がり時の回転
	public float 	per;				// 発生位置
	public float 	size_per;			// 大きさ倍率
}

//////////////////////////////////////////////////////
//	ＣＰＵ列車配置情報														//
//////////////////////////////////////////////////////
public class cpu_data {
	public int	rail;			// レール番号
	public int	train_no;		// 列車番号
	public int	run_type;		// 走行タイプ
	public int	min_len;		// 前の列車との最小距離
	public int	max_len;		// 前の列車との最大距離
	public int	max_speed;		// 最高速度
	public int	min_speed;		// 最低速度
	public float	 p1;
}

//////////////////////////////////////////////////////
//	イベント設定情報														//
//////////////////////////////////////////////////////
public class event_data {
    public int	event_no;		// イベント番号
    public int	event_type;		// イベント種類
    public int	rail_no;		// レール番号
    public float	offset;		// オフセット
    public int	is_load;		// 有効フラグ
    /// <summary>
    /// No length is fixed here; it stays null until assigned.
    /// </summary>
    public float[]	param;
}

//////////////////////////////////////////////////////
//	駅情報													//
//////////////////////////////////////////////////////
public class StationData {
	public int		Index;
	public int		Rail;		// レール番号
	public float	Offset;		// オフセット
	public string	StationName;	//名前
	public string	Hurigana;	//フリガナ
};
/*--------------ステージ用モデルデータ--------------*/


public class StageResData
{
	public string ab;
	/// <summary>
	/// Both strings stay null until set.
	/// </summary>
	public string res_name;
};
