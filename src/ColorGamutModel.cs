/*
 * Data classes for colour gamut settings: an ordered entry with a display name and data tag, and a
 * named gamut holding ColorItem entries. Each ColorItem is an LED colour type with luminance and
 * x, y chromaticity. CopyTo fills another ColorGamut with new ColorItem objects, so later edits to
 * either side's list or items leave the other unchanged.
 */
using ScanBoardConfig.ThridLedGyConfig;
using System;
using System.Collections.Generic;

namespace ImagequalityEngine
{
    public class ColorGamutModel
    {
        /// <summary>
        /// 色域顺序排列
        /// </summary>
        public int index { get; set; }
        public string name { get; set; }
        /// <summary>
        /// 数据别名
        /// </summary>
        public string datatag { get; set; }
    }

    /// <summary>
    /// 文件结构实体对象类-数组表格
    /// 色域名称
    /// 各个颜色亮度， 色度x，色度y
    /// BT709,R{700.8371,0.69732,0.299},G{2468.3371,0.119341,0.831621},B{433.907141,0.138265,0.07621}
    /// </summary>
    public class ColorGamut
    {
        public string ColorGamutName { get; set; }
        public List<ColorItem> ColorItemList { get; set; }
        public bool CopyTo(object obj)
        {
            // A null obj passes the cast and returns false, while an object of another type throws
            // InvalidCastException. ColorItemList must not be null.
            ColorGamut o = (ColorGamut)obj;
            if (o == null) return false;
            o.ColorGamutName = ColorGamutName;
            o.ColorItemList = new List<ColorItem>();
            for (int i = 0; i < ColorItemList.Count; i++)
            {
                ColorItem colorItem = new ColorItem()
                {
                    ColLedType = ColorItemList[i].ColLedType,
                    LedCx = ColorItemList[i].LedCx,
                    LedCy = ColorItemList[i].LedCy,
                    LedLum = ColorItemList[i].LedLum
                };
                o.ColorItemList.Add(colorItem);
            }
            return true;
        }
    }
    public class ColorItem
    {
        /// <summary>
        /// 颜色类型
        /// </summary>
        public LedType ColLedType { get; set; }
        /// <summary>
        /// 颜色亮度
        /// </summary>
        public double LedLum { get; set; }
        /// <summary>
        /// 颜色色度x
        /// </summary>
        public Single LedCx { get; set; }
        /// <summary>
        /// 颜色色度y
        /// </summary>
        public Single LedCy { get; set; }
    }
}
