/*
 * Gives the seven-day base chart its chart control and the leaf wetness model from the bound view
 * model.
 */
namespace CybeTra.ContentViews.Charts;

using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;

public partial class PastSevenDaysLeafWetnessChart : BasePastSevenDaysChart
{
	public PastSevenDaysLeafWetnessChart()
	{
		InitializeComponent();
	}

    public override Controls.BaseSfChart Chart => SfChart;

    /// <summary>
    /// The cast throws unless ViewModel is a BaseChartPartialViewModel.
    /// </summary>
    protected override IChart ChartModel => ((BaseChartPartialViewModel)ViewModel).LeafWetnessChart;
}
