namespace ImagequalityEngine.Functions
{
    /// <summary>
    /// 图像质量结构定义
    /// </summary>
    public static class ImageQualityStrcut
    {
    }
}

namespace ImagequalityEngine.Plugin.ClosedView
{
}

namespace ImagequalityEngine.ColorAdjustment
{
}
