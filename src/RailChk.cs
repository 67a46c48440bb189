/*
 * Fixed-size history of track checkpoints, newest in slot 0. Each entry holds a RailLine, a
 * distance along it and a frame countdown. Inq shifts entries one slot back before a new one is
 * written to slot 0, UpDate counts frames down, and Chk tells whether a position has reached an
 * entry. Active entries (frame > 0) are expected to form a prefix, because UpDate and Chk stop at
 * the first inactive slot. The subclasses keep value arrays that shift in step.
 */
using UnityEngine;

/// <summary>
/// RailLine
/// </summary>
public class RailChk
{
    public class _RailChk
    {
        public RailLine chkrailline;
        public float length;
        public float frame;

        public _RailChk()
        {
            chkrailline = null;
            length = 0;
            frame = 0;
        }
    }

public int m_ChkCnt = 0;
    private _RailChk[] m_pRailChk = null;

    public _RailChk Get(int index)
    {
        return m_pRailChk[index];
    }

    /// <summary>
    /// A second call logs but still replaces the array. A count of 0 or less leaves the array null
    /// with m_ChkCnt 0.
    /// </summary>
    public void Create(int cnt)
    {
        if (m_pRailChk != null)
        {
            Debug.LogError("cRailChk::Create Err");
        }
        m_ChkCnt = cnt;
        if (m_ChkCnt <= 0)
        {
            return;
        }
        m_pRailChk = new _RailChk[m_ChkCnt];
        for (int i = 0; i < m_ChkCnt; i++)
        {
            m_pRailChk[i] = new _RailChk();
        }
    }
    private void Release()
    {
        m_pRailChk = null;
        m_ChkCnt = 0;
    }

    public void Init()
    {
        for (int i = 0; i < m_ChkCnt; i++)
        {
            m_pRailChk[i].frame = -1;
        }
    }

    /// <summary>
    /// Writes slot 0 only, without shifting; the subclass Set methods call Inq before this.
    /// </summary>
    public void Set(RailLine r,float len,float f)
    {
        m_pRailChk[0].chkrailline = r;
        m_pRailChk[0].length = len;
        m_pRailChk[0].frame = f;
    }

    public void UpDate(float update_frame)
    {
        // Stops at the first inactive entry, so entries after a gap are not counted down.
        for (int i = 0; i < m_ChkCnt; i++)
        {
            if (m_pRailChk[i].frame <= 0)
            {
                break;
            }

            m_pRailChk[i].frame -= update_frame;
        }
    }
    public int Chk(int ouhuku,TrainWheel p)
    {
        return Chk(ouhuku,p.NowRail, p.WheelPos.localPosition.z);
    }
    /// <summary>
    /// Returns the index of the first active entry that the position has reached, or -1 once an
    /// inactive slot or the end is hit.
    /// </summary>
    public int Chk(int ouhuku,RailLine p, float len)
    {
        for (int i = 0; i < m_ChkCnt; i++)
        {
            if (m_pRailChk[i].frame <= 0)
            {
                return -1;
            }
            if (Chk(ouhuku, i, p, len))
            {
                return i;
            }
        }
        return -1;
    }
    public void Del(TrainWheel p)
    {
        Del(p.NowRail, p.WheelPos.localPosition.z);
    }
    /// <summary>
    /// Unlike Chk, this skips inactive slots instead of stopping, and deactivates every entry the
    /// position has reached.
    /// </summary>
    public void Del(RailLine p, float len)
    {
        for (int i = 0; i < m_ChkCnt; i++)
        {
            if (m_pRailChk[i].frame <= 0)
            {
                continue;
            }
            if (Chk(0, i, p, len))
            {
                m_pRailChk[i].frame = -1;
            }
        }
    }
    private int Cnt()
    {
        int cnt = 0;
        for (int i = 0; i < m_ChkCnt; i++)
        {
            if (m_pRailChk[i].frame > 0)
            {
                cnt++;
            }
        }
        return cnt;
    }

    //1つ前か2つ前を過ぎたら走破を返す
    public bool Chk(int ouhuku,int no,RailLine p, float len)
    {
        //一緒
        if (m_pRailChk[no].chkrailline.IsRailLine(p))
        {
            return len >= m_pRailChk[no].length;
        }

        //2
        prev_rail = p.GetPrevRailLine();
        for (int i = 0; i < 2; i++)
        {
            if (prev_rail == null)
            {
                return false;
            }
            if (m_pRailChk[no].chkrailline.IsRailLine(prev_rail))
            {
                return len >= m_pRailChk[no].length;
            }
            if (i < 1)
            {
                prev_rail = prev_rail.GetPrevRailLine();
            }
        }
        return false;
    }

    private RailLine prev_rail;

    public virtual void Inq()
    {
        // Shifts every entry one slot toward the end, so slot 0 moves into slot 1.
        // Set then writes the new entry into slot 0.
        for (int i = m_ChkCnt - 1; i > 0; i--)
        {
            m_pRailChk[i].chkrailline = m_pRailChk[i-1].chkrailline;
            m_pRailChk[i].length = m_pRailChk[i-1].length;
            m_pRailChk[i].frame = m_pRailChk[i-1].frame;
        }
    }
}
/// <summary>
/// Value and Value2 are parallel to the entries and shift with them; CreateFloat must run before
/// Set.
/// </summary>
public class RailChkFloat : RailChk
{
    public float[] Value;
    public float[] Value2;

    public void CreateFloat(int cnt)
    {
        Create(cnt);
        Value = new float[cnt];
        Value2= new float[cnt];
    }

    public void Set(float v,float h, RailLine r,float len,float f)
    {
        Inq();
        Value[0] = v;
        Value2[0] = h;
        Set(r, len, f);
    }

    public override void Inq()
    {
        base.Inq();
        for (int i = m_ChkCnt-1; i > 0; i--)
        {
            Value[i] = Value[i-1];
            Value2[i] = Value2[i-1];
        }
    }
}
/// <summary>
/// Value holds one int per entry and shifts with the entries; CreateInt must run before Set.
/// </summary>
public class RailChkInt : RailChk
{
    public int[] Value;

    public void CreateInt(int cnt)
    {
        Create(cnt);
        Value = new int[cnt];
    }

    public void Set(int v, RailLine r, float len, float f)
    {
        Inq();
        Value[0] = v;
        Set(r, len, f);
    }

    public override void Inq()
    {
        base.Inq();
        for (int i = m_ChkCnt - 1; i > 0; i--)
        {
            Value[i] = Value[i-1];
        }
    }
}
