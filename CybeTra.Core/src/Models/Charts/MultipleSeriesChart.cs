/*
 * Holds the chart series for one phenomena and rebuilds them from a mixed list of actual and
 * predicted data points. PopulateActualsAndPredictionsSeries splits the points into past and
 * prediction sets and computes axis bounds shared by both. It then hands each set to
 * CreateAndOrReplaceChartSeries, which swaps a series in the shared Series collection only when
 * its data differs, keeping its position. The aggregate properties are computed from Series, so
 * the populate method raises their change notifications itself. A separate parameters type
 * describes the actuals and predictions time windows and merges them into one chart range.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;

using CybeTra.Core.Common;
using CybeTra.Core.Commands;
using CybeTra.Core.Common.VisualStates.DetailedCharts;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models.Charts.Interfaces;
using static CybeTra.Core.Models.GrowingConditions.PhenomenaMappings;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Models.Charts;

/// <summary>
/// Chart model whose series are keyed by a "PhenomenaId|depth" identifier, with actuals and
/// predictions for the same identifier told apart only by their series type.
/// </summary>
public class MultipleSeriesChart : BindableBase, IChart
{
    private DataAvailability dataAvailability;
    private bool isShowingTomorrow;
    private DelegateAsyncCommand refreshCommand;
    private DelegateCommand<double?> selectedDataPointCommand;

    public MultipleSeriesChart() { }

    public MultipleSeriesChart(string phenomenaId) => PhenomenaId = phenomenaId;


    /// <summary>
    /// Changed only through RemoveAsync and InsertAsync, so series order is the insertion order,
    /// and a replaced series keeps its slot.
    /// </summary>
    public ThreadSafeObservableCollection<INamedChartSeries> Series { get; } = [];

    public Func<Task> LoadData { get; }

    public DataAvailability DataAvailability
    {
        get => dataAvailability;
        set => SetProperty(ref dataAvailability, value);
    }

    public bool IsShowingTomorrow
    {
        get => isShowingTomorrow;
        set => SetProperty(ref isShowingTomorrow, value);
    }

    /// <summary>
    /// Returns null when PhenomenaId is blank or has no entry in Mappings, and the two Phenomena
    /// properties that follow pass that null on through the null-conditional operator.
    /// </summary>
    public PhenomenaMapping Mapping
    {
        get
        {
            if (string.IsNullOrWhiteSpace(PhenomenaId) ||
                !Mappings.TryGetValue(PhenomenaId, out PhenomenaMapping mapping))
            {
                return null;
            }

            return mapping;
        }
    }

    public double? PhenomenaDefaultChartInterval => Mapping?.DefaultChartInterval;

    public string PhenomenaDisplayFormat => Mapping?.DisplayFormat;

    public string PhenomenaId { get; }

    public string PhenomenaUnits { get; set; }

    /// <summary>
    /// Created lazily on first read and then reused, so bindings always see the same command
    /// instance.
    /// </summary>
    public DelegateAsyncCommand RefreshCommand =>
        refreshCommand ?? (refreshCommand = new DelegateAsyncCommand(ExecuteRefreshCommand));

    public DelegateCommand<double?> SelectedDataPointCommand
    {
        get => selectedDataPointCommand;
        set => SetProperty(ref selectedDataPointCommand, value);
    }

    /// <summary>
    /// With an empty Series the nullable Min and Max overloads return null rather than throwing,
    /// and SeriesInterval is null too.
    /// </summary>
    public virtual double? SeriesInterval => Series.FirstOrDefault()?.Interval;

    public virtual double? SeriesMaximumValue => Series.Max(s => s.MaximumValue);

    public virtual double? SeriesMinimumValue => Series.Min(s => s.MinimumValue);

    public int TotalSelectedDataPoints { get; set; }

    /// <summary>
    /// Builds or refreshes the actuals series, and when hasPredictions is set also the predictions
    /// series, for one depth. Both get the same axis bounds and units.
    /// </summary>
    public async Task PopulateActualsAndPredictionsSeries(double? depth, List<IDataPoint> dataPoints,
        string units, double interval, string displayName = null, bool canSelectDataPoints = false,
        bool hasPredictions = false, IDiagnosticsService diagnosticsService = null)
    {
        List<IDataPoint> pastDataPoints = dataPoints.Where(p => !p.Prediction).ToList();
        // The latest past point with a non-null value; it is reused below to join the prediction
        // line to the actuals line.
        IDataPoint lastPastDataPoint =
            pastDataPoints.OrderBy(p => p.DateTime).LastOrDefault(p => p.Value is not null);

        double? minAxisValue;
        double? maxAxisValue;

        // A single percentage point anywhere in the list fixes the axis for the whole chart.
        if (dataPoints.OfType<PercentageDataPoint>().Any())
        {
            // Percentage data points have predefined axis boundaries
            minAxisValue = 0;
            maxAxisValue = 100;
        }
        else
        {
            // The nullable Min and Max ignore null values, and the interval extensions round the
            // results to multiples of interval. Predictions are included, so both series share one
            // axis.
            minAxisValue = dataPoints.Min(p => p.Value).ToNearestLowerMultipleOfInterval(interval);
            maxAxisValue = dataPoints.Max(p => p.Value).ToNearestUpperMultipleOfInterval(interval);
        }

        // For example, depth 10 gives "<id>|10" and a null depth gives "<id>|". The separator
        // means the identifier is never blank, so CreateEmpty never returns null here.
        string seriesIdentifier = $"{PhenomenaId}|{depth}";

        NamedChartSeries existingActualsSeries = Series.OfType<NamedChartSeries>().FirstOrDefault(s =>
            s.SeriesIdentifier == seriesIdentifier);

        await CreateAndOrReplaceChartSeries(existingActualsSeries, NamedChartSeries.CreateEmpty(seriesIdentifier),
            pastDataPoints, units, interval, maxAxisValue, minAxisValue, displayName, canSelectDataPoints,
            diagnosticsService);

        if (hasPredictions)
        {
            List<IDataPoint> predictionDataPoints = dataPoints.Where(p => p.Prediction).ToList();

            // The point is added only if no prediction already has the same timestamp, so it is
            // never duplicated. It is appended at the end, but the series sorts its points by
            // DateTime.
            if (lastPastDataPoint is not null && predictionDataPoints.All(p => p.DateTime != lastPastDataPoint.DateTime))
            {
                // Ensure the last past data point is included in the (dotted-line) predictions for continuity
                predictionDataPoints.Add(lastPastDataPoint);
            }

            NamedPredictionsChartSeries existingPredictionsSeries =
                Series.OfType<NamedPredictionsChartSeries>().FirstOrDefault(s => s.SeriesIdentifier == seriesIdentifier);

            await CreateAndOrReplaceChartSeries(existingPredictionsSeries,
                NamedPredictionsChartSeries.CreateEmpty(seriesIdentifier), predictionDataPoints, units, interval,
                maxAxisValue, minAxisValue, displayName, canSelectDataPoints, diagnosticsService);
        }

        // SeriesInterval and the bound properties are computed, so SetProperty cannot notify for
        // them. They are raised here after both series are in place.
        PhenomenaUnits = units;

        RaisePropertyChanged(nameof(PhenomenaUnits));
        RaisePropertyChanged(nameof(SeriesInterval));
        RaisePropertyChanged(nameof(SeriesMaximumValue));
        RaisePropertyChanged(nameof(SeriesMinimumValue));
    }

    /// <summary>
    /// Used for both actuals and prediction series. When an existing series reports the same data,
    /// nothing changes and newChartSeries is discarded.
    /// </summary>
    private async Task CreateAndOrReplaceChartSeries(INamedChartSeries existingPredictionsSeries,
        INamedChartSeries newChartSeries,
        List<IDataPoint> dataPoints, string units, double interval, double? maxAxisValue, double? minAxisValue,
        string displayName = null, bool canSelectDataPoints = false, IDiagnosticsService diagnosticsService = null)
    {
        // A brand-new series is appended at the end of the collection.
        int newSeriesInsertIndex = Series.Count;

        if (existingPredictionsSeries is null || existingPredictionsSeries.HasDifferentData(dataPoints, diagnosticsService))
        {
            if (existingPredictionsSeries is not null)
            {
                // The index is read before removal so that the insert below puts the replacement
                // back in the same slot.
                newSeriesInsertIndex = Series.IndexOf(existingPredictionsSeries);
                await Series.RemoveAsync(existingPredictionsSeries);
            }

            newChartSeries.Name = PhenomenaId;
            newChartSeries.DisplayName = displayName;
            // Stores a DateTime-sorted copy, so the caller's list order does not matter.
            newChartSeries.DataPoints = dataPoints.OrderBy(dp => dp.DateTime).ToList();
            newChartSeries.MaximumValue = maxAxisValue;
            newChartSeries.MinimumValue = minAxisValue;
            newChartSeries.Interval = interval;
            newChartSeries.Units = units;
            newChartSeries.CanSelectDataPoint = canSelectDataPoints;

            await Series.InsertAsync(newSeriesInsertIndex, newChartSeries);
        }
    }

    /// <summary>
    /// When LoadData is null, the command finishes at once without doing anything.
    /// </summary>
    private async Task ExecuteRefreshCommand() => await (LoadData?.Invoke() ?? Task.CompletedTask);
}

/// <summary>
/// Series that also carries the identifier used to find it again on later refreshes.
/// </summary>
public class NamedChartSeries : ChartSeries, INamedChartSeries
{
    private string displayName;

    public NamedChartSeries(string seriesIdentifier) => SeriesIdentifier = seriesIdentifier;

    /// <summary>
    /// A blank display name falls back to Name and caches it. After that, later changes to Name are
    /// not reflected unless DisplayName is set again.
    /// </summary>
    public string DisplayName
    {
        get
        {
            if (string.IsNullOrWhiteSpace(displayName))
            {
                displayName = Name;
            }

            return displayName;
        }
        set => displayName = value;
    }

    public string Name { get; set; }

    public string SeriesIdentifier { get; }


    /// <summary>
    /// Returns null for a blank identifier instead of creating an unidentifiable series.
    /// </summary>
    public static NamedChartSeries CreateEmpty(string seriesIdentifier)
    {
        if (string.IsNullOrWhiteSpace(seriesIdentifier))
        {
            return null;
        }

        return new NamedChartSeries(seriesIdentifier);
    }
}

public class NamedPredictionsChartSeries : NamedChartSeries
{
    public NamedPredictionsChartSeries(string seriesIdentifier) : base(seriesIdentifier) { }

    /// <summary>
    /// Hides the base factory, so a call through this class name returns the predictions subtype,
    /// typed as its base.
    /// </summary>
    public static new NamedChartSeries CreateEmpty(string seriesIdentifier)
    {
        if (string.IsNullOrWhiteSpace(seriesIdentifier))
        {
            return null;
        }

        return new NamedPredictionsChartSeries(seriesIdentifier);
    }
}

/// <summary>
/// Immutable description of the actuals window and an optional predictions window, each with its
/// own reading frequency.
/// </summary>
public class PhenomenaStreamReadingsRetrievalParameters
{
    public PhenomenaStreamReadingsRetrievalParameters(
        PhenomenaStreamReadingFrequency actualsFrequency,
        DateTimeOffset actualsStart, DateTimeOffset actualsEnd,
        PhenomenaStreamReadingFrequency predictionsFrequency = PhenomenaStreamReadingFrequency.Hourly,
        DateTimeOffset? predictionsStart = null,
        DateTimeOffset? predictionsEnd = null)
    {
        ActualsFrequency = actualsFrequency;

        Start = actualsStart;
        End = actualsEnd;

        PredictionsFrequency = predictionsFrequency;

        PredictionsStart = predictionsStart;
        PredictionsEnd = predictionsEnd;
    }


    public PhenomenaStreamReadingFrequency ActualsFrequency { get; }

    public DateTimeOffset End { get; }

    public DateTimeOffset? PredictionsEnd { get; }

    public PhenomenaStreamReadingFrequency PredictionsFrequency { get; }

    public DateTimeOffset? PredictionsStart { get; }

    public DateTimeOffset Start { get; }


    /// <summary>
    /// Each null argument keeps the current value. As a result, this method can never reset
    /// PredictionsStart or PredictionsEnd back to null.
    /// </summary>
    public PhenomenaStreamReadingsRetrievalParameters CloneAndUpdate(
        PhenomenaStreamReadingFrequency? actualsFrequency = null,
        DateTimeOffset? actualsStart = null, DateTimeOffset? actualsEnd = null,
        PhenomenaStreamReadingFrequency? predictionsFrequency = null, DateTimeOffset? predictionsStart = null,
        DateTimeOffset? predictionsEnd = null) =>
        new(actualsFrequency ?? ActualsFrequency, actualsStart ?? Start, actualsEnd ?? End,
            predictionsFrequency ?? PredictionsFrequency, predictionsStart ?? PredictionsStart,
            predictionsEnd ?? PredictionsEnd);

    /// <summary>
    /// Returns the union of the two windows. For example, actuals from 00:00 to 12:00 and
    /// predictions from 10:00 to 18:00 give 00:00 to 18:00. A missing prediction bound leaves the
    /// actuals bound unchanged.
    /// </summary>
    public virtual (DateTimeOffset chartDataPointStart, DateTimeOffset chartDataPointEnd)
        RetrieveChartDataPointTimeRange()
    {
        DateTimeOffset chartDataPointStart = Start;
        DateTimeOffset chartDataPointEnd = End;

        if (PredictionsStart is not null)
        {
            if (PredictionsStart.Value < chartDataPointStart)
            {
                chartDataPointStart = PredictionsStart.Value;
            }
        }

        if (PredictionsEnd is not null)
        {
            if (PredictionsEnd.Value > chartDataPointEnd)
            {
                chartDataPointEnd = PredictionsEnd.Value;
            }
        }

        return (chartDataPointStart, chartDataPointEnd);
    }
}
