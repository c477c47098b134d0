// Stand-in for the vendor's message groups of the calibration-tool protocol; every message of the tool is
// group 0.
namespace Nova.LCT.GigabitSystem.Common.MessageTransmit
{
    public enum GroupID
    {
        IMAGEQUALITY = 0,
        MEASURE = 1,
    }
}

namespace NovaLctHardwareCaculate
{
    /// <summary>
    /// 二合一灰度参数类型，低 4 位写入 gamma 模式
    /// </summary>
    public enum ParameterType
    {
        D700 = 1,
        D350 = 2,
    }
}
