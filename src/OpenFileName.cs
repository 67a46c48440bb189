/// <summary>
/// File chosen in the stage editor's open/save dialog; RailMgr.Load and Save read only its path.
/// </summary>
public class OpenFileName
{
	public string file = "";
}
