/*
 * Sets up the Prism application. Configure hands the builder a registration callback, a global
 * navigation observer and a window-creation callback that opens the splash page path.
 * RegisterTypes pairs the navigable pages with their view models, registers app-wide services as
 * singletons and the navigation service as scoped, then calls RegisterPlatformTypes for the
 * Android-bound services. The observer sees every navigation request and sorts it as cancelled,
 * successful or failed. SetPage is a separate helper that attaches a page to a navigation service
 * when that service can hold one.
 */
using Common.Phenomena.Interfaces;
using Common.Phenomena.Manager;
using Common.Phenomena.Services;
using Microsoft.Maui.Controls;
using Prism;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Navigation.Xaml;
using CybeTra.Core.DataStores;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Helpers;
using CybeTra.Core.Helpers.Interfaces;
using CybeTra.Core.Managers;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Processors;
using CybeTra.Core.Processors.Interfaces;
using CybeTra.Core.Services;
using CybeTra.Core.Services.Interfaces;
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
using CybeTra.Services;
using CybeTra.Views;
using CybeTra.Views.Calendar;
using CybeTra.Views.DetailedCharts;
using CybeTra.Views.GrowingConditions;
using CybeTra.Views.Locations;
using CybeTra.Views.Recommendations;
using CybeTra.Views.Settings;
using CybeTra.Views.Settings.Sites;
using CybeTra.Views.Settings.UnitMeasurements;
using CybeTra.Views.Splash;
using CybeTra.Views.Welcome;
using CybeTra.Views.WeatherForecast;

namespace CybeTra
{
    /// <summary>
    /// A static class is never instantiated, and all its state lives in the container. Configure is
    /// the entry point that wires the private methods into the builder.
    /// </summary>
    internal static class PrismStartup
    {
        /// <summary>
        /// Registration, the observer and window creation are chained on the builder in one
        /// expression. Each callback runs when the builder invokes it, not when it is passed in
        /// here.
        /// </summary>
        public static void Configure(PrismAppBuilder builder)
        {
            builder.RegisterTypes(RegisterTypes)
                   .AddGlobalNavigationObserver(GlobalNavigationObserver)
                   .CreateWindow(async navigationService =>
                   {
                       // The path is built from the view-model type, not a hard-coded page name.
                       // It therefore depends on the SplashPage/SplashViewModel pairing registered
                       // in RegisterTypes.
                       var navigationPath = NavigationHelper.GetPageNavigationPath<SplashViewModel>();
                       // The navigation result is not inspected here.
                       await navigationService.NavigateAsync(navigationPath);
                   });
        }

        /// <summary>
        /// The page is assigned only when the service implements IPageAccessor. Any other service
        /// is returned unchanged, with no page set. Returning the same instance lets a caller use
        /// the call inline.
        /// </summary>
        internal static INavigationService SetPage(INavigationService navigationService, Page page)
        {
            if (navigationService is IPageAccessor pageAccessor)
            {
                pageAccessor.Page = page;
            }

            return navigationService;
        }

        private static void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Scoped rather than singleton: each container scope gets its own
            // ModelPageNavigationService. The singletons below have one instance for the whole
            // app.
            containerRegistry.RegisterScoped<INavigationService, ModelPageNavigationService>();

