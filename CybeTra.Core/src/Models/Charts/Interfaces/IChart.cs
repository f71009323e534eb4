/*
 * Chart state with data availability, a command that receives the selected point as a nullable
 * double, and a count of selected points.
 */
using Prism.Commands;
using CybeTra.Core.Common.VisualStates.DetailedCharts;

namespace CybeTra.Core.Models.Charts.Interfaces
{
    public interface IChart
    {
        DataAvailability DataAvailability { get; set; }
        DelegateCommand<double?> SelectedDataPointCommand { get; set; }
        int TotalSelectedDataPoints { get; set; }
    }
}
