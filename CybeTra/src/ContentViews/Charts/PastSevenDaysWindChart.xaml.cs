using CybeTra.Controls;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;


namespace CybeTra.ContentViews.Charts;

/// <summary>
/// Past seven days wind chart
/// </summary>
public partial class PastSevenDaysWindChart : BasePastSevenDaysChart
{
    /// <summary>
    /// Wind chart panel; ChartModel stays null while ViewModel or its WindChart is unset.
    /// </summary>
    public PastSevenDaysWindChart()
    {
        // Builds the XAML tree, which assigns the SfChart field that Chart returns.
        InitializeComponent();
    }

    /// <summary>
    /// The base chart
    /// </summary>
    /// <returns></returns>
    public override BaseSfChart Chart => SfChart;

    /// <summary>
    /// Gets the chart model
    /// </summary>
    protected override IChart? ChartModel => ViewModel?.WindChart;
}
