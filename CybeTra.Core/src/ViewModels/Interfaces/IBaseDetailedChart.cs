/*
 * Adds a covariant TChart, which must be an IChart class with a parameterless constructor, plus
 * HasAnyData.
 */
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.Core.ViewModels.Interfaces
{
    public interface IBaseDetailedChart<out TChart> : IBaseDayChartViewModel where TChart : class, IChart, new()
    {
        TChart Chart { get; }

        bool HasAnyData { get; }
    }
}
