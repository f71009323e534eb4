/*
 * Supplies the BasePastSevenDaysChart base class with its SfChart element and with the rainfall
 * chart model taken from the view model.
 */
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Common.Helpers;
using CybeTra.Controls;
using CybeTra.Core.Models.Charts.Interfaces;
using Syncfusion.Maui.Charts;
using Color = Microsoft.Maui.Graphics.Color;

namespace CybeTra.ContentViews.Charts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PastSevenDaysRainfallChart : BasePastSevenDaysChart
{
    public PastSevenDaysRainfallChart()
    {
        InitializeComponent();
    }

    public override BaseSfChart Chart => SfChart;

    /// <summary>
    /// Yields null while no view model is set.
    /// </summary>
    protected override IChart ChartModel => ViewModel?.RainfallChart;
}
