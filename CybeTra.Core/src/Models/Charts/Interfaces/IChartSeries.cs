/*
 * A series holding its points and units, plus a nullable interval and nullable minimum and maximum
 * values.
 */
using System.Collections.Generic;

namespace CybeTra.Core.Models.Charts.Interfaces
{
    public interface IChartSeries
    {
        bool CanSelectDataPoint { get; set; }
        List<IDataPoint> DataPoints { get; set; }
        double? Interval { get; set; }
        double? MaximumValue { get; set; }
        double? MinimumValue { get; set; }
        string Units { get; set; }
    }
}
