using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rain splashes thrown from one train at the other: while IsAdd is on, a splash leaves the spawn
/// transform every ADD_TIME seconds and flies at SPEED towards the target checker. One that comes
/// within HIT_LENGTH of the checker calls its HitProc; one that has flown MAX_LENGTH without
/// reaching it falls short. Either way it goes back to the pool.
/// </summary>
public class ObjLengthMgr
{
	const float ADD_TIME = 0.1f;	// 発生間隔 (秒)
	const float SPEED = 40f;		// 飛ぶ速さ (1秒あたり)
	const float MAX_LENGTH = 20f;	// 届く距離
	const float HIT_LENGTH = 1f;	// 当たりとする距離

	List<ObjLength> m_List = new List<ObjLength>();
	ObjLengthChecker m_Target;
	Transform m_Spawn;

	public bool IsAdd = false;
	// 発生タイマー
	public float AddTime = 0f;

	public void Create(int cnt, ObjLengthChecker target, Transform spawn)
	{
		m_List.Clear();
		for (int i = 0; i < cnt; i++)
		{
			m_List.Add(new ObjLength());
		}
		m_Target = target;
		m_Spawn = spawn;
	}

	public void Chk(float t)
	{
		bool has_target = (m_Target != null);

		if (IsAdd && has_target && m_Spawn != null)
		{
			AddTime += t;
			while (AddTime >= ADD_TIME)
			{
				AddTime -= ADD_TIME;
				ObjLength p = m_List.Find(x => !x.IsActive);
				if (p == null) break;
				p.IsActive = true;
				p.Pos = m_Spawn.position;
				p.Length = 0f;
			}
		}

		for (int i = 0; i < m_List.Count; i++)
		{
			ObjLength p = m_List[i];
			if (!p.IsActive) continue;
			if (!has_target)
			{
				p.IsActive = false;
				continue;
			}

			Vector3 sub = m_Target.transform.position - p.Pos;
			float len = sub.magnitude;
			float move = SPEED * t;
			if (len <= HIT_LENGTH + move)
			{
				p.Pos = m_Target.transform.position;
				p.IsActive = false;
				if (m_Target.HitProc != null) m_Target.HitProc(p);
				continue;
			}
			p.Pos += sub / len * move;
			p.Length += move;
			if (p.Length >= MAX_LENGTH)
			{
				p.IsActive = false;
			}
		}
	}
}
