/*
 * Cartesian chart that enables X-axis zooming, capped at level 2, when constructed.
 */
namespace CybeTra.Controls;

public class BaseSevenDaysSfChart : BaseSfChart
{
    public BaseSevenDaysSfChart()
        : base()
    {
        this.ZoomEnabled = true;
    }
}
