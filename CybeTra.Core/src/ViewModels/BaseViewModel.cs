/*
 * Shared base for the page view models: it takes its services from one container, reacts to Prism
 * navigation and page lifecycle callbacks, and provides the app-version check that subclasses run
 * as a chain. When a page is navigated to, view models that are not tabs subscribe to API-failure
 * and token-refresh events and log a page view, and connectivity monitoring starts; navigating
 * away stops it. The version chain runs GetAppVersionInfo, GetAppVersionStatus and
 * IsAppUpdateAvailable in that order, passing null along when a step has nothing to report, and
 * HandleStoreNavigation opens the platform's store listing.
 */
namespace CybeTra.Core.ViewModels
{
    using Prism.AppModel;
    using Prism.Events;
    using Prism.Mvvm;
    using Prism.Navigation;
    using Microsoft.Maui.ApplicationModel;
    using Microsoft.Maui.Devices;
    using CybeTra.Core.Common;
    using CybeTra.Core.Extensions;
    using CybeTra.Core.Managers.Interfaces;
    using CybeTra.Core.Models.Events;
    using CybeTra.Core.Models.Interfaces;
    using CybeTra.Core.Services.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using CybeTra.Core.Models.API.ResponseData.GeneralInfo;

    public class BaseViewModel : BindableBase,
            INavigationAware,
            INavigatedAware,
            IPageLifecycleAware,
            IAsyncNavigationAware,
            IVersionAware
    {
        #region Fields

        /// <summary>
        /// Source for the current version request. Each GetAppVersionInfo call replaces it, and
        /// VersionCancellationToken exposes it so subclasses can cancel it when leaving the page.
        /// </summary>
        private CancellationTokenSource retrieveAppVersionInfoToken;

        #endregion

        #region Constructors

        public BaseViewModel(INavigationService navigationService,
                IBaseViewModelServiceContainer baseViewModelServiceContainer)
        {
            // Each service is copied out of the container once, so subclasses reach them through
            // the properties below rather than through their own constructor arguments.
            NavigationService = navigationService;
            EventAggregator = baseViewModelServiceContainer.EventAggregator;
            AuthenticationCacheService = baseViewModelServiceContainer.AuthenticationCacheService;
            AuthenticationService = baseViewModelServiceContainer.AuthenticationService;
            InAppDialogService = baseViewModelServiceContainer.InAppDialogService;
            DiagnosticsService = baseViewModelServiceContainer.DiagnosticsService;
            ConnectionStatusManager = baseViewModelServiceContainer.ConnectionStatusManager;
            DeviceService = baseViewModelServiceContainer.DeviceService;
            UserDataManager = baseViewModelServiceContainer.UserDataManager;
            BottomTabsService = baseViewModelServiceContainer.BottomTabsService;
            TimeZoneService = baseViewModelServiceContainer.TimeZoneService;
            PreferenceService = baseViewModelServiceContainer.PreferenceService;
            VersionService = baseViewModelServiceContainer.VersionService;
            TranslateService = baseViewModelServiceContainer.TranslateService;
            GeneralInfoManager = baseViewModelServiceContainer.GeneralInfoManager;
        }

        #endregion

        #region Properties

        public bool FeatureNotAvailableInThisVersion { get; } = true;

        public IDiagnosticsService DiagnosticsService { get; }

        public string SiteTimeZoneId => UserDataManager.SiteTimeZoneId;

        public TimeSpan SiteTimeZoneOffset => UserDataManager.SiteTimeZoneOffset;

        /// <summary>
        /// The current UTC instant shown at the site's offset, e.g. 02:00 UTC with a +10:00 offset
        /// reads as 12:00+10:00.
        /// </summary>
        public DateTimeOffset NowInSiteTime => DateTimeOffset.UtcNow.ToOffset(SiteTimeZoneOffset);

        public CancellationTokenSource VersionCancellationToken => retrieveAppVersionInfoToken;

        /// <summary>
        /// False when the installed version string exactly equals the platform's reference string,
        /// which turns off the whole version chain. Android compares against a four-part string and
        /// other platforms against a three-part one.
        /// </summary>
        public bool ShouldCheckAppVersion
        {
            get
            {
                string referenceVersion = DeviceInfo.Platform == DevicePlatform.Android ? "1.0.0.0" : "1.0.0";

                return !VersionService.CurrentVersion.Equals(referenceVersion);
            }
        }

        protected IAuthenticationCacheService AuthenticationCacheService { get; }

        protected IAuthenticationService AuthenticationService { get; }

        protected IBottomTabsService BottomTabsService { get; }

        protected IConnectionStatusManager ConnectionStatusManager { get; }

        protected ICustomDeviceService DeviceService { get; }

        protected IEventAggregator EventAggregator { get; }

        protected IInAppDialogService InAppDialogService { get; }

        protected INavigationService NavigationService { get; }

        protected IPreferenceService PreferenceService { get; }

        protected IUserDataManager UserDataManager { get; }

        protected ITimeZoneService TimeZoneService { get; }

        protected IVersionService VersionService { get; }

        protected ITranslateService TranslateService { get; }

        protected IGeneralInfoManager GeneralInfoManager { get; }

        #endregion

        #region Public Methods

        public async Task<bool> EnsureSiteTimeZoneAvailable()
        {
            return await UserDataManager.EnsureSiteDetailsAvailable();
        }

        /// <summary>
        /// Shows the loading dialog again when the dialog service still reports a load in progress
        /// as the page appears.
        /// </summary>
        public void OnAppearing()
        {
            if (InAppDialogService.IsLoading)
            {
                InAppDialogService.ShowLoadingDialog("Loading...");
            }
        }

        public void OnDisappearing()
        {
        }

        /// <summary>
        /// Stops the connectivity monitoring that OnNavigatedToAsync starts; overrides must call
        /// this base method to keep the two balanced.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            ConnectionStatusManager.StopMonitoring();
        }

