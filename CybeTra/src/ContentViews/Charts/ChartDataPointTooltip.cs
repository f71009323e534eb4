/*
 * The date label is filled by UpdateDateText, while the colour mark and the value label use
 * bindings. The colour mark binds to the view's own SeriesColor. The value label binds to the
 * inherited binding context, which is the data point. UpdateDateText runs whenever DateFormat,
 * DateFormatParameters or the binding context changes, so the date text is right in whatever order
 * a chart sets them.
 */
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using System.Globalization;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.ContentViews.Charts;

/// <summary>
/// Tooltip of a chart data point: a colour mark, the point's date and its value with units. The
/// date is the point's DateTime in DateFormat; when DateFormatParameters is an array, it fills the
/// {n} placeholders of that text.
/// </summary>
public class ChartDataPointTooltip : ContentView
{
    public static readonly BindableProperty SeriesColorProperty = BindableProperty.Create(nameof(SeriesColor), typeof(Color), typeof(ChartDataPointTooltip));

    /// <summary>
    /// A new format reformats the date at once. If no data point is bound yet, the label is just
    /// cleared.
    /// </summary>
    public static readonly BindableProperty DateFormatProperty = BindableProperty.Create(
        nameof(DateFormat), typeof(string), typeof(ChartDataPointTooltip), propertyChanged: (bindable, _, _) => ((ChartDataPointTooltip)bindable).UpdateDateText());

    public static readonly BindableProperty DateFormatParametersProperty = BindableProperty.Create(
        nameof(DateFormatParameters), typeof(object), typeof(ChartDataPointTooltip), propertyChanged: (bindable, _, _) => ((ChartDataPointTooltip)bindable).UpdateDateText());

    /// <summary>
    /// This label is a field because its text is computed in code rather than bound.
    /// </summary>
    private readonly Label dateLabel = new Label();

    public ChartDataPointTooltip()
    {
        var colorMark = new BoxView { WidthRequest = 8, HeightRequest = 8, VerticalOptions = LayoutOptions.Center };
        colorMark.SetBinding(BoxView.ColorProperty, new Binding(nameof(SeriesColor), source: this));

        var valueLabel = new Label();
        // No source is given, so both paths resolve against the binding context. A
        // TooltipDisplayValue of "12.5" with Units "mm" reads "12.5 mm".
        valueLabel.SetBinding(Label.TextProperty, new MultiBinding
        {
            Bindings = { new Binding(nameof(DataPoint.TooltipDisplayValue)), new Binding(nameof(DataPoint.Units)) },
            StringFormat = "{0} {1}"
        });

        Content = new HorizontalStackLayout
        {
            Spacing = 4,
            Padding = new Thickness(4),
            Children = { colorMark, new VerticalStackLayout { Children = { dateLabel, valueLabel } } }
        };
    }

    public Color SeriesColor
    {
        get => (Color)GetValue(SeriesColorProperty);
        set => SetValue(SeriesColorProperty, value);
    }

    public string DateFormat
    {
        get => (string)GetValue(DateFormatProperty);
        set => SetValue(DateFormatProperty, value);
    }

    public object DateFormatParameters
    {
        get => GetValue(DateFormatParametersProperty);
        set => SetValue(DateFormatParametersProperty, value);
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        UpdateDateText();
    }

    private void UpdateDateText()
    {
        if (BindingContext is not IDataPoint dataPoint)
        {
            dateLabel.Text = null;
            return;
        }

        // A null DateFormat becomes an empty format, which DateTime.ToString treats as the general
        // "G" pattern.
        var dateText = dataPoint.DateTime.ToString(DateFormat ?? string.Empty, CultureInfo.CurrentCulture);
        // DateFormatParameters of any other type, null included, leaves the formatted date as it
        // is. For example, a date text "05 Mar {0}" with parameters { "forecast" } becomes "05 Mar
        // forecast".
        dateLabel.Text = DateFormatParameters is object[] parameters ? string.Format(CultureInfo.CurrentCulture, dateText, parameters) : dateText;
    }
}
