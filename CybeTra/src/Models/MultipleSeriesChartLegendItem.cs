using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.Models;

/// <summary>
/// Binding context of one legend entry: the chart series it stands for and the colour given to it.
/// </summary>
public class MultipleSeriesChartLegendItem
{
    public MultipleSeriesChartLegendItem(INamedChartSeries chartSeries)
    {
        ChartSeries = chartSeries;
    }

    public INamedChartSeries ChartSeries { get; }

    public Color SeriesColor { get; set; }
}
