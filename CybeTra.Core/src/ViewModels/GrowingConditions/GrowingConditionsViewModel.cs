/*
 * A view model for the growing-conditions tab. It builds three segment items, creates three child
 * view models that share its services, and publishes the selected segment and the daily-chart flag
 * through the growing-conditions data store. Loading starts from navigation, resume, activation or
 * pull-to-refresh and runs through HandleDataRefresh. That method calls LoadData on first use and
 * LoadPhenomenaStreamsData afterwards; LoadData first checks that site, tile config and location
 * are available and shows an alert if any check fails. Reading retrieval starts five requests per
 * phenomena stream group and awaits them together. ProcessReadings merges the results, orders each
 * stream by time and rewrites the data store's stream list and flags under a semaphore, while one
 * shared cancellation token source is cancelled on sleep, on navigating away and on deactivation
 * during a load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Common;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Helpers.Interfaces;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.PartialViewModels;
using CybeTra.Core.Processors.Interfaces;
using CybeTra.Core.Services;
using CybeTra.Core.Services.Interfaces;
using Syncfusion.Maui.Buttons;
using Common.Phenomena.Interfaces;
using PhenomenaUnitMappings = Common.Phenomena.Common.Constants.PhenomenaUnitMappings;

namespace CybeTra.Core.ViewModels.GrowingConditions;

public class GrowingConditionsViewModel : BaseTabViewModel, IApplicationLifecycleAware
{
    /// <summary>
    /// Used both as a list index into Segments and as a value cast to GrowingConditionsSegments.
    /// Index 2 is the third item built in the constructor, the one labelled with
    /// "GrowingConditionsNext180DaysSegmentLabel", so the screen starts on that segment.
    /// </summary>
    private const int InitialSelectedSegmentIndex = 2;

    private const string Past24HReadingsCacheKey = "Past24HReadingsCacheKey";
    private const string Next24HReadingsCacheKey = "Next24HReadingsCacheKey";
    private const string DailyTomorrowReadingsCacheKey = "DailyTomorrowReadingsCacheKey";
    private const string DailyTodayReadingsCacheKey = "DailyTodayReadingsCacheKey";

    private readonly IGrowingConditionsDataStore growingConditionsDataStore;
    private readonly PhenomenaStreamsListingComparer phenomenaStreamsListingComparer;
    private readonly ITranslateService translateService;
    private readonly IUnitDetailsManager unitDetailsManager;

    private readonly string[] rawReadingPhenomena = new[]
    {
        "5942441e-290d-3b17-b9f5-976ac306a9ac",
        "bd26abf9-fd85-380e-892d-a6d32bb58717",
        "72c9f478-c7d7-3997-b759-03fbf39a337a",
        "ecaebe94-8ad8-321b-ac35-becc9c6961d3",
        "8e403445-68ff-3148-b222-ea09ae42ade4",
        "35268e0f-cc7a-3650-8c9a-f38403ba806c",
        "447fbc5f-8efb-34c4-842c-5aa25bcd1678",
        "ec0dbff4-417e-396e-a486-348ebdd7f26c",
        "a2616eb6-fedf-348f-beeb-329db55fb848",
        "b634309a-8ef4-3d50-adfe-f5e16b40148d"
    };

    /// <summary>
    /// Phenomena ids passed to both the past-24-hour and next-24-hour retrievals, so changing this
    /// list changes both requests.
    /// </summary>
    private readonly string[] pastAndNext24HReadingsPhenomena = new[]
    {
        "abf4dc15-6a36-3414-9d92-935c545c9dae",
        "18324bba-cf1a-306f-86c7-3e8125cd73bd",
        "8364729a-307d-3da5-b9af-45c12eabc309",
        "ce1707c8-7ca1-357c-89ff-1ddd792b5804"
    };

    /// <summary>
    /// Phenomena ids requested for the daily-tomorrow range; it currently holds the same ids as
    /// pastAndNext24HReadingsPhenomena but is a separate array.
    /// </summary>
    private readonly string[] dailyTomorrowPhenomena = new[]
    {
        "abf4dc15-6a36-3414-9d92-935c545c9dae",
        "18324bba-cf1a-306f-86c7-3e8125cd73bd",
        "8364729a-307d-3da5-b9af-45c12eabc309",
        "ce1707c8-7ca1-357c-89ff-1ddd792b5804"
    };

    /// <summary>
    /// Ids requested for the daily-today range; both also appear in the 24-hour lists.
    /// </summary>
    private readonly string[] dailyTodayPhenomena = new[]
    {
        "8364729a-307d-3da5-b9af-45c12eabc309",
        "ce1707c8-7ca1-357c-89ff-1ddd792b5804"
    };

    /// <summary>
    /// Looked up by IsCalculatedVariable; both ids also appear in rawReadingPhenomena.
    /// </summary>
    private readonly string[] calculatedVariables = new[]
    {
        "b634309a-8ef4-3d50-adfe-f5e16b40148d",
        "a2616eb6-fedf-348f-beeb-329db55fb848"
    };

    /// <summary>
    /// Filled in OnNavigatedTo with "id:unit" strings; both lists are cleared first so repeated
    /// forward navigation does not duplicate entries.
    /// </summary>
    private readonly List<string> usUnitsOfMeasure = new();
    private readonly List<string> metricUnitsOfMeasure = new();

    /// <summary>
    /// Drives the unit lists above; an id missing from a unit mapping is skipped for that mapping
    /// only.
    /// </summary>
    private readonly string[] phenomenaList = new[]
    {
        "5942441e-290d-3b17-b9f5-976ac306a9ac",
        "ecaebe94-8ad8-321b-ac35-becc9c6961d3",
        "8e403445-68ff-3148-b222-ea09ae42ade4",
        "ec0dbff4-417e-396e-a486-348ebdd7f26c",
        "a2616eb6-fedf-348f-beeb-329db55fb848",
        "18324bba-cf1a-306f-86c7-3e8125cd73bd",
        "abf4dc15-6a36-3414-9d92-935c545c9dae",
        "ce1707c8-7ca1-357c-89ff-1ddd792b5804",
        "8364729a-307d-3da5-b9af-45c12eabc309"
    };

    /// <summary>
    /// Cleared on the main thread by HandleDataRefresh when the site or weather location has
    /// changed since the last load.
    /// </summary>
    public ObservableCollection<GrowingConditionsReading> TimelineReadings { get; } = new();

    /// <summary>
    /// Only the translate service, data store and unit details manager are kept in fields; every
    /// other dependency is handed straight to the child view models or the navigation factory.
    /// </summary>
    public GrowingConditionsViewModel(
        INavigationService navigationService,
        IBaseViewModelServiceContainer baseViewModelServiceContainer,
        IGrowingConditionsManager growingConditionsManager,
        ITranslateService translateService,
        IUserDataManager userDataManager,
        IGrowingConditionsDataStore growingConditionsDataStore,
        IUnitDetailsManager unitDetailsManager,
        IDiagnosticsService diagnosticsService,
        IEventAggregator eventAggregator,
        IContainerProvider containerProvider,
        IWindowManager windowManager,
        IPageAccessor pageAccessor,
        ITimeZoneService timeZoneService,
        IPreferenceService preferenceService,
        ICustomDeviceService deviceService,
        IOneEightyDaysManager oneEightyDaysManager,
        IOneEightyDaysProcessor oneEightyDaysProcessor,
        IThresholdDeterminer thresholdDeterminer,
        IPhenomenaStreamsManager phenomenaStreamsManager) : base(navigationService, baseViewModelServiceContainer)
    {
        this.translateService = translateService;
        this.growingConditionsDataStore = growingConditionsDataStore;
        this.unitDetailsManager = unitDetailsManager;

        // The order of these items matters: indexes are cast to GrowingConditionsSegments, and
        // ExecuteSegmentSelectionChangedCommand identifies a segment by comparing its translated
        // Text, so the labels must translate to distinct strings.
        Segments = new List<SfSegmentItem>
        {
            new()
            {
                Text = translateService.GetTranslatedString("GrowingConditionsPast7DaysSegmentLabel"),
                AutomationId = "Past7SegmentButton"
            },
            new()
            {
                Text = translateService.GetTranslatedString("GrowingConditionsNext7DaysSegmentLabel"),
                AutomationId = "Next7SegmentButton"
            },
            new()
            {
                Text = translateService.GetTranslatedString("GrowingConditionsNext180DaysSegmentLabel"),
                AutomationId = "180DaysSegmentButton"
            }
        };

        phenomenaStreamsListingComparer = new PhenomenaStreamsListingComparer(userDataManager);
        // Publishes the starting segment to the data store straight away, so store readers have a
        // value before any user selection; selectedSegmentIndex starts at the same constant.
        UpdateSelectedSegment(InitialSelectedSegmentIndex);

        // Kept as a factory, so no YieldNavigationService is built here; each invocation creates a
        // new instance from the container, window manager, event aggregator and page accessor.
        Func<IYieldNavigationService> yieldNavigationService = () => new YieldNavigationService(containerProvider, windowManager, eventAggregator, pageAccessor);

        // The two chart constructors take deviceService at different positions, so check the
        // argument order against each signature when adding parameters.
        growingConditionsPastSevenDaysChart = new GrowingConditionsPastSevenDaysChart(translateService, growingConditionsManager,
            diagnosticsService, userDataManager, eventAggregator, growingConditionsDataStore, timeZoneService, unitDetailsManager, preferenceService, deviceService,
            InAppDialogService);
        growingConditionsNextSevenDaysChart = new GrowingConditionsNextSevenDaysChart(translateService, growingConditionsManager,
            diagnosticsService, userDataManager, eventAggregator, growingConditionsDataStore, timeZoneService, deviceService, unitDetailsManager, preferenceService,
            InAppDialogService);
        growingConditionsCurrentPartialViewModel = new GrowingConditionsCurrentPartialViewModel(translateService, growingConditionsManager, diagnosticsService,
            userDataManager, growingConditionsDataStore, timeZoneService, unitDetailsManager, oneEightyDaysProcessor, preferenceService, deviceService,
            InAppDialogService, thresholdDeterminer, navigationService, oneEightyDaysManager, phenomenaStreamsManager, eventAggregator, yieldNavigationService);
    }

    private GrowingConditionsPastSevenDaysChart growingConditionsPastSevenDaysChart;
    public GrowingConditionsPastSevenDaysChart PastSevenDaysChartViewModel => growingConditionsPastSevenDaysChart;

    private GrowingConditionsNextSevenDaysChart growingConditionsNextSevenDaysChart;
    public GrowingConditionsNextSevenDaysChart NextSevenDaysChartViewModel => growingConditionsNextSevenDaysChart;

    private GrowingConditionsCurrentPartialViewModel growingConditionsCurrentPartialViewModel;
    public GrowingConditionsCurrentPartialViewModel CurrentPartialViewModel =>
        growingConditionsCurrentPartialViewModel;

    /// <summary>
    /// Null when UserDataManager has no weather location; UpdateLocationDetails raises change
    /// notifications for this and WeatherLocationSubName.
    /// </summary>
    public string WeatherLocationName => UserDataManager.WeatherLocation
        ?.Name;

    public string WeatherLocationSubName => UserDataManager.WeatherLocation
        ?.PlantingName;

    private DelegateAsyncCommand editTileConfigCommand;
    /// <summary>
    /// Commands are created lazily on first access and then reused.
    /// </summary>
    public DelegateAsyncCommand EditTileConfigCommand => editTileConfigCommand ??= new DelegateAsyncCommand(ExecuteEditTileConfigCommand);

    private DelegateAsyncCommand goToLocationsCommand;
    public DelegateAsyncCommand GoToLocationsCommand =>
        goToLocationsCommand ??= new DelegateAsyncCommand(ExecuteGoToLocationsCommand);

    private bool isLoadingTimelinePhenomenaStreams;
    public bool IsLoadingTimelinePhenomenaStreams
    {
        get => isLoadingTimelinePhenomenaStreams;
        set => SetProperty(ref isLoadingTimelinePhenomenaStreams, value);
    }

    private bool isShowingDailyGraph;
    public bool IsShowingDailyGraph
    {
        get => isShowingDailyGraph;
        set
        {
            // Publishes to the store before SetProperty and without an equality check, so store
            // subscribers see every assignment, including repeats of the same value.
            growingConditionsDataStore.IsShowingDailyCharts.OnNext(value);
            SetProperty(ref isShowingDailyGraph, value);
        }
    }

    private bool isShowingNextSevenDays;
    public bool IsShowingNextSevenDays
    {
        get => isShowingNextSevenDays;
        set => SetProperty(ref isShowingNextSevenDays, value);
    }

    private bool isShowingPastSevenDays;
    public bool IsShowingPastSevenDays
    {
        get => isShowingPastSevenDays;
        set => SetProperty(ref isShowingPastSevenDays, value);
    }

    private bool isShowingTodayOrTomorrow;
    public bool IsShowingTodayOrTomorrow
    {
        get => isShowingTodayOrTomorrow;
        set => SetProperty(ref isShowingTodayOrTomorrow, value);
    }

    private bool isShowingNext180Days;
    public bool IsShowingNext180Days
    {
        get => isShowingNext180Days;
        set => SetProperty(ref isShowingNext180Days, value);
    }

    private bool isShowingOutOfSyncReadingHint;
    public bool IsShowingOutOfSyncReadingHint
    {
        get => isShowingOutOfSyncReadingHint;
        set => SetProperty(ref isShowingOutOfSyncReadingHint, value);
    }

    /// <summary>
    /// True only when the store's current segment is PastSevenDays; GetCurrentSegmentForTracking
    /// checks this after the next and past seven-day flags.
    /// </summary>
    public bool IsShowingTomorrow =>
        growingConditionsDataStore.CurrentlySelectedSegment.Value ==
        GrowingConditionsSegments.PastSevenDays;

    private DelegateAsyncCommand refreshGrowingConditionsCommand;
    public DelegateAsyncCommand RefreshGrowingConditionsCommand =>
        refreshGrowingConditionsCommand ??= new DelegateAsyncCommand(ExecuteRefreshGrowingConditionsCommand);

    private bool refreshingGrowingConditions;
    public bool RefreshingGrowingConditions
    {
        get => refreshingGrowingConditions;
        set => SetProperty(ref refreshingGrowingConditions, value);
    }

    /// <summary>
    /// Records the unit system used for the last retrieval; OnIsActiveChanged compares it with the
    /// saved preference to decide whether a refresh is needed.
    /// </summary>
    private bool viewInUSUnits;

    /// <summary>
    /// Rebuilt by ProcessReadings only while holding the semaphore below.
    /// </summary>
    private readonly ICollection<PhenomenaStreamReadings> orderedPhenomenaStreamReadingsCollection =
        new Collection<PhenomenaStreamReadings>();

    /// <summary>
    /// An initial count of 1 makes this a mutual-exclusion lock, so only one ProcessReadings pass
    /// can clear and refill the collections at a time.
    /// </summary>
    private readonly SemaphoreSlim operatingOnPhenomenaStreamReadingsCollectionSemaphoreSlim =
        new(initialCount: 1);

    /// <summary>
    /// Set at the very start of LoadData, before its availability checks. A first load that fails
    /// therefore still sends later refreshes to LoadPhenomenaStreamsData, and LoadData's checks are
    /// not repeated.
    /// </summary>
    private bool isTimelineLoadedFirstTime;
    /// <summary>
    /// Replaced by LoadPhenomenaStreamsData on each load after the previous one is cancelled.
    /// OnSleep, OnNavigatedFrom and deactivation during a load cancel it, and ProcessReadings reads
    /// its state to stay silent after a cancellation.
    /// </summary>
    private CancellationTokenSource retrievePhenomenaStreamReadingsTokenSource;

    private List<SfSegmentItem> segments;
    public List<SfSegmentItem> Segments
    {
        get => segments;
        set => segments = value;
    }

    private DelegateAsyncCommand<int?> segmentSelectionChangedCommand;

    public DelegateAsyncCommand<int?> SegmentSelectionChangedCommand => segmentSelectionChangedCommand ??=
        new DelegateAsyncCommand<int?>(ExecuteSegmentSelectionChangedCommand);

    private int selectedSegmentIndex = InitialSelectedSegmentIndex;
    public int SelectedSegmentIndex
    {
        get => selectedSegmentIndex;
        set
        {
            // A value that is not a defined GrowingConditionsSegments value is still stored and
            // raised to bindings, but it is not published to the data store.
            if (SetProperty(ref selectedSegmentIndex, value))
                if (Enum.IsDefined(typeof(GrowingConditionsSegments), value))
                    UpdateSelectedSegment(value);
        }
    }

    private DelegateCommand showDailyGraphCommand;
    public DelegateCommand ShowDailyGraphCommand =>
        showDailyGraphCommand ??= new DelegateCommand(ExecuteDailyGraphCommand);

    private DelegateCommand showTimelineCommand;
    public DelegateCommand ShowTimelineCommand =>
        showTimelineCommand ??= new DelegateCommand(ExecuteShowTimelineCommand);

    private DateTime timelineDataLastRetrievedDate;
    public DateTime TimelineDataLastRetrievedDate
    {
        get => timelineDataLastRetrievedDate;
        set
        {
            // The formatted string depends on this date, so it is re-raised only when the date
            // actually changes.
            if (SetProperty(ref timelineDataLastRetrievedDate, value))
                RaisePropertyChanged(nameof(TimelineDataLastRetrievedDateFormatted));
        }
    }

    /// <summary>
    /// Returns null while the date is still the default sentinel, which happens when no retrieval
    /// time has been saved. The first read with a real date starts a repeating timer, so this
    /// getter has a side effect.
    /// </summary>
    public string TimelineDataLastRetrievedDateFormatted
    {
        get
        {
            var timelineDataLastDate = TimelineDataLastRetrievedDate;

            if (timelineDataLastDate == CybeTra.Core.Common.Constants.DateTime.DefaultTimelineDataLastRetrievedDate)
                return null;

            if (timelineDataLastRetrievedDateTimer == null)
            {
                // Interval of 30 seconds, which is 30000 ms. System.Timers.Timer repeats by
                // default, so the relative time is refreshed every 30 seconds until
                // OnNavigatedFrom disposes the timer.
                timelineDataLastRetrievedDateTimer = new System.Timers.Timer(TimeSpan.FromSeconds(30)
                    .TotalMilliseconds);
                timelineDataLastRetrievedDateTimer.Elapsed += UpdateTimelineDataLastRetrievedDate;
                timelineDataLastRetrievedDateTimer.Start();
            }

            var now = DateTime.Now;

            // The stored value comes from RetrieveUtcNow, so it is converted to local time before
            // being compared with DateTime.Now to produce the "time ago" text.
            return timelineDataLastDate.ToLocalTime()
                .FormatToTimeAgo(now, translateService);
        }
    }

    private System.Timers.Timer timelineDataLastRetrievedDateTimer;

    private DateTimeOffset timelineIndicatorTime;

    public DateTimeOffset TimelineIndicatorTime
    {
        get => timelineIndicatorTime;
        set
        {
            // When SetProperty reports a change, nothing more happens. When the value is equal,
            // PropertyChanged is raised again only if the site or location has changed, so
            // bindings refresh after a switch even at the same indicator time.
            if (SetProperty(ref timelineIndicatorTime, value) || !currentSiteId.HasSiteChanged(UserDataManager) && !HasLocationChanged)
                return;

            timelineIndicatorTime = value;
            RaisePropertyChanged();
        }
    }

    private string currentLocationId;
    private string currentSiteId;
    /// <summary>
    /// False until LoadPhenomenaStreamsData has recorded currentLocationId, so nothing counts as a
    /// change before the first load.
    /// </summary>
    private bool HasLocationChanged => currentLocationId != null &&
                                       currentLocationId != UserDataManager.WeatherLocation?.Id;
    private bool HasSiteOrLocationChanged => currentSiteId.HasSiteChanged(UserDataManager) || HasLocationChanged;

    private DelegateAsyncCommand<GrowingConditionsReading> timelineReadingsTappedCommand;

    private UnitSystem selectedUnitSystem;

    /// <summary>
    /// The current UTC instant expressed at the site's offset. All timeline ranges below are built
    /// from it, so the ranges follow the site's clock rather than the device's.
    /// </summary>
    private DateTimeOffset NowInSiteTime => DateTimeOffset.UtcNow.ToOffset(SiteTimeZoneOffset);

    /// <summary>
    /// Starts true and selects the single-column label variants in RetrieveReadingName.
    /// </summary>
    private bool isSingleColumnVersion = true;

    public override void OnNavigatedFrom(INavigationParameters parameters)
    {
        base.OnNavigatedFrom(parameters);

        // Cancels any retrieval still in flight so it does not finish against a page that is no
        // longer shown.
        retrievePhenomenaStreamReadingsTokenSource?.SafeCancel(DiagnosticsService);

        if (timelineDataLastRetrievedDateTimer != null)
        {
            timelineDataLastRetrievedDateTimer.Stop();
            // Unsubscribes before disposing. Setting the field to null lets the next read of
            // TimelineDataLastRetrievedDateFormatted create a fresh timer.
            timelineDataLastRetrievedDateTimer.Elapsed -= UpdateTimelineDataLastRetrievedDate;
            timelineDataLastRetrievedDateTimer.Dispose();
            timelineDataLastRetrievedDateTimer = null;
        }
    }

    /// <summary>
    /// async void, so exceptions here are not observed by the navigation caller. Forward navigation
    /// rebuilds the unit lists, calls the base handler and ensures site and location. Back
    /// navigation only refreshes the location names and reacts to the returned parameters.
    /// </summary>
    public override async void OnNavigatedTo(INavigationParameters parameters)
    {
        if (parameters.GetNavigationMode() != NavigationMode.Back)
        {
            usUnitsOfMeasure.Clear();
            metricUnitsOfMeasure.Clear();

            foreach (string id in phenomenaList)
            {
                // For each id, a found unit adds the entry id + ":" + unit to the matching list.
                if (PhenomenaUnitMappings.USCustomaryUnits.TryGetValue(id, out string usUnit))
                    usUnitsOfMeasure.Add(id + ":" + usUnit);

                if (PhenomenaUnitMappings.MetricUnits.TryGetValue(id, out string metricUnit))
                    metricUnitsOfMeasure.Add(id + ":" + metricUnit);
            }

            base.OnNavigatedTo(parameters);

            // Site details are ensured before the location; the names are raised only after both
            // awaits so bindings see the loaded location.
            await UserDataManager.EnsureSiteDetailsAvailable();
            await UserDataManager.EnsureLocationAvailable();

            UpdateLocationDetails();
            return;
        }

        UpdateLocationDetails();

        // Set by a page returning here when its changes need fresh readings.
        if (parameters.TryGetValue("RequiresDataRefresh", out bool requiresDataRefresh) &&
            requiresDataRefresh)
            await HandleDataRefresh();

        // Only a return from an edit-options flow that started on this screen triggers the tile
        // configuration handling.
        if (parameters.TryGetValue("EditOptionsPageFlow", out EditOptionspageFlow pageFlow) &&
            pageFlow == EditOptionspageFlow.FromGrowingConditions)
            HandleTileConfigurationChange();
    }

    /// <summary>
    /// Refreshes first, then requests scrolling to the current site time rounded down to the
    /// timeline's 15-minute slot.
    /// </summary>
    public async void OnResume()
    {
        await HandleDataRefresh();
        await UpdateTimelineElementScrollPosition(FindClosestSiteTimeOnTimeline(NowInSiteTime, SiteTimeZoneOffset));
    }

    public void OnSleep() => retrievePhenomenaStreamReadingsTokenSource?.SafeCancel(DiagnosticsService);

    /// <summary>
    /// Order matters: the flag is set first, then the saved retrieval time is read, then site, tile
    /// config and location are checked, and only then are streams loaded.
    /// </summary>
    public async Task LoadData()
    {
        isTimelineLoadedFirstTime = true;

        IsLoadingTimelinePhenomenaStreams = true;
        // The sentinel default is used when nothing has been saved, which makes the formatted text
        // null.
        TimelineDataLastRetrievedDate =
            await PreferenceService.GetDate("TimelineDataLastRetrieved",
                CybeTra.Core.Common.Constants.DateTime.DefaultTimelineDataLastRetrievedDate);

        // Short-circuits: tile config is requested only if site details succeed. Either failure
        // clears the loading flag and shows an alert without a title.
        if (!await UserDataManager.EnsureSiteDetailsAvailable() || !await UserDataManager.EnsureTilesConfigAvailable())
        {
            IsLoadingTimelinePhenomenaStreams = false;
            await InAppDialogService.AlertDialog(translateService.GetTranslatedString("ServerErrorDialogMessage"));

            return;
        }

        // Goes through HandleGrowingConditionsErrors, which also clears
        // RefreshingGrowingConditions on the main thread.
        if (!await UserDataManager.EnsureLocationAvailable())
        {
            await HandleGrowingConditionsErrors(
                translateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableTitle"),
                translateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableMessage"));

            return;
        }

        await LoadPhenomenaStreamsData();
    }

    /// <summary>
    /// Dereferences WeatherLocation directly, so a location must already be loaded. Task.WhenAll
    /// keeps the order in which tasks were added: two groups give ten results, namely group one's
    /// raw, past-24h, next-24h, daily-tomorrow and daily-today, then group two's. Any failed task
    /// makes the await throw.
    /// </summary>
    public async Task<IList<IPhenomenaStreamGroupReadings>> RetrievePhenomenaStreamGroupReadings()
    {
        var readingsRetrievalTasks = new List<Task<IPhenomenaStreamGroupReadings>>();
        var selectedUnitSystem = await PreferenceService.Get<UnitSystem>("UnitSystem");
        // Records the unit system used for this fetch so a later preference change can be
        // detected.
        viewInUSUnits = selectedUnitSystem == UnitSystem.US;

        foreach (var weatherLocationPhenomenaStreamGroup in UserDataManager.WeatherLocation.PhenomenaStreamGroups)
        {
            readingsRetrievalTasks.Add(
                RetrieveRawPhenomenaStreamGroupReadings(weatherLocationPhenomenaStreamGroup));
            readingsRetrievalTasks.Add(
                RetrievePast24HPhenomenaStreamGroupReadings(weatherLocationPhenomenaStreamGroup));
            readingsRetrievalTasks.Add(
                RetrieveNext24HPhenomenaStreamGroupReadings(weatherLocationPhenomenaStreamGroup));
            readingsRetrievalTasks.Add(
                RetrieveDailyTomorrowPhenomenaStreamGroupReadings(weatherLocationPhenomenaStreamGroup));
            readingsRetrievalTasks.Add(
                RetrieveDailyTodayPhenomenaStreamGroupReadings(weatherLocationPhenomenaStreamGroup));
        }

        return await Task.WhenAll(readingsRetrievalTasks);
    }

    /// <summary>
    /// Forwards the activation change to all three child view models before doing its own work; the
    /// rest runs on the thread pool.
    /// </summary>
    protected override async void OnIsActiveChanged()
    {
        base.OnIsActiveChanged();
        PastSevenDaysChartViewModel.OnIsActiveChanged();
        NextSevenDaysChartViewModel.OnIsActiveChanged();
        CurrentPartialViewModel.OnIsActiveChanged();

        await Task.Run(async () =>
        {
            // Deactivating mid-load cancels the retrieval; the cancelled token then forces a
            // refresh on the next activation.
            if (!IsActive && IsLoadingTimelinePhenomenaStreams)
                retrievePhenomenaStreamReadingsTokenSource?.SafeCancel(DiagnosticsService);

            // Nothing is reloaded before the first navigation has happened or while inactive.
            if (!InitialNavigationHappened || !IsActive)
                return;

            selectedUnitSystem = await PreferenceService.Get<UnitSystem>("UnitSystem");

            // && binds tighter than ||, so three cases refresh: the site or location changed and
            // no load is running; the token was cancelled; or no load is running and the saved
            // unit system differs from the one used for the last retrieval.
            if (HasSiteOrLocationChanged && !IsLoadingTimelinePhenomenaStreams ||
                (retrievePhenomenaStreamReadingsTokenSource?.IsCancellationRequested ?? false) ||
                !IsLoadingTimelinePhenomenaStreams && viewInUSUnits.HasUnitSystemChanged(selectedUnitSystem))
                await HandleDataRefresh();
        });
    }

    /// <summary>
    /// The int is cast without validation; callers pass the constant initial index or a value
    /// already checked with Enum.IsDefined.
    /// </summary>
    private void UpdateSelectedSegment(int value) =>
        growingConditionsDataStore.CurrentlySelectedSegment.OnNext(
            (GrowingConditionsSegments)value);

    private async Task ExecuteEditTileConfigCommand()
    {
        var parameters = new NavigationParameters
            { { "EditOptionsPageFlow", EditOptionspageFlow.FromToday } };
    }

    private async Task ExecuteGoToLocationsCommand()
    {
        // Builds the navigation path to the locations page with NavigationHelper and navigates
        // there.
        string navigationPath = NavigationHelper.GetPageNavigationPath<Locations.LocationsViewModel>(null, true);
        await NavigationService.NavigateAsync(navigationPath);
    }

    private async Task ExecuteRefreshGrowingConditionsCommand()
    {
        // Pull-to-refresh uses this flag instead of IsLoadingTimelinePhenomenaStreams.
        // ProcessReadings' finally block or HandleGrowingConditionsErrors clears it again.
        RefreshingGrowingConditions = true;
        await HandleDataRefresh(true);
    }

    private async Task ExecuteSegmentSelectionChangedCommand(int? selectedSegment)
    {
        // Null, negative or out-of-range input falls back to the 180-days view. For example, index
        // 3 with three segments fails Count <= 3.
        if (selectedSegment == null || (selectedSegment < 0 || Segments.Count <= selectedSegment))
        {
            IsShowingNextSevenDays = false;
            IsShowingPastSevenDays = false;
            IsShowingTodayOrTomorrow = false;
            IsShowingNext180Days = true;

            DiagnosticsService.TrackEvent(GetCurrentSegmentForTracking());
            return;
        }

        // Each flag is set by comparing the selected item's Text with a freshly translated label,
        // so the flags follow the labels rather than the index.
        IsShowingNextSevenDays = Segments[selectedSegment.Value]
                                    .Text ==
                                translateService.GetTranslatedString("GrowingConditionsNext7DaysSegmentLabel");

        IsShowingPastSevenDays = Segments[selectedSegment.Value]
                                    .Text ==
                                translateService.GetTranslatedString("GrowingConditionsPast7DaysSegmentLabel");

        // True only when the selected item's text equals the Today or Tomorrow label.
        IsShowingTodayOrTomorrow = Segments[selectedSegment.Value]
                                       .Text ==
                                   translateService.GetTranslatedString("GrowingConditionsTodaySegmentLabel") ||
                                   Segments[selectedSegment.Value]
                                       .Text ==
                                   translateService.GetTranslatedString("GrowingConditionsTomorrowSegmentLabel");

        IsShowingNext180Days = Segments[selectedSegment.Value]
                                   .Text ==
                               translateService.GetTranslatedString("GrowingConditionsNext180DaysSegmentLabel");
        
        DiagnosticsService.TrackEvent(GetCurrentSegmentForTracking());

        // The timeline load is triggered only the first time a today-or-tomorrow segment is shown.
        if (IsShowingTodayOrTomorrow && !isTimelineLoadedFirstTime)
            await LoadData();
    }

    private void ExecuteDailyGraphCommand()
    {
        DiagnosticsService.TrackEvent("GrowingConditionsDailyGraphView");
        IsShowingDailyGraph = true;
    }

    private void ExecuteShowTimelineCommand()
    {
        DiagnosticsService.TrackEvent("GrowingConditionsTimelineView");
        IsShowingDailyGraph = false;
    }

    /// <summary>
    /// Keeps the date and offset and rounds the time down to a 15-minute boundary, dropping
    /// seconds: 14:37:52 at +10:00 becomes 14:30:00 +10:00 (37 - 37 % 15 = 30).
    /// </summary>
    private DateTimeOffset FindClosestSiteTimeOnTimeline(DateTimeOffset nowInSiteTime, TimeSpan siteOffset) =>
        new DateTimeOffset(nowInSiteTime.Date, siteOffset)
            .Add(new TimeSpan(nowInSiteTime.Hour, nowInSiteTime.Minute - nowInSiteTime.Minute % 15, 0));

    /// <summary>
    /// Checks run in a fixed priority order and the first true flag decides the event name; the
    /// final return covers the case where no flag is set.
    /// </summary>
    private string GetCurrentSegmentForTracking()
    {
        if (IsShowingNextSevenDays)
            return "GrowingConditionsNext7DaysView";

        if (IsShowingPastSevenDays)
            return "GrowingConditionsPast7DaysView";

        if (IsShowingTomorrow)
            return "GrowingConditionsTomorrowView";

        if (IsShowingNext180Days)
            return "180DaysTabTapped";

        return "GrowingConditionsTodayOrTomorrowView";
    }

    private async Task LoadPhenomenaStreamsData(bool isRefreshing = false)
    {
        UpdateLocationDetails();

        // Records the ids being loaded; HasSiteOrLocationChanged compares against these from now
        // on.
        currentSiteId = UserDataManager.Site?.Id;
        currentLocationId = UserDataManager.WeatherLocation?.Id;

        // A missing location or group list yields null and ?? true, and an empty list also passes
        // All. Either case, like groups whose ids are all blank, reports the group-id error and
        // stops.
        if (UserDataManager.WeatherLocation?.PhenomenaStreamGroups
                ?.All(phenomenaStreamGroup => string.IsNullOrWhiteSpace(phenomenaStreamGroup.Id)) ?? true)
        {
            await HandleGrowingConditionsErrors(
                translateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableTitle"),
                translateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableMessage"));

            return;
        }

        // Cancels the previous retrieval before creating a new token source, so an older request
        // cannot keep running alongside the new one.
        retrievePhenomenaStreamReadingsTokenSource.SafeCancel(DiagnosticsService);
        retrievePhenomenaStreamReadingsTokenSource = new CancellationTokenSource();
    }

    /// <summary>
    /// Writes one subreading's display text. Wind direction gives a compass string, the
    /// accumulating phenomena use Sum, and every other phenomenon uses Average.
    /// </summary>
    private void DetermineReadingValue(PhenomenaStreamReadings phenomenaStreamReadings,
        PhenomenaStreamReading phenomenaStreamReading, GrowingConditionsSubreading phenomenaSubreading)
    {
        decimal? readingValue = default;
        var readingStringValue = string.Empty;

        switch (phenomenaStreamReadings.NormalisedPhenomena.Id)
        {
            case "Wind Direction":
                readingStringValue = phenomenaStreamReading?.Value
                    ?.WindDirectionCompass;
                break;
            case "ETo Hourly":
            case "ETc":
            case "Water Balance":
            case "Rain":
                readingValue = phenomenaStreamReading?.Value
                    ?.Sum;
                break;
            default:
                readingValue = phenomenaStreamReading?.Value
                    ?.Average;
                break;
        }

        // A null number, including every wind-direction case, stores the string value, which stays
        // empty unless a compass value was read.
        if (readingValue == null)
        {
            phenomenaSubreading.ReadingValue = readingStringValue;
            return;
        }

        // Without a DisplayFormat, the decimal's default ToString is used. With a format, standard
        // decimal formatting applies: 12.345 with "0.0" gives "12.3" in the current culture.
        phenomenaSubreading.ReadingValue = string.IsNullOrWhiteSpace(phenomenaSubreading.DisplayFormat)
            ? readingValue.ToString()
            : readingValue.Value.ToString(phenomenaSubreading.DisplayFormat);
    }

    private void HandleTileConfigurationChange()
    {
    }

    private async Task<IPhenomenaStreamGroupReadings> RetrieveRawPhenomenaStreamGroupReadings(
        FarmApiPhenomenaStreamGroup weatherLocationPhenomenaStreamGroup)
    {
        return new PhenomenaStreamGroupReadings();
    }

    private async Task<IPhenomenaStreamGroupReadings> RetrievePast24HPhenomenaStreamGroupReadings(
        FarmApiPhenomenaStreamGroup weatherLocationPhenomenaStreamGroup)
    {
        // Ends at the current site time and starts OneDayBefore it.
        var (timeStart, timeEnd) = RetrievePast24HTimeRange();

        return await Create24HPhenomenaStreamGroupReadingsObservable(weatherLocationPhenomenaStreamGroup,
            pastAndNext24HReadingsPhenomena, timeStart, timeEnd, DailyTileReadingType.Past24H);
    }

    private async Task<IPhenomenaStreamGroupReadings> RetrieveNext24HPhenomenaStreamGroupReadings(
        FarmApiPhenomenaStreamGroup weatherLocationPhenomenaStreamGroup)
    {
        var (timeStart, timeEnd) = RetrieveNext24HTimeRange();

        return await Create24HPhenomenaStreamGroupReadingsObservable(weatherLocationPhenomenaStreamGroup,
            pastAndNext24HReadingsPhenomena, timeStart, timeEnd, DailyTileReadingType.Next24H);
    }

    private async Task<IPhenomenaStreamGroupReadings> RetrieveDailyTomorrowPhenomenaStreamGroupReadings(
        FarmApiPhenomenaStreamGroup weatherLocationPhenomenaStreamGroup)
    {
        var (timeStart, timeEnd) = RetrieveDailyTomorrowTimeRange();

        return await Create24HPhenomenaStreamGroupReadingsObservable(weatherLocationPhenomenaStreamGroup,
            dailyTomorrowPhenomena, timeStart, timeEnd, DailyTileReadingType.DailyTomorrow);
    }

    private async Task<IPhenomenaStreamGroupReadings> RetrieveDailyTodayPhenomenaStreamGroupReadings(
        FarmApiPhenomenaStreamGroup weatherLocationPhenomenaStreamGroup)
    {
        var (timeStart, timeEnd) = RetrieveDailyTodayTimeRange();

        return await Create24HPhenomenaStreamGroupReadingsObservable(weatherLocationPhenomenaStreamGroup,
            dailyTodayPhenomena, timeStart, timeEnd, DailyTileReadingType.DailyToday);
    }

    /// <summary>
    /// The range ends at the current site time and starts one day earlier.
    /// </summary>
    private (DateTimeOffset, DateTimeOffset) RetrievePast24HTimeRange()
    {
        var timeEnd = NowInSiteTime;
        return (timeEnd.OneDayBefore(), timeEnd);
    }

    /// <summary>
    /// Starts at the next whole hour, so 14:37 gives 15:00, and ends OneDayAfter that start.
    /// </summary>
    private (DateTimeOffset, DateTimeOffset) RetrieveNext24HTimeRange()
    {
        var timeStart = NowInSiteTime.TruncateToHour()
            .AddHours(1);
        var timeEnd = timeStart.OneDayAfter();
        return (timeStart, timeEnd);
    }

    /// <summary>
    /// Starts at EndOfDay of the current site time and ends one calendar day later through
    /// AddDays(1).
    /// </summary>
    private (DateTimeOffset, DateTimeOffset) RetrieveDailyTomorrowTimeRange()
    {
        var timeStart = NowInSiteTime.EndOfDay();
        var timeEnd = timeStart.AddDays(1);
        return (timeStart, timeEnd);
    }

    /// <summary>
    /// Starts at BeginningOfDay of the current site time and ends OneDayAfter that start.
    /// </summary>
    private (DateTimeOffset, DateTimeOffset) RetrieveDailyTodayTimeRange()
    {
        var timeStart = NowInSiteTime.BeginningOfDay();
        var timeEnd = timeStart.OneDayAfter();
        return (timeStart, timeEnd);
    }

    private async Task<IPhenomenaStreamGroupReadings> Create24HPhenomenaStreamGroupReadingsObservable(
        FarmApiPhenomenaStreamGroup weatherLocationPhenomenaStreamGroup, string[] phenomenaIds,
        DateTimeOffset timeStart, DateTimeOffset timeEnd, DailyTileReadingType dailyTileReadingType)
    {
        return new PhenomenaStreamGroupReadings();
    }

    /// <summary>
    /// The first refresh goes through LoadData and its availability checks; later refreshes go
    /// straight to LoadPhenomenaStreamsData.
    /// </summary>
    private async Task HandleDataRefresh(bool isPullToRefresh = false)
    {
        if (!isTimelineLoadedFirstTime)
        {
            await LoadData();
            return;
        }

        // Pull-to-refresh skips this flag because RefreshingGrowingConditions already drives the
        // indicator.
        if (!isPullToRefresh)
            await DeviceService.BeginInvokeOnMainThreadAsync(() =>
            {
                IsLoadingTimelinePhenomenaStreams = true;
                return Task.CompletedTask;
            });

        // Checked before LoadPhenomenaStreamsData records the new ids, so it still sees the change
        // and clears stale timeline rows.
        if (HasSiteOrLocationChanged)
            await DeviceService.BeginInvokeOnMainThreadAsync(async () => { TimelineReadings.Clear(); });

        await LoadPhenomenaStreamsData(true);
    }
    /// <summary>
    /// Clears both loading flags on the main thread. The alert appears only when the message is not
    /// blank, and the title may be null.
    /// </summary>
    private async Task HandleGrowingConditionsErrors(
        string alertTitle, string alertMessage)
    {
        await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
        {
            RefreshingGrowingConditions = false;
            IsLoadingTimelinePhenomenaStreams = false;

            if (!string.IsNullOrWhiteSpace(alertMessage))
                await InAppDialogService.AlertDialog(
                    alertMessage,
                    alertTitle);
        });
    }

    /// <summary>
    /// The outer finally clears both loading flags even when processing throws. The inner finally
    /// releases the semaphore.
    /// </summary>
    private async Task ProcessReadings(IReadOnlyCollection<PhenomenaStreamReadings> phenomenaStreamReadingsCollection)
    {
        try
        {
            try
            {
                await operatingOnPhenomenaStreamReadingsCollectionSemaphoreSlim.WaitAsync();

                // Clears everything first, so a pass with no streams leaves the store empty and
                // both flags false.
                orderedPhenomenaStreamReadingsCollection.Clear();
                growingConditionsDataStore.PhenomenaStreams.Value.Clear();
                growingConditionsDataStore.HasEtcReadings.OnNext(false);
                growingConditionsDataStore.HasMultipleLeafWetnessReadings.OnNext(false);

                var leafWetnessStreamCount = 0;

                foreach (var phenomenaStreamReadings in phenomenaStreamReadingsCollection)
                {
                    // Sorts each stream's data by TimeStart, then TimeEnd; OrderBy is stable, so
                    // equal keys keep their order. Null Data stays null.
                    phenomenaStreamReadings.Data = phenomenaStreamReadings.Data
                        ?.OrderBy(_ => _.TimeStart)
                        .ThenBy(_ => _.TimeEnd)
                        .ToList();

                    orderedPhenomenaStreamReadingsCollection.Add(phenomenaStreamReadings);

                    growingConditionsDataStore.PhenomenaStreams.Value.Add(
                        phenomenaStreamReadings.ToPhenomenaStreamWithMetadata());

                    // For this id, the first stream with any data sets the flag to true, and later
                    // streams cannot reset it during the same pass.
                    if (phenomenaStreamReadings.Phenomena.Id == "8364729a-307d-3da5-b9af-45c12eabc309" &&
                        !growingConditionsDataStore.HasEtcReadings.Value)
                        growingConditionsDataStore.HasEtcReadings.OnNext(phenomenaStreamReadings.Data
                                                                             ?.Any() ?? false);

                    if (phenomenaStreamReadings.Phenomena.Id == "bd26abf9-fd85-380e-892d-a6d32bb58717")
                        leafWetnessStreamCount++;
                }

                // Two or more streams with the id counted above set this flag to true; one or none
                // set it to false.
                growingConditionsDataStore.HasMultipleLeafWetnessReadings.OnNext(leafWetnessStreamCount > 1);
            }
            finally
            {
                operatingOnPhenomenaStreamReadingsCollectionSemaphoreSlim.Release();
            }

            await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
            {

            });
        }
        finally
        {
            RefreshingGrowingConditions = false;
            IsLoadingTimelinePhenomenaStreams = false;
        }
    }

    /// <summary>
    /// Returns null for tile types not listed here. The Et labels depend on HasEtcReadings, so
    /// names reflect the most recently processed readings.
    /// </summary>
    private async Task<string> RetrieveReadingName(GrowingConditionsReading reading)
    {
        string retrievedReadingName = null;

        // The depth unit is resolved only when the reading has a depth; otherwise an empty string
        // is passed to the format calls.
        var depth = reading.Depth is not null ?
            await reading.Depth?.Units.ToDisplayUnit(unitDetailsManager) : string.Empty;
        
        switch (reading.TileType)
        {
            case TileType.AirTemperature:
                if (isSingleColumnVersion)
                    retrievedReadingName = translateService.GetTranslatedString("TemperatureReadingLabel");
                else
                    retrievedReadingName = translateService.GetTranslatedString("TemperatureReadingTwoColumnsGridLabel");
                break;
            case TileType.DeltaT:
                retrievedReadingName = translateService.GetTranslatedString("DeltaTReadingLabel");
                break;
            case TileType.RelativeHumidity:
                retrievedReadingName = translateService.GetTranslatedString("RelativeHumidityReadingLabel");
                break;
            case TileType.VapourPressureDeficit:
                retrievedReadingName = translateService.GetTranslatedString("VapourPressureDeficitReadingLabel");
                break;
            case TileType.BarometricPressure:
                retrievedReadingName = translateService.GetTranslatedString("BarometricPressureReadingLabel");
                break;
            case TileType.RainPast24H:
                retrievedReadingName = translateService.GetTranslatedString("Past24hRainReadingLabel");
                break;
            case TileType.RainNext24H:
                retrievedReadingName = translateService.GetTranslatedString("Next24hRainReadingLabel");
                break;
            case TileType.RainDailyTomorrow:
                retrievedReadingName = translateService.GetTranslatedString("DailyTomorrowRainReadingLabel");
                break;
            case TileType.EtNext24H:
                retrievedReadingName = growingConditionsDataStore.HasEtcReadings.Value ?
                    translateService.GetTranslatedString("EtcNext24hReadingLabel") :
                    translateService.GetTranslatedString("EtoNext24hReadingLabel");
                break;
            case TileType.EtPast24H:
                retrievedReadingName = growingConditionsDataStore.HasEtcReadings.Value ?
                    translateService.GetTranslatedString("EtcPast24hReadingLabel") :
                    translateService.GetTranslatedString("EtoPast24hReadingLabel");
                break;
            case TileType.EtDailyTomorrow:
                retrievedReadingName = growingConditionsDataStore.HasEtcReadings.Value ?
                    translateService.GetTranslatedString("DailyTomorrowEtcReadingLabel") :
                    translateService.GetTranslatedString("DailyTomorrowEtoReadingLabel");
                break;
            case TileType.EtDailyToday:
                retrievedReadingName = growingConditionsDataStore.HasEtcReadings.Value ?
                    translateService.GetTranslatedString("DailyTodayEtcReadingLabel") :
                    translateService.GetTranslatedString("DailyTodayEtoReadingLabel");
                break;
            case TileType.SoilMoisture:
                // The translated format string receives Depth.Value as its first argument and the
                // display unit as its second.
                retrievedReadingName =
                    string.Format(
                        translateService.GetTranslatedString("SoilMoistureReadingLabel"),
                        reading.Depth?.Value,
                        depth);
                break;
            case TileType.SoilTemperature:
                retrievedReadingName = string.Format(
                    translateService.GetTranslatedString("SoilTempReadingLabel"),
                    reading.Depth?.Value,
                    depth);
                break;
            case TileType.LeafWetness:
                // Depth is added to the label only when more than one stream of this kind was
                // counted in the last pass.
                retrievedReadingName = growingConditionsDataStore.HasMultipleLeafWetnessReadings.Value
                    ? string.Format(
                        translateService.GetTranslatedString("LeafWetnessWithDepthReadingLabel"),
                        reading.Depth?.Value,
                        depth)
                    : translateService.GetTranslatedString("LeafWetnessReadingLabel");
                break;
            case TileType.WaterBalancePast24H:
                retrievedReadingName = translateService.GetTranslatedString("Past24hWaterBalanceReadingLabel");
                break;
            case TileType.WaterBalanceNext24H:
                retrievedReadingName = translateService.GetTranslatedString("Next24hWaterBalanceReadingLabel");
                break;
            case TileType.WaterBalanceDailyTomorrow:
                retrievedReadingName = translateService.GetTranslatedString("DailyTomorrowWaterBalanceReadingLabel");
                break;
            case TileType.Wind:
                var windOverlay = translateService.GetTranslatedString("WindReadingLabel");

                // In the two-column layout, the secondary reading's value is appended after a
                // space; the single-column layout shows the label alone.
                if (!isSingleColumnVersion)
                    windOverlay += @" " + reading.SecondaryReading?.ReadingValue;

                retrievedReadingName = windOverlay;
                break;
        }

        return retrievedReadingName;
    }

    private async Task ProcessReadings(IList<IPhenomenaStreamGroupReadings> phenomenaStreamGroupReadingsCollection,
        bool isRefreshing)
    {
        // No results after a cancellation returns without an alert. Otherwise the alert uses
        // refresh-specific text when isRefreshing is true.
        if (phenomenaStreamGroupReadingsCollection.IsEmpty())
        {
            if (retrievePhenomenaStreamReadingsTokenSource.IsCancellationRequested)
                return;

            var alertTitle = translateService.GetTranslatedString("RetrieveGrowingConditionsErrorDialogTitle");
            var alertMessage = translateService.GetTranslatedString("RetrieveGrowingConditionsErrorDialogMessage");

            if (isRefreshing)
            {
                alertTitle = translateService.GetTranslatedString("RefreshGrowingConditionsErrorDialogTitle");
                alertMessage = translateService.GetTranslatedString("RefreshGrowingConditionsErrorDialogMessage");
            }

            await HandleGrowingConditionsErrors(alertTitle, alertMessage);
            return;
        }

        // Flattens all groups' readings into one array, then drops duplicate weather-station
        // streams using the station's group id before processing.
        var mergedPhenomenaStreamReadingsCollection =
            phenomenaStreamGroupReadingsCollection.SelectMany(phenomenaStreamGroupReadings =>
                    phenomenaStreamGroupReadings.Readings)
                .ToArray()
                .RemoveDuplicateWeatherStationStreams(UserDataManager.WeatherStationPhenomenaStreamGroupId);

        await ProcessReadings(mergedPhenomenaStreamReadingsCollection);

        // The saved retrieval time advances only if at least one group was not served from cache;
        // when all five per group are cached, it stays unchanged.
        if (!phenomenaStreamGroupReadingsCollection.All(phenomenaStreamGroupReadings =>
                phenomenaStreamGroupReadings.Cached))
        {
            var nowUtc = TimeZoneService.RetrieveUtcNow();

            // Saved in UTC; the formatted property converts it to local time for display.
            await PreferenceService.SetDate("TimelineDataLastRetrieved",
                nowUtc);

            TimelineDataLastRetrievedDate = nowUtc;
        }
    }

    /// <summary>
    /// Raises both location name properties so bindings re-read them from UserDataManager.
    /// </summary>
    private void UpdateLocationDetails()
    {
        RaisePropertyChanged(nameof(WeatherLocationName));
        RaisePropertyChanged(nameof(WeatherLocationSubName));
    }

    /// <summary>
    /// Runs on the timer's thread every 30 seconds to refresh the relative-time text.
    /// </summary>
    private void UpdateTimelineDataLastRetrievedDate(object sender, System.Timers.ElapsedEventArgs e) =>
        RaisePropertyChanged(nameof(TimelineDataLastRetrievedDateFormatted));

    private async Task UpdateTimelineElementScrollPosition(DateTimeOffset? dateToScrollTo)
    {
        _ = IsShowingTodayOrTomorrow;
    }

    /// <summary>
    /// A linear Contains over the two ids in calculatedVariables.
    /// </summary>
    private bool IsCalculatedVariable(string phenomenaID) => calculatedVariables.Contains(phenomenaID);
}
