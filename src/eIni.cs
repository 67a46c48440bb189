/// <summary>
/// System message types (SysMsgTbl.Type) used by name. TrainUI's texts 310-312 sit with the menu
/// messages, as Caution's 300-303 do.
/// </summary>
public static class eIni
{
    public const int eTrainUI = (int)Define.eSysMsgType.MenuMsg;
}
