/*
 * Builds a chart data point from one reading value, with the reading type deciding which fields
 * feed it and which point class is made. The climatology flag swaps in the climatology minimum,
 * maximum or precipitation fields. A null value, or a missing field that the chosen type needs,
 * yields null instead of a point.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Charts;

namespace CybeTra.Core.Extensions
{
    public static class PhenomenaStreamReadingValueExtensions
    {
        public static DataPoint ToDataPoint(this PhenomenaStreamReadingValue value, DateTime date, PhenomenaStreamReadingType valueType, string units, bool prediction, string displayFormat, bool isClimoReading = false)
        {
            if (value == null)
            {
                return null;
            }
            DataPoint dataPoint = null;
            // A type outside the three cases leaves dataPoint null, so the method returns null for
            // it.
            switch (valueType)
            {
                case PhenomenaStreamReadingType.Average:
                    dataPoint = new DataPoint(date, (double?)value.Average, units, displayFormat, value.WindDirectionDegrees, 100, prediction);
                    break;
                case PhenomenaStreamReadingType.Range:
                    // Range needs both bounds. For example, a climatology reading with a
                    // MinimumClimo of 4 but no MaximumClimo returns null, not a half-filled range
                    // point.
                    var minimum = isClimoReading ? value.MinimumClimo : value.Minimum;
                    var maximum = isClimoReading ? value.MaximumClimo : value.Maximum;

                    if (!minimum.HasValue || !maximum.HasValue)
                    {
                        return null;
                    }
                    dataPoint = new RangeDataPoint(date, (double?)maximum, (double?)minimum, (double?)value.Average, units, prediction, displayFormat);
                    break;
                case PhenomenaStreamReadingType.Sum:
                    // Sum reads PrecipClimo for climatology readings and Sum otherwise. Average
                    // and Range points are not built for a missing value here.
                    var amount = isClimoReading ? value.PrecipClimo : value.Sum;
                    if (!amount.HasValue)
                    {
                        return null;
                    }
                    dataPoint = new DataPoint(date, (double?)amount, units, displayFormat, 0, 100, prediction);
                    break;
            }
            return dataPoint;
        }
    }
}
