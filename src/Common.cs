/// <summary>
/// Shared holders that TrainOrg reads through "using static Common".
/// </summary>
public static class Common
{
    /// <summary>
    /// Bits of BtlTrain.m_Flg. The word also holds literal bits the code tests (0x2 brake, 0x400 bridge,
    /// 0x4000 sleep, 0x01000000 engine, 0x02000000 gas turbine), which are Define.TRAIN_PARAM_*, so the
    /// flags that match a TRAIN_PARAM take its value. The rest are set or tested only under these names
    /// and sit on bits no TRAIN_PARAM uses.
    /// </summary>
    public static class Bit32_Btl
    {
        public const ulong Btl_FLG_BOOST            = Define.TRAIN_PARAM_BOOST;
        public const ulong Btl_FLG_BREAKE           = Define.TRAIN_PARAM_BREAKE;
        public const ulong Btl_FLG_BREAK_S          = Define.TRAIN_PARAM_SP_BREAKE;
        public const ulong Btl_FLG_CLASH            = Define.TRAIN_PARAM_CLASH;
        public const ulong Btl_FLG_OUTRUN           = Define.TRAIN_PARAM_TOP_OUTRUN;
        public const ulong Btl_FLG_OLD_OUTRUN       = Define.TRAIN_PARAM_OTHER_OUTRUN;
        public const ulong Btl_FLG_BRIDGE           = Define.TRAIN_PARAM_BRIDGE_TOP;
        public const ulong Btl_FLG_KUUTEN           = Define.TRAIN_PARAM_SC_KUTEN;
        public const ulong Btl_FLG_STOP             = Define.TRAIN_PARAM_SC_STOP;
        public const ulong Btl_FLG_ONE_WEEL_START   = Define.TRAIN_PARAM_DRIFT2;
        public const ulong Btl_FLG_CANCEL_ONEDRIFT  = Define.TRAIN_PARAM_ONE_DRIFT_FALSE;
        public const ulong Btl_FLG_REAR_ENTRY       = Define.TRAIN_PARAM_BACK;

        public const ulong Btl_FLG_NOTCONTROLL      = 0x00000008;
        public const ulong Btl_FLG_NO_BREAKE        = 0x00000080;
        public const ulong Btl_FLG_LIGHTNINGFULLNOTCH = 0x00000200;
        public const ulong Btl_FLG_NORUN            = 0x00000800;
        public const ulong Btl_FLG_NO_RUN           = 0x00001000;
        public const ulong Btl_FLG_DOWN             = 0x80000000;
    }

    /// <summary>
    /// next_show of RailBlockMgr.ChangeBlock: blocks kept shown ahead of the train (3, as the other callers pass).
    /// </summary>
    public enum TrainBlockType
    {
        eTB_Body = 3,
    }
}
