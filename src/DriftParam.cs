/*
 * Holds drift and jump settings. Construction and Init restore defaults (move_frame 30, jump_h 1),
 * and Set overwrites all six fields in argument order.
 */
using UnityEngine;

public class DriftParam
{
	public float chk_frame;
	public bool jump_flg;
	public float move_frame;
	public float jump_h;
	public bool is_back;
	public int lr;

	public DriftParam()
	{
		Init();
	}

	public void Init()
	{
		chk_frame = 0;
		jump_flg = false;
		move_frame = 30;
		jump_h = 1f;
		is_back = false;
		lr = 0;
	}

	public void Set(float c, bool f, float frame, float h, bool b, int dir)
	{
		chk_frame = c;
		jump_flg = f;
		move_frame = frame;
		jump_h = h;
		is_back = b;
		lr = dir;
	}
}
