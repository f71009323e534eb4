namespace CybeTra.ContentViews.Charts;

public partial class FourteenDaysChartView : BaseDayChart
{
}
