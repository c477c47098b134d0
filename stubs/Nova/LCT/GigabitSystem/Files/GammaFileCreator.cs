// Stand-in for the vendor's gamma helper: computes gamma curves and writes gamma table files.
using System;
using System.IO;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.HardwareCaculator;

namespace Nova.LCT.GigabitSystem.Files
{
    public static class GammaFileCreator
    {
        /// <summary>
        /// count 级 gamma 曲线：0..maxValue（默认 2^bits - 1），乘以 ratio
        /// </summary>
        public static bool CountGammaCurve(out int[] table, double gamma, int bits, double ratio = 1.0, bool isReverse = false,
            bool isLowGrayOptimize = false, LowGrayQueryMode queryMode = LowGrayQueryMode.Normal,
            GrayRealizeType realizeType = GrayRealizeType.Hardware, int maxValue = 0, int count = 256)
        {
            int max = maxValue > 0 ? maxValue : (1 << bits) - 1;
            table = new int[count];
            for (int i = 0; i < count; i++)
            {
                double level = count > 1 ? (double)i / (count - 1) : 1.0;
                table[i] = (int)Math.Round(max * ratio * Math.Pow(level, gamma));
            }
            if (isReverse)
            {
                Array.Reverse(table);
            }
            return true;
        }

        /// <summary>
        /// 由接收卡 gamma 值（×10）与灰度位数生成 256 级表
        /// </summary>
        public static bool Generate2053GammaTable(ScanBoardProperty property, out int[] table, bool is22bit = false,
            HDEnableMode mode = HDEnableMode.None)
        {
            int bits = is22bit ? 22 : Math.Max(8, (int)property.GrayDepth);
            double gamma = property.GammaValue > 0 ? property.GammaValue / 10.0 : 2.8;
            return CountGammaCurve(out table, gamma, Math.Min(bits, 22));
        }

        public static bool Generate2055GammaTable(ScanBoardProperty property, out int[] table, bool is22bit = false,
            HDEnableMode mode = HDEnableMode.None)
        {
            return Generate2053GammaTable(property, out table, is22bit, mode);
        }

        public static void WriteGammaTable(string path, byte[] table, bool isOverwrite = true)
        {
            File.WriteAllBytes(path, table);
        }

        /// <summary>
        /// 16 位 256 级表，每级两个字节（小端）
        /// </summary>
        public static void WriteGammaTable(string path, float gamma, bool isOverwrite, out byte[] table)
        {
            int[] curve;
            CountGammaCurve(out curve, gamma, 16);
            table = GammaTableInfo.GetGammaTableValue(curve);
            WriteGammaTable(path, table, isOverwrite);
        }
    }
}
