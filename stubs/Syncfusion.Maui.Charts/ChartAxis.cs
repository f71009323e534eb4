// Stand-in for Syncfusion.Maui.Charts (chart axes): keeps the axis settings and the range of the data on it; draws nothing.
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Charts;

/// <summary>An axis of a cartesian chart.</summary>
public abstract class ChartAxis : Element
{
    public static readonly BindableProperty NameProperty = BindableProperty.Create(
        nameof(Name), typeof(string), typeof(ChartAxis));

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title), typeof(ChartAxisTitle), typeof(ChartAxis), null, propertyChanged: ChartElementHelper.OnChildChanged);

    /// <summary>
    /// This and the other look settings of the axis (CrossesAt, EdgeLabelsDrawingMode, the line,
    /// grid, tick and label styles) are only stored in this stub, and nothing here reads them; the
    /// library applies them when it draws the axis.
    /// </summary>
    public static readonly BindableProperty ShowMajorGridLinesProperty = BindableProperty.Create(
        nameof(ShowMajorGridLines), typeof(bool), typeof(ChartAxis), true);

    public static readonly BindableProperty CrossesAtProperty = BindableProperty.Create(
        nameof(CrossesAt), typeof(double), typeof(ChartAxis), double.NaN);

    public static readonly BindableProperty EdgeLabelsDrawingModeProperty = BindableProperty.Create(
        nameof(EdgeLabelsDrawingMode), typeof(EdgeLabelsDrawingMode), typeof(ChartAxis), EdgeLabelsDrawingMode.Shift);

    public static readonly BindableProperty AutoScrollingDeltaProperty = BindableProperty.Create(
        nameof(AutoScrollingDelta), typeof(double), typeof(ChartAxis), double.NaN);

    public static readonly BindableProperty AutoScrollingModeProperty = BindableProperty.Create(
        nameof(AutoScrollingMode), typeof(ChartAutoScrollingMode), typeof(ChartAxis), ChartAutoScrollingMode.End);

    public static readonly BindableProperty EnableAutoIntervalOnZoomingProperty = BindableProperty.Create(
        nameof(EnableAutoIntervalOnZooming), typeof(bool), typeof(ChartAxis), true);

    public static readonly BindableProperty AxisLineStyleProperty = BindableProperty.Create(
        nameof(AxisLineStyle), typeof(ChartLineStyle), typeof(ChartAxis), null, propertyChanged: ChartElementHelper.OnChildChanged);

    public static readonly BindableProperty MajorGridLineStyleProperty = BindableProperty.Create(
        nameof(MajorGridLineStyle), typeof(ChartLineStyle), typeof(ChartAxis), null, propertyChanged: ChartElementHelper.OnChildChanged);

    public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(
        nameof(LabelStyle), typeof(ChartAxisLabelStyle), typeof(ChartAxis), null, propertyChanged: ChartElementHelper.OnChildChanged);

    public static readonly BindableProperty MajorTickStyleProperty = BindableProperty.Create(
        nameof(MajorTickStyle), typeof(ChartAxisTickStyle), typeof(ChartAxis), null, propertyChanged: ChartElementHelper.OnChildChanged);

    public static readonly BindableProperty MinorTickStyleProperty = BindableProperty.Create(
        nameof(MinorTickStyle), typeof(ChartAxisTickStyle), typeof(ChartAxis), null, propertyChanged: ChartElementHelper.OnChildChanged);

    /// <summary>Raised for each axis label as it is made; the handler may change the text.</summary>
    public event EventHandler<ChartAxisLabelEventArgs> LabelCreated;

    /// <summary>Raised when the range of the data on the axis changes.</summary>
    public event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanged;

    public string Name
    {
        get => (string)GetValue(NameProperty);
        set => SetValue(NameProperty, value);
    }

    public ChartAxisTitle Title
    {
        get => (ChartAxisTitle)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public bool ShowMajorGridLines
    {
        get => (bool)GetValue(ShowMajorGridLinesProperty);
        set => SetValue(ShowMajorGridLinesProperty, value);
    }

    public double CrossesAt
    {
        get => (double)GetValue(CrossesAtProperty);
        set => SetValue(CrossesAtProperty, value);
    }

    public EdgeLabelsDrawingMode EdgeLabelsDrawingMode
    {
        get => (EdgeLabelsDrawingMode)GetValue(EdgeLabelsDrawingModeProperty);
        set => SetValue(EdgeLabelsDrawingModeProperty, value);
    }

    public double AutoScrollingDelta
    {
        get => (double)GetValue(AutoScrollingDeltaProperty);
        set => SetValue(AutoScrollingDeltaProperty, value);
    }

    public ChartAutoScrollingMode AutoScrollingMode
    {
        get => (ChartAutoScrollingMode)GetValue(AutoScrollingModeProperty);
        set => SetValue(AutoScrollingModeProperty, value);
    }

    public bool EnableAutoIntervalOnZooming
    {
        get => (bool)GetValue(EnableAutoIntervalOnZoomingProperty);
        set => SetValue(EnableAutoIntervalOnZoomingProperty, value);
    }

    public ChartLineStyle AxisLineStyle
    {
        get => (ChartLineStyle)GetValue(AxisLineStyleProperty);
        set => SetValue(AxisLineStyleProperty, value);
    }

    public ChartLineStyle MajorGridLineStyle
    {
        get => (ChartLineStyle)GetValue(MajorGridLineStyleProperty);
        set => SetValue(MajorGridLineStyleProperty, value);
    }

    public ChartAxisLabelStyle LabelStyle
    {
        get => (ChartAxisLabelStyle)GetValue(LabelStyleProperty);
        set => SetValue(LabelStyleProperty, value);
    }

    public ChartAxisTickStyle MajorTickStyle
    {
        get => (ChartAxisTickStyle)GetValue(MajorTickStyleProperty);
        set => SetValue(MajorTickStyleProperty, value);
    }

    public ChartAxisTickStyle MinorTickStyle
    {
        get => (ChartAxisTickStyle)GetValue(MinorTickStyleProperty);
        set => SetValue(MinorTickStyleProperty, value);
    }

    /// <summary>Smallest value of the data on the axis (dates as OLE Automation dates); NaN with no data.</summary>
    public double ActualMinimum { get; private set; } = double.NaN;

    /// <summary>Largest value of the data on the axis; NaN with no data.</summary>
    public double ActualMaximum { get; private set; } = double.NaN;

    /// <summary>Start of the shown range: the data range (no zooming here).</summary>
    public double VisibleMinimum { get; private set; } = double.NaN;

    /// <summary>End of the shown range.</summary>
    public double VisibleMaximum { get; private set; } = double.NaN;

    /// <summary>Makes the label for a value: formats it with the label style's LabelFormat and lets
    /// LabelCreated handlers change it.</summary>
    public string CreateLabel(double value)
    {
        var args = new ChartAxisLabelEventArgs(FormatLabel(value, LabelStyle?.LabelFormat), value);
        // LabelCreated fires only when CreateLabel or CreateLabels is called, since this stub
        // draws no axis; the library raises it for each label while laying out the axis.
        LabelCreated?.Invoke(this, args);
        return args.Label;
    }

    /// <summary>Labels from VisibleMinimum to VisibleMaximum, one per interval.</summary>
    public IList<string> CreateLabels()
    {
        var labels = new List<string>();
        if (double.IsNaN(VisibleMinimum) || double.IsNaN(VisibleMaximum))
            return labels;
        var step = GetLabelStep();
        if (step <= 0 || (VisibleMaximum - VisibleMinimum) / step > 1000)
            return labels;
        for (var value = VisibleMinimum; value <= VisibleMaximum + step / 1000; value += step)
            labels.Add(CreateLabel(value));
        return labels;
    }

    protected abstract string FormatLabel(double value, string format);

    protected abstract double GetLabelStep();

    internal void UpdateRange(IEnumerable<double> values)
    {
        var list = values.Where(v => !double.IsNaN(v) && !double.IsInfinity(v)).ToList();
        // With nothing visible to plot the axis keeps the range it had.
        var minimum = list.Count == 0 ? ActualMinimum : list.Min();
        var maximum = list.Count == 0 ? ActualMaximum : list.Max();
        minimum = RangeMinimum ?? minimum;
        maximum = RangeMaximum ?? maximum;
        if (minimum.Equals(ActualMinimum) && maximum.Equals(ActualMaximum))
            return;

        // The shown range is always reset to the whole data range, so AutoScrollingDelta and
        // AutoScrollingMode have no effect in this stub; the library shows only a window of
        // AutoScrollingDelta at the start or end named by AutoScrollingMode.
        ActualMinimum = VisibleMinimum = minimum;
        ActualMaximum = VisibleMaximum = maximum;
        ActualRangeChanged?.Invoke(this, new ActualRangeChangedEventArgs(minimum, maximum));
    }

    /// <summary>Puts the shown range back to the data range.</summary>
    internal void ResetVisibleRange()
    {
        VisibleMinimum = ActualMinimum;
        VisibleMaximum = ActualMaximum;
    }

    /// <summary>A fixed start of the range set on the axis, if any.</summary>
    protected virtual double? RangeMinimum => null;

    /// <summary>A fixed end of the range set on the axis, if any.</summary>
    protected virtual double? RangeMaximum => null;
}

