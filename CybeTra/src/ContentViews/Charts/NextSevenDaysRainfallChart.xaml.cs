/*
 * Specializes the seven-day chart view for rainfall by overriding Chart with the SfChart control
 * and ChartModel with the view model's rainfall chart.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

using SkiaSharp;

using Syncfusion.Maui.Charts;

using CybeTra.Controls;
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.ContentViews.Charts;

public partial class NextSevenDaysRainfallChart : BaseNextSevenDaysChart
{
    public NextSevenDaysRainfallChart()
    {
        InitializeComponent();
    }

    public override BaseSfChart Chart => SfChart;

    /// <summary>
    /// Yields null while ViewModel is null, so no rainfall model exists until a view model is set.
    /// </summary>
    protected override IChart ChartModel => ViewModel?.RainfallChart;
}
