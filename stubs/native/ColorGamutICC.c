/*
 * Stand-in for the native ColorGamutICC.dll (colour-gamut conversion matrix), built as
 * libColorGamutICC.so for Mono. Exports, cdecl:
 *
 *   double ICCMatrixCoef(short *pMatTRCCoef, double *WhiteLumRatio,
 *                        DoubleColorGamutPARM org, DoubleColorGamutPARM led,
 *                        OnePointLxy targetWhite, OnePointLxy testWhite)
 *
 * org is the target gamut (primaries xy) and targetWhite its white; led is the measured LED
 * gamut and testWhite the measured LED white. Only the chromaticities are used: both whites are
 * taken at relative luminance Y = 1, the L fields are ignored.
 *
 *   M_target = RGB->XYZ of (org, targetWhite), M_led = RGB->XYZ of (led, testWhite)
 *   M        = inv(M_led) * M_target         (target RGB -> LED drive values)
 *   ratio    = min(1, 1 / largest row sum of M); M *= ratio
 *
 * so that full target white never asks an LED channel for more than full drive; the ratio is the
 * luminance of the reproduced white relative to the LED white and is written to *WhiteLumRatio.
 * The 9 coefficients are written row-major (pMatTRCCoef[3*out + in], out = LED channel R,G,B,
 * in = target channel R,G,B) as signed fixed point with ICC_COEF_ONE = 4096 standing for 1.0
 * (rounded, saturated to the short range). Identical gamuts and whites give 4096 on the diagonal
 * and 0 elsewhere.
 *
 * Returns the ratio (> 0) on success. On a degenerate input (a primary or white with y <= 0, or
 * collinear primaries) it writes the identity matrix and *WhiteLumRatio = 1 and returns 0, which
 * matches the managed declaration's note "0 = conversion failed".
 */
#include <math.h>

#define ICC_COEF_ONE 4096.0

/* Same layout as the C# structs, which are passed by value (cdecl: copied onto the stack). */
typedef struct {
    double Red_x, Red_y, Green_x, Green_y, Blue_x, Blue_y;
} DoubleColorGamutPARM;

typedef struct {
    double L, x, y;
} OnePointLxy;

static double det3(const double m[3][3])
{
    return m[0][0] * (m[1][1] * m[2][2] - m[1][2] * m[2][1])
         - m[0][1] * (m[1][0] * m[2][2] - m[1][2] * m[2][0])
         + m[0][2] * (m[1][0] * m[2][1] - m[1][1] * m[2][0]);
}

/* Inverse by the adjugate; returns 0 when the matrix is (nearly) singular. */
static int inv3(const double m[3][3], double r[3][3])
{
    double d = det3(m);
    if (!isfinite(d) || fabs(d) < 1e-12) return 0;
    r[0][0] = (m[1][1] * m[2][2] - m[1][2] * m[2][1]) / d;
    r[0][1] = (m[0][2] * m[2][1] - m[0][1] * m[2][2]) / d;
    r[0][2] = (m[0][1] * m[1][2] - m[0][2] * m[1][1]) / d;
    r[1][0] = (m[1][2] * m[2][0] - m[1][0] * m[2][2]) / d;
    r[1][1] = (m[0][0] * m[2][2] - m[0][2] * m[2][0]) / d;
    r[1][2] = (m[0][2] * m[1][0] - m[0][0] * m[1][2]) / d;
    r[2][0] = (m[1][0] * m[2][1] - m[1][1] * m[2][0]) / d;
    r[2][1] = (m[0][1] * m[2][0] - m[0][0] * m[2][1]) / d;
    r[2][2] = (m[0][0] * m[1][1] - m[0][1] * m[1][0]) / d;
    return 1;
}

static void mul3(const double a[3][3], const double b[3][3], double r[3][3])
{
    for (int i = 0; i < 3; i++)
        for (int j = 0; j < 3; j++)
            r[i][j] = a[i][0] * b[0][j] + a[i][1] * b[1][j] + a[i][2] * b[2][j];
}

/* XYZ (Y = 1) of chromaticity (x, y); 0 when y is not usable. */
static int xy_to_XYZ(double x, double y, double v[3])
{
    if (!isfinite(x) || !isfinite(y) || y <= 0.0) return 0;
    v[0] = x / y;
    v[1] = 1.0;
    v[2] = (1.0 - x - y) / y;
    return 1;
}

/* RGB -> XYZ matrix whose columns are the primaries, scaled so RGB (1,1,1) gives the white. */
static int rgb_to_xyz(const DoubleColorGamutPARM *g, double wx, double wy, double m[3][3])
{
    double p[3][3], pinv[3][3], r[3], gr[3], b[3], w[3], s[3];
    if (!xy_to_XYZ(g->Red_x, g->Red_y, r) || !xy_to_XYZ(g->Green_x, g->Green_y, gr) ||
        !xy_to_XYZ(g->Blue_x, g->Blue_y, b) || !xy_to_XYZ(wx, wy, w))
        return 0;
    for (int i = 0; i < 3; i++) {
        p[i][0] = r[i];
        p[i][1] = gr[i];
        p[i][2] = b[i];
    }
    if (!inv3(p, pinv)) return 0;
    for (int i = 0; i < 3; i++)
        s[i] = pinv[i][0] * w[0] + pinv[i][1] * w[1] + pinv[i][2] * w[2];
    for (int i = 0; i < 3; i++)
        for (int j = 0; j < 3; j++)
            m[i][j] = p[i][j] * s[j];
    return 1;
}

static short to_fixed(double c)
{
    double q = floor(c * ICC_COEF_ONE + 0.5);
    if (q > 32767.0) q = 32767.0;
    if (q < -32768.0) q = -32768.0;
    return (short)q;
}

static void write_identity(short *coef, double *ratio)
{
    if (coef)
        for (int i = 0; i < 9; i++) coef[i] = (i % 4 == 0) ? to_fixed(1.0) : 0;
    if (ratio) *ratio = 1.0;
}

double ICCMatrixCoef(short *pMatTRCCoef, double *WhiteLumRatio, DoubleColorGamutPARM org,
                     DoubleColorGamutPARM led, OnePointLxy targetWhite, OnePointLxy testWhite)
{
    double mt[3][3], ml[3][3], mlinv[3][3], m[3][3];
    if (!rgb_to_xyz(&org, targetWhite.x, targetWhite.y, mt) ||
        !rgb_to_xyz(&led, testWhite.x, testWhite.y, ml) || !inv3(ml, mlinv)) {
        write_identity(pMatTRCCoef, WhiteLumRatio);
        return 0.0;
    }
    mul3(mlinv, mt, m);

    double maxsum = 0.0;
    for (int i = 0; i < 3; i++) {
        double s = m[i][0] + m[i][1] + m[i][2];
        if (s > maxsum) maxsum = s;
    }
    if (!isfinite(maxsum) || maxsum <= 0.0) {
        write_identity(pMatTRCCoef, WhiteLumRatio);
        return 0.0;
    }
    /* The 1e-9 slack keeps rounding noise on identical gamuts from scaling by 0.999999999. */
    double ratio = maxsum > 1.0 + 1e-9 ? 1.0 / maxsum : 1.0;

    if (pMatTRCCoef)
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++) pMatTRCCoef[3 * i + j] = to_fixed(m[i][j] * ratio);
    if (WhiteLumRatio) *WhiteLumRatio = ratio;
    return ratio;
}
