/// <summary>
/// CPU line choice bits in CPUProc.m_CPUFlg, as TrainBody reads them: eCPUF2_D keeps the CPU on the left
/// line and eCPUF3_D on the right (Define.CPU_FLG_LEFT_LINE / CPU_FLG_RIGHT_LINE).
/// </summary>
public static class BtlTrainCPUSetting
{
    public static class eFlg
    {
        public const uint eCPUF2_D = Define.CPU_FLG_LEFT_LINE;
        public const uint eCPUF3_D = Define.CPU_FLG_RIGHT_LINE;
    }
}
