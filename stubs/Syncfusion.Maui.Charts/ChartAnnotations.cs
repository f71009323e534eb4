// Stand-in for Syncfusion.Maui.Charts (annotations): a horizontal line at a Y value, kept for a host to show.
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Charts;

/// <summary>Base of the chart annotations.</summary>
public abstract class ChartAnnotation : Element
{
}

/// <summary>A horizontal line across the chart at <see cref="Y1"/>.</summary>
public class HorizontalLineAnnotation : ChartAnnotation
{
    public static readonly BindableProperty Y1Property = BindableProperty.Create(
        nameof(Y1), typeof(double), typeof(HorizontalLineAnnotation), 0d);

    public static readonly BindableProperty StrokeProperty = BindableProperty.Create(
        nameof(Stroke), typeof(Brush), typeof(HorizontalLineAnnotation));

    public static readonly BindableProperty StrokeDashArrayProperty = BindableProperty.Create(
        nameof(StrokeDashArray), typeof(DoubleCollection), typeof(HorizontalLineAnnotation));

    public double Y1
    {
        get => (double)GetValue(Y1Property);
        set => SetValue(Y1Property, value);
    }

    public Brush Stroke
    {
        get => (Brush)GetValue(StrokeProperty);
        set => SetValue(StrokeProperty, value);
    }

    public DoubleCollection StrokeDashArray
    {
        get => (DoubleCollection)GetValue(StrokeDashArrayProperty);
        set => SetValue(StrokeDashArrayProperty, value);
    }
}
