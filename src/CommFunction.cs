/*
 * Maps colour gamut data tags to the names shown for them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ImagequalityEngine
{
    public class CommFunction
    {

        /// <summary>
        /// 色域数据别名与显示名称
        /// </summary>
        public static Dictionary<string, string> ColorGamutdic
        {
            get
            {
                // A new dictionary is built on every read, so changes a caller makes to it are not
                // seen by later reads, and each access allocates. Lookups use the default
                // case-sensitive string comparer.
                return new Dictionary<string, string>() 
                { { "BT709", "BT.709"},
                { "BT2020", "BT.2020" },
                { "DCIP3", "DCI-P3" },
                { "CUSTOM", "CUSTOM" },
                { "SRGB", "sRGB" },
                { "NSTC", "NSTC" },
                { "PAL", "PAL" },
                { "ADOBERGB", "AdobeRGB" },
                { "LEDCIE", "LEDCIE" },
                { "CLOSE", "CLOSE" },
                { "LED709", "LED.709" },
                { "LED2020", "LED.2020" }
            };
            }
        }
    }

}
