/*
 * Drives a searchable, sortable list of the current site's weather locations, each showing the
 * latest reading for one selected phenomenon. Activation, through IsActive or app resume, clears
 * the search, subscribes a throttled search, restores the saved filter and sort preferences and
 * calls LoadData. LoadData subscribes to the site's phenomena streams; each emission refreshes the
 * filter list, rebuilds allLocations and subscribes to latest readings. Those readings are grouped
 * by phenomena id, copied onto the locations, and the visible Locations collection is kept as the
 * search-matched subset of allLocations, ordered by LocationComparer. Choosing a location asks
 * UserDataManager to switch the selection and then navigates back.
 */
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using DryIoc.ImTools;
using Prism;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Common;
using CybeTra.Core.Common.VisualStates.Locations;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Locations;
using CybeTra.Core.Models.Results;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.Interfaces;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Timers;
using Common.Phenomena.Interfaces;

namespace CybeTra.Core.ViewModels.Locations;

/// <summary>
/// IActiveAware and IApplicationLifecycleAware route tab activation and app resume or sleep into
/// the same HandlePageActivated and HandlePageDeactivated paths.
/// </summary>
public class LocationsViewModel : BaseViewModel, ISiteDetailsAware, IActiveAware, IApplicationLifecycleAware
{
    /// <summary>
    /// Quiet period for the search throttle: SearchLocations runs only after SearchPhrase has
    /// stopped changing for 300 ms, so typing "abc" quickly produces one search for "abc" instead
    /// of three.
    /// </summary>
    private const int SearchThrottleThresholdInMilliseconds = 300;

    private readonly IDiagnosticsService diagnosticsService;
    private readonly ITranslateService translateService;
    private readonly IPreferenceService preferenceService;
    private readonly IPhenomenaStreamsManager phenomenaStreamsManager;
    private readonly ITimeZoneService timeZoneService;
    private readonly IUnitDetailsManager unitDetailsManager;
    private DataAvailability dataAvailabilityState;
    private bool isActive;
    /// <summary>
    /// Taken from the current site's id on activation and reset to null on sleep.
    /// </summary>
    private string lastSelectedSiteId;
    /// <summary>
    /// Stored as UTC, either read back from preferences or set from timeZoneService when fresh,
    /// non-cached readings arrive.
    /// </summary>
    private DateTime lastRetrievedDate;
    /// <summary>
    /// Created lazily by the LastRetrievedDateTimeFormatted getter and stopped, detached and nulled
    /// on deactivation, so at most one instance ticks at a time.
    /// </summary>
    private System.Timers.Timer lastRetrievedDateTimer;
    private bool refreshingLocationsAndBlocks;
    private DelegateCommand refreshLocationsAndBlocksCommand;
    private string searchPhrase;
    /// <summary>
    /// A new throttled subscription is made on every activation and disposed on deactivation.
    /// </summary>
    private IDisposable searchPhraseThrottleSubscription;
    private DelegateAsyncCommand<WeatherLocation> selectLocationCommand;
    private DelegateAsyncCommand clearSearchCommand;
    private DelegateAsyncCommand goBackCommand;
    private SelectLocation selectLocationState;
    private LocationPhenomenaFilter selectedPhenomenaFilter;
    private LocationPhenomenaOrder selectedOrderingFilter;
    private int selectedPhenomenaFilterIndex;
    private int selectedOrderingFilterIndex;
    /// <summary>
    /// Stamped on activation; TrackNavigation subtracts it from the time of deactivation to report
    /// how long the list was visible.
    /// </summary>
    private DateTimeOffset timeOfNavigating;
    /// <summary>
    /// Set in LoadData from the saved unit system; it chooses both the stream unit string and the
    /// latest-reading unit list.
    /// </summary>
    private bool isUSUnitSystem;
    /// <summary>
    /// Waited on by the phenomenon filter handler, so rapid filter changes run their persist,
    /// update and re-insert work one after another.
    /// </summary>
    private readonly SemaphoreSlim ensurePhenomenaFliterUpdatedSemaphore = new(1);
    /// <summary>
    /// Waited on by the ordering handler, so rapid sort changes are applied one after another.
    /// </summary>
    private readonly SemaphoreSlim ensurePhenomenaOrderingUpdatedSemaphore = new(1);
    /// <summary>
    /// Serialises ReorderLocations, which is called from filter, search, load and readings paths
    /// that can overlap.
    /// </summary>
    private readonly SemaphoreSlim reorderingLocationsSemaphore = new(1);
    /// <summary>
    /// Used as a try-lock through WaitAsync(0): a second activation that arrives while one is
    /// running returns at once instead of queueing.
    /// </summary>
    private readonly SemaphoreSlim handlePageActivatedSemaphore = new(1);
    /// <summary>
    /// Try-lock for deactivation, used the same way as the activation semaphore.
    /// </summary>
    private readonly SemaphoreSlim handlePageDeactivatedSemaphore = new(1);
    /// <summary>
    /// Keyed by phenomena id; each value holds every reading returned for that id, and the whole
    /// map is rebuilt on each non-empty latest-readings emission.
    /// </summary>
    private readonly Dictionary<string, List<PhenomenaStreamLatestReading>> phenomenaStreamLatestReadingsDictionary = new();
    /// <summary>
    /// Fed by the SearchPhrase setter; only the throttled subscription created on activation
    /// listens to it.
    /// </summary>
    private readonly Subject<string> searchPhraseObservable = new();
    /// <summary>
    /// Master list of every location of the site; Locations holds the search-matched subset of the
    /// same instances, so updating an entry here also updates what is shown.
    /// </summary>
    private readonly List<WeatherLocation> allLocations = new();

