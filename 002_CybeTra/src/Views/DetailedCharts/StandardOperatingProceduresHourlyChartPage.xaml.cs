using Prism.Events;
using CybeTra.Core.Models.Events;

namespace CybeTra.Views.DetailedCharts;

public partial class StandardOperatingProceduresHourlyChartPage : BaseContentPage
{
    private readonly IEventAggregator eventAggregator;

    public StandardOperatingProceduresHourlyChartPage(
        IEventAggregator eventAggregator)
    {
        InitializeComponent();
        this.eventAggregator = eventAggregator;

        // Removes the OnSopExpanded event handler if it is already set.
        eventAggregator.GetEvent<HourlySopToggleEvent>().Unsubscribe(OnSopExpanded);

        // The Unsubscribe call just above keeps this handler from being registered twice.
        eventAggregator.GetEvent<HourlySopToggleEvent>().Subscribe(OnSopExpanded);
    }

    /// <summary>
    /// Handler for HourlySopToggleEvent, which carries no payload; a section change can alter
    /// content height, so the page re-measures to make the chart fit.
    /// </summary>
    private void OnSopExpanded()
    {
        InvalidateMeasure();
    }
}
