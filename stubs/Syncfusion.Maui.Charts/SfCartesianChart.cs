// Stand-in for Syncfusion.Maui.Charts (SfCartesianChart): keeps axes, series, behaviours and annotations; draws nothing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Charts;

/// <summary>A cartesian chart: the axes, series, behaviours and annotations it is given, as logical children
/// (so they share its binding context). Series written directly inside the chart go to <see cref="Series"/>.</summary>
[ContentProperty(nameof(Series))]
public class SfCartesianChart : View
{
    public static readonly BindableProperty TooltipBehaviorProperty = BindableProperty.Create(
        nameof(TooltipBehavior), typeof(ChartTooltipBehavior), typeof(SfCartesianChart), null, propertyChanged: OnChildChanged);

    public static readonly BindableProperty ZoomPanBehaviorProperty = BindableProperty.Create(
        nameof(ZoomPanBehavior), typeof(ChartZoomPanBehavior), typeof(SfCartesianChart), null, propertyChanged: OnChildChanged);

    public static readonly BindableProperty TrackballBehaviorProperty = BindableProperty.Create(
        nameof(TrackballBehavior), typeof(ChartTrackballBehavior), typeof(SfCartesianChart), null, propertyChanged: OnChildChanged);

    public static readonly BindableProperty PlotAreaBackgroundViewProperty = BindableProperty.Create(
        nameof(PlotAreaBackgroundView), typeof(View), typeof(SfCartesianChart), null, propertyChanged: OnChildChanged);

    public static readonly BindableProperty EnableSideBySideSeriesPlacementProperty = BindableProperty.Create(
        nameof(EnableSideBySideSeriesPlacement), typeof(bool), typeof(SfCartesianChart), true);

    public SfCartesianChart()
    {
        XAxes = new ObservableCollection<ChartAxis>();
        YAxes = new ObservableCollection<ChartAxis>();
        Series = new ObservableCollection<ChartSeries>();
        Annotations = new ObservableCollection<ChartAnnotation>();
        XAxes.CollectionChanged += OnChildrenChanged;
        YAxes.CollectionChanged += OnChildrenChanged;
        Series.CollectionChanged += OnChildrenChanged;
        Annotations.CollectionChanged += OnChildrenChanged;
    }

    /// <summary>Raised by <see cref="ShowTrackball"/> with the data items under the trackball.</summary>
    public event EventHandler<TrackballEventArgs> TrackballCreated;

    public ObservableCollection<ChartAxis> XAxes { get; }

    public ObservableCollection<ChartAxis> YAxes { get; }

    public ObservableCollection<ChartSeries> Series { get; }

    public ObservableCollection<ChartAnnotation> Annotations { get; }

    public ChartTooltipBehavior TooltipBehavior
    {
        get => (ChartTooltipBehavior)GetValue(TooltipBehaviorProperty);
        set => SetValue(TooltipBehaviorProperty, value);
    }

    public ChartZoomPanBehavior ZoomPanBehavior
    {
        get => (ChartZoomPanBehavior)GetValue(ZoomPanBehaviorProperty);
        set => SetValue(ZoomPanBehaviorProperty, value);
    }

    public ChartTrackballBehavior TrackballBehavior
    {
        get => (ChartTrackballBehavior)GetValue(TrackballBehaviorProperty);
        set => SetValue(TrackballBehaviorProperty, value);
    }

    public View PlotAreaBackgroundView
    {
        get => (View)GetValue(PlotAreaBackgroundViewProperty);
        set => SetValue(PlotAreaBackgroundViewProperty, value);
    }

    public bool EnableSideBySideSeriesPlacement
    {
        get => (bool)GetValue(EnableSideBySideSeriesPlacementProperty);
        set => SetValue(EnableSideBySideSeriesPlacementProperty, value);
    }

    /// <summary>Puts the trackball on the data point at <paramref name="index"/> of every visible series that
    /// shows a trackball label and raises <see cref="TrackballCreated"/> with those points.</summary>
    public void ShowTrackball(int index)
    {
        var points = new List<TrackballPointInfo>();
        foreach (var series in Series)
        {
            if (!series.IsVisible || (series is LineSeries line && !line.ShowTrackballLabel))
                continue;
            var items = series.GetDataItems();
            if (index >= 0 && index < items.Count)
                points.Add(new TrackballPointInfo(series, items[index]));
        }

        TrackballCreated?.Invoke(this, new TrackballEventArgs(points));
    }

    /// <summary>Recomputes the range of each axis from the data of the visible series that use it and
    /// reports changed ranges through the axis' ActualRangeChanged.</summary>
    public void UpdateAxisRanges()
    {
        for (var i = 0; i < XAxes.Count; i++)
            XAxes[i].UpdateRange(Series.OfType<CartesianSeries>().Where(s => s.IsVisible).SelectMany(s => s.GetXValues()));

        for (var i = 0; i < YAxes.Count; i++)
        {
            var axis = YAxes[i];
            var first = i == 0;
            axis.UpdateRange(Series.OfType<CartesianSeries>()
                .Where(s => s.IsVisible && (string.IsNullOrEmpty(s.YAxisName) ? first : s.YAxisName == axis.Name))
                .SelectMany(s => s.GetYValues()));
        }
    }

    internal void OnSeriesDataChanged() => UpdateAxisRanges();

    private static void OnChildChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var chart = (SfCartesianChart)bindable;
        if (oldValue is Element oldElement)
            chart.RemoveLogicalChild(oldElement);
        if (newValue is Element newElement)
            chart.AddLogicalChild(newElement);
        if (newValue is ChartZoomPanBehavior zoom)
            zoom.Chart = chart;
    }

    private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            // The collection is already empty: drop the children that belonged to it.
            var remaining = XAxes.Cast<Element>().Concat(YAxes).Concat(Series).Concat(Annotations).ToHashSet();
            foreach (var child in LogicalChildren.Where(c => (c is ChartAxis || c is ChartSeries || c is ChartAnnotation) && !remaining.Contains(c)).ToList())
            {
                RemoveLogicalChild(child);
                if (child is ChartSeries removed)
                    removed.Chart = null;
            }
        }
        else
        {
            foreach (Element old in e.OldItems ?? Array.Empty<Element>())
            {
                RemoveLogicalChild(old);
                if (old is ChartSeries removed)
                    removed.Chart = null;
            }
            foreach (Element added in e.NewItems ?? Array.Empty<Element>())
            {
                AddLogicalChild(added);
                if (added is ChartSeries series)
                    series.Chart = this;
            }
        }

        if (sender == Series || sender == XAxes || sender == YAxes)
            UpdateAxisRanges();
    }
}
