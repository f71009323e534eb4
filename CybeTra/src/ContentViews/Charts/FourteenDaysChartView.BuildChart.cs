/*
 * Builds a Syncfusion chart in code for a fourteen-day view, with one numeric Y axis per
 * measurement and paired column, spline and line series. The constructor loads the markup and then
 * calls BuildChart, which binds Chart's binding context to the FourteenDaysChart property so later
 * binding paths resolve against that chart model. Each measurement has an observed series and a
 * predictions series that share one axis and one visibility flag. A series is linked to its axis
 * by name: CreateAxis names each axis after its series path, and BindSeries sets YAxisName to that
 * same string.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.ViewModels.GrowingConditions;
using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews.Charts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FourteenDaysChartView : BaseDayChart
{
	public FourteenDaysChartView()
	{
		this.InitializeComponent();
		this.BuildChart();
	}

	private void BuildChart()
	{
		Chart.SetBinding(BindableObject.BindingContextProperty, new Binding(nameof(NextFourteenDaysChartViewModel.FourteenDaysChart)));

		// The secondary axis gets no BindRange call, so its interval, minimum and maximum are not
		// bound to the model.
		var secondaryAxis = CreateAxis(nameof(Chart.SecondarySeries), BindingMode.TwoWay);

		var tertiaryAxis = CreateAxis(nameof(Chart.TertiarySeries), BindingMode.TwoWay);
		BindRange(tertiaryAxis, nameof(Chart.TertiarySeries));

		var primaryAxis = CreateAxis(nameof(Chart.PrimarySeries), BindingMode.OneWay);
		BindRange(primaryAxis, nameof(Chart.PrimarySeries));

		Chart.YAxes.Add(secondaryAxis);
		Chart.YAxes.Add(tertiaryAxis);
		Chart.YAxes.Add(primaryAxis);

		Chart.Series.Add(BindSeries(new ColumnSeries(), nameof(Chart.PrimarySeries), nameof(FourteenDaysChart.IsRainVisible), nameof(Chart.PrimarySeries)));
		Chart.Series.Add(BindSeries(new ColumnSeries(), nameof(PredictionsChart.PrimarySeriesPredictions), nameof(FourteenDaysChart.IsRainVisible), nameof(Chart.PrimarySeries)));
		Chart.Series.Add(BindSeries(new SplineSeries(), nameof(Chart.SecondarySeries), nameof(FourteenDaysChart.IsTempVisible), nameof(Chart.SecondarySeries)));
		Chart.Series.Add(BindSeries(new SplineSeries(), nameof(PredictionsChart.SecondarySeriesPredictions), nameof(FourteenDaysChart.IsTempVisible), nameof(Chart.SecondarySeries)));

		var windSeries = BindSeries(new LineSeries(), nameof(Chart.TertiarySeries), nameof(FourteenDaysChart.IsWindVisible), nameof(Chart.TertiarySeries));
		// Data labels on the observed wind line follow HasWindDirectionPoints.
		windSeries.SetBinding(ChartSeries.ShowDataLabelsProperty, new Binding(nameof(PredictionsChart.HasWindDirectionPoints), BindingMode.TwoWay));
		Chart.Series.Add(windSeries);

		Chart.Series.Add(BindSeries(new LineSeries(), nameof(PredictionsChart.TertiarySeriesPredictions), nameof(FourteenDaysChart.IsWindVisible), nameof(Chart.TertiarySeries)));
	}

	/// <summary>
	/// For example, "TertiarySeries" gives an axis named TertiarySeries whose title is bound to
	/// TertiarySeries.Units.
	/// </summary>
	private static NumericalAxis CreateAxis(string seriesPath, BindingMode unitsMode)
	{
		var title = new ChartAxisTitle();
		title.SetBinding(ChartAxisTitle.TextProperty, new Binding($"{seriesPath}.{nameof(IChartSeries.Units)}", unitsMode));

		return new NumericalAxis
		{
			Name = seriesPath,
			Title = title
		};
	}

	private static void BindRange(NumericalAxis axis, string seriesPath)
	{
		axis.SetBinding(NumericalAxis.IntervalProperty, new Binding($"{seriesPath}.{nameof(IChartSeries.Interval)}"));
		axis.SetBinding(NumericalAxis.MaximumProperty, new Binding($"{seriesPath}.{nameof(IChartSeries.MaximumValue)}"));
		axis.SetBinding(NumericalAxis.MinimumProperty, new Binding($"{seriesPath}.{nameof(IChartSeries.MinimumValue)}"));
	}

	/// <summary>
	/// axisName must match the Name of an axis in YAxes for the series to plot against it. Tooltips
	/// and items come from under seriesPath, while visibilityPath binds directly on the chart
	/// model.
	/// </summary>
	private static CartesianSeries BindSeries(CartesianSeries series, string seriesPath, string visibilityPath, string axisName)
	{
		series.YAxisName = axisName;
		series.SetBinding(ChartSeries.EnableTooltipProperty, new Binding($"{seriesPath}.{nameof(IChartSeries.CanSelectDataPoint)}"));
		series.SetBinding(ChartSeries.ItemsSourceProperty, new Binding($"{seriesPath}.{nameof(IChartSeries.DataPoints)}"));
		series.SetBinding(ChartSeries.IsVisibleProperty, new Binding(visibilityPath, BindingMode.TwoWay));
		return series;
	}
}
