/*
 * Binds the seven-day base chart to its XAML chart control and to the view model's vapour pressure
 * deficit chart model.
 */
using Syncfusion.Maui.Charts;
using CybeTra.Controls;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;
namespace CybeTra.ContentViews.Charts;

public partial class NextSevenDaysVapourPressureDeficitChart : BaseNextSevenDaysChart
{
    public NextSevenDaysVapourPressureDeficitChart()
    {
        InitializeComponent();
    }

    public override BaseSfChart Chart => SfChart;

    /// <summary>
    /// Yields null while ViewModel is null.
    /// </summary>
    protected override IChart ChartModel => ((BaseChartPartialViewModel)ViewModel)?.VapourPressureDeficitChart;
}