            // Pages
            containerRegistry.RegisterForNavigation<SplashPage, SplashViewModel>();
            // Each pairing lets navigation resolve the page together with its view model. Anything
            // that builds paths from a view-model type, as the splash navigation does, needs its
            // pair registered here.
            containerRegistry.RegisterForNavigation<WelcomePage, WelcomeViewModel>();
            containerRegistry.RegisterForNavigation<SettingsPage, SettingsViewModel>();
            containerRegistry.RegisterForNavigation<WeatherForecastPage, WeatherForecastViewModel>();
            containerRegistry.RegisterForNavigation<RecommendationPage, RecommendationViewModel>();
            containerRegistry.RegisterForNavigation<StandardOperatingProceduresRulesInfoPage, StandardOperatingProceduresRulesInfoViewModel>();
            containerRegistry.RegisterForNavigation<MainTabbedPage, MainTabbedViewModel>();
            containerRegistry.RegisterForNavigation<GrowingConditionsPage, GrowingConditionsViewModel>();
            containerRegistry.RegisterForNavigation<LocationsPage, LocationsViewModel>();
            containerRegistry.RegisterForNavigation<GrowingConditionsTilesConfigurationPage, GrowingConditionsTilesConfigurationViewModel>();
            containerRegistry.RegisterForNavigation<UnitMeasurementsPage, UnitMeasurementsViewModel>();
            containerRegistry.RegisterForNavigation<SitesSelectorPage, SitesSelectorViewModel>();
            // Registered without a view-model type, so no view model is paired with this page
            // here.
            containerRegistry.RegisterForNavigation<MainPage>();
            containerRegistry.RegisterForNavigation<NextFourteenDaysChartPage, NextFourteenDaysChartViewModel>();
            containerRegistry.RegisterForNavigation<SingleConditionChartPage, SingleConditionChartViewModel>();
            containerRegistry.RegisterForNavigation<StandardOperatingProceduresHourlyChartPage, StandardOperatingProceduresHourlyChartViewModel>();
            containerRegistry.RegisterForNavigation<RecommendationConfigPage, RecommendationConfigViewModel>();
            containerRegistry.RegisterForNavigation<CalendarForecastPage, CalendarForecastViewModel>();
            containerRegistry.RegisterForNavigation<AppUpdatePage, AppUpdateViewModel>();

            #region Services

            // Singletons are created once and shared by every consumer for the rest of the app's
            // life. Any state they hold is therefore visible to all pages and view models that
            // resolve them.
            containerRegistry.RegisterSingleton<IPhenomenaCacheService, PhenomenaCacheService>();
            containerRegistry.RegisterSingleton<IPhenomenaService, PhenomenaService>();
            containerRegistry.RegisterSingleton<IPhenomenaManager, PhenomenaManager>();
            containerRegistry.RegisterSingleton<IPhenomenaCacheService, DefaultPhenomenaCacheService>();
            containerRegistry.RegisterSingleton<IPhenomenaManager, PhenomenaManager>();
            containerRegistry.RegisterSingleton<IPhenomenaService, PhenomenaService>();
            containerRegistry.RegisterSingleton<IUnitDetailsManager, UnitDetailsManager>();
            containerRegistry.RegisterSingleton<IUnitDetailsService, UnitDetailsService>();

