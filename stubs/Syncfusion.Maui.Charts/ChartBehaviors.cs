// Stand-in for Syncfusion.Maui.Charts (tooltip, zoom/pan, trackball and selection behaviours): their settings, and zoom reset/selection as state.
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Charts;

/// <summary>Base of the chart behaviours.</summary>
public abstract class ChartBehavior : Element
{
}

/// <summary>Tooltips of the series that enable them.</summary>
public class ChartTooltipBehavior : ChartBehavior
{
    public static readonly BindableProperty DurationProperty = BindableProperty.Create(
        nameof(Duration), typeof(int), typeof(ChartTooltipBehavior), 2000);

    public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(
        nameof(Background), typeof(Brush), typeof(ChartTooltipBehavior));

    /// <summary>How long a tooltip stays, in milliseconds.</summary>
    public int Duration
    {
        get => (int)GetValue(DurationProperty);
        set => SetValue(DurationProperty, value);
    }

    public Brush Background
    {
        get => (Brush)GetValue(BackgroundProperty);
        set => SetValue(BackgroundProperty, value);
    }
}

/// <summary>Zooming and panning of the chart.</summary>
public class ChartZoomPanBehavior : ChartBehavior
{
    public static readonly BindableProperty ZoomModeProperty = BindableProperty.Create(
        nameof(ZoomMode), typeof(ZoomMode), typeof(ChartZoomPanBehavior), ZoomMode.XY);

    public static readonly BindableProperty MaximumZoomLevelProperty = BindableProperty.Create(
        nameof(MaximumZoomLevel), typeof(double), typeof(ChartZoomPanBehavior), double.NaN);

    public static readonly BindableProperty EnablePanningProperty = BindableProperty.Create(
        nameof(EnablePanning), typeof(bool), typeof(ChartZoomPanBehavior), true);

    public static readonly BindableProperty EnablePinchZoomingProperty = BindableProperty.Create(
        nameof(EnablePinchZooming), typeof(bool), typeof(ChartZoomPanBehavior), true);

    public static readonly BindableProperty EnableDoubleTapProperty = BindableProperty.Create(
        nameof(EnableDoubleTap), typeof(bool), typeof(ChartZoomPanBehavior), true);

    public static readonly BindableProperty EnableDirectionalZoomingProperty = BindableProperty.Create(
        nameof(EnableDirectionalZooming), typeof(bool), typeof(ChartZoomPanBehavior), false);

    public ZoomMode ZoomMode
    {
        get => (ZoomMode)GetValue(ZoomModeProperty);
        set => SetValue(ZoomModeProperty, value);
    }

    public double MaximumZoomLevel
    {
        get => (double)GetValue(MaximumZoomLevelProperty);
        set => SetValue(MaximumZoomLevelProperty, value);
    }

    public bool EnablePanning
    {
        get => (bool)GetValue(EnablePanningProperty);
        set => SetValue(EnablePanningProperty, value);
    }

    public bool EnablePinchZooming
    {
        get => (bool)GetValue(EnablePinchZoomingProperty);
        set => SetValue(EnablePinchZoomingProperty, value);
    }

    public bool EnableDoubleTap
    {
        get => (bool)GetValue(EnableDoubleTapProperty);
        set => SetValue(EnableDoubleTapProperty, value);
    }

    public bool EnableDirectionalZooming
    {
        get => (bool)GetValue(EnableDirectionalZoomingProperty);
        set => SetValue(EnableDirectionalZoomingProperty, value);
    }

    internal SfCartesianChart Chart { get; set; }

    /// <summary>Zooms out fully: every axis of the chart shows its whole data range again.</summary>
    public void Reset()
    {
        // This stub has no zooming, so Reset only copies each axis's data range back into its
        // shown range; the library resets the zoom factor and zoom position of every axis.
        if (Chart == null)
            return;
        foreach (var axis in Chart.XAxes.Concat(Chart.YAxes))
            axis.ResetVisibleRange();
    }
}

/// <summary>The trackball: a line and labels at the data points under the touch.</summary>
public class ChartTrackballBehavior : ChartBehavior
{
    public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(
        nameof(LabelStyle), typeof(ChartLabelStyle), typeof(ChartTrackballBehavior), null, propertyChanged: ChartElementHelper.OnChildChanged);

    public static readonly BindableProperty LineStyleProperty = BindableProperty.Create(
        nameof(LineStyle), typeof(ChartLineStyle), typeof(ChartTrackballBehavior), null, propertyChanged: ChartElementHelper.OnChildChanged);

    public ChartLabelStyle LabelStyle
    {
        get => (ChartLabelStyle)GetValue(LabelStyleProperty);
        set => SetValue(LabelStyleProperty, value);
    }

    public ChartLineStyle LineStyle
    {
        get => (ChartLineStyle)GetValue(LineStyleProperty);
        set => SetValue(LineStyleProperty, value);
    }
}

/// <summary>Selection of a series' data points.</summary>
public class DataPointSelectionBehavior : ChartBehavior
{
    public static readonly BindableProperty SelectionBrushProperty = BindableProperty.Create(
        nameof(SelectionBrush), typeof(Brush), typeof(DataPointSelectionBehavior));

    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
        nameof(SelectedIndex), typeof(int), typeof(DataPointSelectionBehavior), -1, BindingMode.TwoWay, propertyChanged: OnSelectedIndexChanged);

    /// <summary>Raised when the selected data point changes.</summary>
    public event EventHandler<ChartSelectionChangedEventArgs> SelectionChanged;

    public Brush SelectionBrush
    {
        get => (Brush)GetValue(SelectionBrushProperty);
        set => SetValue(SelectionBrushProperty, value);
    }

    /// <summary>Index of the selected data point; -1 when none.</summary>
    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    /// <summary>
    /// This stub has no touch input, so only setting SelectedIndex raises SelectionChanged; the
    /// library also selects a data point when it is tapped.
    /// </summary>
    private static void OnSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var behavior = (DataPointSelectionBehavior)bindable;
        var oldIndex = (int)oldValue;
        var newIndex = (int)newValue;
        behavior.SelectionChanged?.Invoke(behavior, new ChartSelectionChangedEventArgs(
            newIndex < 0 ? new List<int>() : new List<int> { newIndex },
            oldIndex < 0 ? new List<int>() : new List<int> { oldIndex }));
    }
}
