using System;

/// <summary>
/// A sequence of tween steps played one after another (keyframes).
/// Create(n) makes n steps and starts playing from step 0; a step set without a start value
/// starts from the value reached at that moment (the end of the previous step).
/// SetLoop(true) goes back to step 0 after the last step; otherwise IsEnd becomes true there.
/// NextAction is called each time a step finishes.
/// </summary>
public class cListInter
{
	class Step
	{
		public cInter.eInter	Mode	= cInter.eInter.eFlat;
		public bool				HasFrom	= true;
		public float			From	= 0f;
		public float			To		= 0f;
		public float			Time	= 0f;
	}

	Step[]	m_List	= null;
	int		m_No	= 0;		// 再生中のステップ
	float	m_Count	= 0f;		// ステップ内の経過時間
	float	m_Start	= 0f;		// 開始値指定のないステップの開始値
	float	m_Value	= 0f;		// 終了後の値
	bool	m_IsEnd	= true;
	bool	m_Loop	= false;

	public Action NextAction;

	public void Create(int n)
	{
		float now = Get();
		m_List = new Step[n];
		for (int i = 0; i < n; i++) m_List[i] = new Step();
		m_No = 0;
		m_Count = 0f;
		m_Start = now;
		m_Value = now;
		m_IsEnd = (n <= 0);
	}

	/// <summary>
	/// Step i holds the constant v (no time).
	/// </summary>
	public void Set(int i, float v)
	{
		Set(i, cInter.eInter.eFlat, v, v, 0f);
	}

	/// <summary>
	/// Step i goes from the value it starts at (the previous step's end) to `to` over t seconds.
	/// </summary>
	public void Set(int i, cInter.eInter m, float to, float t)
	{
		Set(i, m, 0f, to, t);
		m_List[i].HasFrom = false;
	}

	public void Set(int i, cInter.eInter m, float from, float to, float t)
	{
		Step s = m_List[i];
		s.Mode = m;
		s.HasFrom = true;
		s.From = from;
		s.To = to;
		s.Time = t;
	}

	public void SetLoop(bool flg)
	{
		m_Loop = flg;
	}

	/// <summary>
	/// Jumps to the end of the last step and stops until ReStart.
	/// </summary>
	public void SetEnd()
	{
		m_Value = GetLast();
		m_IsEnd = true;
		if (m_List != null && m_List.Length > 0) m_No = m_List.Length - 1;
		m_Count = 0f;
	}

	/// <summary>
	/// Plays again from step 0.
	/// </summary>
	public void ReStart()
	{
		if (m_List == null || m_List.Length == 0) return;
		float now = Get();
		m_No = 0;
		m_Count = 0f;
		m_Start = now;
		m_Value = now;
		m_IsEnd = false;
	}

	public void UpDate(float dt)
	{
		if (m_IsEnd) return;

		m_Count += dt;
		int passed = 0;
		while (m_Count >= m_List[m_No].Time)
		{
			m_Count -= m_List[m_No].Time;
			m_Value = m_List[m_No].To;
			m_Start = m_Value;
			passed++;
			if (m_No + 1 < m_List.Length)
			{
				m_No++;
			}
			else if (m_Loop)
			{
				m_No = 0;
			}
			else
			{
				m_Count = 0f;
				m_IsEnd = true;
				if (NextAction != null) NextAction();
				break;
			}
			if (NextAction != null) NextAction();
			// A loop whose steps all have no time runs through once per call.
			if (passed >= m_List.Length && AllTime() <= 0f) break;
		}
	}

	float AllTime()
	{
		float t = 0f;
		for (int i = 0; i < m_List.Length; i++) t += m_List[i].Time;
		return t;
	}

	public float Get()
	{
		if (m_IsEnd || m_List == null) return m_Value;
		Step s = m_List[m_No];
		float from = s.HasFrom ? s.From : m_Start;
		if (s.Time <= 0f) return s.To;
		return from + (s.To - from) * cInter.Curve(s.Mode, m_Count / s.Time);
	}

	/// <summary>
	/// End value of the last step.
	/// </summary>
	public float GetLast()
	{
		if (m_List == null || m_List.Length == 0) return m_Value;
		return m_List[m_List.Length - 1].To;
	}

	public bool IsEnd()
	{
		return m_IsEnd;
	}
}
