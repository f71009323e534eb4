/*
 * Extends the base chart series with a total of its data point values, computed through the
 * SumValues extension with an argument of 2.
 */
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.Core.Models.Charts
{
    public class AggregateChartSeries : ChartSeries, IAggregateChartSeries
    {
        public double SumOfDataPoints => DataPoints.SumValues(2);
    }
}
