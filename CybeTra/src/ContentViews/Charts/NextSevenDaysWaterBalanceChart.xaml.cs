/*
 * Recolours the water balance series from processed data points each time a
 * ProcessedNextSevenDaysWaterBalance event is published, once the chart's components exist.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Prism.Events;
using Prism.Ioc;
using CybeTra.Common.Helpers;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.Events;
using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews.Charts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NextSevenDaysWaterBalanceChart : BaseNextSevenDaysChart
{
    public NextSevenDaysWaterBalanceChart()
    {
        InitializeComponent();

        var eventAggregator = ContainerLocator.Container.Resolve<IEventAggregator>();

        // The handler is delivered on the UI thread because it changes a visual element, and
        // subscribing is skipped if no aggregator resolves.
        eventAggregator?.GetEvent<ProcessedNextSevenDaysWaterBalance>()
            ?.Subscribe(CreateCustomBrushes, ThreadOption.UIThread);
    }

    private void CreateCustomBrushes(List<IDataPoint> dataPoints)
    {
        // This replaces the series' whole palette on every event.
        WaterBalanceSeries.PaletteBrushes = WaterBalanceChartHelper.ConvertDataPointsToColors(dataPoints);
    }
}
