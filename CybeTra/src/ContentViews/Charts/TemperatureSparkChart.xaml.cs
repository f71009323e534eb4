/*
 * Draws a temperature chart for the MonthlySummaryModel set as BindingContext. Each time the
 * binding context changes, it lays dashed min and max threshold lines across the month's time
 * range, gives the column series a gradient palette the first time each month name appears, and
 * sizes both column series by their point counts. After the base class's data-loaded handling, the
 * threshold lines are rebuilt through the device service's main-thread dispatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Prism.Ioc;
using CybeTra.Common.Helpers;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.Models;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using Syncfusion.Maui.Charts;
using ChartAxisLabelStyle = Syncfusion.Maui.Charts.ChartAxisLabelStyle;

namespace CybeTra.ContentViews.Charts;

public partial class TemperatureSparkChart : BaseDayChart
{
    /// <summary>
    /// Resolved from the container only when LoadedDataHandler first uses it, not in the
    /// constructor.
    /// </summary>
    private readonly Lazy<ICustomDeviceService> deviceService;
    public static readonly BindableProperty SparkChartProperty = BindableProperty.Create(nameof(SparkChart), typeof(PredictionsChart), typeof(TemperatureSparkChart), null, BindingMode.OneWay);

    public PredictionsChart SparkChart
    {
        get => (PredictionsChart)GetValue(SparkChartProperty);
        set => SetValue(SparkChartProperty, value);
    }

    protected override double ChartDashStrokeSpacing => (double)CybeTra.Resources.ResourceDictionaries.DimensionsResourcesDictionary["OneEightyDayChartDashStrokeSpacing"];

    protected override double ChartDashStrokeWidth => (double)CybeTra.Resources.ResourceDictionaries.DimensionsResourcesDictionary["OneEightyDayChartDashStrokeWidth"];

    private MonthlySummaryModel? Model => BindingContext as MonthlySummaryModel;

    /// <summary>
    /// A new array is built on every access, from the values read from the resource dictionary.
    /// </summary>
    private double[] StrokeDashes => new[] { ChartDashStrokeSpacing, ChartDashStrokeWidth };

    /// <summary>
    /// Month names that already have gradients; nothing here removes entries, so a month that comes
    /// back keeps its earlier brushes.
    /// </summary>
    private List<string> monthsData = [];

    public TemperatureSparkChart()
	{
		InitializeComponent();
        deviceService = new Lazy<ICustomDeviceService>(() => ContainerLocator.Container.Resolve<ICustomDeviceService>());
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (Model is null)
        {
            return;
        }

        UpdateThresholds();
        CreateCustomGradients(Model.TemperatureChart.SecondarySeries.DataPoints);

        ApplySeriesWidth();
    }

    protected override void LoadedDataHandler()
    {
        base.LoadedDataHandler();

        // The returned task is not awaited, so this handler returns before the thresholds are
        // redrawn.
        deviceService.Value.BeginInvokeOnMainThreadAsync(() =>
        {
            UpdateThresholds();
            return Task.CompletedTask;
        });
    }


    private void UpdateThresholds()
    {
        if (Model is null)
        {
            return;
        }

        InitializeTempThresholds();
    }


    /// <summary>
    /// Callers check that Model is non-null first. Each threshold is a flat two-point line from
    /// start to end; a missing Threshold gives null y-values.
    /// </summary>
    private void InitializeTempThresholds()
    {
        var (start, end) = Model.MonthlyTimeRange;
        var startDate = start.DateTime;
        var endDate = end.DateTime;

        MaxThresholdSeries.ItemsSource = new List<IDataPoint>
        {
            new DataPoint(startDate, Model?.Threshold?.MaxTemp, null, null),
            new DataPoint(endDate, Model?.Threshold?.MaxTemp, null, null)
        };

        MinThresholdSeries.ItemsSource = new List<IDataPoint>
        {
            new DataPoint(startDate, Model?.Threshold?.MinTemp, null, null),
            new DataPoint(endDate, Model?.Threshold?.MinTemp, null, null)
        };

        MinThresholdSeries.StrokeDashArray = StrokeDashes;
        MaxThresholdSeries.StrokeDashArray = StrokeDashes;
    }

    private void CreateCustomGradients(List<IDataPoint> dataPoints)
    {
        // Builds the palette only the first time a month name is bound.
        if (Model is null || monthsData.Contains(Model?.MonthName))
        {
            return;
        }

        monthsData.Add(Model!.MonthName);

        columnSeries.PaletteBrushes = SparkChartHelper.ConvertDataPointsToGradients(dataPoints, Model);
    }

    private void ApplySeriesWidth()
    {
        if (Model is null)
        {
            return;
        }

        // If the chart or series is null, null <= 10 is false and the series is sized as long. For
        // example, 8 points gives width 0.1 and spacing 0.9, while 30 points gives 0.8 and 0.2.
        var shortChart = Model.TemperatureChart?.PrimarySeries?.DataPoints.Count <= 10;
        longTermColumnSeries.Width = shortChart ? 0.1 : 0.8;
        longTermColumnSeries.Spacing = shortChart ? 0.9 : 0.2;

        // The secondary series, which also supplies the gradients, sizes columnSeries.
        shortChart = Model.TemperatureChart?.SecondarySeries?.DataPoints.Count <= 10;
        columnSeries.Width = shortChart ? 0.1 : 0.8;
        columnSeries.Spacing = shortChart ? 0.9 : 0.2;
    }
}