    public LocationsViewModel(INavigationService navigationService,
        IDiagnosticsService diagnosticsService,
        IBaseViewModelServiceContainer baseViewModelServiceContainer,
        ITranslateService translateService,
        IPreferenceService preferenceService,
        IPhenomenaStreamsManager phenomenaStreamsManager,
        ITimeZoneService timeZoneService,
        IUnitDetailsManager unitDetailsManager)
        : base(navigationService, baseViewModelServiceContainer)
    {
        this.diagnosticsService = diagnosticsService;
        this.translateService = translateService;
        this.preferenceService = preferenceService;
        this.phenomenaStreamsManager = phenomenaStreamsManager;
        this.timeZoneService = timeZoneService;
        this.unitDetailsManager = unitDetailsManager;

        // Seeds the filter picker with the statically supported phenomena;
        // UpdateAvailablePhenomenaFilters later trims or extends it to what the site's streams
        // provide.
        foreach (var supportedPhenomenaFilter in Constants.Locations.SupportedPhenomenaFilters)
        {
            PhenomenaFiltersList.Add(new LocationPhenomenaFilter(translateService) { PhenomenaId = supportedPhenomenaFilter });
        }

        // Written to the fields rather than the properties, so construction triggers no preference
        // write, analytics or reordering.
        selectedPhenomenaFilter = new LocationPhenomenaFilter(translateService)
        {
            PhenomenaId = Constants.Locations.DefaultPhenomenaFilterId
        };
        selectedOrderingFilter = new LocationPhenomenaOrder(translateService)
        {
            Type = PhenomenaSortOrder.Highest
        };
    }

    /// <summary>
    /// Raised from OnIsActiveChanged before the activation or deactivation work begins.
    /// </summary>
    public event EventHandler IsActiveChanged;

    public int SelectedOrderingFilterIndex
    {
        get => selectedOrderingFilterIndex;
        set
        {
            if (SetProperty(ref selectedOrderingFilterIndex, value))
            {
                try
                {
                    // A negative index, such as -1 from IndexOf when no entry matches, is mapped
                    // to 0, so the first ordering is chosen; ElementAtOrDefault gives null for an
                    // index at or past the count.
                    var index = selectedOrderingFilterIndex <= 0 ? 0 : selectedOrderingFilterIndex;

                    SelectedOrderingFilter = PhenomenaOrderingsList.ElementAtOrDefault(index);
                }
                catch (ArgumentNullException)
                {
                }
            }
        }
    }

    public LocationPhenomenaOrder SelectedOrderingFilter
    {
        get => selectedOrderingFilter;
        set
        {
            // Only a changed value refreshes the label and starts the reorder; Task.Run means the
            // setter returns before the preference is saved and the list is reordered.
            if (SetProperty(ref selectedOrderingFilter, value))
            {
                RaisePropertyChanged(nameof(SortByText));
                Task.Run(async () => await HandleLocationsOrderingFilterChange());
            }
        }
    }

    public int SelectedPhenomenaFilterIndex
    {
        get => selectedPhenomenaFilterIndex;
        set
        {
            if (SetProperty(ref selectedPhenomenaFilterIndex, value))
            {
                try
                {
                    // Same mapping as the ordering index: -1 falls back to the first filter in
                    // PhenomenaFiltersList.
                    var index = selectedPhenomenaFilterIndex <= 0 ? 0 : selectedPhenomenaFilterIndex;

                    SelectedPhenomenaFilter = PhenomenaFiltersList.ElementAtOrDefault(index);
                }
                catch (ArgumentNullException)
                {
                }
            }
        }
    }

    public LocationPhenomenaFilter SelectedPhenomenaFilter
    {
        get => selectedPhenomenaFilter;
        set
        {
            // A changed filter updates the label and starts, on a background task, the persist,
            // reading update and re-insert in HandleLocationsPhenomenaFilterChange.
            if (SetProperty(ref selectedPhenomenaFilter, value))
            {
                RaisePropertyChanged(nameof(SortByText));
                Task.Run(async () => await HandleLocationsPhenomenaFilterChange());
            }
        }
    }

    public DataAvailability DataAvailabilityState
    {
        get => dataAvailabilityState;
        set => SetProperty(ref dataAvailabilityState, value);
    }

    /// <summary>
    /// Computed on read, so every change to Locations or DataAvailabilityState has to be followed
    /// by a manual RaisePropertyChanged; Results or NoResults appear only once loading is complete,
    /// otherwise None.
    /// </summary>
    public SearchLocations SearchLocationsState
    {
        get
        {
            if (DataAvailabilityState == DataAvailability.Loaded)
            {
                return Locations.Any()
                    ? CybeTra.Core.Common.VisualStates.Locations.SearchLocations.Results
                    : CybeTra.Core.Common.VisualStates.Locations.SearchLocations.NoResults;
            }

            return CybeTra.Core.Common.VisualStates.Locations.SearchLocations.None;
        }
    }

    public bool IsActive
    {
        get => isActive;
        set => SetProperty(ref isActive, value, OnIsActiveChanged);
    }
    public string SortByText
    {
        get
        {
            // Example: with ordering Highest and filter Rain the text is the translated
            // "LocationSort" label, ": ", the ordering's short name, then " " and the phenomenon
            // name; alphabetical orders omit the phenomenon because they do not depend on it.
            string sortBy = translateService.GetTranslatedString("LocationSort") + ": " + SelectedOrderingFilter.ShortName;

            switch (SelectedOrderingFilter.Type)
            {
                case PhenomenaSortOrder.Highest:
                case PhenomenaSortOrder.Lowest:
                    sortBy += " " + SelectedPhenomenaFilter.Name;
                    break;
            }

            return sortBy;
        }
    }
    public ObservableCollection<LocationPhenomenaFilter> PhenomenaFiltersList { get; } = new();
    public ObservableCollection<LocationPhenomenaOrder> PhenomenaOrderingsList { get; } = new();
    /// <summary>
    /// The displayed collection; it is filled by diffing against allLocations and rearranged with
    /// MoveAsync, and is only cleared on activation.
    /// </summary>
    public ThreadSafeObservableCollection<WeatherLocation> Locations { get; set; } = new();

