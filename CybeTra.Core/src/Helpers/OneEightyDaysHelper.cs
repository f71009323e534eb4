/*
 * Maps a precipitation total to a display band and a fill percentage, and resolves a display unit
 * for phenomena readings. The band table is chosen by the US-units flag. Both public precipitation
 * methods go through GetPrecipitationRange, which scans the chosen table in order. It returns the
 * first band whose half-open interval [Lower, Upper) contains the sum. A null or negative sum, or
 * one that no band covers, gives a null display string and a percentage of 0.
 */
using Common.Phenomena.Interfaces;
using CybeTra.Core.Common;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CybeTra.Core.Helpers
{
    public static class OneEightyDaysHelper
    {
        /// <summary>
        /// The bands must stay ascending and contiguous, because the scan returns the first match.
        /// The first band catches only zero and totals below 0.00001, and the last catches
        /// everything from 20 up. The percentage reaches 100 at the 0.6 band and stays there.
        /// </summary>
        private static readonly List<PrecipitationRange> PrecipitationUSRanges = new()
        {
            new PrecipitationRange { Lower = 0, Upper = 0.00001, Percentage = 0, Type = PrecipitationRangeType.Lower },
            new PrecipitationRange { Lower = 0.00001, Upper = 0.04, Percentage = 20, Type = PrecipitationRangeType.Less },
            new PrecipitationRange { Lower = 0.04, Upper = 0.2, Percentage = 40, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 0.2, Upper = 0.4, Percentage = 60, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 0.4, Upper = 0.6, Percentage = 80, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 0.6, Upper = 1, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 1, Upper = 2, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 2, Upper = 4, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 4, Upper = 6, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 6, Upper = 8, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 8, Upper = 12, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 12, Upper = 16, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 16, Upper = 20, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 20, Upper = double.MaxValue, Percentage = 100, Type = PrecipitationRangeType.Greater }
        };

        /// <summary>
        /// This table has the same structure on a larger scale. For example, 7.2 falls in [5, 10)
        /// and shows "5 - 10" at 60 percent, while 600 shows "&gt; 500" at 100 percent.
        /// </summary>
        private static readonly List<PrecipitationRange> PrecipitationMetricRanges = new()
        {
            new PrecipitationRange { Lower = 0, Upper = 0.00001, Percentage = 0, Type = PrecipitationRangeType.Lower },
            new PrecipitationRange { Lower = 0.00001, Upper = 1, Percentage = 20, Type = PrecipitationRangeType.Less },
            new PrecipitationRange { Lower = 1, Upper = 5, Percentage = 40, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 5, Upper = 10, Percentage = 60, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 10, Upper = 15, Percentage = 80, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 15, Upper = 25, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 25, Upper = 50, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 50, Upper = 100, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 100, Upper = 150, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 150, Upper = 200, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 200, Upper = 300, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 300, Upper = 400, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 400, Upper = 500, Percentage = 100, Type = PrecipitationRangeType.Between },
            new PrecipitationRange { Lower = 500, Upper = double.MaxValue, Percentage = 100, Type = PrecipitationRangeType.Greater }
        };

        public static string GetPrecipitationDisplayRange(
            double? sum,
            bool viewInUSUnits = false)
        {
            return GetPrecipitationDisplayRange(GetPrecipitationRange(sum, viewInUSUnits));
        }

        public static double GetPrecipitationPercentage(
            double? sum,
            bool viewInUSUnits = false)
        {
            // A sum that matches no band counts as 0 percent rather than raising an error.
            return GetPrecipitationRange(sum, viewInUSUnits)?.Percentage ?? 0;
        }

        public static async Task<string> GetReadingsDisplayUnit(
            PhenomenaStreamReadings readings,
            IUnitDetailsManager unitDetailsManager)
        {
            var displayUnit = string.Empty;

            // Readings without units give an empty string. Otherwise the unit text comes from the
            // ToDisplayUnit extension, which uses the unit details manager.
            if (readings.HasUnits())
            {
                displayUnit = await readings.Metadata.Units.ToDisplayUnit(unitDetailsManager);
            }

            return displayUnit;
        }

        private static string GetPrecipitationDisplayRange(PrecipitationRange range)
        {
            if (range is null)
            {
                return null;
            }

            var displayRange = string.Empty;

            // The band type picks the text. Lower shows its lower bound alone, so a zero total
            // shows "0". Less shows "< Upper", for example "< 0.04". Between shows "Lower - Upper"
            // and Greater shows "> Lower". The interpolation formats the numbers in the current
            // culture.
            switch (range.Type)
            {
                case PrecipitationRangeType.Lower:
                    displayRange = $"{range.Lower}";
                    break;
                case PrecipitationRangeType.Less:
                    displayRange = $"< {range.Upper}";
                    break;
                case PrecipitationRangeType.Between:
                    displayRange = $"{range.Lower} - {range.Upper}";
                    break;
                case PrecipitationRangeType.Greater:
                    displayRange = $"> {range.Lower}";
                    break;
            }

            return displayRange;
        }

        private static PrecipitationRange GetPrecipitationRange(double? sum, bool viewInUSUnits)
        {
            if (sum is null)
            {
                return null;
            }

            foreach (var range in viewInUSUnits ? PrecipitationUSRanges : PrecipitationMetricRanges)
            {
                // These are lifted comparisons on the nullable sum. NaN fails both tests, so it
                // matches no band.
                if (sum >= range.Lower && sum < range.Upper)
                {
                    return range;
                }
            }

            return null;
        }
    }
}
