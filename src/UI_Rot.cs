/*
 * Turns the object about z from FromPos to ToPos degrees over MoveTime in a loop set up in Awake;
 * x and y rotation stay 0.
 */
using UnityEngine;

public class UI_Rot : MonoBehaviour
{
    public float FromPos;
    public float ToPos;
    public float MoveTime;
    public cInter.eInter Inter;

    cInter Rot = new cInter();
    Vector3 loca_rot = Vector3.zero;
    void Awake()
    {
        Rot.Set(Inter, FromPos, ToPos, MoveTime);
        Rot.SetLoop(true);
    }

    void Update()
    {
        Rot.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
        loca_rot.z = Rot.Get();

        transform.localRotation = Quaternion.Euler(loca_rot);
    }
}
