// Stand-in for the vendor's driver-chip register data kept in ScanBoardProperty.ChipPropey: plain data,
// filled from the registers the plug-in reads back.
using System;

namespace Nova.LCT.GigabitSystem.Common
{
    /// <summary>
    /// 一个颜色通道的芯片寄存器
    /// </summary>
    public class ChipChannelProperty
    {
        public ushort[] RegValue { get; set; } = new ushort[ChipICN2065ExtendProperty.RegLength];

        public bool IsAdvancedMode { get; set; }

        public bool FineTuningTheFirstSweepDarkCompensationEnable { get; set; }

        public int GclkFreqP { get; set; } = 1;

        public int GclkFreqM { get; set; } = 1;

        public int GclkFreqN { get; set; } = 1;

        public int Group_Num { get; set; } = 1;

        public int GclkNum { get; set; }

        public int DclkNumPerScanRegPart { get; set; }

        public ushort TwentyNineRegValue { get; set; }

        public ushort Gain { get; set; }

        /// <summary>
        /// 寄存器29与增益互转：toGain 为真时由寄存器低9位得增益，否则把增益写回寄存器低9位
        /// </summary>
        public void TwentyEightRegValueConvert(bool toGain, ref ushort regValue, ref ushort gain)
        {
            if (toGain)
            {
                gain = (ushort)(regValue & 0x1FF);
            }
            else
            {
                regValue = (ushort)((regValue & ~0x1FF) | (gain & 0x1FF));
            }
        }
    }

    public class ChipICN2065ExtendProperty
    {
        public const int RegLength = 16;
    }

    public class ChipICN2065RGBVExtendProperty
    {
        public ChipChannelProperty RedProperty { get; set; } = new ChipChannelProperty();

        public ChipChannelProperty GreenProperty { get; set; } = new ChipChannelProperty();

        public ChipChannelProperty BlueProperty { get; set; } = new ChipChannelProperty();

        public ChipChannelProperty VRedProperty { get; set; } = new ChipChannelProperty();
    }

    public class ChipICND2055RGBVExtendProperty
    {
        public ChipChannelProperty RedProperty { get; set; } = new ChipChannelProperty();

        public ChipChannelProperty GreenProperty { get; set; } = new ChipChannelProperty();

        public ChipChannelProperty BlueProperty { get; set; } = new ChipChannelProperty();
    }

    public class Chip2200ExtendProperty
    {
        public byte[] RegisterList { get; set; }
    }

    /// <summary>
    /// MBI5359 的寄存器：每颗芯片 3 个通道的配置字
    /// </summary>
    public class Chip5359RGBExtendProperty
    {
        public byte[] Registers { get; set; } = new byte[54];

        public void CopyTo(object target)
        {
            Chip5359RGBExtendProperty other = target as Chip5359RGBExtendProperty;
            if (other != null)
            {
                other.Registers = (byte[])Registers.Clone();
            }
        }
    }

    public class ChipGW6808ExtendProperty
    {
        public byte ConfigValue1 { get; set; }
        public byte ConfigValue2 { get; set; }
        public byte ConfigValue3 { get; set; }
        public byte ConfigValue4 { get; set; }
        public byte ConfigValue5 { get; set; }
        public byte ConfigValue6 { get; set; }
        public byte ConfigValue7 { get; set; }
        public byte ConfigValue8 { get; set; }
        public byte ConfigValue9 { get; set; }
        public byte ConfigValue10 { get; set; }
        public byte ConfigValue11 { get; set; }
        public byte ConfigValue12 { get; set; }
        public byte ConfigValue13 { get; set; }
        public byte ConfigValue14 { get; set; }
        public byte ConfigValue15 { get; set; }
        public byte ConfigValue16 { get; set; }
        public byte ConfigValue17 { get; set; }
        public byte ConfigValue18 { get; set; }
        public byte ConfigValue19 { get; set; }
        public byte ConfigValue20 { get; set; }
        public byte ConfigValue21 { get; set; }
        public byte ConfigValue22 { get; set; }
        public byte ConfigValue23 { get; set; }
        public byte ConfigValue24 { get; set; }
        public byte ConfigValue25 { get; set; }
        public byte ConfigValue26 { get; set; }
        public byte ConfigValue27 { get; set; }
        public byte ConfigValue28 { get; set; }
        public byte ConfigValue29 { get; set; }
        public byte ConfigValue30 { get; set; }
        public byte ConfigValue31 { get; set; }
        public byte ConfigValue32 { get; set; }

        public byte[] ConfigArray { get; set; }
    }

    /// <summary>
    /// 由回读的 MBI5359 寄存器得到接收卡参数与芯片寄存器
    /// </summary>
    public class ChipMBI5359RegistorConfig
    {
        public ChipMBI5359RegistorConfig(Chip5359RGBExtendProperty extendProperty, ScanBoardProperty scanBdProperty)
        {
            ExtendProperty = extendProperty ?? new Chip5359RGBExtendProperty();
            ScanBdPrpperty = (ScanBoardProperty)scanBdProperty.Clone();
        }

        public Chip5359RGBExtendProperty ExtendProperty { get; private set; }

        public ScanBoardProperty ScanBdPrpperty { get; private set; }

        /// <summary>
        /// 第 0 个字节的低 4 位为灰度深度减 12
        /// </summary>
        public void FromBytes(byte[] data)
        {
            ExtendProperty.Registers = (byte[])data.Clone();
            if (data.Length > 0)
            {
                ScanBdPrpperty.GrayDepth = (byte)(12 + (data[0] & 0x0F));
            }
        }
    }
}

namespace Nova.LCT.GigabitSystem.ChipDataClass.ChipInterface
{
    public interface ISpecialGroupRegistor
    {
        int SpecialDataLen { get; }

        uint SpecialRegisterAddr { get; }

        void FromSpecialGroupBytes(byte[] data);
    }
}