/// <summary>An axis of numbers.</summary>
public class NumericalAxis : ChartAxis
{
    public static readonly BindableProperty IntervalProperty = BindableProperty.Create(
        nameof(Interval), typeof(double?), typeof(NumericalAxis));

    public static readonly BindableProperty MaximumProperty = BindableProperty.Create(
        nameof(Maximum), typeof(double?), typeof(NumericalAxis));

    public static readonly BindableProperty MinimumProperty = BindableProperty.Create(
        nameof(Minimum), typeof(double?), typeof(NumericalAxis));

    public double? Interval
    {
        get => (double?)GetValue(IntervalProperty);
        set => SetValue(IntervalProperty, value);
    }

    public double? Maximum
    {
        get => (double?)GetValue(MaximumProperty);
        set => SetValue(MaximumProperty, value);
    }

    public double? Minimum
    {
        get => (double?)GetValue(MinimumProperty);
        set => SetValue(MinimumProperty, value);
    }

    protected override double? RangeMinimum => Minimum;

    protected override double? RangeMaximum => Maximum;

    protected override string FormatLabel(double value, string format) =>
        value.ToString(string.IsNullOrEmpty(format) ? "0.##" : format);

    protected override double GetLabelStep()
    {
        if (Interval is > 0)
            return Interval.Value;
        var span = VisibleMaximum - VisibleMinimum;
        // With no Interval set, this stub splits the shown range into five equal steps, for
        // example 0 to 100 gives a step of 20 and six labels; the library works the interval out
        // from the plot size and MaximumLabels instead.
        return span > 0 ? span / 5 : 1;
    }
}

