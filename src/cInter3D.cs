using UnityEngine;

/// <summary>
/// Vector3 version of cInter: one clock and curve for all three axes.
/// A new object holds (0,0,0) and is stopped.
/// </summary>
public class cInter3D
{
	Vector3	m_Start	= Vector3.zero;
	Vector3	m_End	= Vector3.zero;
	cInter	m_Per	= new cInter();	// 0→1 の進行度

	/// <summary>
	/// Resets to (0,0,0) and stops.
	/// </summary>
	public void Set()
	{
		Set(Vector3.zero);
	}

	/// <summary>
	/// Jumps to v and stops.
	/// </summary>
	public void Set(Vector3 v)
	{
		m_Start = v;
		m_End = v;
		m_Per.Set(1f);
	}

	/// <summary>
	/// Tweens from the current value to `to` over t seconds.
	/// </summary>
	public void Set(cInter.eInter m, Vector3 to, float t)
	{
		Set(m, Get(), to, t);
	}

	public void Set(cInter.eInter m, Vector3 from, Vector3 to, float t)
	{
		m_Start = from;
		m_End = to;
		m_Per.Set(m, 0f, 1f, t);
	}

	public void UpDate(float dt)
	{
		m_Per.UpDate(dt);
	}

	public Vector3 Get()
	{
		return m_Start + (m_End - m_Start) * m_Per.Get();
	}

	public float Get_X() { return Get().x; }
	public float Get_Y() { return Get().y; }
	public float Get_Z() { return Get().z; }

	public bool IsStop()
	{
		return m_Per.IsStop();
	}

	/// <summary>
	/// Retargets from the current value. Calling again with the same end does nothing unless
	/// isForceChange.
	/// </summary>
	public void MathChangeEnd(cInter.eInter m, Vector3 to, float t, bool isForceChange = false)
	{
		if (!isForceChange && to == m_End) return;
		Set(m, Get(), to, t);
	}
}
