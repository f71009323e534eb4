/*
 * Code-behind for a seven-day water balance chart that subscribes to processed data point events
 * and recolors its series palette from each received list.
 */
using Prism.Ioc;
using CybeTra.Common.Helpers;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.Events;
using System.Collections.Generic;

namespace CybeTra.ContentViews.Charts;

public partial class PastSevenDaysWaterBalanceChart : BasePastSevenDaysChart
{
    public PastSevenDaysWaterBalanceChart()
    {
        // Runs before subscribing so WaterBalanceSeries exists when the handler first fires.
        InitializeComponent();
        // UIThread delivery is used because the handler sets a visual property; a null aggregator
        // or event skips subscribing.
        ContainerLocator.Container.Resolve<Prism.Events.IEventAggregator>()
            ?.GetEvent<ProcessedPastSevenDaysWaterBalance>()
            ?.Subscribe(CreateCustomBrushes, Prism.Events.ThreadOption.UIThread);
    }

    private void CreateCustomBrushes(List<IDataPoint> dataPoints)
    {
        WaterBalanceSeries.PaletteBrushes = WaterBalanceChartHelper.ConvertDataPointsToColors(dataPoints);
    }
}
