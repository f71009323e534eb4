/*
 * Multiple-series chart that switches zoom on as soon as it is constructed.
 */
namespace CybeTra.Controls;

using ContentViews.Charts;

public class BaseMultipleSeriesSevenDaysSfChart : MultipleSeriesChart
{
    public BaseMultipleSeriesSevenDaysSfChart()
    {
        this.ZoomEnabled = true;
    }
}
