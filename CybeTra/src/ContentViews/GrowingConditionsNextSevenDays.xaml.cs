/*
 * Sizes and resets the zoom of the charts in a seven-day growing-conditions view. Chart heights
 * follow the height the view is given, and zoom is reset after each data load and whenever a tab
 * with another view model is selected.
 */
using Microsoft.Maui.Controls;
using CybeTra.Core.Common;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models.EventArgs;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.ViewModels.GrowingConditions;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.ContentViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GrowingConditionsNextSevenDays : BaseSevenDaysChartsPartialViews
{
	public GrowingConditionsNextSevenDays()
	{
		InitializeComponent();
	}

    /// <summary>
    /// The base handler runs first, and zoom is only reset when the tab leaves
    /// GrowingConditionsViewModel.
    /// </summary>
    protected override void NavigationServiceTabSelectionChangedHandler(object sender, TabSelectionChangedEventArgs e)
    {
        base.NavigationServiceTabSelectionChangedHandler(sender, e);

        if (e.SelectedTabViewModelType != typeof(GrowingConditionsViewModel))
        {
            ResetChartsZoomLevel();
        }
    }

    protected override async Task OnLoadingData()
    {
        // The base load is awaited first, so zoom is reset on the newly loaded data.
        await base.OnLoadingData();

        ResetChartsZoomLevel();
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        // A zero or negative height leaves the earlier height requests in place.
        if (height > 0)
        {
            // The cast truncates, so a height of 900 gives 600, and DeltaTChart gets 750.
            int chartViewHeight = (int) (height / 1.5);

            WindChart.HeightRequest = chartViewHeight;
            RainfallChart.HeightRequest = chartViewHeight;
            TempAndHumidityChart.HeightRequest = chartViewHeight;
            PressureChart.HeightRequest = chartViewHeight;
            WaterBalanceChart.HeightRequest = chartViewHeight;
            VapourPressureDeficitChart.HeightRequest = chartViewHeight;
            DeltaTChart.HeightRequest = chartViewHeight + 150;
            ResizeMultipleSeriesCharts(LeafWetnessChart, chartViewHeight);
        }

        base.OnSizeAllocated(width, height);
    }

    private void ResetChartsZoomLevel()
    {
        ResetChartZoomLevel(WindChart);
        ResetChartZoomLevel(TempAndHumidityChart);
        ResetChartZoomLevel(PressureChart);
        ResetChartZoomLevel(LeafWetnessChart);
        ResetChartZoomLevel(VapourPressureDeficitChart);
        ResetChartZoomLevel(DeltaTChart);
    }
}
