// Stand-in for the vendor's LS99xx driver-chip data: the chip's parameter memory (PmData) and the gamma
// values read from it.
using System;

namespace Nova.LCT.GigabitSystem.Common
{
    public abstract class LS99xxData : ICloneable
    {
        public const int PmDataLength = 64;

        public byte[] PmData { get; set; } = new byte[PmDataLength];

        public int GammaStartValue { get; set; }

        public int GammaShift { get; set; }

        public int GammaMaxValue { get; set; }

        public int MaxBrightness { get; set; } = 100;

        public byte[] GameTable { get; set; } = new byte[1024];

        public object Clone()
        {
            LS99xxData copy = (LS99xxData)MemberwiseClone();
            copy.PmData = (byte[])PmData.Clone();
            copy.GameTable = (byte[])GameTable.Clone();
            return copy;
        }

        public void CopyTo(LS99xxData target)
        {
            target.PmData = (byte[])PmData.Clone();
            target.GameTable = (byte[])GameTable.Clone();
            target.GammaStartValue = GammaStartValue;
            target.GammaShift = GammaShift;
            target.GammaMaxValue = GammaMaxValue;
            target.MaxBrightness = MaxBrightness;
        }
    }

    public class LS9929Data : LS99xxData
    {
    }

    public class LS9935Data : LS99xxData
    {
    }

    public class LS9926Data : LS99xxData
    {
    }

    public class LS9930Data : LS99xxData
    {
    }
}
