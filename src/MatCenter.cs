/*
 * Aims Rot at Look and replaces its local z rotation with q's z angle times dir. It then sets
 * Pos's local z to half the distance from this object to Look.
 */
using UnityEngine;

public class MatCenter : MonoBehaviour 
{
    public Transform Look = null;
    public Transform Rot = null;
    public Transform Pos = null;

    public Vector3 pos = Vector3.zero;
    Vector3 local_rot = Vector3.zero;

    public void Math(Quaternion q , int dir )
    {
        Rot.LookAt( Look );
		local_rot = Rot.localEulerAngles;
		local_rot.z = q.eulerAngles.z * dir;

        Rot.localEulerAngles = local_rot;

        pos.z = Vector3.Distance(base.transform.position, Look.position) * 0.5f;
        Pos.transform.localPosition = pos;
    }
}
