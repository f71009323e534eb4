/*
 * Seven-day chart partial view that subscribes at construction to tab selection changes from the
 * container-resolved bottom tabs service and routes them to an overridable handler. It also has a
 * null-tolerant helper that resets a chart's zoom.
 */
using Prism.Ioc;
using CybeTra.Core.Models.EventArgs;
using CybeTra.Core.Services.Interfaces;
using CybeTra.ContentViews.Charts;

namespace CybeTra.ContentViews;

public class BaseSevenDaysChartsPartialViews : BasePartialView
{
    public BaseSevenDaysChartsPartialViews()
    {
        var bottomTabsService = ContainerLocator.Container.Resolve<IBottomTabsService>();
        bottomTabsService.TabSelectionChanged += NavigationServiceTabSelectionChangedHandler;
    }

    /// <summary>
    /// Empty by default; subclasses override it to react when the selected bottom tab changes.
    /// </summary>
    protected virtual void NavigationServiceTabSelectionChangedHandler(object sender, TabSelectionChangedEventArgs e)
    {
    }

    protected void ResetChartZoomLevel(BaseSevenDaysChart baseSevenDaysChart)
    {
        baseSevenDaysChart?.Chart?.ResetZoomLevel();
    }
}
