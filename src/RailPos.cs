/*
 * A position on the track, given as a RailLine r and a value p, that can step to r's Prev[0] or
 * Next[0]. Stepping does nothing when r or the neighbour is null. A forward step also sets p to
 * r.Length - p first: Length 5 and p 2 give p 3.
 */
using UnityEngine;

[System.Serializable]
public class RailPos{
    public RailLine r;
    public float p;

    public RailPos()
    {

    }
    public RailPos(RailLine r, float p)
    {
        this.r = r;
        this.p = p;
    }

    public void UpdatePrevRail()
    {
        //nullならなにもしない
        if (r != null)
        {
            //PrevRailがあれば
            RailLine nr = r.GetPrevRailLine();
            if (nr != null)
            {
                r = nr;
            }
        }
    }

    public void UpdateNextRail()
    {
        //nullならなにもしない
        if (r != null)
        {
            //NextRailがあれば
            RailLine nr = r.GetNextRailLine();
            if (nr != null)
            {
                p = r.Length - p;
                r = nr;
            }
        }
    }
}
