// Stand-in for Syncfusion.Maui.Charts (chart series): each series keeps its bound data points and settings; draws nothing.
using System.Collections;
using System.Collections.Specialized;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Charts;

/// <summary>A chart series: the data (ItemsSource) and how it is shown.</summary>
public abstract class ChartSeries : Element
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource), typeof(object), typeof(ChartSeries), null, propertyChanged: OnItemsSourceChanged);

    public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(
        nameof(IsVisible), typeof(bool), typeof(ChartSeries), true, propertyChanged: (b, o, n) => ((ChartSeries)b).Chart?.OnSeriesDataChanged());

    public static readonly BindableProperty OpacityProperty = BindableProperty.Create(
        nameof(Opacity), typeof(double), typeof(ChartSeries), 1d);

    public static readonly BindableProperty EnableTooltipProperty = BindableProperty.Create(
        nameof(EnableTooltip), typeof(bool), typeof(ChartSeries), false);

    public static readonly BindableProperty ShowDataLabelsProperty = BindableProperty.Create(
        nameof(ShowDataLabels), typeof(bool), typeof(ChartSeries), false);

    public static readonly BindableProperty TooltipTemplateProperty = BindableProperty.Create(
        nameof(TooltipTemplate), typeof(DataTemplate), typeof(ChartSeries));

    public static readonly BindableProperty PaletteBrushesProperty = BindableProperty.Create(
        nameof(PaletteBrushes), typeof(IList<Brush>), typeof(ChartSeries));

    public static readonly BindableProperty FillProperty = BindableProperty.Create(
        nameof(Fill), typeof(Brush), typeof(ChartSeries));

    public object ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public bool IsVisible
    {
        get => (bool)GetValue(IsVisibleProperty);
        set => SetValue(IsVisibleProperty, value);
    }

    public double Opacity
    {
        get => (double)GetValue(OpacityProperty);
        set => SetValue(OpacityProperty, value);
    }

    public bool EnableTooltip
    {
        get => (bool)GetValue(EnableTooltipProperty);
        set => SetValue(EnableTooltipProperty, value);
    }

    public bool ShowDataLabels
    {
        get => (bool)GetValue(ShowDataLabelsProperty);
        set => SetValue(ShowDataLabelsProperty, value);
    }

    public DataTemplate TooltipTemplate
    {
        get => (DataTemplate)GetValue(TooltipTemplateProperty);
        set => SetValue(TooltipTemplateProperty, value);
    }

    public IList<Brush> PaletteBrushes
    {
        get => (IList<Brush>)GetValue(PaletteBrushesProperty);
        set => SetValue(PaletteBrushesProperty, value);
    }

    public Brush Fill
    {
        get => (Brush)GetValue(FillProperty);
        set => SetValue(FillProperty, value);
    }

    /// <summary>The chart the series was added to.</summary>
    public SfCartesianChart Chart { get; internal set; }

    /// <summary>The data points of ItemsSource, in order.</summary>
    public IList<object> GetDataItems() =>
        ItemsSource is IEnumerable items ? items.Cast<object>().ToList() : new List<object>();

    /// <summary>Reads the value at a property path (dots allowed) of a data item; null if missing.</summary>
    public static object GetValueAtPath(object item, string path)
    {
        if (item == null || string.IsNullOrEmpty(path))
            return null;
        foreach (var name in path.Split('.'))
        {
            var property = item?.GetType().GetProperty(name);
            if (property == null)
                return null;
            item = property.GetValue(item);
        }

        return item;
    }

    /// <summary>A value as a chart coordinate: numbers as they are, dates as OLE Automation dates.</summary>
    public static double? ToChartValue(object value) => value switch
    {
        null => null,
        DateTime dateTime => dateTime.ToOADate(),
        DateTimeOffset dateTimeOffset => dateTimeOffset.DateTime.ToOADate(),
        IConvertible convertible when value is not string => convertible.ToDouble(null),
        _ => null,
    };

    private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var series = (ChartSeries)bindable;
        if (oldValue is INotifyCollectionChanged oldCollection)
            oldCollection.CollectionChanged -= series.OnItemsCollectionChanged;
        if (newValue is INotifyCollectionChanged newCollection)
            newCollection.CollectionChanged += series.OnItemsCollectionChanged;
        series.Chart?.OnSeriesDataChanged();
    }

    /// <summary>
    /// Only adding, removing or replacing items refreshes the chart; a change to a property of an
    /// existing item goes unseen here, and this stub has no ListenPropertyChange setting, which in
    /// the library makes such changes count.
    /// </summary>
    private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Chart?.OnSeriesDataChanged();
}

