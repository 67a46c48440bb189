using UnityEngine;

//レール線路情報管理総合
//終点リストなどはEntだから入っていない
public class rail_data
{
	public int	rail;			// 次のレール番号
	public int	no;				// レールデータのリストの番号
}

/// <summary>
/// Links a track piece to the pieces before and after it.
/// </summary>
public class rail_data_list
{
	public rail_data	prev;
	public rail_data	next;
}

public class rail_list
{
	public int	prev_rail;			// 一つ前のレール番号
	public int	block;				// 所属するブロック
	public Vector3 offsetpos;	// オフセット値
	public Vector3 dir;			// 向いている方向
	public int	mdl_no;				// オープニングMDL No
    public int kasenchu_mdl_no;				// 架線柱MDL No

    public float per;//線路上の位置
    public uint flg;
    public rail_data_list[] r;
}
