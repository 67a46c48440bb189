/*
 * Editor tool for placing and measuring a TrainTrack. Button attributes bind methods that move the
 * track to a rail line and distance, flip its direction, measure a straight distance between two
 * markers, and place the rear wheel at a rail distance from the front wheel. OnDrawGizmos draws
 * each wheel's axes and next rail, plus a line for each measurement.
 */
using UnityEngine;
using System;

public class TrackEditer : MonoBehaviour {
    public int Rail;
    public int No;
	public float len;
    [Button("_move", "移動")]
	public int move;

    public TrainTrack mTrack;
    [Button("_setdir", "反転")]
    public int _dir;
    public int Dir = 1;
    [Range(-4f, 4f)]
	public float AddSpeed;

    public GameObject StartPos;
    public GameObject EndPos;
    public float Len;
    [Button("_chk_len", "距離測定")]
    public int _len;

    public Transform RailStartT;
    public Transform RailEndT;

    [Button("_chk_rail_len", "線路距離測定")]    
    public int _rail_len;
    public float rail_len;
    void _move()
    {
        // Rail and No pick the line from the rail manager, and len is given to RailPos together
        // with it.
        RailLine rl = SingletonMonoBehaviour<cGameMgr>.Instance.mRailMgr.GetRailLine(Rail, No);
        if (rl == null) {
            Debug.LogError("RailPos Err!!");
            return;
        }
        RailPos p = new RailPos(rl, len);

        mTrack.InitRailPos(p);
    }

    void _setdir()
    {
        // Any Dir above 0 flips to -1, and anything else, including 0, flips to 1.
        if (Dir > 0) {
            SetDir(-1);
        } else {
            SetDir(1);
        }
    }

    public void SetDir(int dir)
    {
        Dir = dir;
        mTrack.ChangeDir(Dir);
    }

    void _chk_len()
    {
        // This is a straight-line world distance, so markers at (0,0,0) and (3,4,0) give 5,
        // ignoring any curve in the rail.
        Len = (StartPos.transform.position - EndPos.transform.position).magnitude;
    }

    void _chk_rail_len()
    {
        // The rear wheel is placed at the RailPos that GetRailPos returns for rail_len, and both
        // wheel transforms are kept so the gizmos draw a magenta line between them.
        RailPos rp = mTrack.FrontWheel.GetRailPos(rail_len);
        mTrack.FrontWheel.PrevWheel.SetRailPos(rp.r, rp.p);
        RailStartT = mTrack.FrontWheel.WheelPos;
        RailEndT = mTrack.FrontWheel.PrevWheel.WheelPos;
    }

    /// <summary>
    /// The wheel lines read mTrack, its FrontWheel and its PrevWheel without null checks, so mTrack
    /// needs to be assigned for the scene view to draw.
    /// </summary>
    void OnDrawGizmos()
    {

        // For the front wheel, blue lines show its up axis and forward axis at 3 units and its
        // transform's up at 5 units, and a green line marks its NextRail's up.
        Gizmos.color = Color.blue;
				Gizmos.DrawLine(mTrack.FrontWheel.GetWheelPos(), mTrack.FrontWheel.GetWheelPos() + mTrack.FrontWheel.GetUp() * 3f);
        Gizmos.DrawLine(mTrack.FrontWheel.GetWheelPos(), mTrack.FrontWheel.GetWheelPos() + mTrack.FrontWheel.transform.forward * 3f);

				Gizmos.DrawLine(mTrack.FrontWheel.transform.position, mTrack.FrontWheel.transform.position + mTrack.FrontWheel.transform.up * 5f);
				if (mTrack.FrontWheel.NextRail != null) {
						Gizmos.color = Color.green;
						Gizmos.DrawLine(mTrack.FrontWheel.NextRail.transform.position, mTrack.FrontWheel.NextRail.transform.position + mTrack.FrontWheel.NextRail.transform.up * 5f);
				}

        // The rear wheel is drawn the same way in red, with yellow for its NextRail.
        Gizmos.color = Color.red;
				Gizmos.DrawLine(mTrack.FrontWheel.PrevWheel.GetWheelPos(), mTrack.FrontWheel.PrevWheel.GetWheelPos() + mTrack.FrontWheel.PrevWheel.GetUp() * 3f);
        Gizmos.DrawLine(mTrack.FrontWheel.PrevWheel.GetWheelPos(), mTrack.FrontWheel.PrevWheel.GetWheelPos() + mTrack.FrontWheel.PrevWheel.transform.forward * 3f);

				Gizmos.DrawLine(mTrack.FrontWheel.PrevWheel.transform.position, mTrack.FrontWheel.PrevWheel.transform.position + mTrack.FrontWheel.PrevWheel.transform.up * 5f);
				if (mTrack.FrontWheel.PrevWheel.NextRail != null) {
						Gizmos.color = Color.yellow;
						Gizmos.DrawLine(mTrack.FrontWheel.PrevWheel.NextRail.transform.position, mTrack.FrontWheel.PrevWheel.NextRail.transform.position + mTrack.FrontWheel.PrevWheel.NextRail.transform.up * 5f);
				}

        if (StartPos != null && EndPos != null) {
            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(StartPos.transform.position, EndPos.transform.position);
        }

        if (RailStartT != null && RailEndT != null) {
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(RailStartT.position, RailEndT.position);
        }

    }
}
