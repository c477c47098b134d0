// Stand-in for the vendor's chip capability tables: fit the receiving-card parameters to the chip and the
// sending card's frame rate.
using System;
using Nova.LCT.GigabitSystem.ChipDataClass.ChipCommonData;
using Nova.LCT.GigabitSystem.Common;

namespace Nova.LCT.GigabitSystem.ChipDataClass.ChipCommonData
{
    public class ScanBoardCapability
    {
        /// <summary>
        /// 每帧刷新次数 = 灰度时钟频率可容纳的子场数，至少 1
        /// </summary>
        public void UpdateParameters(ScanBoardProperty property, float fieldRate)
        {
            double refreshes = property.GCLKRate * 1000000.0 / Math.Max(1f, fieldRate) / 65536.0;
            property.RefNumPerVs = Math.Max(1, (int)refreshes);
        }
    }

    public class ChipInfoBase
    {
        public ScanBoardCapability ScanBdCap { get; set; } = new ScanBoardCapability();
    }
}

namespace Nova.LCT.GigabitSystem.ChipMaker
{
    public static class ChipDataMaker
    {
        /// <summary>
        /// 未知芯片为 null
        /// </summary>
        public static ChipInfoBase GetChipInfo(ChipType chip)
        {
            return chip == ChipType.Unknown ? null : new ChipInfoBase();
        }
    }

    public static class ScanBoardCapabilityFactory
    {
        public static void GetScanBoardCapability(ref ScanBoardProperty property, SenderProperty sender)
        {
            new ChipDataClass.ChipCommonData.ScanBoardCapability().UpdateParameters(property, sender.FieldRate);
        }
    }
}
