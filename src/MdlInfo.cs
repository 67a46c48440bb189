/*
 * Holds one loaded model's prefab, a KasenChu number and a 64-bit flag mask that SetFlg sets or
 * clears bit by bit.
 */
using UnityEngine;

public class MdlInfo : MonoBehaviour 
{
    public  GameObject  MdlPrefab = null;
    public  int         KasenChu;
    public  ulong       MdlFlg = MDL_FLG_NONE;

    public const ulong MDL_FLG_NONE = 0x0000000000000000;
    public const ulong MDL_FLG_AMB = 0x0000000000000008;
    public const ulong MDL_FLG_BRIDGH = 0x0000000000000020;
    public const ulong MDL_FLG_NO_SEARCH_DRI = 0x0000000000000100;
    public const ulong MDL_FLG_FRY_ONE_DRI = 0x0000000000001000;
    public const ulong MDL_FLG_FRY_L_ONE_DRI = 0x0000000000002000;
    public const ulong MDL_FLG_FRY_R_ONE_DRI = 0x0000000000004000;
    public const ulong MDL_FLG_FRY_DRI = 0x0000000000008000;

    public bool ChkFlg( ulong flg )
    {
        // A multi-bit mask returns true if any one of its bits is set. For example, FRY_L_ONE_DRI
        // | FRY_R_ONE_DRI is true when only the left bit is set.
        return ( ( MdlFlg & flg ) != 0 );
    }

    public void SetFlg( ulong flg , bool b = true )
    {
        if( b )
        {
            MdlFlg |= flg;
        }
        else
        {
            MdlFlg &= ~flg;
        }
    }
}
