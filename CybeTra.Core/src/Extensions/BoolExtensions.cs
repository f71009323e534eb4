/*
 * Tells whether the selected unit system differs from the one a US flag names, e.g. true with
 * Metric selected gives true.
 */
using CybeTra.Core.Common;

namespace CybeTra.Core.Extensions
{
    public static class BoolExtensions
    {
        public static bool HasUnitSystemChanged(this bool isUSSystem, UnitSystem selectedUnitSystem)
        {
            return isUSSystem ? selectedUnitSystem == UnitSystem.Metric : selectedUnitSystem == UnitSystem.US;
        }
    }
}
