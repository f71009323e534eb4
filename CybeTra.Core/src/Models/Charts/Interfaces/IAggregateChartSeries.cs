/*
 * A chart series that also exposes the read-only sum of its data points.
 */
namespace CybeTra.Core.Models.Charts.Interfaces
{
    public interface IAggregateChartSeries : IChartSeries
    {
        double SumOfDataPoints { get; }
    }
}
