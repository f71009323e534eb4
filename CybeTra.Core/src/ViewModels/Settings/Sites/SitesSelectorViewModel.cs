using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Common.VisualStates.SiteSelector;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData.Sites;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.ViewModels.Settings.Sites;

/// <summary>
/// Lists the user's sites, filters them by the search phrase and switches the selected site.
/// </summary>
public class SitesSelectorViewModel : BaseViewModel
{
    private readonly ISiteManager siteManager;
    private readonly List<Site> allSites = new();
    private DataAvailability dataAvailabilityState;
    private SelectSite switchingSiteState;
    private string searchPhrase;
    private IDisposable sitesSubscription;
    private DelegateCommand filterSitesCommand;
    private DelegateAsyncCommand<Site> selectSiteCommand;

    public SitesSelectorViewModel(INavigationService navigationService,
        IBaseViewModelServiceContainer baseViewModelServiceContainer,
        ISiteManager siteManager)
        : base(navigationService, baseViewModelServiceContainer)
    {
        this.siteManager = siteManager;
    }

    public ObservableCollection<Site> Sites { get; } = new();

    public string SearchPhrase
    {
        get => searchPhrase;
        set => SetProperty(ref searchPhrase, value);
    }

    public DataAvailability DataAvailabilityState
    {
        get => dataAvailabilityState;
        set => SetProperty(ref dataAvailabilityState, value);
    }

    public SelectSite SwitchingSiteState
    {
        get => switchingSiteState;
        set => SetProperty(ref switchingSiteState, value);
    }

    public DelegateCommand FilterSitesCommand => filterSitesCommand ??= new DelegateCommand(FilterSites);

    public DelegateAsyncCommand<Site> SelectSiteCommand => selectSiteCommand ??= new DelegateAsyncCommand<Site>(ExecuteSelectSiteCommand);

    public override async Task OnNavigatedToAsync(INavigationParameters parameters)
    {
        await base.OnNavigatedToAsync(parameters);
        LoadSites();
    }

    /// <summary>
    /// Called by the page when the back button is pressed; the page's own back navigation still
    /// runs, so this only ends the sites subscription.
    /// </summary>
    public void ExecuteGoBackCommand()
    {
        sitesSubscription?.Dispose();
        sitesSubscription = null;
    }

    /// <summary>
    /// The cached sites come first and the fetched ones after; each list replaces the previous one.
    /// </summary>
    private void LoadSites()
    {
        DataAvailabilityState = DataAvailability.Loading;
        sitesSubscription?.Dispose();
        sitesSubscription = siteManager.RetrieveSites().Subscribe(
            async sitesModel => await DeviceService.BeginInvokeOnMainThreadAsync(() =>
            {
                allSites.Clear();
                allSites.AddRange(sitesModel?.Sites ?? new List<Site>());
                allSites.ForEach(site => site.IsSelected = site.Id == UserDataManager.Site?.Id);
                FilterSites();
                DataAvailabilityState = DataAvailability.Loaded;
                return Task.CompletedTask;
            }),
            async exception =>
            {
                DiagnosticsService.TrackError(exception);
                DataAvailabilityState = DataAvailability.LoadError;
                await InAppDialogService.AlertDialog(TranslateService.GetTranslatedString("SitesRetrievalErrorDialogMessage"),
                    TranslateService.GetTranslatedString("SitesRetrievalErrorDialogTitle"));
            });
    }

    /// <summary>
    /// Case-insensitive substring match on the site name; an empty phrase shows every site.
    /// </summary>
    private void FilterSites()
    {
        var matchingSites = string.IsNullOrWhiteSpace(SearchPhrase)
            ? allSites
            : allSites.Where(site => site.Name?.Contains(SearchPhrase.Trim(), StringComparison.OrdinalIgnoreCase) == true).ToList();

        Sites.Clear();
        matchingSites.ForEach(Sites.Add);
    }

    /// <summary>
    /// Switches to the chosen site and goes back; the current site just goes back. A failed switch
    /// keeps the page open and shows why.
    /// </summary>
    private async Task ExecuteSelectSiteCommand(Site site)
    {
        if (site == null)
        {
            return;
        }

        if (site.Id == UserDataManager.Site?.Id)
        {
            ExecuteGoBackCommand();
            await NavigationService.GoBackAsync();
            return;
        }

        try
        {
            SwitchingSiteState = SelectSite.Selecting;
            var switchSiteResult = await UserDataManager.SwitchSite(site);

            if (!switchSiteResult.Success)
            {
                var messageKey = switchSiteResult.Data == Common.Results.SwitchSiteStatus.ApiRetrievalIssue
                    ? "SwitchSiteApiErrorDialogMessage"
                    : "SwitchSiteErrorDialogMessage";
                await InAppDialogService.AlertDialog(TranslateService.GetTranslatedString(messageKey),
                    TranslateService.GetTranslatedString("SwitchSiteErrorDialogTitle"));
                return;
            }

            allSites.ForEach(s => s.IsSelected = s.Id == site.Id);
            ExecuteGoBackCommand();
            await NavigationService.GoBackAsync(new NavigationParameters { { "RequiresDataRefresh", true } });
        }
        finally
        {
            SwitchingSiteState = SelectSite.Selected;
        }
    }
}
