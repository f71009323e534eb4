/*
 * Hands a XAML-defined cartesian chart and its prediction and actual line series to the shared
 * base chart logic through property overrides.
 */
namespace CybeTra.ContentViews.Charts;

using CybeTra.Core.Models.Charts;
using Syncfusion.Maui.Charts;

public partial class SingleConditionHourlyChart : BaseSingleConditionChart<PredictionsChart>
{
    public SingleConditionHourlyChart()
    {
        this.InitializeComponent();

        // Runs after InitializeComponent, because the overridden properties return XAML-named
        // elements that are only assigned once the markup loads.
        this.InitializeChart();
    }

    protected override SfCartesianChart SingleConditionChart => this.Chart;

    protected override LineSeries HourlyPredictionsSeries => this.PredictionsDataSeries;

    protected override LineSeries HourlyActualsSeries => this.ActualsDataSeries;
}
