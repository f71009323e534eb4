/*
 * Base view for chart content views. It exposes a chart control and a chart model that subclasses
 * override, and a compact date format used to parse axis labels. It also reads dash dimensions
 * from the dimensions resource dictionary each time they are accessed.
 */
using Microsoft.Maui.Controls;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Controls;
using CybeTra.Resources;

namespace CybeTra.ContentViews.Charts;

public class BaseChart : ContentView
{
    public virtual BaseSfChart Chart { get; }
    /// <summary>
    /// The format is day, month, four-digit year, 24-hour hour and minute with no separators, so a
    /// matching label is exactly 12 digits.
    /// </summary>
    public string DayTimeDateFormat { get; } = "ddMMyyyyHHmm";

    /// <summary>
    /// Each read is a fresh dictionary lookup and an unboxing cast, so the stored value must be a
    /// boxed double.
    /// </summary>
    protected virtual double ChartDashStrokeSpacing =>
        (double)ResourceDictionaries.DimensionsResourcesDictionary[
            "ChartDashStrokeSpacing"]!;

    protected virtual double ChartDashStrokeWidth =>
        (double)ResourceDictionaries.DimensionsResourcesDictionary[
            "ChartDashStrokeWidth"]!;

    protected double ChartTimeIndicatorDashStrokeSpacing =>
        (double)ResourceDictionaries.DimensionsResourcesDictionary[
            "ChartTimeIndicatorDashStrokeSpacing"]!;

    protected double ChartTimeIndicatorDashStrokeWidth =>
        (double)ResourceDictionaries.DimensionsResourcesDictionary[
            "ChartTimeIndicatorDashStrokeWidth"]!;

    protected virtual IChart ChartModel { get; }

    /// <summary>
    /// Empty hook that subclasses extend; BaseSingleConditionChart calls it last in
    /// InitializeChart.
    /// </summary>
    protected virtual void InitializeTimeIndicatorAnnotation()
    {
    }
}
