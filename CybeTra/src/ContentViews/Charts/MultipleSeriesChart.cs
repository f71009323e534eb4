/*
 * Keeps a chart's Series list in step with an ObservableCollection of INamedChartSeries view
 * models given as ItemsSource. When ItemsSource changes, the old collection is unsubscribed and
 * the chart cleared; then every existing item is added on the main thread, and later Add, Remove
 * and Reset events are handled. Each added item becomes a series built from the predictions
 * template (dashed) or the regular template, and gets a color, a tooltip template and the view
 * model as its binding context. Colors are popped from a stack and remembered per
 * SeriesIdentifier, so the same identifier keeps its brush.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using CybeTra.Controls;
using CybeTra.Core.Common;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Resources;
using Syncfusion.Maui.Charts;
using ChartSeries = Syncfusion.Maui.Charts.ChartSeries;

namespace CybeTra.ContentViews.Charts;

public class MultipleSeriesChart : BaseSfChart
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(object), typeof(MultipleSeriesChart));

    public static readonly BindableProperty PredictionsSeriesTemplateProperty = BindableProperty.Create("PredictionsSeriesTemplate", typeof(DataTemplate), typeof(MultipleSeriesChart));

    /// <summary>
    /// Changing this rebuilds only the color stack; brushes already remembered per identifier stay
    /// in use for those identifiers.
    /// </summary>
    public static readonly BindableProperty SeriesColorsProperty = BindableProperty.Create("SeriesColors", typeof(Color[]), typeof(MultipleSeriesChart), null, BindingMode.OneWay, null, SeriesColorsPropertyChangedHandler);

    public static readonly BindableProperty SeriesTemplateProperty = BindableProperty.Create("SeriesTemplate", typeof(DataTemplate), typeof(MultipleSeriesChart));

    public static readonly BindableProperty SeriesTooltipDateFormatParameterConverterProperty = BindableProperty.Create("SeriesTooltipDateFormatParameterConverter", typeof(IValueConverter), typeof(MultipleSeriesChart));

    public static readonly BindableProperty SeriesTooltipDateFormatProperty = BindableProperty.Create("SeriesTooltipDateFormat", typeof(string), typeof(MultipleSeriesChart), (object)"H:mm");

    /// <summary>
    /// Count of one, so only one collection change is processed at a time.
    /// </summary>
    private readonly SemaphoreSlim collectionChangedSemaphore = new SemaphoreSlim(1);

    /// <summary>
    /// Colors not yet given to any identifier; once it is empty, new identifiers get no Fill.
    /// </summary>
    private readonly Stack<Color> seriesColors = new Stack<Color>();

    /// <summary>
    /// Cleared only on a Reset, so an identifier that is removed and added again gets back its
    /// earlier brush.
    /// </summary>
    private readonly IDictionary<string, Brush> seriesColorsByNameDict = new Dictionary<string, Brush>();

    public object? ItemsSource
    {
        get { return GetValue(ItemsSourceProperty); }
        set { SetValue(ItemsSourceProperty, value); }
    }

    public DataTemplate? PredictionsSeriesTemplate
    {
        get { return (DataTemplate)GetValue(PredictionsSeriesTemplateProperty); }
        set { SetValue(PredictionsSeriesTemplateProperty, value); }
    }

    public Color[]? SeriesColors
    {
        get { return (Color[])GetValue(SeriesColorsProperty); }
        set { SetValue(SeriesColorsProperty, value); }
    }

    public DataTemplate? SeriesTemplate
    {
        get { return (DataTemplate)GetValue(SeriesTemplateProperty); }
        set { SetValue(SeriesTemplateProperty, value); }
    }

    public string SeriesTooltipDateFormat
    {
        get { return (string)GetValue(SeriesTooltipDateFormatProperty); }
        set { SetValue(SeriesTooltipDateFormatProperty, value); }
    }

    public IValueConverter? SeriesTooltipDateFormatParameterConverter
    {
        get { return (IValueConverter)GetValue(SeriesTooltipDateFormatParameterConverterProperty); }
        set { SetValue(SeriesTooltipDateFormatParameterConverterProperty, value); }
    }

    private double ChartDashStrokeSpacing => (double)ResourceDictionaries.DimensionsResourcesDictionary["ChartDashStrokeSpacing"];

    private double ChartDashStrokeWidth => (double)ResourceDictionaries.DimensionsResourcesDictionary["ChartDashStrokeWidth"];

    public MultipleSeriesChart()
    {
        CreateColorResourcesDictionary();
    }

    protected override void OnPropertyChanging(string propertyName = null)
    {
        base.OnPropertyChanging(propertyName);
        // OnPropertyChanging runs before the new value is stored, so ItemsSource still returns the
        // outgoing collection here.
        if (propertyName == "ItemsSource" && ItemsSource is ObservableCollection<INamedChartSeries> oldCollection)
        {
            oldCollection.CollectionChanged -= OnSeriesCollectionChanged;
            base.Series.Clear();
        }
    }

    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        // Any ItemsSource that is not an ObservableCollection of INamedChartSeries is ignored and
        // produces no series.
        if (!(propertyName == "ItemsSource") || !(ItemsSource is ObservableCollection<INamedChartSeries> seriesCollection))
        {
            return;
        }
        // The posted work is not awaited, so the CollectionChanged handler below is attached
        // before the existing items are added.
        Utilities.BeginInvokeOnMainThreadAsync(delegate
        {
            for (int i = 0; i < seriesCollection.Count; i++)
            {
                // Passing the loop index keeps series order equal to collection order.
                HandleCollectionAddAction(seriesCollection[i], i);
            }
            return Task.CompletedTask;
        });
        seriesCollection.CollectionChanged += OnSeriesCollectionChanged;
    }

    private static void SeriesColorsPropertyChangedHandler(BindableObject bindable, object oldValue, object newValue)
    {
        (bindable as MultipleSeriesChart)?.CreateColorResourcesDictionary();
    }

    private void CreateColorResourcesDictionary()
    {
        // Defaults are reversed before pushing so pops return them in their listed order: [A,B,C]
        // becomes [C,B,A], pushed, and A pops first. A supplied SeriesColors array is not
        // reversed, so [A,B,C] pops C first.
        Color[] source = SeriesColors ?? ResourceDictionaries.Colors.DefaultMultipleSeriesChartColors.Reverse().ToArray();
        seriesColors.Clear();
        foreach (Color item in source)
        {
            seriesColors.Push(item);
        }
    }

    private void HandleCollectionAddAction(NotifyCollectionChangedEventArgs e)
    {
        // Only the first new item is used, placed at NewStartingIndex.
        if (e.NewItems.Count != 0 && e.NewItems[0] is INamedChartSeries viewModel)
        {
            HandleCollectionAddAction(viewModel, e.NewStartingIndex);
        }
    }

    private void HandleCollectionAddAction(INamedChartSeries viewModel, int index)
    {
        ChartSeries chartSeries;
        // Prediction items get a dash pattern and a color only when their template yields a
        // LineSeries; another ChartSeries type is still added, undashed and uncolored.
        if (viewModel is NamedPredictionsChartSeries predictionsChartSeries)
        {
            chartSeries = PredictionsSeriesTemplate?.CreateContent() as ChartSeries;
            if (chartSeries is LineSeries lineSeries)
            {
                lineSeries.StrokeDashArray = new DoubleCollection { ChartDashStrokeWidth, ChartDashStrokeSpacing };
                RetrieveAndAssignSeriesColor(predictionsChartSeries, lineSeries);
            }
        }
        else
        {
            chartSeries = SeriesTemplate?.CreateContent() as ChartSeries;
            // With no regular template, or one that does not create a ChartSeries, the item gets
            // no series.
            if (chartSeries == null)
            {
                return;
            }
            RetrieveAndAssignSeriesColor(viewModel, chartSeries);
        }
        if (chartSeries != null)
        {
            // The template reads the date format and converter each time a tooltip is created, so
            // later changes to those properties affect new tooltips. The converter turns the
            // tooltip context's DateTime into the format parameters.
            DataTemplate tooltipTemplate = (chartSeries.TooltipTemplate = new DataTemplate(delegate
            {
                ChartDataPointTooltip chartDataPointTooltip = new ChartDataPointTooltip();
                if (SeriesTooltipDateFormat != null)
                {
                    chartDataPointTooltip.DateFormat = SeriesTooltipDateFormat;
                    if (SeriesTooltipDateFormatParameterConverter != null)
                    {
                        chartDataPointTooltip.SetBinding(ChartDataPointTooltip.DateFormatParametersProperty, "DateTime", BindingMode.OneWay, SeriesTooltipDateFormatParameterConverter);
                    }
                }
                return chartDataPointTooltip;
            }));
            // Clamps the position so an index past the end appends: index 5 with 3 series inserts
            // at 3.
            base.Series.Insert(Math.Min(index, base.Series.Count), chartSeries);
            chartSeries.BindingContext = viewModel;
        }
    }

    /// <summary>
    /// startingIndex serves only as a guard; series are found by matching BindingContext, not by
    /// position.
    /// </summary>
    private void HandleCollectionRemoveAction(System.Collections.IList list, int startingIndex)
    {
        if (list == null || list.Count == 0 || startingIndex < 0)
        {
            return;
        }
        foreach (INamedChartSeries seriesBindingContext in list.OfType<INamedChartSeries>())
        {
            // Only the first series bound to each removed view model is removed.
            ChartSeries chartSeries = base.Series.FirstOrDefault(delegate (ChartSeries s)
            {
                object bindingContext = s.BindingContext;
                return (bindingContext != null && bindingContext.Equals(seriesBindingContext)) ? true : false;
            });
            if (chartSeries != null)
            {
                base.Series.Remove(chartSeries);
            }
        }
    }

    private async void OnSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        try
        {
            // A timeout of -1 waits without limit, so this returns only after the semaphore is
            // taken.
            if (!(await collectionChangedSemaphore.WaitAsync(-1)))
            {
                return;
            }
            await Utilities.BeginInvokeOnMainThreadAsync(delegate
            {
                // Replace and Move actions change nothing in the chart.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        if (e.NewItems != null && e.NewItems.Count > 0)
                        {
                            HandleCollectionAddAction(e);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        if (e.OldItems != null && e.OldItems.Count > 0)
                        {
                            HandleCollectionRemoveAction(e.OldItems, e.OldStartingIndex);
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Forgetting remembered brushes and refilling the stack makes color
                        // assignment start again from the first color.
                        seriesColorsByNameDict.Clear();
                        base.Series.Clear();
                        CreateColorResourcesDictionary();
                        break;
                }
                return Task.CompletedTask;
            });
        }
        finally
        {
            // Runs even if the main-thread work throws, so later events are not blocked.
            collectionChangedSemaphore.Release(1);
        }
    }

    private void RetrieveAndAssignSeriesColor(INamedChartSeries chartSeries, ChartSeries series)
    {
        // A known identifier reuses its stored brush and consumes no color from the stack.
        if (seriesColorsByNameDict.TryGetValue(chartSeries.SeriesIdentifier, out var value))
        {
            series.Fill = value;
        }
        else if (seriesColors.Any())
        {
            // The stored value is the resulting Fill brush, which later series with this
            // identifier share.
            series.Fill = seriesColors.Pop();
            seriesColorsByNameDict[chartSeries.SeriesIdentifier] = series.Fill;
        }
    }
}
