/*
 * Tests AlgorithmLibrary's gamut coverage and colour temperature lookup, and ColorGamut.CopyTo.
 * Each test builds its own inputs and checks the values returned or written through ref
 * parameters.
 */
using System.Collections.Generic;
using ImagequalityEngine;
using Xunit;

namespace ImagequalityEngine.Tests
{
    public class AlgorithmTests
    {
        /// <summary>
        /// Triangle area from the three xy vertices by the shoelace formula: for BT709 below,
        /// |0.3456 - 0.081 - 0.0405| / 2 ≈ 0.1121; for BT2020, about 0.2119.
        /// </summary>
        private static double Area(ColorGamutPARM g)
        {
            return System.Math.Abs((g.Red_x * (g.Green_y - g.Blue_y) + g.Green_x * (g.Blue_y - g.Red_y) + g.Blue_x * (g.Red_y - g.Green_y)) / 2);
        }

        [Fact]
        public void GamutCoverageGivesOverlapShares()
        {
            ColorGamutPARM bt709 = new ColorGamutPARM(0.64f, 0.33f, 0.30f, 0.60f, 0.15f, 0.06f);
            ColorGamutPARM bt2020 = new ColorGamutPARM(0.708f, 0.292f, 0.170f, 0.797f, 0.131f, 0.046f);
            double org = 0, target = 0;
            // BT709 lies inside BT2020, so org comes back 1 and target is the area ratio, about
            // 0.1121 / 0.2119 ≈ 0.529.
            new AlgorithmLibrary().ICCGamutCoverge(ref org, ref target, bt709, bt2020);
            Assert.Equal(1.0, org, 3);
            Assert.Equal(Area(bt709) / Area(bt2020), target, 3);

            ColorGamutPARM far = new ColorGamutPARM(0.70f, 0.10f, 0.72f, 0.12f, 0.71f, 0.09f);
            // This small triangle lies outside BT709, and org and target still hold the first
            // call's values, so both zeros show that the call overwrites them.
            new AlgorithmLibrary().ICCGamutCoverge(ref org, ref target, bt709, far);
            Assert.Equal(0.0, org, 6);
            Assert.Equal(0.0, target, 6);
        }

        [Fact]
        public void ColorTemperatureFromTable()
        {
            int tc = 0;
            Assert.Equal(0, new AlgorithmLibrary().GetColorTemperatureNew(0.3135, 0.3237, ref tc));
            Assert.InRange(tc, 6400, 6600);
            // 4800 K and 2620 K on the Planckian locus
            new AlgorithmLibrary().GetColorTemperatureNew(0.3509, 0.3559, ref tc);
            Assert.InRange(tc, 4750, 4850);
            new AlgorithmLibrary().GetColorTemperatureNew(0.4667, 0.4123, ref tc);
            Assert.InRange(tc, 2600, 2640);
            // The BT709 red vertex gets -1, and tc is not checked then.
            Assert.Equal(-1, new AlgorithmLibrary().GetColorTemperatureNew(0.64, 0.33, ref tc));
        }

        [Fact]
        public void ColorGamutCopyToIsDeep()
        {
            ColorGamut source = new ColorGamut
            {
                ColorGamutName = "BT709",
                ColorItemList = new List<ColorItem> { new ColorItem { ColLedType = LedType.RedLed, LedLum = 100, LedCx = 0.64f, LedCy = 0.33f } }
            };
            ColorGamut copy = new ColorGamut();
            // The source is changed after copying, so these asserts pass only if CopyTo duplicates
            // the list and its items instead of sharing them.
            Assert.True(source.CopyTo(copy));
            source.ColorItemList[0].LedCx = 0.1f;
            source.ColorItemList.Add(new ColorItem());
            Assert.Equal("BT709", copy.ColorGamutName);
            Assert.Single(copy.ColorItemList);
            Assert.Equal(0.64f, copy.ColorItemList[0].LedCx);
            Assert.Equal(LedType.RedLed, copy.ColorItemList[0].ColLedType);
        }
    }
}
