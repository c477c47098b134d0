// Stand-in for the vendor's common enums; where the plug-in spells one value in several ways, the
// spellings are aliases of one value.
namespace Nova.LCT.GigabitSystem.Common
{
    public enum ChipType
    {
        Unknown = 0,
        Chip_ICN2053,
        Chip_ICN2050,
        Chip_ICND2055,
        Chip_ICN2065,
        Chip_ICND2076,
        Chip_ICND2200,
        Chip_MBI5359,
        Chip_MBI5850,
        Chip_GW6808,
        Chip_LS9929,
        Chip_LS9935,
        Chip_LS9926,
        Chip_LS9930,
    }

    /// <summary>
    /// 老芯片类型，与 ChipType 取值相接
    /// </summary>
    public enum OldChipType
    {
        MBI5124 = 100,
        FM6353,
        MBI5042,
        FM6363G,
        M6803G,
        M6831,
        M7001,
        DP195,
        NS5026,
        FM6312,
    }

    public enum HDEnableMode
    {
        HDE_Disable = 0,
        None = 0,
        HDR4_PWM1 = 1,
        SWAP_OPEN = 2,
        Enable18Bit = 3,
        SYSTEMCONFIG_BIT_LOCAL_CTRL = 4,
    }

    /// <summary>
    /// 接收卡自测试画面
    /// </summary>
    public enum TestMode
    {
        NORMAL_TEST = 0,
        OFF = 0,
        TestMode_NULL = 0,
        RGB_COLOR_CYCLE_GRAY_TEST = 1,
        VideoBalance = 2,
        TestMode_MG_COLLECTION = 3,
    }

    public enum ScannerFunctionListEnum
    {
        FN_BLC_WhiteBalanceCoef,
        FN_BLC_ColorManage,
        FN_XBPP_MAX,
        FN_DLC_LevelNum,
        Func_CorrectCoefStoreType,
        Func_ImageEEdition,
        Func_GrayOrderType,
        GammaLinkSupport,
        Expand22Support,
        Expand18Support,
        LowGrayFlickerRemoval,
        ScannerLED9935,
        SupportLS9720ChipRegisterHighBitGamma,
    }

    public enum SenderFunctionListEnum
    {
        HDREnable,
        ImageEnhance,
    }

    public enum ScanType
    {
        Static = 0,
        Scan_2,
        Scan_4,
        Scan_8,
        Scan_16,
        Scan_32,
    }

    public enum DecodeType
    {
        Normal = 0,
        Decode138,
    }

    public enum LowGrayQueryMode
    {
        Normal = 0,
        LowGrayQueryMode_512,
    }

    public enum GrayRealizeType
    {
        Hardware = 0,
        GrayRealizeType_YawFlower,
    }

    public enum CheckResult
    {
        Success = 0,
        SCU_ACK = 0,
        PassCheck = 0,
        Failed = 1,
    }
}

namespace Nova.LCT.GigabitSystem.Common
{
    public enum CorrectType
    {
        Manual = 0,
        Auto = 1,
    }
}
