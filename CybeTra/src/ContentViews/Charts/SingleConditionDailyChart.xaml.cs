/*
 * Binds a daily single-condition chart view to its base class by exposing the markup's chart and
 * actuals column series.
 */
using CybeTra.Core.Models.Charts;
using Syncfusion.Maui.Charts;

namespace CybeTra.ContentViews.Charts;

public partial class SingleConditionDailyChart : BaseSingleConditionChart<PredictionsChart>
{
    public SingleConditionDailyChart()
    {
        InitializeComponent();

        // Runs after InitializeComponent so the Chart and ActualsDataSeries overrides return the
        // created elements rather than null.
        InitializeChart();
    }

    protected override SfCartesianChart? SingleConditionChart => Chart;
    protected override ColumnSeries? DailyActualsSeries => ActualsDataSeries;
}
