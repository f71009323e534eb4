/*
 * Both labels are filled in code by UpdateText rather than bound. It reruns when the binding
 * context, DateFormat or PhenomenaType changes, so the format and type can arrive before or after
 * the point. Only the text colour is bound, and it binds to ForegroundColor on the view itself, so
 * one setting colours both lines.
 */
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using System.Globalization;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.GrowingConditions;

namespace CybeTra.ContentViews.Charts;

/// <summary>
/// Trackball label of a chart data point: the point's date in DateFormat and its value with units,
/// followed by the compass direction for wind, all in ForegroundColor.
/// </summary>
public class DaySummaryChartTrackballView : ContentView
{
    public static readonly BindableProperty ForegroundColorProperty = BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(DaySummaryChartTrackballView));

    public static readonly BindableProperty DateFormatProperty = BindableProperty.Create(
        nameof(DateFormat), typeof(string), typeof(DaySummaryChartTrackballView), propertyChanged: (bindable, _, _) => ((DaySummaryChartTrackballView)bindable).UpdateText());

    /// <summary>
    /// The default NotSpecified leaves the compass direction out until the type is set to Wind.
    /// </summary>
    public static readonly BindableProperty PhenomenaTypeProperty = BindableProperty.Create(
        nameof(PhenomenaType), typeof(PhenomenaType), typeof(DaySummaryChartTrackballView), PhenomenaType.NotSpecified, propertyChanged: (bindable, _, _) => ((DaySummaryChartTrackballView)bindable).UpdateText());

    private readonly Label dateLabel = new Label();
    private readonly Label valueLabel = new Label();

    public DaySummaryChartTrackballView()
    {
        dateLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(ForegroundColor), source: this));
        valueLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(ForegroundColor), source: this));

        Content = new VerticalStackLayout
        {
            Padding = new Thickness(4),
            Children = { dateLabel, valueLabel }
        };
    }

    public Color ForegroundColor
    {
        get => (Color)GetValue(ForegroundColorProperty);
        set => SetValue(ForegroundColorProperty, value);
    }

    public string DateFormat
    {
        get => (string)GetValue(DateFormatProperty);
        set => SetValue(DateFormatProperty, value);
    }

    public PhenomenaType PhenomenaType
    {
        get => (PhenomenaType)GetValue(PhenomenaTypeProperty);
        set => SetValue(PhenomenaTypeProperty, value);
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        UpdateText();
    }

    private void UpdateText()
    {
        if (BindingContext is not IDataPoint dataPoint)
        {
            // Both lines are cleared whenever the context is not a data point, for example while
            // no point is tracked.
            dateLabel.Text = valueLabel.Text = null;
            return;
        }

        dateLabel.Text = dataPoint.DateTime.ToString(DateFormat ?? string.Empty, CultureInfo.CurrentCulture);

        // The DataPoint's prepared tooltip text comes first. For other IDataPoint implementations,
        // or when that text is null, the raw value is formatted in the current culture, and a null
        // value stays null.
        var value = (dataPoint as DataPoint)?.TooltipDisplayValue ?? dataPoint.Value?.ToString(CultureInfo.CurrentCulture);
        // TrimEnd drops the spaces left by empty trailing parts. A wind point with value "12",
        // units "km/h" and direction "NE" reads "12 km/h NE", and with a null direction it reads
        // "12 km/h".
        valueLabel.Text = PhenomenaType is PhenomenaType.Wind
            ? $"{value} {dataPoint.Units} {dataPoint.WindDirectionCompass}".TrimEnd()
            : $"{value} {dataPoint.Units}".TrimEnd();
    }
}
