/*
 * Declares color gamut choices as an enum numbered explicitly from 1 to 12, so no member has the
 * value 0.
 */
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.ProtocolEnum;

namespace ImagequalityEngine
{
    enum ColorGamutType
    {
        BT709= 1,
        BT2020=2,
        DCIP3=3,
        LED709 = 4,
        LED2020 = 5,
        CUSTOM = 6,
        SRGB = 7,
        NSTC=8,
        PAL=9,
        ADOBERGB = 10,
        LEDCIE = 11,
        CLOSE = 12,
    }
}
