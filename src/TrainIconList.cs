/// <summary>
/// Holds five string fields that name a model, an icon, a character and two images.
/// </summary>
public class TrainIconList
{
    public string mdl_name;
    public string icon;
    public string chara_name;
    public string image1P_name;
    public string image2P_name;
}
