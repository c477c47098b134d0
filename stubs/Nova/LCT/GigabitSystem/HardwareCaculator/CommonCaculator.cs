// Stand-in for the vendor's hardware calculators: grey-clock counts of a driver chip and gamma table packing.
using System;
using Nova.LCT.GigabitSystem.Common;

namespace Nova.LCT.GigabitSystem.HardwareCaculator
{
    public static class CommonCaculator
    {
        /// <summary>
        /// 每场灰度时钟数：PWM 芯片 16 位灰度（65536 个时钟）分到 subFields 个子场；rest 为每个子场的时钟数
        /// </summary>
        public static void GetGclkInfoByPartNumPerRef(ChipType chip, int subFields, out int num, out int rest, out int clkCount)
        {
            int parts = Math.Max(1, subFields);
            clkCount = chip == ChipType.Chip_ICN2050 ? 32768 : 65536;
            num = parts;
            rest = clkCount / parts;
        }
    }

    public static class GammaTableInfo
    {
        /// <summary>
        /// int 表转字节：每级两个字节（小端）
        /// </summary>
        public static byte[] GetGammaTableValue(int[] table)
        {
            byte[] data = new byte[table.Length * 2];
            for (int i = 0; i < table.Length; i++)
            {
                data[i * 2] = (byte)table[i];
                data[i * 2 + 1] = (byte)(table[i] >> 8);
            }
            return data;
        }
    }
}