        /// <summary>
        /// Forwards to OnNavigatedToAsync. Because this method is async void, Prism regains control
        /// at the first await and does not wait for the rest.
        /// </summary>
        public virtual async void OnNavigatedTo(INavigationParameters parameters)
        {
            await OnNavigatedToAsync(parameters);
        }

        /// <summary>
        /// Runs when a RefreshTokenEvent is published and tells the user-data manager that the user
        /// is logged in.
        /// </summary>
        private async void HandleRefreshToken()
        {
            await UserDataManager.NotifyUserLoggedIn();
        }

        public virtual Task OnNavigatedToAsync(INavigationParameters parameters)
        {
            // Tabs do not need to record view-related events as a base/host handles switching between them
            if (this is not BaseTabViewModel)
            {
                // OnNavigatingTo removes these same handlers, so when it runs first each handler
                // ends up subscribed only once.
                EventAggregator.GetEvent<ApiRequestFailureEvent>().Subscribe(HandleApiRequestFailure);
                EventAggregator.GetEvent<RefreshTokenEvent>().Subscribe(HandleRefreshToken);

                // Every other page that is not a tab logs its class name as a page-view event; the
                // main tabbed page and the splash page are left out.
                if (this is not MainTabbedViewModel && this is not SplashViewModel)
                {
                    DiagnosticsService.TrackEvent(GetType().Name);
                }

            }

            ConnectionStatusManager.StartMonitoring();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Unsubscribes both handlers that OnNavigatedToAsync adds, so a later call to that method
        /// leaves each handler subscribed once rather than twice.
        /// </summary>
        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
            EventAggregator.GetEvent<RefreshTokenEvent>().Unsubscribe(HandleRefreshToken);
            EventAggregator.GetEvent<ApiRequestFailureEvent>().Unsubscribe(HandleApiRequestFailure);
        }

        /// <summary>
        /// Returns null without making a request when ShouldCheckAppVersion is false. Otherwise it
        /// cancels any request still pending from an earlier call and starts a new one with a fresh
        /// token and the installed version.
        /// </summary>
        public async Task<AppVersionInfo> GetAppVersionInfo()
        {
            if(!ShouldCheckAppVersion) { return null; }
            retrieveAppVersionInfoToken?.SafeCancel(DiagnosticsService);

            retrieveAppVersionInfoToken = new CancellationTokenSource();
            var appVersionInfoResult = await GeneralInfoManager.RetrieveAppVersionInfo(retrieveAppVersionInfoToken?.Token ?? CancellationToken.None, VersionService.CurrentVersion);

            return appVersionInfoResult;
        }

        /// <summary>
        /// Parses the Android and iOS versions from the response and the installed version, then
        /// compares the installed version with the one for the current platform. The sign of
        /// Version.CompareTo is cast straight to AppVersionStatus, so the enum values must match
        /// those signs. A null response gives null. A missing or malformed version string makes the
        /// Version constructor throw; the error is logged and the method also returns null.
        /// </summary>
        public AppVersionStatus? GetAppVersionStatus(AppVersionInfo appVersionInfo)
        {
            try
            {
                if (appVersionInfo != null)
                {
                    // Parse the version strings
                    Version androidFromApi = new Version(appVersionInfo.AndroidVersion);
                    Version iosFromApi = new Version(appVersionInfo.IOSVersion);

                    Version currentClientVersion = new Version(VersionService.CurrentVersion);

                    Version apiVersion = DeviceInfo.Platform == DevicePlatform.Android ? androidFromApi : iosFromApi;

                    return (AppVersionStatus)currentClientVersion.CompareTo(apiVersion);
                }
            }
            catch (Exception e)
            {
                DiagnosticsService.TrackError(e);
            }

            return null;
        }

        /// <summary>
        /// Only Earlier counts as an update. Null, which comes from a skipped check or a failed
        /// parse, counts as no update.
        /// </summary>
        public bool IsAppUpdateAvailable(AppVersionStatus? appVersionStatus)
        {
            return appVersionStatus.HasValue && appVersionStatus == AppVersionStatus.Earlier;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Opens the store listing in the system browser. On Android the market: link is used when
        /// something can open it, otherwise the web listing; on iOS the web listing link is used.
        /// </summary>
        protected async Task HandleStoreNavigation()
        {
            // based on platform take them either:
            // play store
            // or
            // app store
            string url = string.Empty;

            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                string packageName = "com.example.fieldapp";
                // lead to own app store listing
                var marketUrl = $"market://details?id={packageName}";
                var playUrl = $"https://play.google.com/store/apps/details?id={packageName}";
                url = await Launcher.CanOpenAsync(marketUrl) ? marketUrl : playUrl;
            }
            else if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                string appId = "0000000000";
                url = $"https://itunes.apple.com/us/app/field-app/id{appId}";
            }

            await Browser.OpenAsync(url);
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Logs a failed API call with its status code. When args is null, Data is logged as null
        /// rather than throwing.
        /// </summary>
        private void HandleApiRequestFailure(ApiRequestFailureEventArgs args)
        {
            DiagnosticsService.TrackEvent("ApiFailure", new Dictionary<string, string>
            {
                {
                    "Message",
                    "Api call failed to complete"
                },
                {
                    "Data",
                    args?.RequestStatusCode.ToString()
                }
            });
        }

        #endregion
    }
}
