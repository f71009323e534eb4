/*
 * Supplies the base seven-day chart with the XAML-declared SfChart control and the view model's
 * PressureChart as its data.
 */
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Controls;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;

namespace CybeTra.ContentViews.Charts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PastSevenDaysPressureChart : BasePastSevenDaysChart
{
	public PastSevenDaysPressureChart()
	{
		InitializeComponent();
	}

	public override BaseSfChart Chart => SfChart;

	/// <summary>
	/// Yields null while ViewModel is null; a non-null ViewModel of another type makes the cast
	/// throw.
	/// </summary>
	protected override IChart ChartModel => ((BaseChartPartialViewModel)base.ViewModel)?.PressureChart;
}
