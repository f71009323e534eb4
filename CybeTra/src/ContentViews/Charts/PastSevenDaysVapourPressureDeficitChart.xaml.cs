/*
 * Binds the XAML-defined SfChart and the view model's vapour pressure deficit chart model into the
 * seven-day chart base.
 */
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Core.PartialViewModels;
using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews.Charts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PastSevenDaysVapourPressureDeficitChart : BasePastSevenDaysChart
{
    public PastSevenDaysVapourPressureDeficitChart()
    {
        InitializeComponent();
    }
    
    public override Controls.BaseSfChart Chart => SfChart;
    
    /// <summary>
    /// Yields null when ViewModel is null; a ViewModel of another type throws InvalidCastException.
    /// </summary>
    protected override Core.Models.Charts.Interfaces.IChart ChartModel =>
        ((BaseChartPartialViewModel)ViewModel)?.VapourPressureDeficitChart;
}
