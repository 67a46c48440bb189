/// <summary>
/// One row of tbl/train_tbl: the train and where its motor sound is.
/// </summary>
public class TrainTbl
{
	public Define.eOrg Org;
	public string moter_asset = "";
	public string moter_tbl = "";
	public string moter_filename = "";
}
