/*
 * Spins its object about local Y by Add times the game manager's MgrUpdate each frame, unless
 * IsStop is set.
 */
using UnityEngine;

public class TransYRot : MonoBehaviour
{
    public  bool        IsStop;
    public float Add = 10f;

    private void Update()
    {
        if (IsStop) return;

        transform.Rotate(0f, Add * SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate, 0f);
    }
}