    public bool RefreshingLocationsAndBlocks
    {
        get => refreshingLocationsAndBlocks;
        set
        {
            if (SetProperty(ref refreshingLocationsAndBlocks, value))
            {
                // Lets bound controls re-query the refresh command whenever the refreshing flag
                // flips.
                RefreshLocationsAndBlocksCommand.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// The async lambda in a plain DelegateCommand means Execute returns as soon as LoadData starts
    /// awaiting, not when loading ends.
    /// </summary>
    public DelegateCommand RefreshLocationsAndBlocksCommand => refreshLocationsAndBlocksCommand ?? (refreshLocationsAndBlocksCommand = new DelegateCommand(async () => await ExecuteRefreshLocationsAndBlocksCommand()));

    public string SearchPhrase
    {
        get => searchPhrase;
        set
        {
            if (SetProperty(ref searchPhrase, value))
            {
                // Each distinct value is pushed to the subject; values pushed before a
                // subscription exists are not replayed.
                searchPhraseObservable.OnNext(searchPhrase);
            }
        }
    }

    public DateTime LastRetrievedDate
    {
        get => lastRetrievedDate;
        set
        {
            if (SetProperty(ref lastRetrievedDate, value))
            {
                RaisePropertyChanged(nameof(LastRetrievedDateTimeFormatted));
            }
        }
    }

    public string LastRetrievedDateTimeFormatted
    {
        get
        {
            // The default date means nothing has been retrieved yet, so no "last updated" text is
            // shown and no timer is started.
            if (LastRetrievedDate == Constants.DateTime.DefaultTimelineDataLastRetrievedDate)
            {
                return null;
            }

            if (lastRetrievedDateTimer == null)
            {
                // Every 30 seconds the timer raises PropertyChanged for this property, so the
                // relative text is recomputed even though LastRetrievedDate has not changed.
                lastRetrievedDateTimer = new System.Timers.Timer(30 * Constants.DateTime.MillisecondsInSecond);
                lastRetrievedDateTimer.Elapsed += UpdateTimelineDataLastRetrievedDate;
                lastRetrievedDateTimer.Start();
            }

            var now = DateTime.Now;

            // The stored UTC value is converted to local time before FormatToTimeAgo compares it
            // with the current local time.
            return lastRetrievedDate.ToLocalTime().FormatToTimeAgo(now, translateService);
        }
    }

    public DelegateAsyncCommand<WeatherLocation> SelectLocationCommand => selectLocationCommand ??= new DelegateAsyncCommand<WeatherLocation>(ExecuteSelectLocationCommand);
    public DelegateAsyncCommand ClearSearchCommand => clearSearchCommand ??= new DelegateAsyncCommand(ExecuteClearSearchCommand);
    public DelegateAsyncCommand GoBackCommand => goBackCommand ??= new DelegateAsyncCommand(ExecuteGoBackCommand);

    public SelectLocation SelectLocationState
    {
        get => selectLocationState;
        set => SetProperty(ref selectLocationState, value);
    }

    /// <summary>
    /// Restores the saved filter, defaulting to "Temperature" when nothing or only whitespace is
    /// stored, and the saved sort, defaulting to Highest when None is stored; setting each property
    /// also starts its change handler, which writes the value back.
    /// </summary>
    public async Task EnsureLocationFiltersPreferenceSet()
    {
        var selectedPhenomenaFilterId = await preferenceService.Get<string>("LocationFilterByPhenomenaType");
        SelectedPhenomenaFilter = new LocationPhenomenaFilter(translateService)
        {
            PhenomenaId = !string.IsNullOrWhiteSpace(selectedPhenomenaFilterId) ? selectedPhenomenaFilterId : "Temperature"
        };
        // The newly built filter is found in the list through Equals; if no entry matches, the
        // index setter turns -1 into 0 and replaces the selection with the list's first filter.
        SelectedPhenomenaFilterIndex = PhenomenaFiltersList.IndexOf(SelectedPhenomenaFilter);

        var selectedOrderingFilterType = await preferenceService.Get<PhenomenaSortOrder>("LocationSortDirection");
        SelectedOrderingFilter = new LocationPhenomenaOrder(translateService)
        {
            Type = (selectedOrderingFilterType == PhenomenaSortOrder.None ? PhenomenaSortOrder.Highest : selectedOrderingFilterType)
        };
        // Depends on PhenomenaOrderingsList already being filled, which HandlePageActivated does
        // before calling this method.
        SelectedOrderingFilterIndex = PhenomenaOrderingsList.IndexOf(SelectedOrderingFilter);
    }

    public async Task HandleLocationsPhenomenaFilterChange()
    {
        try
        {
            // Note: This prevents duplication of locations when switching filters faster than locations are always reordered
            await ensurePhenomenaFliterUpdatedSemaphore.WaitAsync();
            await preferenceService.Set<string>("LocationFilterByPhenomenaType", SelectedPhenomenaFilter.PhenomenaId);
            // Readings must be copied for the new phenomenon before the re-insert, because the
            // comparer used for sorting reads the updated values.
            await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
            {
                await UpdateLocationWithLatestPhenomenaReadings();
                await UpdateLocationsBasedOnFilteredPhenomena();
            });

            DiagnosticsService.TrackEvent("BlockSelectorTotalConditionsTapped");
            DiagnosticsService.TrackEvent("BlockSelectorConditionType",
                new Dictionary<string, string>() { { "BlockSelectorConditionTypeParameter", SelectedPhenomenaFilter.Name } });
        }
        catch (Exception exception)
        {
            diagnosticsService.TrackError(exception);
        }
        finally
        {
            ensurePhenomenaFliterUpdatedSemaphore.Release();
        }
    }

    public async Task HandleLocationsOrderingFilterChange()
    {
        try
        {
            // Note: This prevents duplication of locations when switching filters faster than locations are always reordered
            await ensurePhenomenaOrderingUpdatedSemaphore.WaitAsync();
            await preferenceService.Set<PhenomenaSortOrder>("LocationSortDirection", SelectedOrderingFilter.Type);
            await ReorderLocations();
            var sortType = string.Empty;

            // Maps each sort order to its own analytics event name before the general sort-tapped
            // event is tracked.
            switch (SelectedOrderingFilter.Type)
            {
                case PhenomenaSortOrder.Highest:
                    sortType = "BlockSelectorTotalHighestSortTapped";
                    break;
                case PhenomenaSortOrder.Lowest:
                    sortType = "BlockSelectorTotalLowestSortTapped";
                    break;
                case PhenomenaSortOrder.AlphabeticalAsc:
                    sortType = "BlockSelectorTotalA-ZSortTapped";
                    break;
                case PhenomenaSortOrder.AlphabeticalDesc:
                    sortType = "BlockSelectorTotalZ-ASortTapped";
                    break;
            }

            DiagnosticsService.TrackEvent(sortType);
            DiagnosticsService.TrackEvent("BlockSelectorTotalSortTapped");
        }
        catch (Exception exception)
        {
            diagnosticsService.TrackError(exception);
        }
        finally
        {
            ensurePhenomenaOrderingUpdatedSemaphore.Release();
        }
    }

    /// <summary>
    /// Diffs the search matches against what is shown and applies only the difference. Example: all
    /// and shown are {A, B, C} and the phrase "b" matches {B}, so nothing is added and A and C are
    /// removed; when both sets are empty the method returns without touching the UI.
    /// </summary>
    public async Task SearchLocations()
    {
        var locationsMatchingSearchPhrase = RetrieveLocationsMatchingSearchPhrase();

        var (addedLocations, removedLocations) = RetrieveLocationCollectionsToAddAndRemove(locationsMatchingSearchPhrase);

        if (!addedLocations.Any() && !removedLocations.Any())
        {
            return;
        }

        await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
        {
            // Each add and remove is awaited, so ReorderLocations starts only after all of them
            // have finished.
            foreach (var location in addedLocations) await Locations.AddAsync(location);
            foreach (var location in removedLocations) await Locations.RemoveAsync(location);
            await ReorderLocations();
            RaisePropertyChanged(nameof(SearchLocationsState));
        });
    }

    /// <summary>
    /// async void lifecycle hook; the relative time text is refreshed at once because time has
    /// passed while the app slept.
    /// </summary>
    public async void OnResume()
    {
        RaisePropertyChanged(nameof(LastRetrievedDateTimeFormatted));
        await HandlePageActivated();
    }

    /// <summary>
    /// The site id is cleared only after deactivation has completed.
    /// </summary>
    public async void OnSleep()
    {
        await HandlePageDeactivated();
        lastSelectedSiteId = null;
    }

    public async Task ExecuteRefreshLocationsAndBlocksCommand()
    {
        await LoadData(true);
    }

    public async Task HandlePageActivated()
    {
        // Returns false immediately if another activation holds the semaphore, so an IsActive
        // change and OnResume arriving together run the sequence once.
        if (!await handlePageActivatedSemaphore.WaitAsync(0))
        {
            return;
        }

        await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
        {
            try
            {
                await preferenceService.Get<UnitSystem>("UnitSystem");
                // Clearing happens before the new subscription exists, so this null is not
                // searched; LoadLocations applies the empty search itself.
                SearchPhrase = null;
                
                await Task.Run(() => {
                    // Throttle emits the last phrase after 300 ms of quiet; SearchLocations reads
                    // the SearchPhrase property rather than the emitted value.
                    searchPhraseThrottleSubscription = searchPhraseObservable.Throttle(TimeSpan.FromMilliseconds(SearchThrottleThresholdInMilliseconds)).Subscribe(async phrase => await SearchLocations());
                });
                
                timeOfNavigating = DateTimeOffset.UtcNow;
                
                lastSelectedSiteId = UserDataManager.Site?.Id;
                
                // Emptying the shown list makes LoadLocations' diff add every matching location
                // again for this activation.
                await Locations.ClearAsync();

                // Filled only once; the count check keeps later activations from adding duplicate
                // orderings.
                if (PhenomenaOrderingsList.Count == 0)
                {

                    PhenomenaOrderingsList.Add(new LocationPhenomenaOrder(translateService) { Type = PhenomenaSortOrder.Highest });
                    PhenomenaOrderingsList.Add(new LocationPhenomenaOrder(translateService) { Type = PhenomenaSortOrder.Lowest });
                    PhenomenaOrderingsList.Add(new LocationPhenomenaOrder(translateService) { Type = PhenomenaSortOrder.AlphabeticalAsc });
                    PhenomenaOrderingsList.Add(new LocationPhenomenaOrder(translateService) { Type = PhenomenaSortOrder.AlphabeticalDesc });
                }

                await EnsureLocationFiltersPreferenceSet();
                await LoadData();
            }
            finally
            {
                // Released inside the main-thread callback, so the lock covers the whole sequence,
                // including LoadData.
                handlePageActivatedSemaphore.Release();
            }
        });
    }