/// <summary>An axis of dates; values are OLE Automation dates.</summary>
public class DateTimeAxis : ChartAxis
{
    public static readonly BindableProperty IntervalProperty = BindableProperty.Create(
        nameof(Interval), typeof(double), typeof(DateTimeAxis), 0d);

    public static readonly BindableProperty IntervalTypeProperty = BindableProperty.Create(
        nameof(IntervalType), typeof(DateTimeIntervalType), typeof(DateTimeAxis), DateTimeIntervalType.Auto);

    public static readonly BindableProperty AutoScrollingDeltaTypeProperty = BindableProperty.Create(
        nameof(AutoScrollingDeltaType), typeof(DateTimeIntervalType), typeof(DateTimeAxis), DateTimeIntervalType.Auto);

    public double Interval
    {
        get => (double)GetValue(IntervalProperty);
        set => SetValue(IntervalProperty, value);
    }

    public DateTimeIntervalType IntervalType
    {
        get => (DateTimeIntervalType)GetValue(IntervalTypeProperty);
        set => SetValue(IntervalTypeProperty, value);
    }

    public DateTimeIntervalType AutoScrollingDeltaType
    {
        get => (DateTimeIntervalType)GetValue(AutoScrollingDeltaTypeProperty);
        set => SetValue(AutoScrollingDeltaTypeProperty, value);
    }

    protected override string FormatLabel(double value, string format) =>
        DateTime.FromOADate(value).ToString(string.IsNullOrEmpty(format) ? "dd/MM" : format);

    protected override double GetLabelStep()
    {
        var interval = Interval > 0 ? Interval : 1;
        // Months count as 30 days and Years as 365 days, so labels drift away from month and year
        // starts; the library's date axis steps by calendar months and years. Auto here picks only
        // a one-day step when the range is over two days, or one hour otherwise.
        return IntervalType switch
        {
            DateTimeIntervalType.Minutes => interval / (24 * 60),
            DateTimeIntervalType.Hours => interval / 24,
            DateTimeIntervalType.Days => interval,
            DateTimeIntervalType.Months => interval * 30,
            DateTimeIntervalType.Years => interval * 365,
            _ => VisibleMaximum - VisibleMinimum > 2 ? 1 : 1d / 24,
        };
    }
}

/// <summary>The title of an axis.</summary>
public class ChartAxisTitle : Element
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(
        nameof(Text), typeof(string), typeof(ChartAxisTitle));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }
}
