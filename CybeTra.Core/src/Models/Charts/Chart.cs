/*
 * Holds up to three chart series as bindable properties and rebuilds one only when new data
 * differs from what it already shows. Each public Populate method forwards to PopulateSeries,
 * which takes the axis minimum and maximum from the data points and interval unless forced values
 * are given. It then asks the current series, through HasDifferentData, whether anything changed.
 * Only on a change is a fresh series built through CreateNewChartSeries and assigned, so
 * SetProperty raises a change notification. Subclasses can change the series type by overriding
 * the parameterless CreateNewChartSeries.
 */
using Prism.Commands;
using Prism.Mvvm;
using CybeTra.Core.Common;
using CybeTra.Core.Common.VisualStates.DetailedCharts;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Models.Charts;

public class Chart : BindableBase, IChart
{
    private DataAvailability dataAvailability;
    private IChartSeries? primarySeries;
    private IChartSeries? secondarySeries;
    private IChartSeries? tertiarySeries;

    private
     DelegateCommand<double?>? selectedDataPointCommand;

    public DataAvailability DataAvailability
    {
        get => dataAvailability;
        set => SetProperty(ref dataAvailability, value);
    }

    public virtual IChartSeries? PrimarySeries
    {
        get => primarySeries;
        set => SetProperty(ref primarySeries, value);
    }

    public virtual IChartSeries? SecondarySeries
    {
        get => secondarySeries;
        set => SetProperty(ref secondarySeries, value);
    }

    public IChartSeries? TertiarySeries
    {
        get => tertiarySeries;
        set => SetProperty(ref tertiarySeries, value);
    }

    public DelegateCommand<double?>? SelectedDataPointCommand
    {
        get => selectedDataPointCommand;
        set => SetProperty(ref selectedDataPointCommand, value);
    }

    // this is used by ALL charts to keep track of how many data points they have of current selections globally - eg. we need to 
    // disable this chart from being able to load any more in if we have already reached the limit (say 5) in a different chart
    public int TotalSelectedDataPoints { get; set; }

    /// <summary>
    /// Only the primary series accepts forced axis bounds, and each forced value replaces its
    /// computed counterpart on its own, so one bound can be forced while the other still comes from
    /// the data.
    /// </summary>
    public void PopulatePrimarySeries(List<IDataPoint> dataPoints, string units,
        double interval, IDiagnosticsService diagnosticsService = null,
        bool canSelectDataPoint = false, double? forcedMinAxisValue = null, double? forcedMaxAxisValue = null) =>
        PopulateSeries(SeriesToPopulate.Primary, dataPoints, units,
            interval, diagnosticsService, canSelectDataPoint,
            forcedMinAxisValue, forcedMaxAxisValue);

    /// <summary>
    /// Secondary and tertiary series take no forced bounds, so their axis range always comes from
    /// the data points and interval.
    /// </summary>
    public void PopulateSecondarySeries(List<IDataPoint> dataPoints, string units,
        double interval, IDiagnosticsService diagnosticsService = null,
        bool canSelectDataPoint = false) =>
        PopulateSeries(SeriesToPopulate.Secondary, dataPoints, units, interval, diagnosticsService,
            canSelectDataPoint);

    public void PopulateTertiarySeries(List<IDataPoint> dataPoints, string units,
        double interval, IDiagnosticsService diagnosticsService = null,
        bool canSelectDataPoint = false) =>
        PopulateSeries(SeriesToPopulate.Tertiary, dataPoints, units, interval,
            diagnosticsService, canSelectDataPoint);

    /// <summary>
    /// Factory hook that PopulateSeries reaches through the overload below; overriding it makes
    /// every populated series an instance of a ChartSeries subclass.
    /// </summary>
    protected virtual IChartSeries CreateNewChartSeries() => new ChartSeries();

    /// <summary>
    /// The default of true for canSelectDataPoint does not apply on the Populate path, which always
    /// passes its own value, false unless the caller asks otherwise.
    /// </summary>
    protected IChartSeries CreateNewChartSeries(List<IDataPoint> dataPoints, double? interval,
        string? units,
        double? minimumValue, double? maximumValue, bool canSelectDataPoint = true)
    {
        var chartSeries = CreateNewChartSeries();
        chartSeries.DataPoints = dataPoints;
        chartSeries.Interval = interval;
        chartSeries.Units = units;
        chartSeries.MinimumValue = minimumValue;
        chartSeries.MaximumValue = maximumValue;
        chartSeries.CanSelectDataPoint = canSelectDataPoint;
        return chartSeries;
    }

    private void PopulateSeries(SeriesToPopulate seriesToPopulate, List<IDataPoint> dataPoints,
        string? units, double interval, IDiagnosticsService diagnosticsService = null,
        bool canSelectDataPoint = false, double? forcedMinAxisValue = null,
        double? forcedMaxAxisValue = null)
    {
        // A forced bound wins through ??; otherwise the extremes come from the data points, with
        // the interval handed to GetMinValue and GetMaxValue.
        double? minimumValue = forcedMinAxisValue ?? dataPoints.GetMinValue(interval);
        double? maximumValue = forcedMaxAxisValue ?? dataPoints.GetMaxValue(interval);
        // Any value other than Primary or Secondary falls to the default branch and targets the
        // tertiary series.
        switch (seriesToPopulate)
        {
            case SeriesToPopulate.Primary:
            {
                // HasDifferentData receives only the data points, so when the points are
                // unchanged, new units, interval or axis bounds are not applied either. The check
                // runs on the current series, which is still null before the first populate.
                if (PrimarySeries.HasDifferentData(dataPoints, diagnosticsService))
                    PrimarySeries = CreateNewChartSeries(dataPoints, interval, units,
                        minimumValue, maximumValue, canSelectDataPoint);
                break;
            }
            case SeriesToPopulate.Secondary:
            {
                if (SecondarySeries.HasDifferentData(dataPoints, diagnosticsService))
                    SecondarySeries = CreateNewChartSeries(dataPoints, interval, units,
                        minimumValue, maximumValue, canSelectDataPoint);
                break;
            }
            default:
                if (TertiarySeries.HasDifferentData(dataPoints, diagnosticsService))
                    TertiarySeries = CreateNewChartSeries(dataPoints, interval, units,
                        minimumValue, maximumValue, canSelectDataPoint);
                break;
        }
    }
}