    public async Task HandlePageDeactivated()
    {
        if (!await handlePageDeactivatedSemaphore.WaitAsync(0))
        {
            return;
        }

        try
        {
            // Disposing stops the throttled searches; the next activation creates a new
            // subscription.
            searchPhraseThrottleSubscription?.Dispose();
            TrackNavigation();

            if (lastRetrievedDateTimer != null)
            {
                lastRetrievedDateTimer.Stop();
                // The handler is detached and the field nulled, so the next read of
                // LastRetrievedDateTimeFormatted builds a fresh timer.
                lastRetrievedDateTimer.Elapsed -= UpdateTimelineDataLastRetrievedDate;
                lastRetrievedDateTimer.Dispose();
                lastRetrievedDateTimer = null;
            }
        }
        finally
        {
            handlePageDeactivatedSemaphore.Release();
        }
    }

    /// <summary>
    /// Called by SetProperty only when IsActive actually changes, so repeated identical values do
    /// not start the activation or deactivation work twice.
    /// </summary>
    protected virtual async void OnIsActiveChanged()
    {
        IsActiveChanged?.Invoke(this, EventArgs.Empty);

        if (IsActive)
        {
            await HandlePageActivated();
        }
        else
        {
            await HandlePageDeactivated();
        }
    }

    /// <summary>
    /// Finds the reading for a location's chosen stream group. If that group has none and the
    /// location has several groups, the reading of another group marked IsWeatherStation is used
    /// instead. Example: groups G1 (node) and G2 (weather station) with readings only for G2:
    /// asking for G1 returns G2's reading. A single group without a reading returns false.
    /// </summary>
    private static bool TryRetrievingPhenomenaStreamLatestReading(List<PhenomenaStreamLatestReading> latestReadings,
        FarmApiPhenomenaStreamGroup phenomenaStreamGroup,
        bool hasMultiplePhenomenaStreams,
        WeatherLocation weatherLocation,
        out PhenomenaStreamLatestReading latestReading)
    {
        latestReading = GetPhenomenaStreamLatestReadingFromList(latestReadings, phenomenaStreamGroup.Id);

        // Note: On jalsaza sites the matching of nodes and phenomena stream groups by the NodeId
        // does not work because there are more node ids than there are phenomena stream groups - usually two.
        // So a similar approach that we use for non-jalsaza sites won't work.
        if (latestReading == null)
        {
            if (hasMultiplePhenomenaStreams)
            {
                var gatewayPhenomenaStreamGroup =
                    weatherLocation.PhenomenaStreamGroups.Except(new[] { phenomenaStreamGroup }).FirstOrDefault(psg => psg.IsWeatherStation);

                if (gatewayPhenomenaStreamGroup == null)
                {
                    return false;
                }

                latestReading = GetPhenomenaStreamLatestReadingFromList(latestReadings, gatewayPhenomenaStreamGroup.Id);

                if (latestReading == null)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns null when the list is null or holds no reading for the id. When several readings
    /// share the id, the one with the latest TimeEnd wins; with TimeEnd values of 10:00 and 10:05,
    /// the 10:05 reading is returned.
    /// </summary>
    private static PhenomenaStreamLatestReading GetPhenomenaStreamLatestReadingFromList(List<PhenomenaStreamLatestReading> latestReadings,
        string phenomenaStreamGroupId)
    {
        if (latestReadings != null)
        {
            var readings = latestReadings.Where(lr => lr.PhenomenaStreamGroupId == phenomenaStreamGroupId);

            // Note: If there is only a single phenomena stream group with given id, we don't have to consider multiple readings,
            // i.e. potential conflicts.
            return readings.Count() == 1 ? readings.FirstOrDefault() : readings.OrderByDescending(r => r.TimeEnd).FirstOrDefault();
        }

        return null;
    }

    private (WeatherLocation[], WeatherLocation[]) RetrieveLocationCollectionsToAddAndRemove(List<WeatherLocation> locationsMatchingSearchPhrase)
    {
        try
        {
            // Except uses the default equality of WeatherLocation, and LoadLocations relies on the
            // same rule when it diffs fresh locations against allLocations.
            var addedLocations = locationsMatchingSearchPhrase.Except(Locations).ToArray();
            var removedLocations = Locations.Except(locationsMatchingSearchPhrase).ToArray();

            return (addedLocations, removedLocations);
        }
        catch (Exception exception)
        {
            diagnosticsService.TrackError(exception);
            // On any failure the caller receives two empty arrays and treats the search as
            // unchanged.
            return (Array.Empty<WeatherLocation>(), Array.Empty<WeatherLocation>());
        }
    }

    private List<WeatherLocation> RetrieveLocationsMatchingSearchPhrase()
    {
        // Location - Name - the name of the weather station/grower
        // Location Farm Structure Name - this is only set if the weather station/grower is connected a farm structure. It is typically a greenhouse or farm name.
        // Location Planting Or Node Name - this is only set if the weather station/grower is connected to either a planting or a node. This is typically the node name. If the planting is historic, then the planting name is shown.
        List<WeatherLocation> locationsMatchingSearchPhrase;

        // A blank phrase returns the allLocations list itself, not a copy, so every location is
        // shown.
        if (string.IsNullOrWhiteSpace(SearchPhrase))
        {
            locationsMatchingSearchPhrase = allLocations;
            RaisePropertyChanged(nameof(SearchLocationsState));
        }
        else
        {
            // Case-insensitive substring match on any of three fields; a null field never matches.
            // Example: "north" matches a Name of "North Block".
            var searchPhraseLowercase = SearchPhrase.ToLower();
            locationsMatchingSearchPhrase = allLocations.Where(location =>
                location.Name?.ToLower().Contains(searchPhraseLowercase) == true ||
                location.FarmStructureName?.ToLower().Contains(searchPhraseLowercase) == true ||
                location.PlantingAndNodeName?.ToLower().Contains(searchPhraseLowercase) == true).ToList();

            // Analytics, including the raw search term, are tracked for every non-blank search
            // that runs.
            DiagnosticsService.TrackEvent("BlockSelectorTotalSearches");
            DiagnosticsService.TrackEvent("BlockSelectorSearchTerms",
                new Dictionary<string, string>() { { "BlockSelectorSearchTermsParameter", SearchPhrase } });
        }

        return locationsMatchingSearchPhrase;
    }

    private void UpdateTimelineDataLastRetrievedDate(object sender, ElapsedEventArgs e)
    {
        // Runs on a timer thread; it only raises the notification and does not change any state.
        RaisePropertyChanged(nameof(LastRetrievedDateTimeFormatted));
    }

    private void TrackNavigation()
    {
        var now = DateTimeOffset.UtcNow;
        var visibleDuration = now.Subtract(timeOfNavigating);
        var totalSeconds = visibleDuration.TotalSeconds;
        // The "N" format gives two decimals with culture group separators; in an en-US culture
        // 1234.5 seconds becomes "1,234.50".
        var totalSecondsStr = totalSeconds.ToString("N");

        DiagnosticsService.TrackEvent("BlockSelectorViewing", new Dictionary<string, string>()
        {
            { "BlockSelectorTimeSpent", totalSecondsStr }
        });
    }

    /// <summary>
    /// Copies the reading for the selected phenomenon onto every location in allLocations. The
    /// first stream group is used unless the location has several groups and either
    /// IsJalsazaSpecialCase is false or the filter is LeafWetness; then the group whose NodeId
    /// equals the location's NodeId is used. Any failed lookup clears the location's value.
    /// </summary>
    private async Task UpdateLocationWithLatestPhenomenaReadings()
    {
        foreach (var location in allLocations)
        {
            var phenomenaStreamGroup = location.PhenomenaStreamGroups.FirstOrDefault();
            var hasMultiplePhenomenaStreams = location.PhenomenaStreamGroups.HasMultipleElements();

            if ((hasMultiplePhenomenaStreams && !location.IsJalsazaSpecialCase) ||
                (hasMultiplePhenomenaStreams && location.IsJalsazaSpecialCase &&
                 SelectedPhenomenaFilter.PhenomenaType == PhenomenaType.LeafWetness))
            {
                // If no group matches the location's NodeId, the result is null and the location
                // is cleared below.
                phenomenaStreamGroup = location.PhenomenaStreamGroups.FirstOrDefault(psg => psg.NodeId == location.NodeId);
            }

            // A location without any matching stream group has its reading cleared.
            if (phenomenaStreamGroup == null)
            {
                location.ClearReadingValue();
            }
            else
            {
                if (phenomenaStreamLatestReadingsDictionary.TryGetValue(SelectedPhenomenaFilter.PhenomenaId,
                        out var readings))
                {
                    // Assigned before the reading is looked up, so even a location cleared on the
                    // next step carries the current phenomenon id.
                    location.LatestReadingPhenomenaId = SelectedPhenomenaFilter.PhenomenaId;

                    if (!TryRetrievingPhenomenaStreamLatestReading(readings, phenomenaStreamGroup,
                            hasMultiplePhenomenaStreams, location, out var latestReading))
                    {
                        location.ClearReadingValue();
                        continue;
                    }

                    // A reading without a value clears the location's previous value.
                    if (latestReading.ReadingsValue is null)
                    {
                        location.ClearReadingValue();
                        continue;
                    }

                    decimal? latestReadingValue;

                    // Rain readings are totalled with Sum, while every other phenomenon uses
                    // Average; for example, rain readings summing to 2.4 display 2.4.
                    if (location.LatestReadingPhenomenaType == PhenomenaType.Rain)
                    {
                        latestReadingValue = latestReading.ReadingsValue?.Sum;
                    }
                    else
                    {
                        latestReadingValue = latestReading.ReadingsValue?.Average;
                    }

                    location.LatestReadingValueUnit = latestReading.ReadingsValue.Units;
                    // The display unit is resolved asynchronously through unitDetailsManager for
                    // each location, which makes the loop await once per location that has a
                    // reading.
                    location.LatestReadingValueDisplayUnit = await latestReading.ReadingsValue.Units.ToDisplayUnit(unitDetailsManager);
                    location.LatestReadingValue = latestReadingValue;
                    location.LastUpdatedTime = latestReading.TimeEnd;
                }
                else
                {
                    location.ClearReadingValue();
                }
            }
        }
    }

    private async Task ReorderLocations()
    {
        try
        {
            await reorderingLocationsSemaphore.WaitAsync();
            // Sorts a snapshot of the shown list, so the moves below do not change the
            // enumeration.
            var sortedLocations = Locations.OrderBy(l => l, new LocationComparer(SelectedOrderingFilter.Type)).ToList();

            await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
            {
                for (int newIndex = 0; newIndex < sortedLocations.Count; newIndex++)
                {
                    // Moves each item into its sorted slot in place, keeping the same instances.
                    // Example: [C, A, B] sorted [A, B, C]: A moves from 1 to 0, giving [A, C, B];
                    // B moves from 2 to 1, giving [A, B, C]; C is already at 2.
                    await Locations.MoveAsync(Locations.IndexOf(sortedLocations[newIndex]), newIndex);
                }
            });
        }
        finally
        {
            reorderingLocationsSemaphore.Release();
        }
    }

    /// <summary>
    /// Removes and re-adds each location in sorted order, so the collection ends up sorted and each
    /// item is inserted anew with its fresh reading. Example: [B, A] sorted [A, B]: removing and
    /// adding A gives [B, A], then removing and adding B gives [A, B]. Errors are only written to
    /// the console.
    /// </summary>
    private async Task UpdateLocationsBasedOnFilteredPhenomena()
    {
        try
        {
            var sortedLocations = Locations.OrderBy(l => l, new LocationComparer(SelectedOrderingFilter.Type)).ToList();
            await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
            {
                foreach (var location in sortedLocations)
                {
                    if (Locations.Contains(location))
                    {
                        await Locations.RemoveAsync(location);
                    }

                    await Locations.AddAsync(location);
                }

                return Task.CompletedTask;
            });
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }

    private Task ExecuteClearSearchCommand()
    {
        // An empty phrase goes through the throttle like any edit and, after 300 ms, brings back
        // the full list.
        SearchPhrase = string.Empty;
        return Task.CompletedTask;
    }

    private async Task ExecuteGoBackCommand()
    {
        await NavigationService.GoBackAsync();
    }

    /// <summary>
    /// A null selection is ignored; the update runs on a background task, and the analytics event
    /// is tracked only after it finishes.
    /// </summary>
    private async Task ExecuteSelectLocationCommand(WeatherLocation selectedWeatherLocation)
    {
        if (selectedWeatherLocation == null)
        {
            return;
        }
        await Task.Run(async () => await UpdateSelectedLocation(selectedWeatherLocation));
        DiagnosticsService.TrackEvent("BlockSelectorSearchTapsToTimelime");
    }

    private async Task LoadData(bool isRefreshing = false)
    {
        // A site without an available time zone or without phenomena stream groups ends in
        // LoadError before any request is made.
        if (!await EnsureSiteTimeZoneAvailable() || !UserDataManager.Site.HasPhenomenaStreamGroups())
        {
            DataAvailabilityState = DataAvailability.LoadError;
            return;
        }

        // A pull-to-refresh keeps the current state, so the list stays visible instead of
        // switching to the loading view.
        if (!isRefreshing)
        {
            DataAvailabilityState = DataAvailability.Loading;   
        }

        LastRetrievedDate = await preferenceService.GetDate("LocationLastRetrieved",
            Constants.DateTime.DefaultTimelineDataLastRetrievedDate);
        
        var unitSystem = await preferenceService.Get<UnitSystem>("UnitSystem");
        isUSUnitSystem = unitSystem == UnitSystem.US;

        // Returns once the subscriptions are set up; the locations and readings arrive later
        // through the observables.
        await LoadLocationsWithLatestReadingsData(isRefreshing);
    }

    private Task LoadLocationsWithLatestReadingsData(bool isRefreshing)
    {
        var sitePhenomenaStreamGroupIds = RetrieveSitePhenomenaStreamGroupIds();
        var unit = isUSUnitSystem ? "in" : "cm";
        
        // Every emission of the streams observable runs all three steps again, including a new
        // latest-readings subscription; the order matters because locations are built from the
        // same emission the filters came from.
        phenomenaStreamsManager
            .RetrievePhenomenaStreams(sitePhenomenaStreamGroupIds, unit, UserDataManager.SiteTimeZoneOffset)
            .Subscribe(async phenomenaStreams =>
            {
                // NOTE: This call is only to make sure we have the new "filters" if, for example,
                // a new gateway was added since the last time we retrieved the location data.
                // Otherwise, we just wouldn't have any info on the new weather station.
                await UpdateAvailablePhenomenaFilters(phenomenaStreams);
                await LoadLocations(phenomenaStreams);
                await LoadPhenomenaStreamsLatestReadingsData(isRefreshing);
            });

        return Task.CompletedTask;
    }

    /// <summary>
    /// Aligns the filter picker with the supported phenomena present in the streams. Example: the
    /// list holds {Temperature, Rain} and the streams carry {Temperature, Wind Speed}, so Wind
    /// Speed is appended and Rain removed. PhenomenaFiltersList must not hold two filters with one
    /// PhenomenaId, or ToDictionary throws.
    /// </summary>
    private async Task UpdateAvailablePhenomenaFilters(PhenomenaStreams phenomenaStreams)
    {
        var phenomenaIds = phenomenaStreams.Where(ps => Constants.Locations.SupportedPhenomenaFilters.Contains(ps.PhenomenaId))
                                           .Select(ps => ps.PhenomenaId)
                                           .Distinct().ToList();

        // Note: This is to determine which phenomena filters to remove.
        var phenomenaFilterIdsDict = PhenomenaFiltersList.ToDictionary(x => x.PhenomenaId);
        var phenomenaIdsToAdd = phenomenaIds.Except(phenomenaFilterIdsDict.Keys).ToArray();
        var phenomenaIdsToRemove = phenomenaFilterIdsDict.Keys.Except(phenomenaIds).ToArray();

        await DeviceService.BeginInvokeOnMainThreadAsync(() =>
        {
            // New filters are appended at the end, so existing filters keep their positions unless
            // one before them is removed.
            phenomenaIdsToAdd.ForEach(phenomenaId =>
            {
                PhenomenaFiltersList.Add(new LocationPhenomenaFilter(translateService) { PhenomenaId = phenomenaId });
            });

            phenomenaIdsToRemove.ForEach(phenomenaId =>
            {
                if (!phenomenaFilterIdsDict.TryGetValue(phenomenaId, out var phenomenaFilter))
                {
                    return;
                }

                try
                {
                    PhenomenaFiltersList.Remove(phenomenaFilter);
                }
                catch (Exception exception)
                {
                    diagnosticsService.TrackError(exception);
                }
            });

            return Task.CompletedTask;
        });
    }

    private List<string> RetrieveSitePhenomenaStreamGroupIds()
    {
        // Note: We don't filter phenomena stream groups by their site id. They should already be part of the site.
        return UserDataManager.Site.SelectDescendantPhenomenaStreamGroups<BasePhenomenaStreamGroup>().Where(psg => !string.IsNullOrWhiteSpace(psg.Id)).Select(psg => psg.Id).Distinct().ToList();
    }

    private Task LoadPhenomenaStreamsLatestReadingsData(bool isRefreshing = false)
    {
        // Each entry pairs a phenomenon with the unit requested for it, in a "name:unit" form, and
        // differs only by unit system.
        var unitsDictionary = new List<string>();

        if(isUSUnitSystem)
        {
            unitsDictionary.Add("Temperature:degF");
            unitsDictionary.Add("Rain:in");
            unitsDictionary.Add("Wind Speed:mi h-1");
            unitsDictionary.Add("a2616eb6-fedf-348f-beeb-329db55fb848:degF");
        }
        else
        {
            unitsDictionary.Add("Temperature:degC");
            unitsDictionary.Add("Rain:mm");
            unitsDictionary.Add("Wind Speed:km h-1");
            unitsDictionary.Add("a2616eb6-fedf-348f-beeb-329db55fb848:degC");
        }

        var latestPhenomenaStreamsReadingsObservable =
            phenomenaStreamsManager
               .RetrieveLatestPhenomenaStreamReadings(UserDataManager.Site.Id, phenomenaIds: null, unitsDictionary)
               .Catch((Exception exception) =>
                {
                    // On failure the error is tracked, a toast may be shown, and the Empty value
                    // is emitted so the subscriber stops the refresh indicator.
                    DiagnosticsService.TrackError(exception);
                    HandleLatestPhenomenaStreamReadingsRetrievalError();

                    return Observable.Return(PhenomenaStreamsLatestReadings.Empty);
                });

        // Note: If the refreshing is done by the user (i.e. by pulling the screen), on the top of the screen, we want only the latest
        // data to be used for the refresh.
        if (isRefreshing)
        {
            // TakeLast(1) holds values until the source completes and then delivers only the final
            // one.
            latestPhenomenaStreamsReadingsObservable  = latestPhenomenaStreamsReadingsObservable.TakeLast(1);
        }

        latestPhenomenaStreamsReadingsObservable
           .Subscribe(async latestPhenomenaStreamsReadings => await ProcessPhenomenaStreamLatestReadings(latestPhenomenaStreamsReadings));

        return Task.CompletedTask;
    }

    private void HandleLatestPhenomenaStreamReadingsRetrievalError()
    {
        // With nothing on screen no toast is shown; the toast's action only sets
        // RefreshingLocationsAndBlocks to true.
        if (!Locations.Any())
        {
            return;
        }

        var toastAction = new ToastAction
        {
            Action = () =>
            {
                RefreshingLocationsAndBlocks = true;
            },
            Text = translateService.GetTranslatedString("LatestPhenomenaStreamReadingsRetrievalErrorToastRefreshButtonText"),
            TextColor = Constants.Connectivity.ToastActionButtonTextColor
        };

        InAppDialogService.ShowToast(
            translateService.GetTranslatedString("LatestPhenomenaStreamReadingsRetrievalErrorToastMessage"),
            Constants.Locations.LatestReadingsErrorToastDuration,
            Constants.Connectivity.ToastTextColor,
            Constants.Connectivity.ToastBackgroundColor,
            toastAction);
    }

    /// <summary>
    /// Null is ignored and empty results only stop refreshing. Otherwise readings are grouped by
    /// phenomena id, with two entries for "Temperature" holding 3 and 2 readings merging into one
    /// list of 5; the dictionary keeps the first entry's Readings list itself, so AddRange extends
    /// that list.
    /// </summary>
    private async Task ProcessPhenomenaStreamLatestReadings(PhenomenaStreamsLatestReadings latestPhenomenaStreamsReadings)
    {
        // This possibly indicates an error in disposing of the observable.
        if (latestPhenomenaStreamsReadings == null)
        {
            return;
        }

        if (latestPhenomenaStreamsReadings.IsEmpty)
        {
            RefreshingLocationsAndBlocks = false;
            return;
        }

        // The map is rebuilt from each emission, so phenomena missing from this emission lose
        // their readings.
        phenomenaStreamLatestReadingsDictionary.Clear();

        foreach (var phenomenaStreamLatestReadings in latestPhenomenaStreamsReadings)
        {
            if (phenomenaStreamLatestReadingsDictionary.TryGetValue(phenomenaStreamLatestReadings.PhenomenaId,
                    out var readings))
            {
                readings.AddRange(phenomenaStreamLatestReadings.Readings);
            }
            else
            {
                phenomenaStreamLatestReadingsDictionary.Add(phenomenaStreamLatestReadings.PhenomenaId,
                    phenomenaStreamLatestReadings.Readings);
            }
        }

        // NOTE: If we got back the cached value, we want to keep the previous data retrieval time.
        if (!latestPhenomenaStreamsReadings.Cached)
        {
            // Only fresh data moves the "last retrieved" time, and it is persisted before the
            // property is updated.
            var nowUtc = timeZoneService.RetrieveUtcNow();

            await preferenceService.SetDate("LocationLastRetrieved", nowUtc);
            LastRetrievedDate = nowUtc;
        }

        await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
        {
            // Readings are copied before reordering, because Highest and Lowest sort by the
            // updated values.
            await UpdateLocationWithLatestPhenomenaReadings();
            RefreshingLocationsAndBlocks = false;
            await ReorderLocations();
        });
    }

    /// <summary>
    /// Rebuilds locations from the streams and diffs them against allLocations. New ones are added,
    /// missing ones removed, and kept ones get the fresh data copied onto their existing instances
    /// through Update, keyed by Id and PlantingId. The shown list is then diffed against the search
    /// matches and reordered, and the selected location is flagged.
    /// </summary>
    private async Task LoadLocations(PhenomenaStreams phenomenaStreams)
    {
        var orderedLocations =
            UserDataManager.Site.ToWeatherLocations(phenomenaStreams, UserDataManager.WeatherLocation)
                           .OrderBy(l => l, new LocationComparer(SelectedOrderingFilter.Type))
                           .ToList();
        // NOTE: This is executed on each update and the `allLocations` is empty first time around.
        var locationsToAdd = orderedLocations.Except(allLocations).ToArray();
        // NOTE: Don't bother calling `Intersect` as these are the same exact objects if they also exist in the `allLocations` collection
        var locationsToRemove = allLocations.Except(orderedLocations).ToArray();

        // Kept locations are keyed by Id and PlantingId so their existing instances can copy the new data;
        // grouping is used because keys can repeat.
        var locationsToUpdateDict = orderedLocations.Except(locationsToAdd).Except(locationsToRemove)
                                                    .GroupBy(location => (location.Id, location.PlantingId))
                                                    .ToDictionary(group => group.Key, group => group.First());

        locationsToAdd.ForEach(location =>
        {
            allLocations.Add(location);
        });

        locationsToRemove.ForEach(location =>
        {
            allLocations.Remove(location);
        });

        await DeviceService.BeginInvokeOnMainThreadAsync(() =>
        {
            allLocations.ForEach(location =>
            {
                // Updating in place keeps the instances already in Locations, so the shown items
                // reflect the new data without being replaced.
                if (locationsToUpdateDict.TryGetValue((location.Id, location.PlantingId), out var updatedLocation))
                {
                    location.Update(updatedLocation);
                }
            });

            return Task.CompletedTask;
        });

        var locationsMatchingSearchPhrase = RetrieveLocationsMatchingSearchPhrase();

        var (addedLocations, removedLocations) = RetrieveLocationCollectionsToAddAndRemove(locationsMatchingSearchPhrase);

        await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
        {
            try
            {
                foreach (var location in addedLocations) await Locations.AddAsync(location);
                foreach (var location in removedLocations) await Locations.RemoveAsync(location);
                await ReorderLocations();
            }
            finally
            {
                // Set in finally, so the loading state ends even if adding, removing or reordering
                // throws.
                DataAvailabilityState = DataAvailability.Loaded;
                RaisePropertyChanged(nameof(SearchLocationsState));
            }
        });

        // The current selection is matched by Id and PlantingId; every other shown location is
        // cleared, so at most one stays flagged.
        var selectedLocation = Locations.FirstOrDefault(location =>
            location.Id == UserDataManager?.WeatherLocation?.Id && location.PlantingId == UserDataManager?.WeatherLocation?.PlantingId);

        if (selectedLocation != null)
        {
            Locations.ToList().ForEach(location => location.IsSelected = false);
            selectedLocation.IsSelected = true;
        }
    }

