/*
 * Renders a fourteen-day chart bound to a NextFourteenDaysChartViewModel. It draws dashed
 * prediction series and flat max and min temperature threshold lines across the view model's
 * next-14-days range. Thresholds are rebuilt when the binding context changes and again on the
 * main thread after data loads. Changes to the axis range send the visible dates back to the view
 * model's weather summary.
 */
using Syncfusion.Maui.Charts;
using Microsoft.Maui.Controls;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.ViewModels.GrowingConditions;
using CybeTra.Controls;

namespace CybeTra.ContentViews.Charts;

public partial class FourteenDaysChartView : BaseDayChart
{
    public FourteenDaysChartView()
    {
        InitializeComponent();
        InitializePredictionSeries();
    }

    /// <summary>
    /// Reads the spacing from the OneEightyDayChartDashStrokeSpacing resource; the unboxing cast
    /// throws if that entry is missing or not a double.
    /// </summary>
    protected override double ChartDashStrokeSpacing
        => (double)CybeTra.Resources.ResourceDictionaries.DimensionsResourcesDictionary["OneEightyDayChartDashStrokeSpacing"];

    protected override double ChartDashStrokeWidth
        => (double)CybeTra.Resources.ResourceDictionaries.DimensionsResourcesDictionary["OneEightyDayChartDashStrokeWidth"];

    public override BaseSfChart Chart => SfChart;

    protected override IChart ChartModel => ViewModel?.FourteenDaysChart;
    /// <summary>
    /// Builds a new array on each access, ordered spacing then width.
    /// </summary>
    private double[] StrokeDashes => new double[] { ChartDashStrokeSpacing, ChartDashStrokeWidth };
    private NextFourteenDaysChartViewModel ViewModel => base.BindingContext as NextFourteenDaysChartViewModel;

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        UpdateThresholds();
    }

    protected override void LoadedDataHandler()
    {
        base.LoadedDataHandler();

        // Queues the threshold update on the main thread because it sets series properties;
        // nothing runs if the view model or its DeviceService is null.
        ViewModel?.DeviceService?.BeginInvokeOnMainThreadAsync(() =>
        {
            UpdateThresholds();
            return Task.CompletedTask;
        });
    }

    private void InitializeTempThresholds()
    {
        // Without threshold parameters, the threshold series keep whatever they already showed.
        if (ViewModel.ThresholdParam == null)
        {
            return;
        }

        var (startDate, endDate) = ViewModel.RetrieveNext14DaysTimeRange();

        var startDateTime = startDate.DateTime;
        var endDateTime = endDate.DateTime;

        // Two points with equal values at the range ends draw a horizontal line; for example, a
        // MaxTemp of 30 gives (start, 30) to (end, 30).
        var maxThresholdDataPoints = new List<IDataPoint>
        {
            new DataPoint(startDateTime, value: ViewModel.ThresholdParam.MaxTemp, units: null, displayFormat: null),
            new DataPoint(endDateTime, value: ViewModel.ThresholdParam.MaxTemp, units: null, displayFormat: null),
        };

        var minThresholdDataPoints = new List<IDataPoint>
        {
            new DataPoint(startDateTime, value: ViewModel.ThresholdParam.MinTemp, units: null, displayFormat: null),
            new DataPoint(endDateTime, value: ViewModel.ThresholdParam.MinTemp, units: null, displayFormat: null),
        };

        MaxThresholdSeries.ItemsSource = maxThresholdDataPoints;
        MinThresholdSeries.ItemsSource = minThresholdDataPoints;
        MinThresholdSeries.StrokeDashArray = new DoubleCollection(StrokeDashes);
        MaxThresholdSeries.StrokeDashArray = new DoubleCollection(StrokeDashes);
    }

    private void InitializePredictionSeries()
    {
        TempPredictionSeries.StrokeDashArray = new DoubleCollection(StrokeDashes);
        WindPredictionSeries.StrokeDashArray = new DoubleCollection(StrokeDashes);
    }

    private void UpdateThresholds()
    {
        // Needed because InitializeTempThresholds uses ViewModel without a null check, and the
        // binding context may not be a NextFourteenDaysChartViewModel yet.
        if (ViewModel == null)
        {
            return;
        }

        InitializeTempThresholds();
    }

    private void DateTimeAxis_ActualRangeChanged(object sender, ActualRangeChangedEventArgs e)
    {
        var dateTimeAxis = sender as DateTimeAxis;

        if (dateTimeAxis != null)
        {
            // The axis works in OLE Automation date numbers, so FromOADate turns the visible
            // bounds back into DateTime values.
            var actualMinDate = DateTime.FromOADate(dateTimeAxis.VisibleMinimum);
            var actualMaxDate = DateTime.FromOADate(dateTimeAxis.VisibleMaximum);

            ViewModel?.ProcessWeatherSummary(actualMinDate, actualMaxDate);
        }
    }
}
