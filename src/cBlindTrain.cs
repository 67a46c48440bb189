/// <summary>
/// BtlTrain.m_Flg bit for a train under the blinder attack (Define.TRAIN_PARAM_BRINDATK); Panta makes
/// big sparks while it is set.
/// </summary>
public static class cBlindTrain
{
    public enum eFlg : ulong
    {
        Indictment = Define.TRAIN_PARAM_BRINDATK,
    }
}
