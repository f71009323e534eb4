/*
 * Exposes settable chart data availability and an asynchronous command that reloads chart data.
 */
using CybeTra.Core.Commands;
using CybeTra.Core.Common.VisualStates.GrowingConditions.Charts;

namespace CybeTra.Core.Models.Interfaces
{
    public interface IChartLoadingAndErrorAware
    {
        DataAvailability ChartsDataAvailability { get; set; }

        DelegateAsyncCommand RefreshChartDataCommand { get; }
    }
}
