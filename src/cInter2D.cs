using UnityEngine;

/// <summary>
/// Vector2 version of cInter: one clock and curve for both axes.
/// A new object holds (0,0) and is stopped.
/// </summary>
public class cInter2D
{
	Vector2	m_Start	= Vector2.zero;
	Vector2	m_End	= Vector2.zero;
	cInter	m_Per	= new cInter();	// 0→1 の進行度

	/// <summary>
	/// Jumps to v and stops.
	/// </summary>
	public void Set(Vector2 v)
	{
		m_Start = v;
		m_End = v;
		m_Per.Set(1f);
	}

	/// <summary>
	/// Tweens from the current value to `to` over t seconds.
	/// </summary>
	public void Set(cInter.eInter m, Vector2 to, float t)
	{
		Set(m, Get(), to, t);
	}

	public void Set(cInter.eInter m, Vector2 from, Vector2 to, float t)
	{
		m_Start = from;
		m_End = to;
		m_Per.Set(m, 0f, 1f, t);
	}

	public void UpDate(float dt)
	{
		m_Per.UpDate(dt);
	}

	public Vector2 Get()
	{
		return m_Start + (m_End - m_Start) * m_Per.Get();
	}

	public bool IsStop()
	{
		return m_Per.IsStop();
	}
}
