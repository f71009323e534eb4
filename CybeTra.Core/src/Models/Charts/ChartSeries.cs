using System.Collections.Generic;
using Newtonsoft.Json;
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.Core.Models.Charts;

/// <summary>
/// Plain data holder; a chart swaps in a new series rather than editing one, so changes here are
/// not notified.
/// </summary>
public class ChartSeries : IChartSeries
{
    public bool CanSelectDataPoint { get; set; }
    public List<IDataPoint> DataPoints { get; set; }

    /// <summary>
    /// the amount you want to increment the y axis by. 2 for example, would mean you have y axis increments of 2
    /// </summary>
    public double? Interval { get; set; }

    public double? MaximumValue { get; set; }
    public double? MinimumValue { get; set; }
    public string? Units { get; set; }
}
