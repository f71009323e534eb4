using Microsoft.Maui.Controls.Xaml;
using CybeTra.Controls;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;

namespace CybeTra.ContentViews.Charts;

/// <summary>
/// The past seven days chart to display the delta T of the specific phenomena
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PastSevenDaysDeltaTChart
{
    public PastSevenDaysDeltaTChart()
    {
        // Must run first, because it builds SfChart from the XAML, and Chart returns null until
        // this call completes.
        InitializeComponent();
    }

    /// <inheritdoc />
    public override BaseSfChart Chart => SfChart;

    /// <inheritdoc />
    protected override IChart ChartModel => ((BaseChartPartialViewModel)ViewModel)?.DeltaTChart;
}
