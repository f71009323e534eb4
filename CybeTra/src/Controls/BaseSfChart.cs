/*
 * Cartesian chart base that gives every instance a dark blue tooltip and an optional zoom
 * behaviour. The constructor builds the tooltip from style and colour resources. The ZoomEnabled
 * bindable property attaches or removes the zoom behaviour through its change handler, and
 * ResetZoomLevel works only while that behaviour is attached.
 */
namespace CybeTra.Controls;

using Microsoft.Maui.Controls;
using Resources;
using Syncfusion.Maui.Charts;

public class BaseSfChart : SfCartesianChart
{
    /// <summary>
    /// The default is false, and the handler runs only when the value changes. A chart therefore
    /// has no zoom behaviour until ZoomEnabled is set to true, and setting it to false at the start
    /// does nothing.
    /// </summary>
    public static readonly BindableProperty ZoomEnabledProperty = BindableProperty.Create(
        nameof(BaseSfChart),
        typeof(bool),
        typeof(BaseSfChart),
        false,
        BindingMode.OneWay,
        null,
        PropertyChangedHandler);
    private const float DefaultMaximumChartZoomLevel = 2;
    private const ZoomMode DefaultZoomMode = ZoomMode.X;

    public BaseSfChart()
         : base()
    {
        // The duration resource is a double, and the int cast truncates it, so 2.9 becomes 2.
        ChartTooltipBehavior tooltipBehavior = new()
        {
            Duration = (int)TooltipShowingDuration,
            AutomationId = "ChartTooltipBehavior",
        };

        tooltipBehavior.Background = ResourceDictionaries.Colors.DarkBlueColor;

        this.TooltipBehavior = tooltipBehavior;
    }

    public bool ZoomEnabled
    {
        get => (bool)this.GetValue(ZoomEnabledProperty);
        set => this.SetValue(ZoomEnabledProperty, value);
    }

    private IValueConverter ChartSelectionEventArgsConverter =>
        (IValueConverter)ResourceDictionaries.ConvertersResourcesDictionary["ChartSelectionEventArgsConverter"];

    private double TooltipShowingDuration =>
        (double)ResourceDictionaries.StyleResourcesDictionary["TooltipDuration"];

    public void ResetZoomLevel()
    {
        // On WinUI the reset is skipped.
        if (Device.RuntimePlatform == "WinUI")
        {
            return;
        }

        // When zoom is disabled, ZoomPanBehavior is null and the reset does nothing.
        this.ZoomPanBehavior?.Reset();
    }

    private static void PropertyChangedHandler(BindableObject bindable, object oldValue, object newValue)
    {
        // Values that are not bool are ignored, so a null or wrongly typed binding leaves the
        // current behaviour in place.
        if (bindable is not BaseSfChart cartesianChart ||
            newValue is not bool toggleState)
        {
            return;
        }

        if (toggleState)
        {
            // Each switch to true builds a new behaviour, so any zoom state from an earlier one is
            // dropped.
            ChartZoomPanBehavior chartZoomPanBehavior = new()
            {
                ZoomMode = DefaultZoomMode,
                MaximumZoomLevel = DefaultMaximumChartZoomLevel,
                AutomationId = "ChartZoomPanBehavior",
            };

            cartesianChart.ZoomPanBehavior = chartZoomPanBehavior;
        }
        else
        {
            cartesianChart.ZoomPanBehavior = null;
        }
    }
}
