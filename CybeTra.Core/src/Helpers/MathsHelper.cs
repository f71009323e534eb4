/*
 * Rounds half away from zero, so 2.5 becomes 3, and returns any zero result as plain 0, so -0.4
 * gives 0 rather than -0.
 */
using System;

namespace CybeTra.Core.Helpers
{
    public static class MathsHelper
    {
        public static double Round(double value, int digits)
        {
            var result = Math.Round(value, digits, MidpointRounding.AwayFromZero);

            if (result is 0.0 or 0)
            {
                return 0;
            }

            return result;
        }

        public static double Round(double value) => Round(value, 0);
    }
}
