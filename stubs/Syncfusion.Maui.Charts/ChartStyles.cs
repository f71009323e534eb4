// Stand-in for Syncfusion.Maui.Charts (label, line, tick, marker and data-label styles): plain values kept for a host to show.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Charts;

/// <summary>Text style of chart labels (trackball labels and the base of axis and data labels).</summary>
public class ChartLabelStyle : Element
{
    public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(
        nameof(Background), typeof(Brush), typeof(ChartLabelStyle));

    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
        nameof(CornerRadius), typeof(CornerRadius), typeof(ChartLabelStyle), default(CornerRadius));

    public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(
        nameof(FontFamily), typeof(string), typeof(ChartLabelStyle));

    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
        nameof(FontSize), typeof(double), typeof(ChartLabelStyle), 12d);

    public static readonly BindableProperty LabelFormatProperty = BindableProperty.Create(
        nameof(LabelFormat), typeof(string), typeof(ChartLabelStyle));

    public static readonly BindableProperty StrokeProperty = BindableProperty.Create(
        nameof(Stroke), typeof(Brush), typeof(ChartLabelStyle));

    public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(
        nameof(StrokeWidth), typeof(double), typeof(ChartLabelStyle), 0d);

    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
        nameof(TextColor), typeof(Color), typeof(ChartLabelStyle));

    public Brush Background
    {
        get => (Brush)GetValue(BackgroundProperty);
        set => SetValue(BackgroundProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public string FontFamily
    {
        get => (string)GetValue(FontFamilyProperty);
        set => SetValue(FontFamilyProperty, value);
    }

    public double FontSize
    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    public string LabelFormat
    {
        get => (string)GetValue(LabelFormatProperty);
        set => SetValue(LabelFormatProperty, value);
    }

    public Brush Stroke
    {
        get => (Brush)GetValue(StrokeProperty);
        set => SetValue(StrokeProperty, value);
    }

    public double StrokeWidth
    {
        get => (double)GetValue(StrokeWidthProperty);
        set => SetValue(StrokeWidthProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }
}

/// <summary>Text style of axis labels.</summary>
public class ChartAxisLabelStyle : ChartLabelStyle
{
    public static readonly BindableProperty LabelAlignmentProperty = BindableProperty.Create(
        nameof(LabelAlignment), typeof(ChartAxisLabelAlignment), typeof(ChartAxisLabelStyle), ChartAxisLabelAlignment.Center);

    public ChartAxisLabelAlignment LabelAlignment
    {
        get => (ChartAxisLabelAlignment)GetValue(LabelAlignmentProperty);
        set => SetValue(LabelAlignmentProperty, value);
    }
}

/// <summary>Text style of data labels.</summary>
public class ChartDataLabelStyle : ChartLabelStyle
{
}

/// <summary>Style of a line (axis line, grid line, trackball line).</summary>
public class ChartLineStyle : Element
{
    public static readonly BindableProperty StrokeProperty = BindableProperty.Create(
        nameof(Stroke), typeof(Brush), typeof(ChartLineStyle));

    public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(
        nameof(StrokeWidth), typeof(double), typeof(ChartLineStyle), 1d);

    public Brush Stroke
    {
        get => (Brush)GetValue(StrokeProperty);
        set => SetValue(StrokeProperty, value);
    }

    public double StrokeWidth
    {
        get => (double)GetValue(StrokeWidthProperty);
        set => SetValue(StrokeWidthProperty, value);
    }
}

/// <summary>Style of axis ticks: a line's stroke.</summary>
public class ChartAxisTickStyle : ChartLineStyle
{
}

/// <summary>Size of the markers on a line series' points.</summary>
public class ChartMarkerSettings : Element
{
    public static readonly BindableProperty WidthProperty = BindableProperty.Create(
        nameof(Width), typeof(double), typeof(ChartMarkerSettings), 4d);

    public static readonly BindableProperty HeightProperty = BindableProperty.Create(
        nameof(Height), typeof(double), typeof(ChartMarkerSettings), 4d);

    public double Width
    {
        get => (double)GetValue(WidthProperty);
        set => SetValue(WidthProperty, value);
    }

    public double Height
    {
        get => (double)GetValue(HeightProperty);
        set => SetValue(HeightProperty, value);
    }
}

/// <summary>Where and how the data labels of a cartesian series are shown.</summary>
public class CartesianDataLabelSettings : Element
{
    public static readonly BindableProperty LabelPlacementProperty = BindableProperty.Create(
        nameof(LabelPlacement), typeof(DataLabelPlacement), typeof(CartesianDataLabelSettings), DataLabelPlacement.Auto);

    public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(
        nameof(LabelStyle), typeof(ChartDataLabelStyle), typeof(CartesianDataLabelSettings), null, propertyChanged: ChartElementHelper.OnChildChanged);

    public DataLabelPlacement LabelPlacement
    {
        get => (DataLabelPlacement)GetValue(LabelPlacementProperty);
        set => SetValue(LabelPlacementProperty, value);
    }

    public ChartDataLabelStyle LabelStyle
    {
        get => (ChartDataLabelStyle)GetValue(LabelStyleProperty);
        set => SetValue(LabelStyleProperty, value);
    }
}
