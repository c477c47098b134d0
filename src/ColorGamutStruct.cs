/*
 * Value types holding the x, y chromaticities of the red, green and blue primaries.
 * ICCGamutCoverge treats the float version as three triangle vertices, and the double version
 * copies it field for field.
 */
namespace ImagequalityEngine
{
    /// <summary>
    /// 色域参数
    /// </summary>
    public struct ColorGamutPARM
    {
        public float Red_x;
        public float Red_y;        
        public float Green_x;
        public float Green_y;
        public float Blue_x;
        public float Blue_y;

        //构造函数初始化RGB的x,y 
        public ColorGamutPARM(float rx, float ry,
                            float gx, float gy, float bx, float by)
        {
            this.Red_x = rx;
            this.Red_y = ry;
            this.Green_x = gx;
            this.Green_y = gy;
            this.Blue_x = bx;
            this.Blue_y = by;
        }
    }

    public struct DoubleColorGamutPARM
    {
        public double Red_x;
        public double Red_y;
        public double Green_x;
        public double Green_y;
        public double Blue_x;
        public double Blue_y;

        public DoubleColorGamutPARM(ColorGamutPARM colorGamut)
        {
            // Widening float to double is exact but keeps float precision, so 0.3f becomes about
            // 0.30000001192, not 0.3.
            this.Red_x = colorGamut.Red_x;
            this.Red_y = colorGamut.Red_y;
            this.Green_x = colorGamut.Green_x;
            this.Green_y = colorGamut.Green_y;
            this.Blue_x = colorGamut.Blue_x;
            this.Blue_y = colorGamut.Blue_y;
        }
    }
}
