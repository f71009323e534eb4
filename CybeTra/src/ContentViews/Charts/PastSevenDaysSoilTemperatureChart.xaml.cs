/*
 * Supplies the shared seven-day chart base with this view's XAML-built chart element and the view
 * model's soil-temperature chart model.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using CybeTra.Controls;
using System.Diagnostics.CodeAnalysis;
using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews.Charts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PastSevenDaysSoilTemperatureChart : BasePastSevenDaysChart
{
    public PastSevenDaysSoilTemperatureChart()
    {
        InitializeComponent();
    }

    public override BaseSfChart Chart => SfChart;
    
    /// <summary>
    /// NotNull lets callers treat the result as non-null, despite the nullable type.
    /// </summary>
    [NotNull]
    protected override Core.Models.Charts.Interfaces.IChart? ChartModel => ViewModel.SoilTemperatureChart;
}
