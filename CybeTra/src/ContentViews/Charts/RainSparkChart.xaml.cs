/*
 * Draws a rain chart from a MonthlySummaryModel, with a dashed threshold line annotation and two
 * column series whose widths depend on how many points each series has. When the binding context
 * changes, both the threshold and the widths are refreshed. After data loads, the threshold is
 * applied again on the main thread through a device service that is resolved only on first use. If
 * the binding context is not a MonthlySummaryModel, neither method changes anything.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using CybeTra.Common.Helpers;
using CybeTra.Core.Models;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Resources;
using Syncfusion.Maui.Charts;
using Prism.Ioc;

namespace CybeTra.ContentViews.Charts;

public partial class RainSparkChart : BaseDayChart
{
    readonly Lazy<ICustomDeviceService> deviceService;

    public new static readonly BindableProperty SparkChartProperty = BindableProperty.Create(
        nameof(SparkChart),
        typeof(Core.Models.Charts.PredictionsChart),
        typeof(RainSparkChart),
        defaultBindingMode: BindingMode.OneWay);

    public RainSparkChart()
    {
        InitializeComponent();

        // The container is only queried the first time Value is read, which happens in
        // LoadedDataHandler.
        deviceService = new Lazy<ICustomDeviceService>(() => ContainerLocator.Container.Resolve<ICustomDeviceService>());
    }

    public new Core.Models.Charts.PredictionsChart SparkChart
    {
        get => (Core.Models.Charts.PredictionsChart)GetValue(SparkChartProperty);

        set => SetValue(SparkChartProperty, value);
    }

    protected override double ChartDashStrokeSpacing => (double)ResourceDictionaries.DimensionsResourcesDictionary["OneEightyDayChartDashStrokeSpacing"];

    protected override double ChartDashStrokeWidth => (double)ResourceDictionaries.DimensionsResourcesDictionary["OneEightyDayChartDashStrokeWidth"];

    MonthlySummaryModel Model => BindingContext as MonthlySummaryModel;

    /// <summary>
    /// A new array is built on each read: spacing first, then width, as the annotation's dash
    /// pattern.
    /// </summary>
    double[] StrokeDashes => new double[] { ChartDashStrokeSpacing, ChartDashStrokeWidth };

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        UpdateThresholds();

        ApplySeriesWidth();
    }

    protected override void LoadedDataHandler()
    {
        base.LoadedDataHandler();

        /*
         * Potential rare issue where the thresholds are not set by the time the chart is loaded
         * so we set it again here to be safe.
         */
        deviceService.Value.BeginInvokeOnMainThreadAsync(() =>
        {
            UpdateThresholds();

            return Task.CompletedTask;
        });
    }

    /// <summary>
    /// Initializes the line annotations used for the thresholds indicators
    /// </summary>
    void UpdateThresholds()
    {
        if (Model == null)
        {
            return;
        }

        InitializeRainThreshold();
    }

    /// <summary>
    /// Initializes the line annotation used for the rain threshold indicator
    /// </summary>
    void InitializeRainThreshold()
    {
        if (RainMaxThresholdIndicatorAnnotation is not null)
        {
            RainMaxThresholdIndicatorAnnotation.StrokeDashArray = StrokeDashes;

            // Without a threshold, the annotation still gets the dash pattern but keeps its
            // previous Y1.
            if (Model?.Threshold != null)
            {
                RainMaxThresholdIndicatorAnnotation.Y1 = Model.Threshold.Precipitation;
            }
        }
    }

    void ApplySeriesWidth()
    {
        if (Model == null)
        {
            return;
        }

        // If RainChart or PrimarySeries is null, the lifted comparison gives false, so the columns
        // stay wide. For example, 8 points give width 0.06 and spacing 0.94, while 30 points give
        // 0.8 and 0.2.
        var showSeriesSparingly = Model.RainChart?.PrimarySeries?.DataPoints.Count <= 10;

        longTermColumnSeries.Width = showSeriesSparingly ? 0.06 : 0.8;
        longTermColumnSeries.Spacing = showSeriesSparingly ? 0.94 : 0.2;
        
        // The same rule is applied to the secondary series on its own, so the two series can end
        // up with different widths.
        showSeriesSparingly = Model.RainChart?.SecondarySeries?.DataPoints.Count <= 10;
        
        columnSeries.Width = showSeriesSparingly ? 0.06 : 0.8;
        columnSeries.Spacing = showSeriesSparingly ? 0.94 : 0.2;
    }
}
