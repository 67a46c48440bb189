/// <summary>
/// ScriptEngine flag masks read from outside (Controll). ScriptEngine itself sets only SCF_CAM_OUT (8)
/// and SCF_CAM_SCRIPT (8192), and ChkFlg(8200) elsewhere means "script camera running", so the pair
/// tests the same two bits.
/// </summary>
public static class cScriptEngine
{
    public const ulong FLG_COMBO = 8ul;
    public const ulong FLG_UI_CALL = 8192ul;
}
