/*
 * Measures how far two RGB gamut triangles overlap, and estimates a colour temperature from a
 * chromaticity point. ICCGamutCoverge takes the three primaries of each ColorGamutPARM as triangle
 * vertices and gets each area with TriangularArea. It then clips one triangle by the other with
 * CPIA and divides the overlap by each area. CPIA relies on cross and sign to place vertices
 * against each edge, on LineCross for edge crossings and on PolygonArea for the result.
 * GetColorTemperatureNew is independent of these and scans a fixed table of lines.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImagequalityEngine
{
    public class AlgorithmLibrary
    {
        /// <summary>
        /// 计算三角形面积
        /// </summary>
        /// <param name="Colorgamut"></param>
        /// <param name="S"></param>
        private void TriangularArea(PointF[] Colorgamut, ref double S)
        {
            double a = Colorgamut[0].X;
            double b = Colorgamut[0].Y;
            double c = Colorgamut[1].X;
            double d = Colorgamut[1].Y;
            double e = Colorgamut[2].X;
            double f = Colorgamut[2].Y;

            // This is the shoelace formula with Math.Abs, so vertex order does not matter.
            // R(0.64,0.33), G(0.30,0.60), B(0.15,0.06) give (0.4515 − 0.2274) / 2 = 0.11205.
            S = Math.Abs((a * d + c * f + e * b - a * f - c * b - e * d) / 2);
        }

        /// <summary>
        /// 拷贝顶点坐标构造新凸多边形
        /// </summary>
        /// <param name="a"></param>
        /// <param name="num"></param>
        /// <param name="b"></param>
        private void copy(PointF[] a, int num, PointF[] b)
        {
            for (int i = 0; i < num; i++)
            {
                b[i].X = a[i].X;
                b[i].Y = a[i].Y;
            }
        }

        /// <summary>
        /// 计算多边形的有向面积
        /// </summary>
        /// <param name="p"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        private Double PolygonArea(PointF[] p, int n)
        {
            if (n < 3)
            {
                return 0.0;
            }

            // This is the shoelace sum written as y_i·(x_{i−1} − x_{i+1}). Index 0 wraps to p[n−1]
            // and the last term reads p[n], so p[n] must already equal p[0]. The result is
            // positive for counterclockwise vertices and negative for clockwise ones.
            double s = p[0].Y * (p[n - 1].X - p[1].X);

            for (int i = 1; i < n; i++)
            {
                s += p[i].Y * (p[i - 1].X - p[i + 1].X);
            }

            return s / 2.0;
        }

        ///<summary> 
        /// 求数值的符号（带容差）
        ///</summary>
        ///<parameter> 
        ///返回值:	 1 大于零;0 等于零;  -1 小于零;
        ///</parameter>
        private int sign(Double x)
        {
            // Values within 1e-8 of zero count as zero, so a vertex lying almost on an edge is
            // treated as on it.
            double eps = 1e-8;

            if (x > eps)
            {
                return 1;
            }
            else if (x >= -eps && x <= eps)
            {
                return 0;
            }
            else if (x < -eps)
            {
                return -1;
            }
            return (0);
        }

        ///<summary> 
        /// 求向量CA和向量CB的叉积 
        ///</summary>  
        private double cross(PointF a, PointF b, PointF c)
        {
            // The result is positive when b lies to the left of the directed line from c to a.
            return (a.X - c.X) * (b.Y - c.Y) - (b.X - c.X) * (a.Y - c.Y);
        }

        ///<summary> 
        /// 求线段ab和cd的交点坐标。
        ///</summary> 
        PointF LineCross(PointF a, PointF b, PointF c, PointF d)
        {
            PointF p = new PointF();
            p.X = a.X;
            p.Y = a.Y;
            double ab, dx, dy;
            // ab is the parameter t at which line cd meets line ab, and the result is a + t·(b −
            // a), so t = 0.5 gives the midpoint of ab. The denominator is zero only for parallel
            // lines. CPIA calls this only when c and d lie strictly on opposite sides of line ab,
            // which rules that out.
            ab = ((a.X - c.X) * (c.Y - d.Y) - (a.Y - c.Y) * (c.X - d.X)) / ((a.X - b.X) * (c.Y - d.Y) - (a.Y - b.Y) * (c.X - d.X));
            dx = (b.X - a.X) * ab;
            p.X = (float)(p.X + dx);
            dy = (b.Y - a.Y) * ab;
            p.Y = (float)(p.Y + dy);
            return p;
        }

        /// <summary> 
        /// 求出两凸多边形的交区域面积
        /// a、b 三角形顶点坐标 na nb 顶点个数  S 交叉面积
        /// </summary>
        private void CPIA(PointF[] a, PointF[] b, int na, int nb, ref double S)
        {
            // Clips b against each directed edge of a, keeping what lies left of or on every edge.
            // The result is the intersection when a is convex and its vertices run
            // counterclockwise. Index 3 holds the closing copy of vertex 0. This assumes
            // triangles, needs arrays with four slots and changes the caller's arrays.
            int f = 3;
            int k = 3;
            // Seven slots are enough: each of the three clip edges adds at most one vertex to a
            // triangle, giving at most six vertices plus the closing copy.
            PointF[] q = new PointF[7];
            PointF[] p = new PointF[7];

            a[f].X = a[0].X;
            a[f].Y = a[0].Y;
            b[k].X = b[0].X;
            b[k].Y = b[0].Y;

            f = 4;
            copy(b, f, p);

            int l1, l2;
            int n = 0;
            double ab = 0;
            for (int i = 0; i < na; i++)
            {
                //计算p[0]点与v[i],v[i+1]线段的关系
                ab = cross(a[i + 1], p[0], a[i]);
                l1 = sign(ab);
                n = 0;
                for (int j = 0; j < nb; j++)
                {
                    if (l1 >= 0)
                    {
                        q[n].X = p[j].X;
                        q[n].Y = p[j].Y;
                        ++n;
                    }
                    ab = cross(a[i + 1], p[j + 1], a[i]);
                    l2 = sign(ab);

                    // A crossing is added only when the two ends lie strictly on opposite sides.
                    // An end lying on the edge (sign 0) was already kept, so no duplicate appears.
                    if ((l1 >= 1 && l2 <= -1) || (l1 <= -1 && l2 >= 1))
                    {
                        PointF res = LineCross(a[i], a[i + 1], p[j], p[j + 1]);
                        q[n].X = res.X;
                        q[n++].Y = res.Y;
                    }
                    l1 = l2;
                }
                // The clipped polygon becomes p and is closed again for the next edge. Once n
                // reaches zero, later passes add nothing and the area ends at zero.
                f = n;
                copy(q, f, p);
                nb = n;
                p[nb].X = p[0].X;
                p[nb].Y = p[0].Y;
            }

            if (nb < 3)
            {
                S = 0.0;
                return;
            }

            S = PolygonArea(p, nb);
        }

        public void ICCGamutCoverge(ref double OrgColorCoverge, ref double TargetColorCoverge, ColorGamutPARM OrgColorgamut, ColorGamutPARM TargetColorgamut)
        {
            double orgArea = 0.0;
            double targetArea = 0.0;
            double overlapArea = 0.0;
            //必须是三角形
            int pn = 3;
            int qn = 3;

            // The fourth slot receives the closing vertex that CPIA writes.
            PointF[] p = new PointF[4];
            p[0].X = OrgColorgamut.Red_x;
            p[0].Y = OrgColorgamut.Red_y;

            p[1].X = OrgColorgamut.Green_x;
            p[1].Y = OrgColorgamut.Green_y;

            p[2].X = OrgColorgamut.Blue_x;
            p[2].Y = OrgColorgamut.Blue_y;

            PointF[] q = new PointF[4];
            q[0].X = TargetColorgamut.Red_x;
            q[0].Y = TargetColorgamut.Red_y;

            q[1].X = TargetColorgamut.Green_x;
            q[1].Y = TargetColorgamut.Green_y;

            q[2].X = TargetColorgamut.Blue_x;
            q[2].Y = TargetColorgamut.Blue_y;

            TriangularArea(p, ref orgArea);
            TriangularArea(q, ref targetArea);
            CPIA(p, q, pn, qn, ref overlapArea);

            // A zero-area gamut yields 0 instead of dividing by zero; an overlap of 0.056 over an
            // area of 0.112 gives 0.5.
            OrgColorCoverge = (orgArea == 0.0 ? 0.0 : overlapArea / orgArea);
            TargetColorCoverge = (targetArea == 0.0 ? 0.0 : overlapArea / targetArea);//交叉面积当中间过度用。
        }

        /// <summary>
        /// Returns 0 with Tc set when some pair of neighbouring table lines brackets the point.
        /// Returns −1 with Tc left at 0 when no pair does.
        /// </summary>
        public int GetColorTemperatureNew(double x, double y, ref int Tc)
        {
            /*根据查表计算色温
                查表结构:色温----x标准值----y标准值----斜率----输入值
                查算时需要的参数: 色品点x y值
                参数的作用: 符合判断条件就输出色温
                输出显示: 色温
                备注: 查算方法是前后两个查表结构系数的比较，当前的色温和当前的色温斜率确定直线方程y=(x-A)*k+B，
                然后把后面的色温和斜率带入y=(x-A)*k+B方程，得到结果y1，最后把输入值x，y带入直线y=(x-A)*k+B方程得到y2
                然后用y1/Y2求得比值，如果比值大于零就说明色温在求出的两个色温之间，比值小于零就说明不在此区间，大于零就
                查询下一组参数，依次计算，比值大于零说明符合色温下的参数conut++，当conut=70的时候说明没有找到所在区间，
                直接返回-1.
            */
            double[,] Table = { { 1667, 0.3371, 0.36051, -113.8 },
								{ 1695, 0.3339, 0.36040, -67.9148 },
								{ 1724, 0.3307, 0.36040, -47.312 },
								{ 1739, 0.3292, 0.36038, -40.41 },
								{ 1754, 0.3276, 0.36030, -35.82510 },
								{ 1786, 0.3243, 0.36020, -28.3306 },
								{ 1818, 0.32119, 0.36011, -23.2 },
								{ 1852, 0.31790, 0.35990, -19.6059 },
								{ 1887, 0.31460, 0.35970, -16.7841 },
								{ 1905, 0.31310, 0.35968, -15.56 },
								{ 1923, 0.31140, 0.35950, -14.5844 },
								{ 1961, 0.30820, 0.35930, -12.7837 },
								{ 2000, 0.30496, 0.35906, -11.29 },
								{ 2041, 0.30160, 0.35870, -10.0914 },
								{ 2083, 0.29830, 0.35840, -9.0647 },
								{ 2105, 0.29676, 0.35822, -8.572 },
								{ 2128, 0.29500, 0.35800, -8.1613 },
								{ 2174, 0.29180, 0.35750, -7.3967 },
								{ 2222, 0.28854, 0.35713, -6.7110 },
								{ 2273, 0.28520, 0.35660, -6.1341 },
								{ 2326, 0.28190, 0.35600, -5.6116 },
								{ 2353, 0.28032, 0.35575, -5.3650 },
								{ 2381, 0.27860, 0.35540, -5.1511 },
								{ 2439, 0.27530, 0.35470, -4.7368 },
								{ 2500, 0.27210, 0.35405, -4.3550 },
								{ 2564, 0.26880, 0.35320, -4.0284 },
								{ 2632, 0.26590, 0.35250, -3.7218 },
								{ 2667, 0.26394, 0.35198, -3.5760 },
								{ 2703, 0.26230, 0.35150, -3.4460 },
								{ 2778, 0.25900, 0.35050, -3.1944 },
								{ 2857, 0.25585, 0.34948, -2.9600 },
								{ 2941, 0.25260, 0.34830, -2.7542 },
								{ 3030, 0.24940, 0.34710, -2.5605 },
								{ 3077, 0.24787, 0.34653, -2.4650 },
								{ 3125, 0.24620, 0.34640, -2.3814 },
								{ 3226, 0.24320, 0.34450, -2.2164 },
								{ 3333, 0.24005, 0.34306, -2.0610 },
								{ 3448, 0.23690, 0.34150, -1.923600 },
								{ 3571, 0.23390, 0.33980, -1.792800 },
								{ 3636, 0.23243, 0.33901, -1.728 },
								{ 3704, 0.23090, 0.33810, -1.6705 },
								{ 3846, 0.22800, 0.33630, -1.5576 },
								{ 4000, 0.22507, 0.33436, -1.4500 },
								{ 4167, 0.22220, 0.33230, -1.3533 },
								{ 4348, 0.21940, 0.33020, -1.2613 },
								{ 4444, 0.21804, 0.32906, -1.2160 },
								{ 4545, 0.21660, 0.32790, -1.175400 },
								{ 4762, 0.21410, 0.32550, -1.0945 },
								{ 5000, 0.21140, 0.32309, -1.0170 },
								{ 5263, 0.20880, 0.32050, -0.9481 },
								{ 5556, 0.20640, 0.31780, -0.8814 },
								{ 5714, 0.20523, 0.31645, -0.8484 },
								{ 5882, 0.20450, 0.31580, -0.8191 },
								{ 6250, 0.20180, 0.31220, -0.7605 },
								{ 6667, 0.19960, 0.30913, -0.7043 },
								{ 7143, 0.19750, 0.30610, -0.654 },
								{ 7692, 0.19550, 0.30300, -0.6058 },
								{ 8000, 0.19461, 0.30139, -0.5817 },
								{ 8333, 0.19360, 0.29990, -0.5607 },
								{ 9091, 0.19190, 0.29650, -0.5187 },
								{ 10000, 0.19031, 0.29325, -0.4787 },
								{ 11111, 0.18879, 0.28995, -0.4426 },
								{ 12500, 0.18739, 0.28666, -0.4094 },
								{ 14286, 0.18611, 0.28340, -0.3790 },
								{ 16667, 0.18494, 0.28020, -0.3515 },
								{ 20000, 0.18388, 0.27708, -0.3267 },
								{ 25000, 0.18293, 0.27407, -0.3047 },
								{ 33333, 0.18208, 0.27118, -0.2854 },
								{ 50000, 0.18132, 0.26845, -0.2687 },
								{ 100000, 0.18065, 0.26589, -0.2548 },
								{ 1000000, 0.18010, 0.26350, -0.2434 }};//色温查表系数

            double u = 0; //1976CIELUV坐标
            double v = 0; //1976CIELUV坐标
            double t1 = 0;
            double t2 = 0;
            double CutX = 0;//求出的量子点x值

            //色温值计数器
            int conut = 0;
            Tc = 0; //色温
            // These are the CIE 1960 UCS u and v, which are compared against the table's second
            // and third columns.
            u = 4 * x / (-2 * x + 12 * y + 3);
            v = 6 * y / (-2 * x + 12 * y + 3);

            double[] U_1 = new double[71];
            double[] U_2 = new double[71];
            double[] U_3 = new double[71];
            double[] U_4 = new double[71];
            //比较数值
            for (int k = 0; k < 70; k++)
            {
                // U_3 is the signed perpendicular distance of (u, v) from row k's line: the
                // vertical offset divided by sqrt(1 + slope²). Each of the 70 passes pairs row k
                // with row k + 1 of the 71 rows.
                U_1[k] = v - (Table[k, 2]) - (Table[k, 3] * (u - (Table[k, 1])));
                U_2[k] = Math.Sqrt((1 + Math.Pow(Table[k, 3], 2)));
                U_3[k] = U_1[k] / U_2[k];

                U_1[k + 1] = v - (Table[k + 1, 2]) - Table[k + 1, 3] * (u - Table[k + 1, 1]);
                U_2[k + 1] = Math.Sqrt((1 + Math.Pow(Table[k + 1, 3], 2)));
                U_3[k + 1] = U_1[k + 1] / U_2[k + 1];

                // A positive ratio puts the point on the same side of both lines. Zero or negative
                // means it lies between them or on one of them.
                U_4[k] = U_3[k] / U_3[k + 1];
                if (U_4[k] > 0)
                {
                    conut++;
                }
                else
                {
                    // t1 is the slope of the chord joining points k and k + 1, and t2 is its
                    // perpendicular. CutX is the u at which the perpendicular through (u, v) meets
                    // that chord.
                    t1 = (Table[k + 1, 2] - Table[k, 2]) / (Table[k + 1, 1] - Table[k, 1]);
                    t2 = -(1 / t1);
                    CutX = (v - t2 * u - ((Table[k, 2]) - (t1 * (Table[k, 1])))) / (t1 - t2);
                    // Interpolates linearly by where CutX falls between the two u values, then
                    // truncates: a quarter of the way from 5000 to 5263 gives 5065.75, stored as
                    // 5065. The loop does not stop here, so a later bracketing pair overwrites Tc.
                    Tc = (int)((CutX - Table[k, 1]) / (Table[k + 1, 1] - Table[k, 1]) * (Table[k + 1, 0] - Table[k, 0]) + Table[k, 0]);
                }
            }
            if (conut == 70)
            {
                return -1;
            }
            return 0;
        }
    }
}
