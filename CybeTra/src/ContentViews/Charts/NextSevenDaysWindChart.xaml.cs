/*
 * Code-behind for a compiled XAML view that gives the seven-day chart base its chart control and
 * the view model's wind chart data.
 */
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Controls;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;

namespace CybeTra.ContentViews.Charts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NextSevenDaysWindChart : BaseNextSevenDaysChart
{
    public NextSevenDaysWindChart()
    {
        InitializeComponent();
    }

    public override BaseSfChart Chart => SfChart;

    /// <summary>
    /// Yields null while ViewModel is unset.
    /// </summary>
    protected override IChart ChartModel => ViewModel?.WindChart;
}
