/*
 * Generic single-condition chart view that styles hourly line series and daily column series for
 * the phenomena type of the bound SingleConditionChartViewModel. Every binding context change, and
 * every LoadedData notification (run on the main thread), calls UpdateUI. UpdateUI rebuilds the
 * tooltip and trackball templates, loads the wind label template, and then applies color, dashes
 * and wind labels to whichever series a subclass supplies. Series properties are null unless
 * overridden, and the setup of a null series is skipped.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Charts;
using Microsoft.Maui.Graphics;
using CybeTra.Core.Common;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.ViewModels.GrowingConditions;
using CybeTra.Common.Utilities;
using CybeTra.Resources;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.ContentViews.Charts;

public class BaseSingleConditionChart<TChart> : BaseDayChart where TChart : class, IChart, new()
{
    private DataTemplate tooltipTemplate;
    private DataTemplate trackballLabelTemplate;
    private DataTemplate windDataMarker;

    /// <summary>
    /// The cast throws if the style resource is missing or is not a Style.
    /// </summary>
    public BaseSingleConditionChart()
    {
        Style = (Style)ResourceDictionaries.StyleResourcesDictionary[
            "BaseSingleConditionChartStyle"];
    }

    /// <summary>
    /// Feeds the base class's selected-point filter, so only points from this view model's chart
    /// pass it.
    /// </summary>
    protected override IChart ChartModel => ViewModel?.Chart;
    /// <summary>
    /// Both dash overrides read different dimension keys from the base ones on every access.
    /// </summary>
    protected override double ChartDashStrokeSpacing =>
        (double)ResourceDictionaries.DimensionsResourcesDictionary[
            "OneEightyDayChartDashStrokeSpacing"]!;

    protected override double ChartDashStrokeWidth =>
        (double)ResourceDictionaries.DimensionsResourcesDictionary[
            "OneEightyDayChartDashStrokeWidth"]!;
    protected virtual SfCartesianChart SingleConditionChart { get; }

    protected virtual LineSeries HourlyPredictionsSeries { get; }

    protected virtual LineSeries HourlyActualsSeries { get; }

    protected virtual ColumnSeries DailyPredictionsSeries { get; }

    protected virtual ColumnSeries DailyActualsSeries { get; }

    protected Color SeriesColor => GetSeriesColor(ViewModel?.PhenomenaType);

    protected SingleConditionChartViewModel ViewModel =>
        BindingContext as SingleConditionChartViewModel;
    /// <summary>
    /// A new two-element array is built on each read, with spacing first and width second.
    /// </summary>
    private double[] StrokeDashes => [ChartDashStrokeSpacing, ChartDashStrokeWidth];

    /// <summary>
    /// The templates and the wind marker are created before the series setup that references them;
    /// the whole sequence reruns on every UpdateUI.
    /// </summary>
    protected void InitializeChart()
    {
        EnsureInitializeTooltipTemplate();
        EnsureInitializeTrackballLabelTemplate();
        EnsureInitializeWindDataMarker();
        InitializeHourlyPredictionsSeries();
        InitializeHourlyActualsSeries();
        InitializeDailyPredictionsSeries();
        InitializeDailyActualsSeries();
        InitializeTimeIndicatorAnnotation();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        UpdateUI();
    }

    protected override void LoadedDataHandler()
    {
        base.LoadedDataHandler();
        // No update happens if either the view model or its device service is null; UI objects are
        // changed only inside the main-thread callback.
        ViewModel?.DeviceService?.BeginInvokeOnMainThreadAsync(() =>
        {
            UpdateUI();
            return Task.CompletedTask;
        });
    }

    protected override void InitializeTimeIndicatorAnnotation()
    {
        base.InitializeTimeIndicatorAnnotation();
    }

    private void EnsureInitializeTooltipTemplate()
    {
        // A new template is built on each call; its lambda reads SeriesColor when the template
        // creates content, using the view model bound at that moment.
        tooltipTemplate = new DataTemplate(() => new ViewCell
        {
            View = new ChartDataPointTooltip
            {
                SeriesColor = SeriesColor,
                DateFormat = "d MMM"
            }
        });
    }

    private void EnsureInitializeTrackballLabelTemplate()
    {
        // Without a view model the trackball falls back to the enum's default phenomena type.
        trackballLabelTemplate = new DataTemplate(() => new ViewCell
        {
            View = new DaySummaryChartTrackballView
            {
                ForegroundColor = SeriesColor,
                DateFormat = "d MMM h tt",
                PhenomenaType = ViewModel?.PhenomenaType ?? default
            }
        });
    }

    private void EnsureInitializeWindDataMarker()
    {
        // Only wind charts load the marker, and once loaded it is kept even if the view model
        // later changes type.
        if (ViewModel?.PhenomenaType != PhenomenaType.Wind)
            return;

        if (windDataMarker != null)
            return;

        // Using static resource instead.
        windDataMarker = new DataTemplate();
        // The cast throws if the resource is not a DataTemplate.
        windDataMarker = (DataTemplate)ResourceDictionaries.StyleResourcesDictionary[
            "SingleConditionWindDirectionDataLabelTemplate"];
    }

    private void InitializeHourlyActualsSeries()
    {
        if (HourlyActualsSeries != null)
        {
            // The palette is derived from SeriesColor, so it follows the current phenomena type.
            HourlyActualsSeries.PaletteBrushes = ColorUtilities.ColorToPalette(SeriesColor);

            // Wind readings get data labels drawn outside the points with the wind template.
            if (ViewModel?.PhenomenaType == PhenomenaType.Wind)
            {
                HourlyActualsSeries.ShowDataLabels = true;
                HourlyActualsSeries.LabelTemplate = windDataMarker;
                HourlyActualsSeries.DataLabelSettings = new CartesianDataLabelSettings
                {
                    LabelPlacement = DataLabelPlacement.Outer
                };
            }
        }
    }

    private void InitializeHourlyPredictionsSeries()
    {
        if (HourlyPredictionsSeries != null)
        {
            HourlyPredictionsSeries.PaletteBrushes = ColorUtilities.ColorToPalette(SeriesColor);
            // Only the hourly predictions line is dashed; the actuals line keeps its default
            // stroke.
            HourlyPredictionsSeries.StrokeDashArray = StrokeDashes;

            if (ViewModel?.PhenomenaType == PhenomenaType.Wind)
            {
                HourlyPredictionsSeries.ShowDataLabels = true;
                HourlyPredictionsSeries.LabelTemplate = windDataMarker;
                HourlyPredictionsSeries.DataLabelSettings = new CartesianDataLabelSettings
                {
                    LabelPlacement = DataLabelPlacement.Outer
                };
            }
        }
    }

    private void InitializeDailyPredictionsSeries()
    {
        if (DailyPredictionsSeries != null)
        {
            DailyPredictionsSeries.PaletteBrushes = ColorUtilities.ColorToPalette(SeriesColor);
            // Both daily series share the same tooltip template.
            DailyPredictionsSeries.TooltipTemplate = tooltipTemplate;
        }
    }

    private void InitializeDailyActualsSeries()
    {
        if (DailyActualsSeries != null)
        {
            DailyActualsSeries.PaletteBrushes = ColorUtilities.ColorToPalette(SeriesColor);
            DailyActualsSeries.TooltipTemplate = tooltipTemplate;
        }
    }

    private void EnsureInitializeThresholdIndicatorAnnotations()
    {
        _ = SingleConditionChart;
    }

    private void UpdateThresholds()
    {
        EnsureInitializeThresholdIndicatorAnnotations();
    }

    private void UpdateUI()
    {
        InitializeChart();
        UpdateThresholds();
    }

    /// <summary>
    /// Temperature, Rain and WaterBalance map to their own colors; null and every other type, such
    /// as Wind, get PumpkinOrange.
    /// </summary>
    private Color GetSeriesColor(PhenomenaType? phenomenaType)
    {
        if (phenomenaType == null)
        {
            return ResourceDictionaries.Colors.PumpkinOrange;
        }

        if (phenomenaType is PhenomenaType.Temperature)
        {
            return ResourceDictionaries.Colors.TemperatureSeriesColor;
        }

        if (phenomenaType is PhenomenaType.Rain)
        {
            return ResourceDictionaries.Colors.RainSeriesColor;
        }

        if (phenomenaType is PhenomenaType.WaterBalance)
        {
            return ResourceDictionaries.Colors.WaterBalanceSeriesColor;
        }

        return ResourceDictionaries.Colors.PumpkinOrange;
    }
}
