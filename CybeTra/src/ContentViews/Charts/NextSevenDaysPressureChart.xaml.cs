/*
 * Supplies the shared seven-day chart base with this view's XAML chart and the view model's
 * pressure chart data.
 */
using CybeTra.Controls;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;

namespace CybeTra.ContentViews.Charts;

public partial class NextSevenDaysPressureChart : BaseNextSevenDaysChart
{
    public NextSevenDaysPressureChart()
    {
        InitializeComponent();
    }

    public override BaseSfChart Chart => SfChart;

    /// <summary>
    /// Null when ViewModel is null or not a BaseChartPartialViewModel.
    /// </summary>
    protected override IChart? ChartModel
        => (ViewModel as BaseChartPartialViewModel)?.PressureChart;

}
