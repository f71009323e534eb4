/*
 * Draws a day summary chart with dashed prediction lines and dashed maximum and minimum
 * temperature lines spanning today, and feeds chart points to the view model's today weather
 * summary. The threshold lines are rebuilt when the binding context changes. They are rebuilt
 * again after data loads, on the main thread, together with seeding the summary from the last
 * point of each of the three chart series. Trackball moves send each hovered data point to the
 * same summary update.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CybeTra.Controls;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;
using CybeTra.Resources;
using Syncfusion.Maui.Charts;
using System.Linq;

namespace CybeTra.ContentViews.Charts;

public partial class DaySummaryChartView : BaseDayChart
{
    public DaySummaryChartView()
    {
        InitializeComponent();
        // The prediction series dashes are set once here because they depend only on resource
        // dimensions, not on the view model.
        InitializePredictionSeries();
    }
    
    protected override double ChartDashStrokeSpacing => (double)ResourceDictionaries.DimensionsResourcesDictionary[ResourceDictionaries.ResourceNames.OneEightyDayChartDashStrokeSpacing];
    protected override double ChartDashStrokeWidth => (double)ResourceDictionaries.DimensionsResourcesDictionary[ResourceDictionaries.ResourceNames.OneEightyDayChartDashStrokeWidth];

    public override BaseSfChart Chart => SfChart;

    protected override IChart ChartModel => ViewModel?.DaySummaryChart;

    /// <summary>
    /// Spacing comes first and width second, and a new array is built on each read.
    /// </summary>
    private double[] StrokeDashes => [ChartDashStrokeSpacing, ChartDashStrokeWidth];

    private GrowingConditionsCurrentPartialViewModel ViewModel => BindingContext as GrowingConditionsCurrentPartialViewModel;

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        UpdateThresholds();
    }

    protected override void LoadedDataHandler()
    {
        base.LoadedDataHandler();

        // If the view model or its device service is null, neither the thresholds nor the summary
        // are refreshed after loading.
        ViewModel?.DeviceService?.BeginInvokeOnMainThreadAsync(() =>
        {
            UpdateThresholds();
            SetLastObservationTime();
            return Task.CompletedTask;
        });
    }

    private void InitializeTempThresholds()
    {
        // Without threshold parameters, the threshold series keep whatever items source they
        // already had.
        if (ViewModel.ThresholdParam == null)
            return;
        
        // Each threshold is a two-point flat line from today's start to today's end at one
        // temperature, so a MaxTemp of 30 gives the points (start, 30) and (end, 30).
        var todayRange = ViewModel.RetrieveDailyTodayTimeRange();
            
        var todayStart = todayRange.Item1.DateTime;
        var todayEnd = todayRange.Item2.DateTime;
        
        //max
        var maxData = new List<IDataPoint>
        {
            new DataPoint(todayStart, ViewModel.ThresholdParam.MaxTemp, null, null), //start dataktu
            new DataPoint(todayEnd, ViewModel.ThresholdParam.MaxTemp, null, null), //end dataktu
        };
        MaxThresholdSeries.ItemsSource = maxData;

        //min
        var minData = new List<IDataPoint>
        {
            new DataPoint(todayStart, ViewModel.ThresholdParam.MinTemp, null, null), //start dataktu
            new DataPoint(todayEnd, ViewModel.ThresholdParam.MinTemp, null, null), //end dataktu
        };
        MinThresholdSeries.ItemsSource = minData;
        
        MinThresholdSeries.StrokeDashArray = StrokeDashes;
        MaxThresholdSeries.StrokeDashArray = StrokeDashes;
    }

    private void InitializePredictionSeries()
    {
        TempPredictionSeries.StrokeDashArray = StrokeDashes;
        WindPredictionSeries.StrokeDashArray = StrokeDashes;
    }

    private void UpdateThresholds()
    {
        if (ViewModel == null)
            return;
        
        InitializeTempThresholds();
    }

    private void TrackballCreatedHandler(object sender, TrackballEventArgs e)
    {
        if (ViewModel == null)
            return;

        foreach (var trackballPoint in e.TrackballPointsInfo)
        {
            // Only DataPoint items reach the summary, and each one under the trackball is passed
            // on in turn.
            if (trackballPoint.DataItem is not DataPoint point)
                continue;
            
            ViewModel.UpdateTodayWeatherSummary(point);
        }
    }

    private void SetLastObservationTime()
    {
        if (ViewModel == null)
            return;
        
        IDataPoint point;
        
        //retrieve last data from temp series
        point = ViewModel.DaySummaryChart?.PrimarySeries?.DataPoints.LastOrDefault();
        ViewModel.UpdateTodayWeatherSummary(point);
        
        //retrieve last data from wind series
        point = ViewModel.DaySummaryChart?.SecondarySeries?.DataPoints.LastOrDefault();
        ViewModel.UpdateTodayWeatherSummary(point);
        
        //retrieve last data from precipitation series
        point = ViewModel.DaySummaryChart?.TertiarySeries?.DataPoints.LastOrDefault();
        ViewModel.UpdateTodayWeatherSummary(point);
    }
}
