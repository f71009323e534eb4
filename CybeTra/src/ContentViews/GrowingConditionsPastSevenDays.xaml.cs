/*
 * Lays out and manages the seven-day growing conditions charts. Chart heights are set from the
 * space the view receives. Chart zoom is reset after data loads and whenever a tab other than the
 * growing conditions tab is selected.
 */
using Microsoft.Maui.Controls;
using CybeTra.Core.ViewModels.GrowingConditions;

namespace CybeTra.ContentViews
{
    public partial class GrowingConditionsPastSevenDays : BaseSevenDaysChartsPartialViews
    {
        public GrowingConditionsPastSevenDays()
        {
            InitializeComponent();
        }

        protected override void NavigationServiceTabSelectionChangedHandler(object sender, Core.Models.EventArgs.TabSelectionChangedEventArgs e)
        {
            base.NavigationServiceTabSelectionChangedHandler(sender, e);
            // The base handler runs first. Zoom is reset only when the selected tab is not the
            // growing conditions tab, so switching onto this tab keeps the current zoom.
            if (e.SelectedTabViewModelType != typeof(GrowingConditionsViewModel))
            {
                ResetChartsZoomLevel();
            }
        }

        protected override async Task OnLoadingData()
        {
            await base.OnLoadingData();
            // The reset comes after the base load, so new data is not shown at an earlier zoom.
            ResetChartsZoomLevel();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // A zero height is skipped, so no chart gets a zero height request.
            if (height > 0)
            {
                // Each chart gets two-thirds of the height, truncated. For example, 900 gives 600
                // per chart, and the Delta T chart gets 750.
                var _PartialViewHeight = (int)(height / 1.5);

                TempAndHumidityChart.HeightRequest = _PartialViewHeight;
                WindChart.HeightRequest = _PartialViewHeight;
                PressureChart.HeightRequest = _PartialViewHeight;
                WaterBalanceChart.HeightRequest = _PartialViewHeight;
                RainfallChart.HeightRequest = _PartialViewHeight;
                VapourPressureDeficitChart.HeightRequest = _PartialViewHeight;
                DeltaTChart.HeightRequest = _PartialViewHeight + 150;

                // The three multi-series charts are sized through the base helper, which is given
                // the same per-chart height.
                ResizeMultipleSeriesCharts(LeafWetnessChart, _PartialViewHeight);
                ResizeMultipleSeriesCharts(SoilMoistureChart, _PartialViewHeight);
                ResizeMultipleSeriesCharts(SoilTemperatureChart, _PartialViewHeight);
            }


            base.OnSizeAllocated(width, height);
        }

        private void ResetChartsZoomLevel()
        {
            ResetChartZoomLevel(TempAndHumidityChart);
            ResetChartZoomLevel(WindChart);
            ResetChartZoomLevel(PressureChart);
            ResetChartZoomLevel(LeafWetnessChart);
            ResetChartZoomLevel(SoilMoistureChart);
            ResetChartZoomLevel(SoilTemperatureChart);
            ResetChartZoomLevel(VapourPressureDeficitChart);
            ResetChartZoomLevel(DeltaTChart);
        }
    }
}
