/// <summary>
/// next_show values of RailBlockMgr.ChangeBlock: ePlayer keeps 3 blocks shown ahead of the player, as the
/// other callers pass.
/// </summary>
public static class RailLineBlock
{
    public enum eBlockType
    {
        ePlayer = 3,
    }
}
