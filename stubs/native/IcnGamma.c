/*
 * Stand-in for the native IcnGamma.dll (gamma table for PWM driver chips), built as
 * libIcnGamma.so for Mono. Exports, cdecl:
 *
 *   int CalibrationGamma(int *GammaOutput, int nRefreshRate)
 *
 * Fills GammaOutput[0..255] (the caller pins an int[256] and packs each entry into two bytes,
 * low byte first) with a gamma 2.2 curve from 0 to a top value that follows the refresh rate:
 *
 *   top = min(65535, GCLK_HZ / nRefreshRate)       GCLK_HZ = 12 500 000 (125 MHz / 10)
 *   GammaOutput[i] = round(top * (i / 255) ^ 2.2)
 *
 * i.e. the top value is the number of grey clocks of a nominal 12.5 MHz grey clock that fit in
 * one refresh cycle (2500 Hz -> 5000, 3840 Hz -> 3255), capped at 16 bits, at least 255 so the
 * curve keeps 256 distinct steps at its top. Returns 0 when the table was filled, -1 (table
 * untouched) for a null pointer or nRefreshRate <= 0; the caller treats a negative result as
 * failure.
 */
#include <math.h>
#include <stddef.h>

#define GAMMA_ENTRIES 256
#define GAMMA_EXPONENT 2.2
#define GCLK_HZ 12500000L
#define GAMMA_TOP_MAX 65535L
#define GAMMA_TOP_MIN 255L

int CalibrationGamma(int *GammaOutput, int nRefreshRate)
{
    if (GammaOutput == NULL || nRefreshRate <= 0) return -1;
    long top = GCLK_HZ / nRefreshRate;
    if (top > GAMMA_TOP_MAX) top = GAMMA_TOP_MAX;
    if (top < GAMMA_TOP_MIN) top = GAMMA_TOP_MIN;
    for (int i = 0; i < GAMMA_ENTRIES; i++)
        GammaOutput[i] = (int)floor(top * pow(i / (double)(GAMMA_ENTRIES - 1), GAMMA_EXPONENT) + 0.5);
    return 0;
}
