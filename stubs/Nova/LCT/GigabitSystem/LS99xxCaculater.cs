// Stand-in for the vendor's LS99xx gamma calculators: they read the gamma values from the chip's
// parameter memory and compute the 16-bit gamma table.
using System;
using Nova.LCT.GigabitSystem.Common;

namespace Nova.LCT.GigabitSystem.Common
{
    public abstract class LS99xxSpecialParamterCaculate
    {
        protected abstract LS99xxData Data { get; }

        /// <summary>
        /// PmData: [0..1] 起始值, [2] 移位, [3..4] 最大值, [5] 最大亮度百分比（小端）
        /// </summary>
        public void ReadParamaters(bool isHigh, DecodeType decType)
        {
            byte[] pm = Data.PmData;
            Data.GammaStartValue = pm[0] | (pm[1] << 8);
            Data.GammaShift = pm[2];
            Data.GammaMaxValue = pm[3] | (pm[4] << 8);
            Data.MaxBrightness = pm[5] == 0 ? 100 : pm[5];
        }

        /// <summary>
        /// 参数为空时取默认值
        /// </summary>
        public void Initailize(bool isHigh)
        {
            if (Data.GammaMaxValue == 0)
            {
                Data.GammaMaxValue = 0xFFFF;
            }
        }

        public void UpdateParamaters(bool isHigh)
        {
            byte[] pm = Data.PmData;
            pm[0] = (byte)Data.GammaStartValue;
            pm[1] = (byte)(Data.GammaStartValue >> 8);
            pm[2] = (byte)Data.GammaShift;
            pm[3] = (byte)Data.GammaMaxValue;
            pm[4] = (byte)(Data.GammaMaxValue >> 8);
            pm[5] = (byte)Data.MaxBrightness;
        }

        /// <summary>
        /// 256 级 gamma 2.2 曲线，从 startValue 到 maxValue，按 shift 右移，每级两个字节（小端）
        /// </summary>
        public void GetGamaTable(int count, int startValue, int shift, int maxValue)
        {
            int max = Math.Max(startValue, maxValue == 0 ? 0xFFFF : maxValue);
            for (int i = 0; i < 256; i++)
            {
                int value = (startValue + (int)Math.Round((max - startValue) * Math.Pow(i / 255.0, 2.2))) >> shift;
                value = Math.Min(0xFFFF, value);
                Data.GameTable[i * 2] = (byte)value;
                Data.GameTable[i * 2 + 1] = (byte)(value >> 8);
            }
        }
    }
}

namespace Nova.LCT.GigabitSystem.LS9929Caculater
{
    public class LS9929SpecialParamterCaculate : LS99xxSpecialParamterCaculate
    {
        public LS9929Data ls9929Data = new LS9929Data();

        protected override LS99xxData Data
        {
            get { return ls9929Data; }
        }
    }
}

namespace Nova.LCT.GigabitSystem.LS9935Caculater
{
    public class LS9935SpecialParamterCaculate : LS99xxSpecialParamterCaculate
    {
        public LS9935Data ls9935Data = new LS9935Data();

        protected override LS99xxData Data
        {
            get { return ls9935Data; }
        }
    }
}

namespace Nova.LCT.GigabitSystem.LS9926Caculater
{
    public class LS9926SpecialParamterCaculate : LS99xxSpecialParamterCaculate
    {
        public LS9926Data ls9926Data = new LS9926Data();

        protected override LS99xxData Data
        {
            get { return ls9926Data; }
        }
    }
}

namespace Nova.LCT.GigabitSystem.LS9930Caculater
{
    public class LS9930SpecialParamterCaculate : LS99xxSpecialParamterCaculate
    {
        public LS9930Data ls9930Data = new LS9930Data();

        protected override LS99xxData Data
        {
            get { return ls9930Data; }
        }
    }
}
