/*
 * Day-based chart view that supplies axis-label handlers, which reformat labels through
 * ChartHelpers using the translate service of the bound view model. On every binding context
 * change it disposes the previous subscriptions. When the new context is an
 * IBaseDayChartViewModel, it subscribes to LoadedData, forwarding to the virtual
 * LoadedDataHandler, and to SelectedOADate. When the context is a BaseChartPartialViewModel, it
 * adds one data trigger per phenomena stream id, which makes the view visible once the converter
 * reports that stream as available.
 */
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.PartialViewModels;
using CybeTra.Core.ViewModels.Interfaces;
using CybeTra.Core.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Charts;
using CybeTra.Core.Common;
using CybeTra.Core.Helpers;
using CybeTra.Resources;

namespace CybeTra.ContentViews.Charts;

public class BaseDayChart : BaseChart
{
    /// <summary>
    /// Looked up once per instance at field initialization; the `as` cast leaves it null if the
    /// resource is not an IValueConverter.
    /// </summary>
    private readonly IValueConverter availablePhenomenaStreamsConverter =
        ResourceDictionaries.ConvertersResourcesDictionary[
            "AvailablePhenomenaStreamsConverter"] as IValueConverter;

    private IDisposable loadedDataSubscription;
    private IDisposable selectedOADateSubscription;

    public string DayTimeFormat { get; } = "dd";

    protected virtual IList<string> ChartPhenomenaTypeIdStreams { get; }

    public void PrimaryAxisLabelCreatedHandler(object sender, ChartAxisLabelEventArgs e)
    {
        // The translate service passed on is null whenever the binding context does not implement
        // ITranslateAware.
        e.Label = ChartHelpers.FormatDailyChartLabel(e.Label,
            (BindingContext as ITranslateAware)?.TranslateService, DayTimeDateFormat);
    }

    public void PrimaryAxisWeekdayLabelCreatedHandler(object sender, ChartAxisLabelEventArgs e)
    {
        e.Label = ChartHelpers.FormatWeekdayChartLabel(e.Label,
            (BindingContext as ITranslateAware)?.TranslateService, DayTimeDateFormat);
    }

    public void SparkChartAxisLabelCreatedHandler(object sender, ChartAxisLabelEventArgs e)
    {
        // Only integer labels that are not multiples of 7 are blanked: "14" and "0" stay, "15"
        // becomes empty, and non-numeric labels are left untouched.
        if (int.TryParse(e.Label, out var day) && day % 7 != 0)
        {
            e.Label = string.Empty;
        }
    }

    public void PrimaryAxisHourlyLabelCreatedHandler(object sender, ChartAxisLabelEventArgs e)
    {
        e.Label = ChartHelpers.FormatHourlyChartLabel(e.Label,
            (BindingContext as ITranslateAware)?.TranslateService, DayTimeDateFormat);
    }

    public void SingleConditionAxisLabelCreatedHandler(object sender, ChartAxisLabelEventArgs e)
    {
        e.Label = ChartHelpers.FormatSingleConditionChartLabel(e.Label,
            (BindingContext as ITranslateAware)?.TranslateService, DayTimeDateFormat);
    }

    protected virtual void LoadedDataHandler()
    {
    }

    /// <summary>
    /// Subscribes on every binding-context change, after the previous view model's subscriptions
    /// are disposed.
    /// </summary>
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // Both calls are null-safe, so the first binding works, and the view model being replaced
        // no longer drives this view.
        loadedDataSubscription?.Dispose();
        selectedOADateSubscription?.Dispose();
        if (BindingContext is IBaseDayChartViewModel baseDayChartVM)
        {
            loadedDataSubscription = baseDayChartVM.LoadedData.Subscribe(_ => { LoadedDataHandler(); }, baseDayChartVM.DiagnosticsService);

            selectedOADateSubscription = baseDayChartVM.SelectedOADate.Subscribe(selectedOADataPoint =>
            {
                // Points selected on other charts are ignored; only points belonging to this
                // view's ChartModel get through.
                if (selectedOADataPoint.Chart == ChartModel)
                {
                    if (selectedOADataPoint.OADate.HasValue)
                    {
                        Utilities.BeginInvokeOnMainThreadAsync(() => Task.CompletedTask);
                    }
                }
            }, baseDayChartVM.DiagnosticsService);
        }

        if (BindingContext is BaseChartPartialViewModel baseChartDetailsVm)
        {
            InitializeChartDataTriggers(baseChartDetailsVm);
        }
    }

    private void InitializeChartDataTriggers(BaseChartPartialViewModel baseChartPartialViewModel)
    {
        // Returns when there are no stream ids, or when any trigger already exists, so triggers
        // are added only once even though this runs on every binding context change.
        if (ChartPhenomenaTypeIdStreams?.Any() != true || Triggers.Any())
        {
            return;
        }

        foreach (var availablePhenomenaStreamId in ChartPhenomenaTypeIdStreams)
        {
            // The binding path is built with nameof as
            // "BindingContext.AvailablePhenomenaStreamIds" relative to this view itself. Each
            // trigger passes its own stream id as the converter parameter and fires when the
            // converter returns true.
            Triggers.Add(new DataTrigger(GetType())
            {
                Binding = new Binding()
                {
                    Path = $"{nameof(BindingContext)}.{nameof(baseChartPartialViewModel.AvailablePhenomenaStreamIds)}",
                    Source = RelativeBindingSource.Self,
                    Mode = BindingMode.OneWay,
                    Converter = availablePhenomenaStreamsConverter,
                    ConverterParameter = availablePhenomenaStreamId
                },
                Value = true,
                Setters =
                {
                    new Setter()
                    {
                        // Triggers only ever set IsVisible to true; when none of them fires, the
                        // view keeps whatever IsVisible value it gets from elsewhere.
                        Property = IsVisibleProperty, Value = true
                    }
                }
            });
        }
    }
}
