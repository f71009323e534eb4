/*
 * Backs a settings tab. It shows the app version text and support contact values, exposes lazily
 * created commands for the view, and keeps SiteName in step with the user's current site. LoadData
 * runs on forward navigation after site details and location are ensured, on back navigation only
 * when the returning page sets RequiresDataRefresh, and whenever the tab becomes active unless a
 * sign-out is running. Sign-out raises SignOutInProgress around the authentication call. Dialer,
 * browser and email failures are caught and tracked through DiagnosticsService.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Prism.Events;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Common;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models.Events;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.Settings.Sites;
using NavigationMode = Prism.Navigation.NavigationMode;

namespace CybeTra.Core.ViewModels.Settings;

public class SettingsViewModel : BaseTabViewModel
{
    private readonly IAppConfigService appConfigService;
    private readonly IPreferenceService preferenceService;
    private readonly IVersionService versionService;

    private DelegateAsyncCommand<string> supportNumberCommand;
    private DelegateAsyncCommand goToLocationsCommand;
    private DelegateAsyncCommand goToServicesCommand;
    private DelegateAsyncCommand goToSiteSelectorCommand;
    private DelegateAsyncCommand openSupportPageCommand;
    private DelegateAsyncCommand logoutCommand;
    private DelegateAsyncCommand sendEmailCommand;
    private DelegateAsyncCommand goToUnitMeasurementsCommand;

    private string siteName;
    /// <summary>
    /// Read by OnIsActiveChanged so the tab does not reload site data while a sign-out is running.
    /// </summary>
    private bool signOutInProgress = false;

    public SettingsViewModel(
        INavigationService navigationService,
        IBaseViewModelServiceContainer baseViewModelServiceContainer,
        IVersionService versionService,
        IAppConfigService appConfigService
        ) : base(navigationService, baseViewModelServiceContainer)
    {
        this.versionService = versionService;
        this.appConfigService = appConfigService;
    }

    public string AppVersionAndEnvironment
    {
        get
        {
            // The environment is appended only when it is non-blank and not exactly "PROD"
            // (case-sensitive). For example, version "2.3.1" with "UAT" gives "2.3.1 UAT", while
            // "PROD", a blank name or a null config service gives "2.3.1".
            if (!string.IsNullOrWhiteSpace(appConfigService?.EnvironmentName) && appConfigService.EnvironmentName != "PROD")
            {
                return $"{versionService.CurrentVersion} {appConfigService.EnvironmentName}";
            }
            return versionService.CurrentVersion;
        }
    }

    public DelegateAsyncCommand<string> SupportNumberCommand
    {
        get
        {
            // Each command is created on the first get and then reused, so every binding sees the
            // same instance.
            return supportNumberCommand ?? (supportNumberCommand = new DelegateAsyncCommand<string>(ExecuteSupportNumberCommand));
        }
    }

    public string ContactSupportEmail
    {
        get
        {
            return "support@contoso.example";
        }
    }

    public string Australia
    {
        get
        {
            return "Australia";
        }
    }

    public string AUSupportPhoneNumber
    {
        get
        {
            return "+61 2 5550 0100";
        }
    }

    public string UnitedStates
    {
        get
        {
            return "United States";
        }
    }

    public string USSupportPhoneNumber
    {
        get
        {
            return "+1 (555) 010-0100";
        }
    }

    public string USSupportSubText
    {
        get
        {
            // The newline puts the number and the toll-free note on separate lines.
            return $"{USSupportPhoneNumber}\n(U.S. Toll Free)";
        }
    }

    public DelegateAsyncCommand GoToLocationsCommand
    {
        get
        {
            return goToLocationsCommand ?? (goToLocationsCommand = new DelegateAsyncCommand(ExecuteGoToLocationsCommand));
        }
    }

    public DelegateAsyncCommand GoToServicesCommand
    {
        get
        {
            return goToServicesCommand ?? (goToServicesCommand = new DelegateAsyncCommand(ExecuteGoToServicesCommand));
        }
    }

    public DelegateAsyncCommand GoToSiteSelectorCommand
    {
        get
        {
            return goToSiteSelectorCommand ?? (goToSiteSelectorCommand = new DelegateAsyncCommand(ExecuteGoToSiteSelectorCommand));
        }
    }

    public DelegateAsyncCommand OpenSupportPageCommand
    {
        get
        {
            return openSupportPageCommand ?? (openSupportPageCommand = new DelegateAsyncCommand(ExecuteOpenSupportPageCommand));
        }
    }

    public DelegateAsyncCommand LogoutCommand
    {
        get
        {
            return logoutCommand ?? (logoutCommand = new DelegateAsyncCommand(ExecuteLogoutCommand));
        }
    }

    public DelegateAsyncCommand SendEmailCommand
    {
        get
        {
            return sendEmailCommand ?? (sendEmailCommand = new DelegateAsyncCommand(ExecuteSendEmailCommand));
        }
    }

    public DelegateAsyncCommand GoToUnitMeasurementsCommand
    {
        get
        {
            return goToUnitMeasurementsCommand ?? (goToUnitMeasurementsCommand = new DelegateAsyncCommand(ExecuteGoToUnitMeasurementsCommand));
        }
    }

    public string SiteName
    {
        get { return siteName; }
        set
        {
            SetProperty(ref siteName, value);
        }
    }

    public bool SignOutInProgress
    {
        get { return signOutInProgress; }
        set
        {
            SetProperty(ref signOutInProgress, value);
        }
    }

    /// <summary>
    /// Because this is async void, exceptions from the awaited calls cannot be observed by the
    /// navigation caller.
    /// </summary>
    public override async void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        // Back navigation returns early and skips both Ensure calls. It reloads only when the
        // returning page asks for it.
        if (parameters.GetNavigationMode() == NavigationMode.Back)
        {
            // The site picker asks for it after a switch, so the new site's name is shown.
            if (parameters.TryGetValue("RequiresDataRefresh", out bool requiresDataRefresh) && requiresDataRefresh)
            {
                await LoadData();
            }
            return;
        }

        // Site details and location are ensured before LoadData runs. LoadData calls
        // EnsureSiteDetailsAvailable again and checks its result.
        await UserDataManager.EnsureSiteDetailsAvailable();
        await UserDataManager.EnsureLocationAvailable();
        await LoadData();
    }

    protected override async void OnIsActiveChanged()
    {
        base.OnIsActiveChanged();

        // Skips the reload when the tab goes inactive or a sign-out is running, since user data is
        // about to be invalidated.
        if (!IsActive || signOutInProgress)
        {
            return;
        }

        await LoadData();
    }

    /// <summary>
    /// Completes synchronously and returns a finished task. The dialer opens only where it is
    /// supported, and any exception is tracked rather than rethrown.
    /// </summary>
    private Task ExecuteSupportNumberCommand(string phoneNumber)
    {
        try
        {
            if (PhoneDialer.Default.IsSupported)
            {
                PhoneDialer.Default.Open(phoneNumber);
            }
        }
        catch (Exception supportNumberException)
        {
            DiagnosticsService.TrackError(supportNumberException);
        }

        return Task.CompletedTask;
    }

    private async Task ExecuteGoToLocationsCommand()
    {
    }

    private async Task ExecuteGoToServicesCommand()
    {
    }

    private async Task ExecuteGoToSiteSelectorCommand()
    {
        var path = NavigationHelper.GetPageNavigationPath<SitesSelectorViewModel>(animated: false);
        // The site selector is opened with a SignedOut flag set to true.
        var navigationParameters = new NavigationParameters
        {
            { "SignedOut", true }
        };

        await NavigationService.NavigateAsync(path, navigationParameters);
    }

    private async Task ExecuteOpenSupportPageCommand()
    {
        try
        {
            DiagnosticsService.TrackEvent("OpenSupportPage");
            // A malformed page constant makes the Uri constructor throw. That exception is caught
            // and tracked the same way as a browser failure.
            var uri = new Uri(Constants.YieldSupportPage);
            await Browser.OpenAsync(uri);
        }
        catch (Exception exception)
        {
            DiagnosticsService.TrackError(exception);
        }
    }

    private async Task ExecuteLogoutCommand()
    {
        try
        {
            // The flag is set before SignOut is awaited so OnIsActiveChanged skips LoadData
            // meanwhile. The finally block clears it even if SignOut throws, but such an exception
            // still leaves the command, because there is no catch here.
            SignOutInProgress = true;
            if (await AuthenticationService.SignOut())
            {
                // Only after a successful sign-out is cached user data cleared, and only then is
                // SignOutEvent published.
                UserDataManager.Invalidate();
                EventAggregator.GetEvent<SignOutEvent>().Publish();
            }
        }
        finally
        {
            SignOutInProgress = false;
        }
    }

    private async Task ExecuteSendEmailCommand()
    {
        try
        {
            if (Email.Default.IsComposeSupported)
            {
                // Arguments are the subject, an empty body, and ContactSupportEmail as the single
                // recipient.
                await Email.Default.ComposeAsync("Contoso App Support", string.Empty, ContactSupportEmail);
            }
        }
        catch (Exception exception)
        {
            DiagnosticsService.TrackError(exception);
        }
    }

    private async Task ExecuteGoToUnitMeasurementsCommand()
    {
        var path = NavigationHelper.GetPageNavigationPath<UnitMeasurements.UnitMeasurementsViewModel>(animated: false);
        // Navigates to the unit measurements page without parameters.
        await NavigationService.NavigateAsync(path);
    }

    private async Task LoadData()
    {
        // SiteName keeps its previous value when site details cannot be ensured or no site is set.
        if (!await UserDataManager.EnsureSiteDetailsAvailable() || UserDataManager.Site == null)
        {
            return;
        }

        SiteName = UserDataManager.Site.Name;
    }
}
