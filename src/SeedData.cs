/// <summary>
/// Save-data sizes. Org_Base_Max is the number of base trains the open/use flags cover: the selectable
/// orgs (TrainSelect reads that many rows), within the 64 bits SaveData keeps.
/// </summary>
public static class SeedData
{
    public const int Org_Base_Max = (int)Define.eOrg.SelectMax;
}
