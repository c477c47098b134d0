/*
 * Converts between doubles and 16-bit fixed-point byte pairs scaled by 65536.
 */
using System;

namespace ImagequalityEngine
{
    /// <summary>
    /// 色度、亮度小数部分与接收卡软件空间两个字节之间的转换：16位定点小数(值 = 字节 / 65536)
    /// </summary>
    public static class ColorManageConvert
    {
        /// <summary>
        /// 高低字节转小数
        /// </summary>
        public static double CovertToDouble(byte hi, byte lo)
        {
            return ((hi << 8) | lo) / 65536.0;
        }

        /// <summary>
        /// 小数转两个字节，低字节在前
        /// </summary>
        public static byte[] CovertDoubleToBtye(double value)
        {
            // The value is rounded, then clamped to 0–0xFFFF, so 1.0 or more gives FF FF. The pair
            // comes back low byte first, so it reads back as CovertToDouble(b[1], b[0]).
            int fixedValue = Math.Min(0xFFFF, Math.Max(0, (int)Math.Round(value * 65536.0)));
            return new byte[] { (byte)fixedValue, (byte)(fixedValue >> 8) };
        }
    }
}
