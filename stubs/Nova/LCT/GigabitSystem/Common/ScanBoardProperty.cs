// Stand-in for the vendor's receiving-card parameters. The parameter block has one layout (ParamLength
// bytes); the fields the plug-in reads by index sit at those indexes, the rest is kept as it came.
using System;
using System.Collections.Generic;

namespace Nova.LCT.GigabitSystem.Common
{
    public class StandardLedModuleProperty
    {
        public ChipType DriverChipType { get; set; }

        public DecodeType DecType { get; set; }

        public ScanType ScanType { get; set; }
    }

    public class ScanBoardProperty : ICloneable
    {
        public const int ParamLength = 512;
        public const int GammaValueIndex = 0;
        public const int BrightnessIndex = 1;
        public const int ChipTypeIndex = 8;
        public const int ScanTypeIndex = 9;
        public const int GammaModeIndex = 402;
        public const int GrayDepthIndex = 0x1D9;

        private byte[] _param = new byte[ParamLength];

        public ScanBoardProperty()
        {
            _param[GrayDepthIndex] = 16;
            _param[GammaValueIndex] = 28;
            for (int i = 0; i < 4; i++)
            {
                _param[BrightnessIndex + i] = 0xFF;
            }
        }

        public StandardLedModuleProperty StandardLedModuleProp { get; set; } = new StandardLedModuleProperty();

        /// <summary>
        /// 接收卡支持的功能
        /// </summary>
        public Dictionary<ScannerFunctionListEnum, bool> Functions { get; set; } = new Dictionary<ScannerFunctionListEnum, bool>();

        public byte GammaValue
        {
            get { return _param[GammaValueIndex]; }
            set { _param[GammaValueIndex] = value; }
        }

        public byte MaxGammaValue { get; set; } = 40;

        public byte GrayDepth
        {
            get { return (byte)(_param[GrayDepthIndex] & 0x7F); }
            set { _param[GrayDepthIndex] = (byte)((_param[GrayDepthIndex] & 0x80) | (value & 0x7F)); }
        }

        public byte[] RedGammaTable { get; set; } = new byte[ParamLength];

        public bool Enable18BitModel { get; set; }

        public bool IsEnableCalibration { get; set; } = true;

        public int SubFields { get; set; } = 1;

        public float GCLKRate { get; set; } = 10f;

        public int ICNumber { get; set; } = 8;

        public int RefNumPerVs { get; set; } = 1;

        public double DclkUnitCycle { get; set; } = 8;

        public int GclkFreqP { get; set; } = 1;

        public int GclkFreqM { get; set; } = 1;

        public int GclkFreqN { get; set; } = 1;

        public float GCLKRate2055 { get; set; }

        public int GclkNumFor2055 { get; set; }

        public int DclkNumFor2055 { get; set; }

        public int RowChangePoint { get; set; }

        public ushort RedGain { get; set; }

        public ushort GreenGain { get; set; }

        public ushort BlueGain { get; set; }

        public object ChipPropey { get; set; }

        public LS9929Data LS9929Data { get; set; } = new LS9929Data();

        public LS9935Data LS9935Data { get; set; } = new LS9935Data();

        public LS9926Data LS9926Data { get; set; } = new LS9926Data();

        public LS9930Data LS9930Data { get; set; } = new LS9930Data();

        /// <summary>
        /// 参数块
        /// </summary>
        public byte[] ToArray()
        {
            byte[] data = (byte[])_param.Clone();
            data[ChipTypeIndex] = (byte)StandardLedModuleProp.DriverChipType;
            data[ScanTypeIndex] = (byte)StandardLedModuleProp.ScanType;
            return data;
        }

        public void FromArray(byte[] data)
        {
            Array.Copy(data, _param, Math.Min(data.Length, ParamLength));
            StandardLedModuleProp.DriverChipType = (ChipType)_param[ChipTypeIndex];
            StandardLedModuleProp.ScanType = (ScanType)_param[ScanTypeIndex];
        }

        public object Clone()
        {
            ScanBoardProperty copy = (ScanBoardProperty)MemberwiseClone();
            copy._param = (byte[])_param.Clone();
            copy.RedGammaTable = (byte[])RedGammaTable.Clone();
            copy.StandardLedModuleProp = new StandardLedModuleProperty
            {
                DriverChipType = StandardLedModuleProp.DriverChipType,
                DecType = StandardLedModuleProp.DecType,
                ScanType = StandardLedModuleProp.ScanType
            };
            copy.Functions = new Dictionary<ScannerFunctionListEnum, bool>(Functions);
            return copy;
        }

        public void CopyTo(ScanBoardProperty target)
        {
            ScanBoardProperty copy = (ScanBoardProperty)Clone();
            foreach (var property in typeof(ScanBoardProperty).GetProperties())
            {
                if (property.CanWrite)
                {
                    property.SetValue(target, property.GetValue(copy));
                }
            }
            target._param = copy._param;
        }
    }
}
