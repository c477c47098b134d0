/*
 * Stand-in for the native ColorTemper.dll (colour temperature <-> CIE 1931 xy), built as
 * libColorTemper.so for Mono. Exports, cdecl:
 *
 *   double GetColorTemperatureFromXY(double x, double y, double *Tc)
 *       Correlated colour temperature of the chromaticity (x, y): the temperature of the
 *       closest point of the Planckian locus in the CIE 1960 (u, v) diagram. Writes it to *Tc
 *       and returns the same value. Returns 0 (and writes 0) for an input that is no
 *       chromaticity (not finite, y <= 0, or the (u, v) denominator <= 0).
 *
 *   double GetXYFromTemperature(double Tc, double *x, double *y)
 *       CIE 1931 xy of a black body at Tc kelvin. Tc is clamped to [CT_MIN, CT_MAX];
 *       returns the temperature actually used. A non-finite Tc writes (0, 0) and returns 0.
 *
 * Both use the same locus: Planck's law integrated against the CIE 1931 2-degree colour matching
 * functions, which are approximated analytically by the multi-lobe piecewise Gaussian fit of
 * Wyman, Sloan and Shirley, "Simple Analytic Approximations to the CIE XYZ Color Matching
 * Functions", JCGT 2(2), 2013. The search runs in reciprocal temperature (mired), so the two
 * functions round-trip to well under a kelvin over CT_MIN..CT_MAX.
 */
#include <math.h>

#define CT_MIN 1000.0    /* K, ends of the searched and computed range */
#define CT_MAX 100000.0
#define LAMBDA_FIRST 360.0 /* nm, integration range and step */
#define LAMBDA_LAST 830.0
#define LAMBDA_STEP 1.0

/* Piecewise Gaussian: sigma_left below the mean, sigma_right above it. */
static double lobe(double lambda, double mean, double sigma_left, double sigma_right)
{
    double t = (lambda - mean) / (lambda < mean ? sigma_left : sigma_right);
    return exp(-0.5 * t * t);
}

static void cmf(double lambda, double *xbar, double *ybar, double *zbar)
{
    *xbar = 1.056 * lobe(lambda, 599.8, 37.9, 31.0) + 0.362 * lobe(lambda, 442.0, 16.0, 26.7)
          - 0.065 * lobe(lambda, 501.1, 20.4, 26.2);
    *ybar = 0.821 * lobe(lambda, 568.8, 46.9, 40.5) + 0.286 * lobe(lambda, 530.9, 16.3, 31.1);
    *zbar = 1.217 * lobe(lambda, 437.0, 11.8, 36.0) + 0.681 * lobe(lambda, 459.0, 26.0, 13.8);
}

#define LAMBDA_COUNT 471 /* (LAMBDA_LAST - LAMBDA_FIRST) / LAMBDA_STEP + 1 */

/* Colour matching functions sampled once, when the library is loaded. */
static double cmf_x[LAMBDA_COUNT], cmf_y[LAMBDA_COUNT], cmf_z[LAMBDA_COUNT];

__attribute__((constructor)) static void cmf_table(void)
{
    for (int i = 0; i < LAMBDA_COUNT; i++)
        cmf(LAMBDA_FIRST + i * LAMBDA_STEP, &cmf_x[i], &cmf_y[i], &cmf_z[i]);
}

/* Black-body tristimulus values at T kelvin, up to a common factor (which cancels in xy). */
static void planck_xyz(double T, double *X, double *Y, double *Z)
{
    const double c2 = 1.4387769e-2; /* m K, second radiation constant */
    double sx = 0.0, sy = 0.0, sz = 0.0;
    for (int i = 0; i < LAMBDA_COUNT; i++) {
        double l = LAMBDA_FIRST + i * LAMBDA_STEP; /* nm */
        double lm = l / 1000.0;                    /* micrometres keep the numbers near 1 */
        /* Planck's spectral radiance divided by its first constant */
        double radiance = 1.0 / (lm * lm * lm * lm * lm * expm1(c2 / (l * 1e-9 * T)));
        sx += radiance * cmf_x[i];
        sy += radiance * cmf_y[i];
        sz += radiance * cmf_z[i];
    }
    *X = sx;
    *Y = sy;
    *Z = sz;
}

static void planck_xy(double T, double *x, double *y)
{
    double X, Y, Z;
    planck_xyz(T, &X, &Y, &Z);
    double s = X + Y + Z;
    *x = X / s;
    *y = Y / s;
}

/* CIE 1960 UCS: u = 4x / (-2x + 12y + 3), v = 6y / (-2x + 12y + 3). */
static void xy_to_uv(double x, double y, double *u, double *v)
{
    double d = -2.0 * x + 12.0 * y + 3.0;
    *u = 4.0 * x / d;
    *v = 6.0 * y / d;
}

/* Squared (u, v) distance from the locus point at the given mired value to (u, v). */
static double dist2_at_mired(double mired, double u, double v)
{
    double x, y, lu, lv;
    planck_xy(1e6 / mired, &x, &y);
    xy_to_uv(x, y, &lu, &lv);
    return (lu - u) * (lu - u) + (lv - v) * (lv - v);
}

double GetXYFromTemperature(double Tc, double *x, double *y)
{
    double px = 0.0, py = 0.0;
    if (!isfinite(Tc)) {
        if (x) *x = 0.0;
        if (y) *y = 0.0;
        return 0.0;
    }
    if (Tc < CT_MIN) Tc = CT_MIN;
    if (Tc > CT_MAX) Tc = CT_MAX;
    planck_xy(Tc, &px, &py);
    if (x) *x = px;
    if (y) *y = py;
    return Tc;
}

double GetColorTemperatureFromXY(double x, double y, double *Tc)
{
    double u, v, d = -2.0 * x + 12.0 * y + 3.0;
    if (!isfinite(x) || !isfinite(y) || y <= 0.0 || d <= 0.0) {
        if (Tc) *Tc = 0.0;
        return 0.0;
    }
    xy_to_uv(x, y, &u, &v);

    /* Coarse scan in mired (1e6 / T), where the locus is nearly evenly spaced. */
    const double mlo = 1e6 / CT_MAX, mhi = 1e6 / CT_MIN;
    const int steps = 200;
    double h = (mhi - mlo) / steps;
    int best = 0;
    double bestd = dist2_at_mired(mlo, u, v);
    for (int i = 1; i <= steps; i++) {
        double dd = dist2_at_mired(mlo + i * h, u, v);
        if (dd < bestd) {
            bestd = dd;
            best = i;
        }
    }

    /* Golden-section refinement in the bracket around the best grid point. */
    double a = mlo + (best > 0 ? best - 1 : 0) * h;
    double b = mlo + (best < steps ? best + 1 : steps) * h;
    const double g = 0.6180339887498949;
    double c = b - g * (b - a), e = a + g * (b - a);
    double fc = dist2_at_mired(c, u, v), fe = dist2_at_mired(e, u, v);
    while (b - a > 1e-6) {
        if (fc < fe) {
            b = e;
            e = c;
            fe = fc;
            c = b - g * (b - a);
            fc = dist2_at_mired(c, u, v);
        } else {
            a = c;
            c = e;
            fc = fe;
            e = a + g * (b - a);
            fe = dist2_at_mired(e, u, v);
        }
    }
    double T = 1e6 / (0.5 * (a + b));
    if (Tc) *Tc = T;
    return T;
}
