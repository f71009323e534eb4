/*
 * Resolves each page view model listed in PageViewModels from the container MauiProgram built for
 * the shared app, in a fresh service scope per case, as navigation does for a page. The Prism
 * container provider is cast to IServiceProvider so a view model can be requested by Type, which
 * also shows that every constructor dependency resolves in that scope.
 */
using Microsoft.Extensions.DependencyInjection;
using Prism.Ioc;
using Prism.Navigation;
using CybeTra.Core.ViewModels;
using CybeTra.Core.ViewModels.Calendar;
using CybeTra.Core.ViewModels.DetailedCharts;
using CybeTra.Core.ViewModels.GrowingConditions;
using CybeTra.Core.ViewModels.Locations;
using CybeTra.Core.ViewModels.Recommendations;
using CybeTra.Core.ViewModels.Settings;
using CybeTra.Core.ViewModels.Settings.Sites;
using CybeTra.Core.ViewModels.Settings.UnitMeasurements;
using CybeTra.Core.ViewModels.Welcome;
using CybeTra.Core.ViewModels.WeatherForecast;
using Xunit;

namespace CybeTra.Tests;

// The start: MauiProgram builds the container, and every page's view model registered in
// PrismStartup is built from it in a page scope, as navigation does.
[Collection("App")]
public class StartupTests(AppHarness app)
{
    /// <summary>
    /// Each of these 18 types runs as its own theory case, so one failing registration does not
    /// hide the others.
    /// </summary>
    public static TheoryData<Type> PageViewModels => new()
    {
        typeof(SplashViewModel),
        typeof(WelcomeViewModel),
        typeof(SettingsViewModel),
        typeof(WeatherForecastViewModel),
        typeof(RecommendationViewModel),
        typeof(StandardOperatingProceduresRulesInfoViewModel),
        typeof(MainTabbedViewModel),
        typeof(GrowingConditionsViewModel),
        typeof(LocationsViewModel),
        typeof(GrowingConditionsTilesConfigurationViewModel),
        typeof(UnitMeasurementsViewModel),
        typeof(SitesSelectorViewModel),
        typeof(NextFourteenDaysChartViewModel),
        typeof(SingleConditionChartViewModel),
        typeof(StandardOperatingProceduresHourlyChartViewModel),
        typeof(RecommendationConfigViewModel),
        typeof(CalendarForecastViewModel),
        typeof(AppUpdateViewModel),
    };

    [Theory]
    [MemberData(nameof(PageViewModels))]
    public void Every_page_view_model_is_built_from_the_app_container(Type viewModelType)
    {
        // A new scope per case, so scoped services are built fresh for each view model.
        using var scope = app.Session.App.Services.CreateScope();
        var container = (IServiceProvider)scope.ServiceProvider.GetRequiredService<IContainerProvider>();

        // A null result or a thrown resolution error fails the case.
        var viewModel = container.GetService(viewModelType);

        Assert.IsType(viewModelType, viewModel);
        // The navigation service resolved in the scope must be the app's
        // ModelPageNavigationService.
        Assert.IsType<CybeTra.Services.ModelPageNavigationService>(scope.ServiceProvider.GetRequiredService<INavigationService>());
    }
}