    /// <summary>
    /// An unchanged or null selection just navigates back. Otherwise SelectLocationState shows
    /// Selecting while UserDataManager updates the selection; a failure shows the first error, if
    /// any, and stays on the page, while success goes back with RequiresDataRefresh set to true.
    /// The finally block resets the state to Selected on every path.
    /// </summary>
    private async Task UpdateSelectedLocation(WeatherLocation selectedWeatherLocation)
    {
        //If location and planting are already selected, don't updated the selected location.
        if (selectedWeatherLocation?.Equals(UserDataManager.WeatherLocation) ?? true)
        {
            await DeviceService.BeginInvokeOnMainThreadAsync(async () => { await GoBackCommand.ExecuteAsync(null); });
            return;
        }

        try
        {
            SelectLocationState = SelectLocation.Selecting;
            await Task.Delay(100);
            var updateSelectedLocationResult = await UserDataManager.UpdateSelectedLocation(selectedWeatherLocation);

            if (!updateSelectedLocationResult.Success)
            {
                if (updateSelectedLocationResult.Errors.Any())
                {
                    // Only the first error is shown; a failure with an empty error list returns
                    // silently.
                    await InAppDialogService.AlertDialog(updateSelectedLocationResult.Errors[0],
                        translateService.GetTranslatedString("LocationSelectionFailed"));
                }

                return;
            }

            await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
            {
                await NavigationService.GoBackAsync(new NavigationParameters { { "RequiresDataRefresh", true } });
            });
        }
        finally
        {
            SelectLocationState = SelectLocation.Selected;
        }
    }
}
