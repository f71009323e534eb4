/*
 * Chart marker settings that give width and height the same dimension resource, so every marker is
 * square.
 */
namespace CybeTra.Controls;

using Resources;
using Syncfusion.Maui.Charts;

public class DefaultChartDataSettings : ChartMarkerSettings
{
    public DefaultChartDataSettings()
        : base()
    {
        // The resource must be stored as a double for this unboxing cast to work.
        var chartDataMarkerWidthAndHeight = (double)ResourceDictionaries.DimensionsResourcesDictionary["ChartDataMarkerWidthAndHeight"];

        this.Height = chartDataMarkerWidthAndHeight;
        this.Width = chartDataMarkerWidthAndHeight;
    }
}
