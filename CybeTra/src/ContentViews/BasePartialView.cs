/*
 * Base content view that loads its view model's data each time it becomes visible. A subclass hook
 * runs first, then the BasePartialViewModel's LoadData, unless a chart view model is marked
 * inactive. It also passes visibility on to IActiveAware view models and resizes a named
 * multiple-series chart.
 */
using Microsoft.Maui.Controls;
using CybeTra.ContentViews.Charts;
using Prism;
using CybeTra.Core.PartialViewModels;

namespace CybeTra.ContentViews
{
    public class BasePartialView : ContentView
    {
        private const string ChartElementName = "SfChart";

        /// <summary>
        /// Null when the binding context is not a BasePartialViewModel, so callers must check it
        /// before use.
        /// </summary>
        protected BasePartialViewModel BaseViewModel => BindingContext as BasePartialViewModel;

        protected virtual Task OnLoadingData()
        {
            return Task.CompletedTask;
        }

        protected override async void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName is nameof(IsVisible) && IsVisible)
            {
                // An inactive chart view model skips both the subclass hook and LoadData;
                // UpdateVisibilityState is what sets that flag.
                if (BaseViewModel is BaseChartPartialViewModel { IsActive: false })
                {
                    return;
                }

                await OnLoadingData();
                if (BaseViewModel != null)
                    await BaseViewModel.LoadData();
            }
        }

        /// <summary>
        /// Tells an IActiveAware view model whether its view is the one shown.
        /// </summary>
        public void UpdateVisibilityState(bool isVisible)
        {
            if (BaseViewModel is IActiveAware activeAwareViewModel)
            {
                activeAwareViewModel.IsActive = isVisible;
            }
        }

        protected void ResizeMultipleSeriesCharts(BaseChart chartContentView, double height)
        {
            if (chartContentView.FindByName(ChartElementName) is not MultipleSeriesChart sfChart)
            {
                return;
            }

            sfChart.HeightRequest = height;
        }
    }
}
