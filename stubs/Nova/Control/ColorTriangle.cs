// Stand-in for the vendor's colour-gamut triangle data: primaries, white point and luminances in CIE xy.
using System.Drawing;

namespace Nova.Control
{
    public class TrianglePoint
    {
        public TrianglePoint(PointF red, PointF green, PointF blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public PointF Red { get; set; }

        public PointF Green { get; set; }

        public PointF Blue { get; set; }

        public PointF Whihte { get; set; }

        public double RedLum { get; set; }

        public double GreenLum { get; set; }

        public double BlueLum { get; set; }
    }

    public class ColorTriangleObject
    {
        public ColorTriangleObject(TrianglePoint triangle, Color lineColor, int lineWidth)
        {
            Triangle = triangle;
            LineColor = lineColor;
            LineWidth = lineWidth;
        }

        public TrianglePoint Triangle { get; }

        public Color LineColor { get; }

        public int LineWidth { get; }
    }
}