/// <summary>A series on X and Y axes: the paths of the X and Y values in each data point.</summary>
public abstract class CartesianSeries : ChartSeries
{
    public static readonly BindableProperty XBindingPathProperty = BindableProperty.Create(
        nameof(XBindingPath), typeof(string), typeof(CartesianSeries), null, propertyChanged: OnPathChanged);

    public static readonly BindableProperty YBindingPathProperty = BindableProperty.Create(
        nameof(YBindingPath), typeof(string), typeof(CartesianSeries), null, propertyChanged: OnPathChanged);

    public static readonly BindableProperty YAxisNameProperty = BindableProperty.Create(
        nameof(YAxisName), typeof(string), typeof(CartesianSeries), null, propertyChanged: OnPathChanged);

    public static readonly BindableProperty DataLabelSettingsProperty = BindableProperty.Create(
        nameof(DataLabelSettings), typeof(CartesianDataLabelSettings), typeof(CartesianSeries), null, propertyChanged: ChartElementHelper.OnChildChanged);

    public static readonly BindableProperty LabelTemplateProperty = BindableProperty.Create(
        nameof(LabelTemplate), typeof(DataTemplate), typeof(CartesianSeries));

    public string XBindingPath
    {
        get => (string)GetValue(XBindingPathProperty);
        set => SetValue(XBindingPathProperty, value);
    }

    public string YBindingPath
    {
        get => (string)GetValue(YBindingPathProperty);
        set => SetValue(YBindingPathProperty, value);
    }

    public string YAxisName
    {
        get => (string)GetValue(YAxisNameProperty);
        set => SetValue(YAxisNameProperty, value);
    }

    public CartesianDataLabelSettings DataLabelSettings
    {
        get => (CartesianDataLabelSettings)GetValue(DataLabelSettingsProperty);
        set => SetValue(DataLabelSettingsProperty, value);
    }

    public DataTemplate LabelTemplate
    {
        get => (DataTemplate)GetValue(LabelTemplateProperty);
        set => SetValue(LabelTemplateProperty, value);
    }

    /// <summary>The X value of each data point (dates as OLE Automation dates).</summary>
    public IEnumerable<double> GetXValues() => ValuesAt(XBindingPath);

    /// <summary>The Y values of each data point (both High and Low for range series).</summary>
    public virtual IEnumerable<double> GetYValues() => ValuesAt(YBindingPath);

    protected IEnumerable<double> ValuesAt(string path) =>
        GetDataItems().Select(item => ToChartValue(GetValueAtPath(item, path))).Where(v => v.HasValue).Select(v => v.Value);

    private static void OnPathChanged(BindableObject bindable, object oldValue, object newValue) =>
        ((ChartSeries)bindable).Chart?.OnSeriesDataChanged();
}

/// <summary>Columns from the X axis up to each Y value.</summary>
public class ColumnSeries : CartesianSeries
{
    public static readonly BindableProperty WidthProperty = BindableProperty.Create(
        nameof(Width), typeof(double), typeof(ColumnSeries), 0.8d);

