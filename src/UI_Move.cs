/*
 * Repeatedly moves the object's local x or y from FromPos to ToPos over MoveTime, with the loop
 * set up once in Awake.
 */
using UnityEngine;

public class UI_Move : MonoBehaviour
{
    public float FromPos;
    public float ToPos;
    public float MoveTime;
    public cInter.eInter Inter;
    public bool IsX;

    cInter Pos = new cInter();
    /// <summary>
    /// Only the chosen axis is written; the other two stay 0, so those local coordinates are forced
    /// to 0 every frame.
    /// </summary>
    Vector3 loca_pos;

    void Awake()
    {
        Pos.Set(Inter, FromPos, ToPos, MoveTime);
        Pos.SetLoop(true);
    }

    void Update()
    {
        Pos.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);

        if(IsX == true)
        {
            loca_pos.x = Pos.Get();
        }
        else
        {
            loca_pos.y = Pos.Get();
        }

        transform.localPosition = loca_pos;
    }
}
