/*
 * Binds the XAML-declared chart and the view model's soil moisture data into the shared seven-day
 * chart base class.
 */
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews.Charts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PastSevenDaysSoilMoistureChart : BasePastSevenDaysChart
{
    public PastSevenDaysSoilMoistureChart()
	{
		InitializeComponent();
	}

	public override Controls.BaseSfChart Chart => SfChart;

	/// <summary>
	/// The cast throws if ViewModel is not a BaseChartPartialViewModel, and the access fails if
	/// ViewModel is null.
	/// </summary>
	protected override Core.Models.Charts.Interfaces.IChart ChartModel => ((Core.PartialViewModels.BaseChartPartialViewModel)ViewModel!).SoilMoistureChart;
}
