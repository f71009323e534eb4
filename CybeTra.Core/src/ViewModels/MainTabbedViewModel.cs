/*
 * View model for the main tabbed page. On arrival it subscribes once to sign-out and runs the
 * app-version check, opening the update page when an update is available. On leaving it cancels
 * any pending version request and drops the sign-out subscription, so the next arrival subscribes
 * again. A sign-out event runs NavigateToWelcome on the UI thread, which passes the SignedOut flag
 * that the welcome page reads.
 */
namespace CybeTra.Core.ViewModels
{
    using Prism.Common;
    using Prism.Events;
    using Prism.Ioc;
    using Prism.Navigation;
    using Microsoft.Maui.Devices;
    using CybeTra.Core.Common;
    using CybeTra.Core.Extensions;
    using CybeTra.Core.Helpers;
    using CybeTra.Core.Models.Events;
    using CybeTra.Core.Services;
    using CybeTra.Core.Services.Interfaces;
    using CybeTra.Core.ViewModels.Welcome;
    using System;
    using System.Threading.Tasks;

    public class MainTabbedViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Built here rather than injected, from the container, window manager, event aggregator
        /// and page accessor.
        /// </summary>
        private readonly IYieldNavigationService yieldNavigationService;
        /// <summary>
        /// Null means not subscribed; the token lets OnNavigatedFrom remove exactly this
        /// subscription.
        /// </summary>
        private SubscriptionToken signOutSubscriptionToken;

        #endregion

        #region Constructors

        public MainTabbedViewModel(INavigationService navigationService,
                IBaseViewModelServiceContainer baseViewModelServiceContainer,
                IContainerProvider containerProvider,
                IWindowManager windowManager,
                IPageAccessor pageAccessor,
                IEventAggregator eventAggregator) : base(navigationService, baseViewModelServiceContainer)
        {
            yieldNavigationService = new YieldNavigationService(containerProvider, windowManager, eventAggregator, pageAccessor);
        }

        #endregion

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            HandleDataCancellation();
            if (signOutSubscriptionToken != null)
            {
                EventAggregator.GetEvent<SignOutEvent>().Unsubscribe(signOutSubscriptionToken);
                signOutSubscriptionToken = null;
            }
        }

        private void SubscribeToSignOut()
        {
            // The null check stops repeated arrivals from stacking up sign-out handlers.
            if (signOutSubscriptionToken == null)
            {
                signOutSubscriptionToken = EventAggregator.GetEvent<SignOutEvent>().Subscribe(async () => await NavigateToWelcome(), ThreadOption.UIThread);
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            SubscribeToSignOut();
            // The base call is async void and is not awaited, so the update flow starts without
            // waiting for it.
            await InitAppUpdateFlow();
        }

        private async Task InitAppUpdateFlow()
        {
            var appVersionInfo = await GetAppVersionInfo();
            var appVersionStatus = GetAppVersionStatus(appVersionInfo);

            if (IsAppUpdateAvailable(appVersionStatus))
            {
                await HandleAppUpdateAvailable();
            }
        }

        /// <summary>
        /// Shown through alnenix navigation service rather than NavigationService, with no
        /// navigation bar.
        /// </summary>
        private async Task HandleAppUpdateAvailable()
        {
            // The path has no wrapping navigation page and is made a relative URI for the yield
            // navigation service.
            var path = NavigationHelper.GetPageNavigationPath<AppUpdateViewModel>(injectNavigationPage: false);

            await yieldNavigationService.NavigateToPage(new Uri(path, UriKind.Relative), new NavigationParameters());
        }

        private void HandleDataCancellation()
        {
            VersionCancellationToken?.SafeCancel(DiagnosticsService);
        }

        private async Task NavigateToWelcome()
        {
            // On Android the welcome path keeps history and navigation waits five seconds first;
            // on other platforms the path is built with no history.
            bool isNoHistory = true;

            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                isNoHistory = false;
                await Task.Delay(5000);
            }

            string path = NavigationHelper.GetPageNavigationPath<WelcomeViewModel>(injectNavigationPage: true, noHistory: isNoHistory);
            // SignedOut tells WelcomeViewModel to skip its automatic version check and sign-in.
            await NavigationService.NavigateAsync(path, parameters: new NavigationParameters { { "SignedOut", true } });
        }
    }
}
