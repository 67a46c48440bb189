/*
 * Detects station arrivals through a chain of hit boxes. The manager asks each active checker to
 * test the position. On a hit the checker arms the next one in the chain, deactivates itself and
 * returns its station, which the manager sends to the station name cut-in.
 */
using UnityEngine;
using System.Collections.Generic;

public class StationChecker : HitChecker {
    public StationData p;
    public StationChecker Next;

    public StationData Chk(float t, Vector3 pos)
    {
        if (BaseChk(t) == false) {
            return null;
        }

        if (mBox.bounds.Contains(pos)) {
            if (Next != null) {
                Next.ChkStart();
            }

            gameObject.SetActive(false);

            return p;
        }

        // On a miss the distance is updated through GetDistance, and its return value is ignored
        // here.
        GetDistance(pos);       

        return null;
    }

}

public class StationCheckerMgr : MonoBehaviour {
    public List<StationChecker> mStationList = new List<StationChecker>();

    StationData station;
    public void StationChk(float t, Vector3 pos)
    {
        for (int i = 0; i < mStationList.Count; ++i) {
            // Checkers that have already fired are inactive and are skipped, so each station
            // triggers its cut-in once.
            if (mStationList[i].gameObject.activeInHierarchy) {
                station = mStationList[i].Chk(t, pos);
                if (station != null) {
                    SingletonMonoBehaviour<cGameMgr>.Instance.StName.CutIn(station);
                }
            }
        }
    }
}
