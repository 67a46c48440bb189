/*
 * Gives a prefab root a direct reference to its TrackFire component.
 */
using UnityEngine;

public class TrackFirePrefab : MonoBehaviour {
    public TrackFire mTrackFire;
}