    public static readonly BindableProperty SpacingProperty = BindableProperty.Create(
        nameof(Spacing), typeof(double), typeof(ColumnSeries), 0d);

    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
        nameof(CornerRadius), typeof(CornerRadius), typeof(ColumnSeries), default(CornerRadius));

    public static readonly BindableProperty SelectionBehaviorProperty = BindableProperty.Create(
        nameof(SelectionBehavior), typeof(DataPointSelectionBehavior), typeof(ColumnSeries), null, propertyChanged: ChartElementHelper.OnChildChanged);

    public double Width
    {
        get => (double)GetValue(WidthProperty);
        set => SetValue(WidthProperty, value);
    }

    public double Spacing
    {
        get => (double)GetValue(SpacingProperty);
        set => SetValue(SpacingProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public DataPointSelectionBehavior SelectionBehavior
    {
        get => (DataPointSelectionBehavior)GetValue(SelectionBehaviorProperty);
        set => SetValue(SelectionBehaviorProperty, value);
    }
}

/// <summary>Columns from each point's Low value to its High value.</summary>
public class RangeColumnSeries : CartesianSeries
{
    public static readonly BindableProperty HighProperty = BindableProperty.Create(
        nameof(High), typeof(string), typeof(RangeColumnSeries), null, propertyChanged: (b, o, n) => ((ChartSeries)b).Chart?.OnSeriesDataChanged());

    public static readonly BindableProperty LowProperty = BindableProperty.Create(
        nameof(Low), typeof(string), typeof(RangeColumnSeries), null, propertyChanged: (b, o, n) => ((ChartSeries)b).Chart?.OnSeriesDataChanged());

    public static readonly BindableProperty WidthProperty = BindableProperty.Create(
        nameof(Width), typeof(double), typeof(RangeColumnSeries), 0.8d);

    public static readonly BindableProperty SpacingProperty = BindableProperty.Create(
        nameof(Spacing), typeof(double), typeof(RangeColumnSeries), 0d);

    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
        nameof(CornerRadius), typeof(CornerRadius), typeof(RangeColumnSeries), default(CornerRadius));

    /// <summary>Path of the high value in each data point.</summary>
    public string High
    {
        get => (string)GetValue(HighProperty);
        set => SetValue(HighProperty, value);
    }

    /// <summary>Path of the low value in each data point.</summary>
    public string Low
    {
        get => (string)GetValue(LowProperty);
        set => SetValue(LowProperty, value);
    }

    public double Width
    {
        get => (double)GetValue(WidthProperty);
        set => SetValue(WidthProperty, value);
    }

    public double Spacing
    {
        get => (double)GetValue(SpacingProperty);
        set => SetValue(SpacingProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    /// <summary>
    /// The Y range of a range series comes from every High value followed by every Low value;
    /// YBindingPath is not read for it.
    /// </summary>
    public override IEnumerable<double> GetYValues() => ValuesAt(High).Concat(ValuesAt(Low));
}

/// <summary>Straight lines through the data points.</summary>
public class LineSeries : CartesianSeries
{
    public static readonly BindableProperty StrokeDashArrayProperty = BindableProperty.Create(
        nameof(StrokeDashArray), typeof(DoubleCollection), typeof(LineSeries));

    public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(
        nameof(StrokeWidth), typeof(double), typeof(LineSeries), 2d);

    public static readonly BindableProperty ShowMarkersProperty = BindableProperty.Create(
        nameof(ShowMarkers), typeof(bool), typeof(LineSeries), false);

    public static readonly BindableProperty MarkerSettingsProperty = BindableProperty.Create(
        nameof(MarkerSettings), typeof(ChartMarkerSettings), typeof(LineSeries), null, propertyChanged: ChartElementHelper.OnChildChanged);

    public static readonly BindableProperty ShowTrackballLabelProperty = BindableProperty.Create(
        nameof(ShowTrackballLabel), typeof(bool), typeof(LineSeries), true);

    public DoubleCollection StrokeDashArray
    {
        get => (DoubleCollection)GetValue(StrokeDashArrayProperty);
        set => SetValue(StrokeDashArrayProperty, value);
    }

    public double StrokeWidth
    {
        get => (double)GetValue(StrokeWidthProperty);
        set => SetValue(StrokeWidthProperty, value);
    }

    public bool ShowMarkers
    {
        get => (bool)GetValue(ShowMarkersProperty);
        set => SetValue(ShowMarkersProperty, value);
    }

    public ChartMarkerSettings MarkerSettings
    {
        get => (ChartMarkerSettings)GetValue(MarkerSettingsProperty);
        set => SetValue(MarkerSettingsProperty, value);
    }

    public bool ShowTrackballLabel
    {
        get => (bool)GetValue(ShowTrackballLabelProperty);
        set => SetValue(ShowTrackballLabelProperty, value);
    }
}

/// <summary>A smooth curve through the data points.</summary>
public class SplineSeries : CartesianSeries
{
}