            containerRegistry.RegisterSingleton<IOneEightyDaysProcessor, OneEightyDaysProcessor>();
            containerRegistry.RegisterSingleton<IThresholdDeterminer, ThresholdDeterminer>();
            containerRegistry.RegisterSingleton<IUserDataManager, UserDataManager>();
            containerRegistry.RegisterSingleton<IVersionService, VersionService>();
            containerRegistry.RegisterSingleton<IInternalRestService, InternalRestService>();
            containerRegistry.RegisterSingleton<ICacheService, CacheService>();
            containerRegistry.RegisterSingleton<ICustomDeviceService, CustomDeviceService>();
            containerRegistry.RegisterSingleton<IAppConfigService, AppConfigService>();
            containerRegistry.RegisterSingleton<IPreferenceService, PreferenceService>();
            containerRegistry.RegisterSingleton<IAuthenticationHttpMessageHandler, AuthenticationHttpMessageHandler>();
            containerRegistry.RegisterSingleton<IGlobalApiAuthenticatedHttpClientService, GlobalApiAuthenticatedHttpClientService>();
            containerRegistry.RegisterSingleton<IGrowingConditionsManager, GrowingConditionsManager>();
            containerRegistry.RegisterSingleton<IWeatherForecastManager, WeatherForecastManager>();
            containerRegistry.RegisterSingleton<IGeneralInfoManager, GeneralInfoManager>();
            containerRegistry.RegisterSingleton<IInAppDialogService, InAppDialogService>();
            containerRegistry.RegisterSingleton<IBaseViewModelServiceContainer, BaseViewModelServiceContainer>();
            containerRegistry.RegisterSingleton<IRefreshTokenService, RefreshTokenService>();
            containerRegistry.RegisterSingleton<IConnectivityService, ConnectivityService>();
            containerRegistry.RegisterSingleton<IConnectionStatusManager, ConnectionStatusManager>();
            containerRegistry.RegisterSingleton<ITimeZoneService, TimeZoneService>();
            containerRegistry.RegisterSingleton<ISessionManager, SessionManager>();
            containerRegistry.RegisterSingleton<ISiteManager, SiteManager>();
            containerRegistry.RegisterSingleton<IPhenomenaStreamsManager, PhenomenaStreamsManager>();
            containerRegistry.RegisterSingleton<IGrowingConditionsDataStore, GrowingConditionsDataStore>();
            containerRegistry.RegisterSingleton<IPhenomenaTransformationService, PhenomenaTransformationService>();
            containerRegistry.RegisterSingleton<IStandardOperatingProceduresManager, StandardOperatingProceduresManager>();
            containerRegistry.RegisterSingleton<IRecommendationsProcessor, RecommendationsProcessor>();
            containerRegistry.RegisterSingleton<IOneEightyDaysManager, OneEightyDaysManager>();
            containerRegistry.RegisterSingleton<IYieldNavigationService, YieldNavigationService>();
            containerRegistry.RegisterSingleton<IPopupNavigationService, PopupNavigationService>();
            // One shared event aggregator means publishers and subscribers anywhere in the app
            // exchange events through the same instance.
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterSingleton<IAuthenticationCacheService, AuthenticationCacheService>();
            containerRegistry.RegisterSingleton<ITranslateService, TranslateService>();
            containerRegistry.RegisterSingleton<IDiagnosticsService, DiagnosticsService>();
            containerRegistry.RegisterSingleton<IBottomTabsService, BottomTabsService>();

            #endregion

            // Runs after the shared registrations, so the platform-bound interfaces are added last
            // to the same registry.
            RegisterPlatformTypes(containerRegistry);
        }

        /// <summary>
        /// Public, unlike RegisterTypes, so it can also be called on its own with a registry.
        /// </summary>
        public static void RegisterPlatformTypes(IContainerRegistry containerRegistry)
        {
            // Authentication and the native HTTP handler are bound directly to the Android
            // implementations, with no platform check in this method.
            containerRegistry.RegisterSingleton<IAuthenticationService, AndroidAuthenticationService>();
            containerRegistry.RegisterSingleton<INativeHttpMessageHandler, AndroidNativeHttpMessageHandler>();

            // Orientation uses a single DeviceOrientationService implementation with no
            // Android-specific type.
            containerRegistry.RegisterSingleton<IDeviceOrientationService, DeviceOrientationService>();
        }

        /// <summary>
        /// Called by the builder with the stream of navigation request contexts. Subscribing here
        /// observes every navigation request for the app's lifetime.
        /// </summary>
        private static void GlobalNavigationObserver(IObservable<NavigationRequestContext> context)
        {
            context.Subscribe(x =>
            {
                var contextType = x.Type;
                // Cancellation is checked first, so a cancelled request reads "Cancelled" whatever
                // its result holds. Otherwise a request whose result reports success gives
                // "Success", and any other gives "Failed".
                var statusString = x.Cancelled ? "Cancelled" : x.Result.Success ? "Success" : "Failed";

                if (statusString == "Failed")
                {
                    // The null-conditional chain yields null when either the result or its
                    // exception is missing, rather than throwing.
                    var exception = x.Result?.Exception?.Message;

                    // True only when a failure carried a non-empty exception message. For example,
                    // a null message or "" gives false.
                    var experiencingNavigationFailures = !string.IsNullOrEmpty(exception);
                }
            });
        }
    }
}
