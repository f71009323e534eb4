/*
 * A series with settable names and a read-only SeriesIdentifier.
 */
namespace CybeTra.Core.Models.Charts.Interfaces
{
    public interface INamedChartSeries : IChartSeries
    {
        string DisplayName { get; set; }
        string Name { get; set; }
        string SeriesIdentifier { get; }
    }
}
