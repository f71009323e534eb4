/*
 * Welcome page view model that signs the user in. A normal arrival runs the app-version check and
 * then either opens the update page or starts sign-in straight away. An arrival with SignedOut set
 * only resets the busy flag, so the user signs in through LoginCommand. Sign-in checks
 * connectivity, authenticates, opens the main tabs, then records the login and the
 * PreviouslyAuthenticated preference, with IsSigningIn guarding the command for the whole attempt.
 */
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Microsoft.Maui.Devices;
using CybeTra.Core.Commands;
using CybeTra.Core.Common;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Services;
using CybeTra.Core.Services.Interfaces;
using System;
using System.Threading.Tasks;

namespace CybeTra.Core.ViewModels.Welcome
{
    public class WelcomeViewModel : BaseViewModel
    {
        #region Fields

        private readonly IAuthenticationService authenticationService;
        private readonly IConnectivityService connectivityService;
        private readonly IPreferenceService preferenceService;
        private readonly ITranslateService translateService;
        private readonly IUserDataManager userDataManager;
        private readonly IYieldNavigationService yieldNavigationService;

        private bool isSigningIn;

        private DelegateAsyncCommand loginCommand;

        #endregion

        #region Constructors

        public WelcomeViewModel(INavigationService navigationService,
                IBaseViewModelServiceContainer baseViewModelServiceContainer,
                IAuthenticationService authenticationService,
                IPreferenceService preferenceService,
                IConnectivityService connectivityService,
                ITranslateService translateService,
                IUserDataManager userDataManager,
                IContainerProvider containerProvider,
                IWindowManager windowManager,
                IPageAccessor pageAccessor,
                IEventAggregator eventAggregator) :
                base(navigationService, baseViewModelServiceContainer)
        {
            this.authenticationService = authenticationService;
            this.preferenceService = preferenceService;
            this.connectivityService = connectivityService;
            this.translateService = translateService;
            this.userDataManager = userDataManager;
            yieldNavigationService = new YieldNavigationService(containerProvider, windowManager, eventAggregator, pageAccessor);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Raises CanExecuteChanged only when the value actually changes, so the login command
        /// disables and re-enables in step with each sign-in attempt.
        /// </summary>
        public bool IsSigningIn
        {
            get => isSigningIn;
            set
            {
                if (SetProperty(ref isSigningIn, value))
                {
                    LoginCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Created once on first read; CanExecuteFunc blocks it while IsSigningIn is true.
        /// </summary>
        public DelegateAsyncCommand LoginCommand =>
                loginCommand ?? (loginCommand = new DelegateAsyncCommand(ExecuteLoginCommand, CanExecuteFunc));

        #endregion

        #region Public Methods

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            HandleDataCancellation();
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // An arrival after sign-out stops here; otherwise InitAppUpdateFlow would go on to
            // call SignIn right after the user signed out.
            if (parameters.TryGetValue("SignedOut", out bool isSignedOut) && isSignedOut)
            {
                IsSigningIn = false;
                return;
            }
            // Not awaited, so OnNavigatedTo returns while the check and any sign-in carry on.
            InitAppUpdateFlow();
        }

        /// <summary>
        /// A null info or status, as when the check is skipped or parsing fails, counts as no
        /// update and falls through to SignIn.
        /// </summary>
        private async Task InitAppUpdateFlow()
        {
            var appVersionInfo = await GetAppVersionInfo();
            var appVersionStatus = GetAppVersionStatus(appVersionInfo);
                 
            if (IsAppUpdateAvailable(appVersionStatus))
            {
                await HandleAppUpdateAvailable();
            }
            else
            {
                await SignIn();
            }
        }

        private async Task HandleAppUpdateAvailable()
        {
            var path = NavigationHelper.GetPageNavigationPath<AppUpdateViewModel>(injectNavigationPage: false);

            await yieldNavigationService.NavigateToPage(new Uri(path, UriKind.Relative), new NavigationParameters());
        }

        #endregion

        #region Private Methods

        private bool CanExecuteFunc()
        {
            return !IsSigningIn;
        }

        private async Task ExecuteLoginCommand()
        {
            await SignIn();
        }

        private async Task SignIn()
        {
            try
            {
                // Set first so the command is disabled for the whole attempt; the finally block
                // clears it on every exit path, including the offline return and exceptions.
                IsSigningIn = true;
                
                // When offline, a toast is shown and no authentication is tried.
                if (!connectivityService.HasInternetConnection)
                {
                    InAppDialogService.ShowToast(translateService.GetTranslatedString("OfflineToastMessage"),
                            Constants.Connectivity.ToastDuration,
                            Constants.Connectivity.ToastTextColor,
                            Constants.Connectivity.ToastBackgroundColor);

                    return;
                }

                var result = await authenticationService.SignIn(true);

                // A null or unsuccessful result ends the attempt silently and leaves the user on
                // this page.
                if (result?.Success ?? false)
                {
                    bool shouldAddNoHistory = true;
                    if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                    {
                        shouldAddNoHistory = false;
                    }
                    // Android navigates to the tabs without no-history; other platforms add it.
                    string path = NavigationHelper.GetTabNavigationPath<MainTabbedViewModel>(injectNavigationPage: true, noHistory: shouldAddNoHistory);
                    // The navigation is requested before the logged-in notification and the
                    // preference write, so those run afterwards.
                    await NavigationService.NavigateAsync(path);
                    await userDataManager.NotifyUserLoggedIn();
                    await preferenceService.SetBoolean("PreviouslyAuthenticated", true, true);
                }
            }
            catch (Exception e)
            {
                // Any failure in the attempt, including navigation or the preference write, is
                // logged and not rethrown.
                DiagnosticsService.TrackError(e);
            }
            finally
            {
                IsSigningIn = false;
            }
        }

        /// <summary>
        /// Cancels a version request that is still pending when the page is left.
        /// </summary>
        private void HandleDataCancellation()
        {
            VersionCancellationToken?.SafeCancel(DiagnosticsService);
        }

        #endregion
    }
}
