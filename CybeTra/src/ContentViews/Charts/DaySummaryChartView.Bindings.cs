/*
 * Wires the day-summary chart to its data in code rather than markup. The chart's binding context
 * is narrowed to one summary object, and every axis and series then binds by relative path into
 * it. Rain, temperature and wind each get an observed series and a predictions series. Each pair
 * shares one visibility flag, and they map to the Primary, Secondary and Tertiary series data.
 * Rain and wind use named y-axes whose range comes from their series data, while temperature uses
 * an unnamed axis.
 */
using Microsoft.Maui.Controls;
using CybeTra.Controls;
using CybeTra.Core.PartialViewModels;
using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews.Charts
{
    public partial class DaySummaryChartView : BaseDayChart
    {
        // Bind the chart and its axes and series to the day summary of the current conditions
        private void InitializeBindings()
        {
            // Points the chart's context at the DaySummaryChart property of the view's own
            // context, so every relative path below, such as "PrimarySeries.Units", resolves
            // against that summary object.
            Chart.SetBinding(BindingContextProperty, new Binding(nameof(GrowingConditionsCurrentPartialViewModel.DaySummaryChart)));

            // Temperature axis
            var temperatureAxis = new NumericalAxis { Title = new ChartAxisTitle() };
            // The temperature axis has no Name and gets no interval, minimum or maximum bindings,
            // so unlike the other two axes its range is not taken from the series data.
            temperatureAxis.Title.SetBinding(ChartAxisTitle.TextProperty, new Binding("SecondarySeries.Units", BindingMode.TwoWay));

            // Wind axis
            var windAxis = new NumericalAxis { Title = new ChartAxisTitle(), Name = "WindAxis" };
            windAxis.Title.SetBinding(ChartAxisTitle.TextProperty, new Binding("TertiarySeries.Units", BindingMode.TwoWay));

            // Rain axis
            var rainAxis = new NumericalAxis { Title = new ChartAxisTitle(), Name = "RainAxis" };
            // Unlike the other two axis titles, this one uses the default binding mode rather than
            // TwoWay.
            rainAxis.Title.SetBinding(ChartAxisTitle.TextProperty, new Binding("PrimarySeries.Units"));

            // The wind axis scale follows the interval and bounds the Tertiary (wind) series
            // reports.
            windAxis.SetBinding(NumericalAxis.IntervalProperty, new Binding("TertiarySeries.Interval"));
            windAxis.SetBinding(NumericalAxis.MaximumProperty, new Binding("TertiarySeries.MaximumValue"));
            windAxis.SetBinding(NumericalAxis.MinimumProperty, new Binding("TertiarySeries.MinimumValue"));

            // The rain axis scale follows the Primary (rain) series the same way.
            rainAxis.SetBinding(NumericalAxis.IntervalProperty, new Binding("PrimarySeries.Interval"));
            rainAxis.SetBinding(NumericalAxis.MaximumProperty, new Binding("PrimarySeries.MaximumValue"));
            rainAxis.SetBinding(NumericalAxis.MinimumProperty, new Binding("PrimarySeries.MinimumValue"));

            Chart.YAxes.Add(temperatureAxis);
            Chart.YAxes.Add(windAxis);
            Chart.YAxes.Add(rainAxis);

            // Rain
            var rainSeries = new ColumnSeries { YAxisName = "RainAxis" };
            rainSeries.SetBinding(ChartSeries.EnableTooltipProperty, new Binding("PrimarySeries.CanSelectDataPoint"));
            rainSeries.SetBinding(ChartSeries.ItemsSourceProperty, new Binding("PrimarySeries.DataPoints"));
            rainSeries.SetBinding(ChartSeries.IsVisibleProperty, new Binding("IsRainVisible", BindingMode.TwoWay));
            Chart.Series.Add(rainSeries);

            // Predictions sit on the same rain axis as the observed values and share the
            // IsRainVisible flag, so one toggle shows or hides both.
            var rainPredictionsSeries = new ColumnSeries { YAxisName = "RainAxis" };
            rainPredictionsSeries.SetBinding(ChartSeries.EnableTooltipProperty, new Binding("PrimarySeriesPredictions.CanSelectDataPoint"));
            rainPredictionsSeries.SetBinding(ChartSeries.ItemsSourceProperty, new Binding("PrimarySeriesPredictions.DataPoints"));
            rainPredictionsSeries.SetBinding(ChartSeries.IsVisibleProperty, new Binding("IsRainVisible", BindingMode.TwoWay));
            Chart.Series.Add(rainPredictionsSeries);

            // Temperature
            var temperatureSeries = new LineSeries();
            temperatureSeries.SetBinding(ChartSeries.EnableTooltipProperty, new Binding("SecondarySeries.CanSelectDataPoint"));
            temperatureSeries.SetBinding(ChartSeries.ItemsSourceProperty, new Binding("SecondarySeries.DataPoints"));
            temperatureSeries.SetBinding(ChartSeries.IsVisibleProperty, new Binding("IsTempVisible", BindingMode.TwoWay));
            Chart.Series.Add(temperatureSeries);

            var temperaturePredictionsSeries = new LineSeries();
            temperaturePredictionsSeries.SetBinding(ChartSeries.EnableTooltipProperty, new Binding("SecondarySeriesPredictions.CanSelectDataPoint"));
            temperaturePredictionsSeries.SetBinding(ChartSeries.ItemsSourceProperty, new Binding("SecondarySeriesPredictions.DataPoints"));
            temperaturePredictionsSeries.SetBinding(ChartSeries.IsVisibleProperty, new Binding("IsTempVisible", BindingMode.TwoWay));
            Chart.Series.Add(temperaturePredictionsSeries);

            // Wind
            var windSeries = new LineSeries { YAxisName = "WindAxis" };
            windSeries.SetBinding(ChartSeries.EnableTooltipProperty, new Binding("TertiarySeries.CanSelectDataPoint"));
            windSeries.SetBinding(ChartSeries.ItemsSourceProperty, new Binding("TertiarySeries.DataPoints"));
            windSeries.SetBinding(ChartSeries.IsVisibleProperty, new Binding("IsWindVisible", BindingMode.TwoWay));
            // Data labels on the observed wind line are switched by HasWindDirectionPoints; the
            // predictions line has no such binding.
            windSeries.SetBinding(ChartSeries.ShowDataLabelsProperty, new Binding("HasWindDirectionPoints", BindingMode.TwoWay));
            Chart.Series.Add(windSeries);

            var windPredictionsSeries = new LineSeries { YAxisName = "WindAxis" };
            windPredictionsSeries.SetBinding(ChartSeries.EnableTooltipProperty, new Binding("TertiarySeriesPredictions.CanSelectDataPoint"));
            windPredictionsSeries.SetBinding(ChartSeries.ItemsSourceProperty, new Binding("TertiarySeriesPredictions.DataPoints"));
            // The visibility binding here uses the default mode, whereas the observed wind series
            // binds IsWindVisible TwoWay.
            windPredictionsSeries.SetBinding(ChartSeries.IsVisibleProperty, new Binding("IsWindVisible"));
            Chart.Series.Add(windPredictionsSeries);
        }
    }
}
