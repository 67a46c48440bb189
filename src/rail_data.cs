/*
 * Plain data records: a rail_data paired with a float, and model list entries.
 */
using UnityEngine;

public class rail_pos
{
	public rail_data r;
	public float p;
}

public class mdl_list
{
	public string mdl_name;
	public uint flg;
    public int kasenchu_mdl;
}
