// Stand-in for the vendor's CIE 1931 xy chromaticity chart control: axes, spectral and Planckian loci, gamut triangles.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Nova.Control.ColorGamut
{
    public class ColorGamut : System.Windows.Forms.UserControl
    {
        public enum ControlDragType
        {
            Wave,
            Triangle,
            White
        }

        public enum FunctionKeyShortcuts
        {
            None,
            Ctrl,
            Shift,
            Alt
        }

        private const double MaxX = 0.8;
        private const double MaxY = 0.9;
        private static readonly int[] DefaultColorT = { 2000, 3000, 4000, 5000, 6500, 10000 };

        public ColorGamut()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            ChromaList = new List<ColorTriangleObject>();
        }

        public float BigCircle { get; set; }
        public float ChromaDistributionFiltrate { get; set; }
        public float MagnificationTimes { get; set; }
        public float MaxMultiple { get; set; }
        public float MixMultiple { get; set; }
        public float MultiplyingPower { get; set; }
        public float SmallCircle { get; set; }
        public int[] CommonColorT { get; set; }
        public ControlDragType DragType { get; set; }
        public bool IsDrawBlackBodyLine { get; set; }
        public bool IsDrawColorTempertureValue { get; set; }
        public bool IsDrawRectCoordinateSystem { get; set; }
        public bool IsDrawWavelength { get; set; }
        public bool IsMouseOper { get; set; }
        public bool IsMoveWhite { get; set; }
        public List<PointF> ListLxy { get; set; }
        public Color MouserHoverColor { get; set; }
        public FunctionKeyShortcuts SetFunctionKey { get; set; }
        public int XIndex { get; set; }
        public int YIndex { get; set; }
        public List<ColorTriangleObject> ChromaList { get; set; }

        public void RefreshArea()
        {
            Invalidate();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle plot = new Rectangle(36, 8, ClientSize.Width - 46, ClientSize.Height - 30);
            if (plot.Width < 20 || plot.Height < 20)
            {
                return;
            }
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Func<double, double, PointF> map = (x, y) => new PointF(
                (float)(plot.Left + x / MaxX * plot.Width), (float)(plot.Bottom - y / MaxY * plot.Height));
            using (Pen grid = new Pen(Color.FromArgb(70, ForeColor)))
            using (Pen axis = new Pen(ForeColor))
            using (Brush text = new SolidBrush(ForeColor))
            {
                for (int i = 0; i <= 9; i++)
                {
                    double v = i / 10.0;
                    if (v <= MaxX)
                    {
                        PointF p = map(v, 0);
                        if (IsDrawRectCoordinateSystem)
                        {
                            g.DrawLine(grid, p, map(v, MaxY));
                        }
                        g.DrawString(v.ToString("0.0"), Font, text, p.X - 10, plot.Bottom + 3);
                    }
                    PointF q = map(0, v);
                    if (IsDrawRectCoordinateSystem)
                    {
                        g.DrawLine(grid, q, map(MaxX, v));
                    }
                    g.DrawString(v.ToString("0.0"), Font, text, 2, q.Y - 6);
                }
                g.DrawLine(axis, plot.Left, plot.Top, plot.Left, plot.Bottom);
                g.DrawLine(axis, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                if (IsDrawWavelength)
                {
                    List<PointF> locus = new List<PointF>();
                    for (int nm = 380; nm <= 700; nm++)
                    {
                        PointF xy = SpectralXy(nm);
                        locus.Add(map(xy.X, xy.Y));
                        if (nm >= 460 && nm <= 620 && nm % 20 == 0)
                        {
                            g.DrawString(nm.ToString(), Font, text, locus[locus.Count - 1]);
                        }
                    }
                    g.DrawPolygon(axis, locus.ToArray());
                }
                if (IsDrawBlackBodyLine)
                {
                    List<PointF> planck = new List<PointF>();
                    for (double t = 1667; t < 25000; t *= 1.02)
                    {
                        PointF xy = PlanckianXy(t);
                        planck.Add(map(xy.X, xy.Y));
                    }
                    PointF end = PlanckianXy(25000);
                    planck.Add(map(end.X, end.Y));
                    g.DrawLines(axis, planck.ToArray());
                    if (IsDrawColorTempertureValue)
                    {
                        int[] marks = CommonColorT != null && CommonColorT.Length > 0 ? CommonColorT : DefaultColorT;
                        foreach (int t in marks)
                        {
                            if (t < 1667 || t > 25000)
                            {
                                continue;
                            }
                            PointF xy = PlanckianXy(t);
                            PointF p = map(xy.X, xy.Y);
                            g.FillEllipse(text, p.X - 2, p.Y - 2, 4, 4);
                            g.DrawString(t + "K", Font, text, p.X + 2, p.Y + 2);
                        }
                    }
                }
            }
            if (ChromaList == null)
            {
                return;
            }
            foreach (ColorTriangleObject item in ChromaList)
            {
                if (item == null || item.Triangle == null)
                {
                    continue;
                }
                TrianglePoint tri = item.Triangle;
                PointF[] pts = { map(tri.Red.X, tri.Red.Y), map(tri.Green.X, tri.Green.Y), map(tri.Blue.X, tri.Blue.Y) };
                using (Pen pen = new Pen(item.LineColor, Math.Max(1, item.LineWidth)))
                {
                    g.DrawPolygon(pen, pts);
                    if (!tri.Whihte.IsEmpty)
                    {
                        float d = SmallCircle > 0 ? SmallCircle : 6;
                        PointF w = map(tri.Whihte.X, tri.Whihte.Y);
                        g.DrawEllipse(pen, w.X - d / 2, w.Y - d / 2, d, d);
                    }
                }
            }
        }

        // Kim et al. cubic spline approximation of the Planckian locus, valid for 1667 K to 25000 K.
        private static PointF PlanckianXy(double t)
        {
            double t1 = 1e3 / t, t2 = t1 * t1, t3 = t2 * t1;
            double x = t <= 4000
                ? -0.2661239 * t3 - 0.2343589 * t2 + 0.8776956 * t1 + 0.179910
                : -3.0258469 * t3 + 2.1070379 * t2 + 0.2226347 * t1 + 0.240390;
            double x2 = x * x, x3 = x2 * x;
            double y;
            if (t <= 2222)
            {
                y = -1.1063814 * x3 - 1.34811020 * x2 + 2.18555832 * x - 0.20219683;
            }
            else if (t <= 4000)
            {
                y = -0.9549476 * x3 - 1.37418593 * x2 + 2.09137015 * x - 0.16748867;
            }
            else
            {
                y = 3.0817580 * x3 - 5.87338670 * x2 + 3.75112997 * x - 0.37001483;
            }
            return new PointF((float)x, (float)y);
        }

        // Chromaticity of a monochromatic light, from a piecewise-Gaussian fit of the CIE 1931 2-degree observer.
        private static PointF SpectralXy(double nm)
        {
            double x = 1.056 * Lobe(nm, 599.8, 37.9, 31.0) + 0.362 * Lobe(nm, 442.0, 16.0, 26.7) - 0.065 * Lobe(nm, 501.1, 20.4, 26.2);
            double y = 0.821 * Lobe(nm, 568.8, 46.9, 40.5) + 0.286 * Lobe(nm, 530.9, 16.3, 31.1);
            double z = 1.217 * Lobe(nm, 437.0, 11.8, 36.0) + 0.681 * Lobe(nm, 459.0, 26.0, 13.8);
            double sum = x + y + z;
            return new PointF((float)(x / sum), (float)(y / sum));
        }

        private static double Lobe(double nm, double mean, double sigmaLow, double sigmaHigh)
        {
            double d = (nm - mean) / (nm < mean ? sigmaLow : sigmaHigh);
            return Math.Exp(-0.5 * d * d);
        }
    }
}
