/// <summary>
/// One row of tbl/sys_msg: type, index, icon name and one message per language.
/// </summary>
public class SysMsgTbl
{
	public int Type;
	public int Index;
	public string IconName = "";
	// 言語ごと (Langage で引く)
	public string[] Msg = new string[0];
}
