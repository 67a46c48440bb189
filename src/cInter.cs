using UnityEngine;

/// <summary>
/// Float tween: value = start + (end - start) * curve(elapsed / time). Times are in seconds.
/// A new object holds 0 and is stopped; a time of 0 reaches the end at once.
/// With SetLoop(true) the tween starts over from its start value each time it reaches the end.
/// </summary>
public class cInter
{
	/// <summary>
	/// Curve of the tween. Scripts and prefabs pass it as a number, so the order is kept:
	/// eFlat is 0 (linear), then the gentle curves, then the stronger ones.
	/// Add = accelerating (ease-in), Sub = decelerating (ease-out); the digit is the power.
	/// </summary>
	public enum eInter
	{
		eFlat,		// 直線
		eAdd,		// 加速 (sin)
		eSub,		// 減速 (sin)
		eAddSub,	// 加速→減速 (sin)
		eSubAdd,	// 減速→加速 (sin)
		eAdd2,		// 加速 (2乗)
		eSub2,		// 減速 (2乗)
		eAddSub2,	// 加速→減速 (2乗)
		eAdd4,		// 加速 (4乗)
	}

	eInter	m_Mode	= eInter.eFlat;
	float	m_Start	= 0f;
	public float m_End = 0f;
	float	m_Time	= 0f;	// 全体時間
	float	m_Count	= 0f;	// 経過時間
	bool	m_Stop	= true;
	bool	m_Loop	= false;

	/// <summary>
	/// Resets to 0 and stops.
	/// </summary>
	public void Set()
	{
		Set(0f);
	}

	/// <summary>
	/// Jumps to v and stops.
	/// </summary>
	public void Set(float v)
	{
		m_Start = v;
		m_End = v;
		m_Time = 0f;
		m_Count = 0f;
		m_Stop = true;
	}

	/// <summary>
	/// Tweens from the current value to `to` over t seconds.
	/// </summary>
	public void Set(eInter m, float to, float t)
	{
		Set(m, Get(), to, t);
	}

	public void Set(eInter m, float from, float to, float t)
	{
		m_Mode = m;
		m_Start = from;
		m_End = to;
		m_Time = t;
		m_Count = 0f;
		m_Stop = (t <= 0f);
	}

	public void SetLoop(bool flg)
	{
		m_Loop = flg;
	}

	/// <summary>
	/// Plays the same tween again from its start value.
	/// </summary>
	public void ReStart()
	{
		m_Count = 0f;
		m_Stop = (m_Time <= 0f);
	}

	/// <summary>
	/// Takes over the whole state of another tween.
	/// </summary>
	public void Copy(cInter src)
	{
		m_Mode = src.m_Mode;
		m_Start = src.m_Start;
		m_End = src.m_End;
		m_Time = src.m_Time;
		m_Count = src.m_Count;
		m_Stop = src.m_Stop;
		m_Loop = src.m_Loop;
	}

	public void UpDate(float dt)
	{
		if (m_Stop) return;

		m_Count += dt;
		if (m_Count >= m_Time)
		{
			if (m_Loop)
			{
				m_Count %= m_Time;
			}
			else
			{
				m_Count = m_Time;
				m_Stop = true;
			}
		}
	}

	public float Get()
	{
		if (m_Stop || m_Time <= 0f) return m_End;
		return GetPer(m_Count / m_Time);
	}

	/// <summary>
	/// The target, not the current value.
	/// </summary>
	public float GetLast()
	{
		return m_End;
	}

	/// <summary>
	/// Value of the current curve at p (0 = start, 1 = end).
	/// </summary>
	public float GetPer(float p)
	{
		return m_Start + (m_End - m_Start) * Curve(m_Mode, p);
	}

	/// <summary>
	/// Length of the tween in progress; 0 when none is running.
	/// </summary>
	public float GetAllTime()
	{
		return m_Stop ? 0f : m_Time;
	}

	public bool IsStop()
	{
		return m_Stop;
	}

	/// <summary>
	/// New end = old end + add, tweened from the current value.
	/// </summary>
	public void AddEnd(eInter m, float add, float t)
	{
		Set(m, Get(), m_End + add, t);
	}

	/// <summary>
	/// Retargets from the current value; the same end as now does not restart.
	/// </summary>
	public void ChangeEnd(eInter m, float to, float t)
	{
		MathChangeEnd(m, to, t, false);
	}

	/// <summary>
	/// Retargets from the current value. Calling again with the same end does nothing unless
	/// isForceChange.
	/// </summary>
	public void MathChangeEnd(eInter m, float to, float t, bool isForceChange = false)
	{
		if (!isForceChange && to == m_End) return;
		Set(m, Get(), to, t);
	}

	/// <summary>
	/// Starts a tween to `to` from the current value, unless the value is already going there and
	/// will arrive within t.
	/// </summary>
	public void SetChkFrame(eInter m, float to, float t)
	{
		if (to == m_End && (m_Stop || m_Time - m_Count <= t)) return;
		Set(m, Get(), to, t);
	}

	/// <summary>
	/// Curve value (0..1) at p in 0..1.
	/// </summary>
	internal static float Curve(eInter m, float p)
	{
		if (p <= 0f) return 0f;
		if (p >= 1f) return 1f;
		switch (m)
		{
			case eInter.eAdd:		return 1f - Mathf.Cos(p * Mathf.PI * 0.5f);
			case eInter.eSub:		return Mathf.Sin(p * Mathf.PI * 0.5f);
			case eInter.eAddSub:	return (1f - Mathf.Cos(p * Mathf.PI)) * 0.5f;
			case eInter.eSubAdd:	return (p < 0.5f) ? Mathf.Sin(p * Mathf.PI) * 0.5f : 1f - Mathf.Sin(p * Mathf.PI) * 0.5f;
			case eInter.eAdd2:		return p * p;
			case eInter.eSub2:		return 1f - (1f - p) * (1f - p);
			case eInter.eAddSub2:	return (p < 0.5f) ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
			case eInter.eAdd4:		return p * p * p * p;
			default:				return p;
		}
	}
}
