/*
 * Drives the screen for the Next180Days growing-conditions segment: it checks that the site and
 * location data are present, then loads today's hourly summary chart, the latest-observation
 * tiles, the day-summary tiles, a calendar and up to seven monthly summaries. Android awaits each
 * step in turn and locks scrolling until the day tiles are ready; other platforms start the
 * summary and tile loads without awaiting them and draw the calendar twice, first with empty
 * 180-day readings. Every request shares one CancellationTokenSource and the viewInUSUnits flag,
 * so a load sets both before any request starts. Navigation, segment activation and
 * pull-to-refresh all come back to the same load routine. Loading and error state flow through
 * ToggleLoading, TriggerDataLoaded and HandleErrors.
 */
using PhenomenaUnitMappings = Common.Phenomena.Common.Constants.PhenomenaUnitMappings;
using Common.Phenomena.Interfaces;
using Microsoft.Maui.Devices;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Refit;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.Cryptography;
using CybeTra.Core.Commands;
using CybeTra.Core.Common;
using CybeTra.Core.Common.VisualStates.GrowingConditions.Charts;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Helpers.Interfaces;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.DaySummary;
using CybeTra.Core.Models.Events;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Models.Locations;
using CybeTra.Core.Models.NavigationParameters;
using CybeTra.Core.PartialViewModels;
using CybeTra.Core.Processors.Interfaces;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels;
using CybeTra.Core.ViewModels.Calendar;
using CybeTra.Core.ViewModels.GrowingConditions;
using CybeTra.Core.ViewModels.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace CybeTra.Core.PartialViewModels;

/// <summary>
/// Most entry points first check IsActive, so work and dialogs happen only while the Next180Days
/// segment is selected.
/// </summary>
public class GrowingConditionsCurrentPartialViewModel : BaseChartPartialViewModel, IBaseDayChartViewModel, ITooltipAware, IDiagnosticsAware, IChartLoadingAndErrorAware
{
    #region Public Properties    
    /// <summary>
    /// Bound list of the upcoming day tiles. ProcessTommorrowNextDayTiles clears and refills it on
    /// the main thread.
    /// </summary>
    public ObservableCollection<DaySummary> DaySummaryList { get; set; } = new();
    /// <summary>
    /// Holds at most seven month entries after ProcessMonthSummaries finishes. The toggle command
    /// flips IsItemExpanded on these entries in place.
    /// </summary>
    public ObservableCollection<MonthlySummaryModel> MonthlySummaryList { get; set; } = new();
    /// <summary>
    /// Set by InitThresholds and copied into oneEightyDaysProcessor before any processing in a
    /// load.
    /// </summary>
    public ThresholdParam ThresholdParam { get; private set; }
    #endregion

    #region Private and protected fields
    private readonly IOneEightyDaysProcessor oneEightyDaysProcessor;
    private readonly IPreferenceService preferenceService;
    private readonly IInAppDialogService inAppDialogService;
    private readonly IThresholdDeterminer thresholdDeterminer;
    private readonly INavigationService navigationService;
    private readonly IOneEightyDaysManager oneEightyDaysManager;
    private readonly IPhenomenaStreamsManager phenomenaStreamsManager;
    /// <summary>
    /// Starts as Loading. ToggleLoading and TriggerDataLoaded move it to LoadError or Loaded.
    /// </summary>
    private DataAvailability chartsDataAvailability = DataAvailability.Loading;
    private readonly IEventAggregator eventAggregator;
    /// <summary>
    /// Kept so that a fresh navigation service can be created when the current one throws (see
    /// TryShowSingleConditionPopup).
    /// </summary>
    private readonly Func<IYieldNavigationService> tyNavigationService;
    /// <summary>
    /// Mutable because TryShowSingleConditionPopup replaces it with a new instance from the
    /// factory.
    /// </summary>
    private IYieldNavigationService yieldNavigationService;

    /// <summary>
    /// Starts at the enum default. ExecuteSwitchCalendarModeCommand flips it between
    /// RainPredictions and RainAndTemperature.
    /// </summary>
    private CalendarViewMode currentCalendarMode;
    private string next28Title;
    private DaySummary todayWeatherSummary;
    /// <summary>
    /// Null until LoadedData is first read, so the loadedData?.OnNext calls do nothing before
    /// anyone subscribes.
    /// </summary>
    private Subject<bool> loadedData;
    private CalendarComponentModel calendarData;
    private string calendarModeButtonTitle;

    private DelegateAsyncCommand calendarInfoCommand;
    private DelegateCommand switchCalendarModeCommand;
    private DelegateCommand<MonthlySummaryModel> monthlySummaryToggleStateCommand;
    private DelegateAsyncCommand<DaySummary> daySummaryTapCommand;
    private DelegateAsyncCommand editTileConfigCommand;
    private DelegateAsyncCommand<TileModel> tileTapCommand;
    private DelegateAsyncCommand expandChartCommand;
    private TileComponentModel tileComponentModel;
    private DelegateCommand tempVisibilityCommand;
    private DelegateCommand windVisibilityCommand;
    private DelegateCommand rainVisibilityCommand;
    private UnitSystem selectedUnitSystem;
    /// <summary>
    /// Set from the stored unit preference at the start of each load. GetUnitsOfMeausre and the
    /// soil-depth unit read it, and TriggerActiveChanges compares it with the current preference.
    /// </summary>
    private bool viewInUSUnits;
    private bool isLoading180DaysData;

    private bool isRefreshing;
    private bool isLoadingBottom;
    private bool isScrollLocked;
    private DelegateAsyncCommand refreshChartDataCommand;
    /// <summary>
    /// A new source is made for each load after the old one is cancelled. Its token goes into every
    /// readings request, and IsDataCancellationRequested reads its state.
    /// </summary>
    private CancellationTokenSource retrieve180DaysApiTokenSource;
    /// <summary>
    /// Used for both the hourly today-summary request and the daily current-month request.
    /// </summary>
    private readonly string[] commonPhenomenaList =
    [
        "ecaebe94-8ad8-321b-ac35-becc9c6961d3", "35268e0f-cc7a-3650-8c9a-f38403ba806c", "8e403445-68ff-3148-b222-ea09ae42ade4", // Temp, Soil Temp 0-5cm, Relative Humidity
        "abf4dc15-6a36-3414-9d92-935c545c9dae", "6245c51e-435e-3873-8565-7fd87eb75289", "082317cd-b91d-34ee-a201-742df7853d6f"  // rain, Wind speed, wind Direction
    ];
    /// <summary>
    /// Sent only to the latitude/longitude based 180-day request.
    /// </summary>
    private readonly string[] oneEightyDaysPhenomenaList =
    [
        "ecaebe94-8ad8-321b-ac35-becc9c6961d3", // Temp
        "abf4dc15-6a36-3414-9d92-935c545c9dae"  // rain
    ];
    /// <summary>
    /// Requested at Raw frequency over the last two hours for each stream group, for the tiles.
    /// </summary>
    private readonly string[] rawReadingPhenomena =
    [
                "5942441e-290d-3b17-b9f5-976ac306a9ac", // SoilMoisture 0-15cm
                "bd26abf9-fd85-380e-892d-a6d32bb58717", // SoilMoisture 15-30cm
                "72c9f478-c7d7-3997-b759-03fbf39a337a", // SoilMoisture 30-60cm
                "ecaebe94-8ad8-321b-ac35-becc9c6961d3", // Temp
                "8e403445-68ff-3148-b222-ea09ae42ade4", // RelativeHumidity
                "35268e0f-cc7a-3650-8c9a-f38403ba806c", // Soil Temp 0-5cm
                "447fbc5f-8efb-34c4-842c-5aa25bcd1678", // Soil Temp 5-10cm
                "ec0dbff4-417e-396e-a486-348ebdd7f26c", // Soil Temp 10-20cm
                "a2616eb6-fedf-348f-beeb-329db55fb848", // Soil Temp 20-30cm
                "b634309a-8ef4-3d50-adfe-f5e16b40148d" // Soil Temp 30-60cm
    ];
    /// <summary>
    /// Requested for the Past24H tile window of each stream group.
    /// </summary>
    private readonly string[] pastAndNext24HReadingsPhenomena =
    [
        "abf4dc15-6a36-3414-9d92-935c545c9dae", // rain
        "18324bba-cf1a-306f-86c7-3e8125cd73bd", // wind speed
        "8364729a-307d-3da5-b9af-45c12eabc309", // wind direction
        "ce1707c8-7ca1-357c-89ff-1ddd792b5804" // leaf wetness
    ];
    #endregion

    #region Commands
    /// <summary>
    /// Each command is built on first access through ??=, so a binding always gets the same
    /// instance.
    /// </summary>
    public DelegateAsyncCommand CalendarInfoCommand => calendarInfoCommand ??= new DelegateAsyncCommand(ExecuteCalendarInfoCommand);
    /// <summary>
    /// This line declares two commands, SwitchCalendarModeCommand and TempVisibilityCommand.
    /// </summary>
    public DelegateCommand SwitchCalendarModeCommand => switchCalendarModeCommand ??= new DelegateCommand(ExecuteSwitchCalendarModeCommand); public DelegateCommand TempVisibilityCommand => tempVisibilityCommand ??= new DelegateCommand(ExecuteTempGraphVisibilty);
    public DelegateCommand WindVisibilityCommand => windVisibilityCommand ??= new DelegateCommand(ExecuteWindGraphVisibilty);
    public DelegateCommand RainVisibilityCommand => rainVisibilityCommand ??= new DelegateCommand(ExecuteRainGraphVisibilty);
    public DelegateCommand<MonthlySummaryModel> MonthlySummaryToggleStateCommand => monthlySummaryToggleStateCommand ??= new DelegateCommand<MonthlySummaryModel>(ExecuteMonthlySummaryToggleStateCommand);
    public DelegateAsyncCommand<DaySummary> DaySummaryTapCommand => daySummaryTapCommand ??= new DelegateAsyncCommand<DaySummary>(ExecuteDaySummaryTapCommand);
    public DelegateAsyncCommand EditTileConfigCommand => editTileConfigCommand ??= new DelegateAsyncCommand(ExecuteEditTileConfigCommand);
    public DelegateAsyncCommand<TileModel> TileTapCommand => tileTapCommand ??= new (ExecuteTileTapCommand);
    public DelegateAsyncCommand ExpandChartCommand => expandChartCommand ??= new DelegateAsyncCommand(ExecuteExpandChartCommand);
    public DelegateAsyncCommand RefreshChartDataCommand => refreshChartDataCommand ??= new DelegateAsyncCommand(ExecuteRefreshChartDataCommand);
    #endregion
    #region public fields
    /// <summary>
    /// Translated labels filled in the constructor. GetCalendarModeButtonTitleForMode picks between
    /// these two.
    /// </summary>
    public string rainOnlyLabel;
    public string tempAndRainLabel;

    #endregion
    #region constructor
    public GrowingConditionsCurrentPartialViewModel(
            ITranslateService translateService,
            IGrowingConditionsManager growingConditionsManager,
            IDiagnosticsService diagnosticsService,
            IUserDataManager userDataManager,
            IGrowingConditionsDataStore growingConditionsDataStore,
            ITimeZoneService timeZoneService,
            IUnitDetailsManager unitDetailsManager,
            IOneEightyDaysProcessor oneEightyDaysProcessor,
            IPreferenceService preferenceService,
            ICustomDeviceService deviceService,
            IInAppDialogService inAppDialogService,
            IThresholdDeterminer thresholdDeterminer,
            INavigationService navigationService,
            IOneEightyDaysManager oneEightyDaysManager,
            IPhenomenaStreamsManager phenomenaStreamsManager,
            IEventAggregator eventAggregator,
            Func<IYieldNavigationService> yieldNavigationServiceFactory) : base(translateService, growingConditionsManager, diagnosticsService, userDataManager, growingConditionsDataStore, timeZoneService, unitDetailsManager)
    {

        this.oneEightyDaysProcessor = oneEightyDaysProcessor;
        this.navigationService = navigationService;
        this.preferenceService = preferenceService;
        this.thresholdDeterminer = thresholdDeterminer;
        this.inAppDialogService = inAppDialogService;
        this.oneEightyDaysManager = oneEightyDaysManager;
        this.phenomenaStreamsManager = phenomenaStreamsManager;
        this.eventAggregator = eventAggregator;
        this.tyNavigationService = yieldNavigationServiceFactory;

        // Created right away so navigation works before any failure. It may be replaced later from
        // the same factory.
        yieldNavigationService = yieldNavigationServiceFactory();

        DeviceService = deviceService;
        rainOnlyLabel = translateService.GetTranslatedString("RainOnlyLabel");
        tempAndRainLabel = translateService.GetTranslatedString("TempsAndRainLabel");
        next28Title = translateService.GetTranslatedString("Next28DaysLabel");
    }
    #endregion

    #region Properties
    /// <summary>
    /// Fixed at construction from the Next28DaysLabel translation. It is not updated if the
    /// language changes later.
    /// </summary>
    public string CalendarTitle => next28Title;

    public ICustomDeviceService DeviceService { get; private set; }

    public DataAvailability ChartsDataAvailability { get => chartsDataAvailability; set => SetProperty(ref chartsDataAvailability, value); }

    public bool IsLoading180DaysData { get => isLoading180DaysData; set => SetProperty(ref isLoading180DaysData, value); }

    public bool IsRefreshing { get => isRefreshing; set => SetProperty(ref isRefreshing, value); }

    public bool IsLoadingBottom { get => isLoadingBottom; set => SetProperty(ref isLoadingBottom, value); }

    public bool IsScrollLocked { get => isScrollLocked; set => SetProperty(ref isScrollLocked, value); }

    public DaySummary TodayWeatherSummary { get => todayWeatherSummary; set => SetProperty(ref todayWeatherSummary, value); }

    public CalendarComponentModel CalendarData { get => calendarData; set => SetProperty(ref calendarData, value); }

    public TimeSpan SiteTimeZoneOffset => UserDataManager.SiteTimeZoneOffset;

    public string CalendarModeButtonTitle
    {
        get => calendarModeButtonTitle;
        set => SetProperty(ref calendarModeButtonTitle, value);
    }

    public TileComponentModel TileComponentModel { get => tileComponentModel; set => SetProperty(ref tileComponentModel, value); }
    /// <summary>
    /// True only while the Next180Days segment is selected. This gates the navigation handlers, the
    /// active-change refresh and the error dialogs.
    /// </summary>
    public override bool IsActive => GrowingConditionsDataStore.CurrentlySelectedSegment.Value == GrowingConditionsSegments.Next180Days;

    /// <summary>
    /// The first read creates the Subject. Each read wraps that same Subject again with
    /// AsObservable.
    /// </summary>
    public IObservable<bool> LoadedData => loadedData ?? (loadedData = new Subject<bool>()).AsObservable();

    /// <summary>
    /// Same instant as UtcNow, shown at the site offset. For example, 10:00 UTC with a +10:00
    /// offset reads as 20:00.
    /// </summary>
    public DateTimeOffset NowInSiteTime => DateTimeOffset.UtcNow.ToOffset(SiteTimeZoneOffset);

    /// <summary>
    /// False when no load has created a token source yet.
    /// </summary>
    private bool IsDataCancellationRequested => retrieve180DaysApiTokenSource?.IsCancellationRequested ?? false;

    /// <summary>
    /// False while CurrentLocationId from the base class is null. True once it differs from the
    /// selected weather location's Id, including when that location is null.
    /// </summary>
    private bool HasLocationChanged => CurrentLocationId != null && CurrentLocationId != UserDataManager.WeatherLocation?.Id;

    #endregion

    #region Overrides
    /// <summary>
    /// Sets the loading state first so the charts show Loading, then runs the platform-specific
    /// load and updates the calendar button title.
    /// </summary>
    public async override Task LoadData()
    {
        ToggleLoading(true);

        // Android takes the sequential path with bottom loading and scroll locking. Other
        // platforms take the one that starts loads without awaiting them.
        if (DeviceInfo.Platform == DevicePlatform.Android)
            await Load180DaysDataForAndroid();
        else
            await Load180DaysData();
        CalendarModeButtonTitle = GetCalendarModeButtonTitleForMode(currentCalendarMode);
    }

    /// <summary>
    /// Does nothing while inactive. Otherwise it cancels any in-flight requests so they don't
    /// finish after the user leaves.
    /// </summary>
    public override void OnNavigatedFrom(INavigationParameters parameters)
    {

        if (!IsActive)
        {
            return;
        }

        base.OnNavigatedFrom(parameters);
        if (IsLoading180DaysData)
            HandleDataCancellation();
    }
    /// <summary>
    /// The screen-view event is tracked before the IsActive check, so it is recorded even when
    /// another segment is selected.
    /// </summary>
    public async override void OnNavigatedTo(INavigationParameters parameters)
    {
        DiagnosticsService.TrackEvent("180DaysScreen");

        if (!IsActive)
        {
            return;
        }
        // Returning from a child page does not reload everything. It refreshes only when the child
        // asked for it and rebuilds tiles only after the tile-config flow.
        if (parameters.GetNavigationMode() == NavigationMode.Back)
        {
            if (parameters.TryGetValue<bool>("RequiresDataRefresh", out bool result) && result)
            {
                await TriggerActiveChanges();
            }
            // Rebuilds tiles from the readings already held, with no new request. See
            // OnTilesConfigChanged.
            if (parameters.TryGetValue<EditOptionspageFlow>("EditOptionsPageFlow", out EditOptionspageFlow flow) && flow == EditOptionspageFlow.From180Days)
            {
                OnTilesConfigChanged();
            }
            return;
        }
        // Forward navigation runs the base handling and then a full load.
        base.OnNavigatedTo(parameters);
        await LoadData();
    }
    
    /// <summary>
    /// Returns rainOnlyLabel when currentCalendarMode is RainPredictions and tempAndRainLabel
    /// otherwise. The result is read from the field.
    /// </summary>
    public string GetCalendarModeButtonTitleForMode(CalendarViewMode calendarMode)
    {
        return currentCalendarMode == CalendarViewMode.RainPredictions ? rainOnlyLabel : tempAndRainLabel;
    }

    /// <summary>
    /// Rewrites the footer of TodayWeatherSummary for one chart point, for example when a chart
    /// point is selected. Only the temperature, rain or wind text is replaced, chosen by matching
    /// the point's units against the display strings for both metric and US units.
    /// </summary>
    public async void UpdateTodayWeatherSummary(IDataPoint dataPoint)
    {
        if (dataPoint == null || TodayWeatherSummary == null)
            return;

        DateTime localDateTime = dataPoint.DateTime;
        // Formats the hour with an AM/PM marker, for example 14:30 becomes "2 PM".
        string readingTime = localDateTime.ToString("h tt");
        TodayWeatherSummary.DaySummaryFooter.ReadingTime = readingTime; // Override day's time with datapoint's time
        // Predicted points get a trailing asterisk so they can be told apart from measured ones.
        string predictionIndicator = dataPoint.Prediction ? "*" : string.Empty;

        string displayFormat = "F1";
        // Both unit systems are resolved, so a point matches whichever system its data came in.
        string degreeCUnit = await PhenomenaStreamReadingsExtensions.ToDisplayUnit("degC", UnitDetailsManager);
        string degreeFUnit = await PhenomenaStreamReadingsExtensions.ToDisplayUnit("degF", UnitDetailsManager);

        string millimeters = await PhenomenaStreamReadingsExtensions.ToDisplayUnit("mm", UnitDetailsManager);
        string inches = await PhenomenaStreamReadingsExtensions.ToDisplayUnit("in", UnitDetailsManager);

        string kilometersPerHour = await PhenomenaStreamReadingsExtensions.ToDisplayUnit("km h-1", UnitDetailsManager);
        string milesPerHour = await PhenomenaStreamReadingsExtensions.ToDisplayUnit("mi h-1", UnitDetailsManager);

        // Temperature uses one decimal place. For example, 21.46 becomes "21.5" followed by the
        // units text and an asterisk if predicted. A null Value leaves an empty number part.
        if (dataPoint.Units == degreeCUnit || dataPoint.Units == degreeFUnit)
        {
            TodayWeatherSummary.DaySummaryFooter.TemperatureData = $"{dataPoint.Value?.ToString(displayFormat)} {dataPoint.Units}{predictionIndicator}";
        }
        else if (dataPoint.Units == millimeters || dataPoint.Units == inches)
        {
            // Rain switches to two decimal places, for example 3.456 becomes "3.46".
            displayFormat = "F2";
            TodayWeatherSummary.DaySummaryFooter.RainData = $"{dataPoint.Value?.ToString(displayFormat)} {dataPoint.Units}{predictionIndicator}";
        }
        else if (dataPoint.Units == kilometersPerHour || dataPoint.Units == milesPerHour)
        {
            // Wind text starts with the compass direction of the point, then the speed to one
            // decimal place.
            TodayWeatherSummary.DaySummaryFooter.WindData = $"{dataPoint.WindDirectionCompass} {dataPoint.Value?.ToString(displayFormat)} {dataPoint.Units}{predictionIndicator}";
        }
    }

    /// <summary>
    /// Runs the base handling first, then the active-change refresh checks on a background task.
    /// </summary>
    public async void OnIsActiveChanged()
    {
        base.OnIsActiveChanged();

        await HandleActiveChanges();
    }
    #endregion

    #region Commands' handlers
    /// <summary>
    /// Passes the current CalendarData to the forecast calendar page so it can show the same items
    /// without fetching them again.
    /// </summary>
    private async Task ExecuteCalendarInfoCommand()
    {
        NavigationParameters nav = new()
        {
            { "CalendarData", CalendarData }
        };
        string url = NavigationHelper.GetPageNavigationPath<CalendarForecastViewModel>();
        await yieldNavigationService.NavigateToPage(new Uri(url, UriKind.Relative), nav);
    }

    private void ExecuteSwitchCalendarModeCommand()
    {
        // The event names the mode being left, because it is chosen before currentCalendarMode is
        // flipped.
        var trackedevent = currentCalendarMode == CalendarViewMode.RainPredictions ? "RainOnlyTapped" : "TempAndRainTapped";
        DiagnosticsService.TrackEvent(trackedevent);
        // Any mode other than RainPredictions switches to RainPredictions, and RainPredictions
        // switches to RainAndTemperature.
        currentCalendarMode = currentCalendarMode == CalendarViewMode.RainPredictions ? CalendarViewMode.RainAndTemperature : CalendarViewMode.RainPredictions;
        CalendarModeButtonTitle = GetCalendarModeButtonTitleForMode(currentCalendarMode);

        // The items are copied, given the new ViewMode, then cleared and added back. The
        // collection then raises Reset and Add notifications, so bound views pick up the changed
        // mode. This throws if CalendarData has not been loaded yet.
        var currentList = CalendarData.CalendarItems.ToList();
        currentList.ForEach(model=>model.ViewMode = currentCalendarMode);

        CalendarData.CalendarItems.Clear();
        foreach (var model in currentList)
        {
            CalendarData.CalendarItems.Add(model);
        }
    }

    /// <summary>
    /// Each of the three visibility toggles does nothing until ProcessReadings has built
    /// DaySummaryChart.
    /// </summary>
    private void ExecuteTempGraphVisibilty()
    {
        if (DaySummaryChart == null) return;
        DaySummaryChart.IsTempVisible = !DaySummaryChart.IsTempVisible;
    }

    private void ExecuteWindGraphVisibilty()
    {
        if (DaySummaryChart == null) return;
        DaySummaryChart.IsWindVisible = !DaySummaryChart.IsWindVisible;
    }

    private void ExecuteRainGraphVisibilty()
    {
        if (DaySummaryChart == null) return;
        DaySummaryChart.IsRainVisible = !DaySummaryChart.IsRainVisible;
    }

    /// <summary>
    /// Only records which day tile was tapped. It performs no navigation.
    /// </summary>
    private Task ExecuteDaySummaryTapCommand(DaySummary instance)
    {
        string trackedEvent = instance.IsDateTomorrow ? "TomorrowSummaryTileTapped" : "NextDaySummaryTileTapped";
        DiagnosticsService.TrackEvent(trackedEvent);
        return Task.CompletedTask;
    }


    /// <summary>
    /// The handler is unsubscribed before it is subscribed, so repeated taps leave exactly one
    /// subscription.
    /// </summary>
    private async Task ExecuteEditTileConfigCommand()
    {
        DiagnosticsService.TrackEvent("LatestObsTilesEditTapped180Days");
        eventAggregator.GetEvent<TileConfigChangeEvent>().Unsubscribe(OnTilesConfigChanged);
        eventAggregator.GetEvent<TileConfigChangeEvent>().Subscribe(OnTilesConfigChanged);
        var navParams = new NavigationParameters()
            {
                {"EditOptionsPageFlow", EditOptionspageFlow.From180Days},
                {"useModalNavigation", true},
                {"animated", false}
            };
        // Opens the tiles configuration page modally without animation. On return, OnNavigatedTo
        // rebuilds the tiles when the From180Days flow comes back.
        await navigationService.NavigateAsync(new Uri(NavigationHelper.GetPageNavigationPath<GrowingConditionsTilesConfigurationViewModel>(true), UriKind.Relative), navParams);
    }

    /// <summary>Command to handle tap an individual sensor in the agri conditions screen.</summary>
    /// <param name="tileModel">Individual Sensor detail.</param>
    private async Task ExecuteTileTapCommand(TileModel tileModel)
    {
        // The popup task is not awaited, so the command finishes before navigation completes.
        TryShowSingleConditionPopup(tileModel);
    }
    /// <summary>
    /// Reads the service's Registry as a probe. If that or the navigation throws, it gets a new
    /// service from the factory and tries once more. An exception on the second try propagates.
    /// </summary>
    private async Task TryShowSingleConditionPopup(TileModel tileModel)
    {
        try
        {
            // If the service is not a PageNavigationService, the as cast gives null and reading
            // Registry throws. That also leads to the retry.
            var reg = (yieldNavigationService as PageNavigationService).Registry; // just to test if the registry is not disposed.
            await ShowSingleConditionChartPopup(tileModel);
        }
        catch
        {
            yieldNavigationService = tyNavigationService();
            await ShowSingleConditionChartPopup(tileModel);
        }
    }
    /// <summary>
    /// Wraps the tapped tile in DayTileChartNavigationParameters for the single-condition chart
    /// page.
    /// </summary>
    private async Task ShowSingleConditionChartPopup(TileModel tileModel)
    {
        var navParams = new NavigationParameters()
            {
                {"DetailedChartParameters", new DayTileChartNavigationParameters(tileModel)}
            };

        await yieldNavigationService.NavigateToPage(new Uri(NavigationHelper.GetPageNavigationPath<SingleConditionChartViewModel>(), UriKind.Relative), navParams);
    }

    /// <summary>
    /// Re-sorts the readings already held with PhenomenaStreamsListingComparer and rebuilds the
    /// tiles through the processor, so the new tile order applies without a network call. It
    /// assumes LoadTilesView has already set TileComponentModel.
    /// </summary>
    private async void OnTilesConfigChanged()
    {
        var all = TileComponentModel.PhenomenaReadings;
        var comparer = new PhenomenaStreamsListingComparer(UserDataManager);
        var filtered = all.OrderBy((p) => p, comparer).ToList();

        var updatedTiles = await oneEightyDaysProcessor.CreateTilesData(filtered);
        foreach (var item in updatedTiles)
        {
            // New tile models have no tap handler, so each one is wired to TileTapCommand before
            // it is shown.
            item.OnTileTapCommand = TileTapCommand;
        }
        // The existing collection is cleared and refilled rather than replaced, so bindings to
        // TileReadings stay attached.
        TileComponentModel.TileReadings.Clear();
        foreach (var tileModel in updatedTiles)
        {
            TileComponentModel.TileReadings.Add(tileModel);
        }
    }

    /// <summary>
    /// Opens the expanded fourteen-day chart modally without animation and passes no data.
    /// </summary>
    private async Task ExecuteExpandChartCommand()
    {

        DiagnosticsService.TrackEvent("TodaySummaryChartExpanded");
        var navParams = new NavigationParameters
        {
            {"useModalNavigation", true},
            {"animated", false}
        };
        await navigationService.NavigateAsync(NavigationHelper.GetPageNavigationPath<NextFourteenDaysChartViewModel>(true), navParams);
    }
    /// <summary>
    /// Pull-to-refresh passes true, so the full-screen loading toggle is skipped and only
    /// IsRefreshing shows progress.
    /// </summary>
    private async Task ExecuteRefreshChartDataCommand()
    {
        IsRefreshing = true;
        await HandleDataRefresh(true);
        IsRefreshing = false;
    }

    /// <summary>
    /// Builds a new chart object on every call, so each ProcessReadings starts from an empty chart.
    /// </summary>
    private void EnsureDaySummaryChartInitialized()
    {
        DaySummaryChart = InitializePredictionsChart();
    }

    /// <summary>
    /// The event name reflects the state before the toggle. Every entry with a matching MonthName
    /// is flipped, so duplicate month names would all toggle together.
    /// </summary>
    private void ExecuteMonthlySummaryToggleStateCommand(MonthlySummaryModel model)
    {
        string trackedEvent = model.IsItemExpanded ? "MonthSummaryCollapsed" : "MonthSummaryExpanded";
        DiagnosticsService.TrackEvent(trackedEvent, new Dictionary<string, string>()
        {
            { "Month", model.MonthName }
        });
        foreach (var monthModel in MonthlySummaryList)
        {
            if (monthModel.MonthName == model.MonthName)
            {
                monthModel.IsItemExpanded = !monthModel.IsItemExpanded;
            }
        }
    }
    #endregion

    #region Private


    /// <summary>
    /// Runs on a thread-pool task. An inactive segment only cancels a running load, and an active
    /// one checks whether a reload is needed.
    /// </summary>
    private async Task HandleActiveChanges()
    {
        await Task.Run(async () =>
        {
            //Fire and forget data cancellation
            if (!IsActive && IsLoading180DaysData)
                HandleDataCancellation();

            if (!IsActive) return;

            //Check for any changes and refresh data if required
            await TriggerActiveChanges();
        });
    }
    /// <summary>
    /// Reloads when no load is running and either the unit system or the location has changed. It
    /// also reloads whenever the last load was cancelled, even if one is marked as running.
    /// </summary>
    private async Task TriggerActiveChanges()
    {
        selectedUnitSystem =await preferenceService.Get<UnitSystem>("UnitSystem");
        // Compares the unit flag saved at the last load with the preference just read.
        var unitSystemChanged = viewInUSUnits.HasUnitSystemChanged(selectedUnitSystem);
        
        if ((!IsLoading180DaysData && unitSystemChanged) || (!IsLoading180DaysData && HasLocationChanged) || IsDataCancellationRequested)
            await HandleDataRefresh();
    }
    /// <summary>
    /// The processor gets the same thresholds, so it must run before any processor call in a load.
    /// </summary>
    private async Task InitThresholds()
    {
        ThresholdParam = await thresholdDeterminer.GetThresholds();
        oneEightyDaysProcessor.ThresholdParam = ThresholdParam;
    }

    /// <summary>
    /// Each precondition failure shows an alert through HandleErrors and stops the load.
    /// HandleErrors also clears the loading state.
    /// </summary>
    private async Task Load180DaysData()
    {
        //UserData download may not have completed yet so force that if not already downloaded
        if (!await UserDataManager.EnsureSiteDetailsAvailable())
        {
            await HandleErrors(alertMessage: TranslateService.GetTranslatedString("ServerErrorDialogMessage"));
            return;
        }

        if (!await UserDataManager.EnsureLocationAvailable())
        {
            await HandleErrors(TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableTitle"), TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableMessage"));
            return;
        }
        // downloaded locationlist might be invalid for the selected location (zeroed) in this case 'ForceRefreshSites' will create new locations with correct lat/lon
        if (UserDataManager.WeatherLocation?.Latitude == 0 || UserDataManager.WeatherLocation?.Longitude == 0)
        {
            await UserDataManager.ForceRefreshSites();
            await UserDataManager.EnsureSiteDetailsAvailable();
            await UserDataManager.EnsureLocationAvailable();            
        }
        await UserDataManager.EnsureTilesConfigAvailable();

        //All persisted with the LocationListProvider.  
        EnsureCurrentSiteAndLocationUpdated();

        //Final check and proceed
        if (UserDataManager.WeatherLocation?.PhenomenaStreamGroups?.All(psg => string.IsNullOrWhiteSpace(psg.Id)) ?? true)
        {
            await HandleErrors(TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableTitle"), TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableMessage"));
            return;
        }
       
        // Thresholds come first, then the previous load's requests are cancelled before the new
        // token source replaces the old one.
        await InitThresholds();
        HandleDataCancellation();

        //initialise new token source
        retrieve180DaysApiTokenSource = new CancellationTokenSource();
        var unitSystem = await preferenceService.Get<UnitSystem>("UnitSystem");
        // This must be set before any request, because GetUnitsOfMeausre and the soil-depth unit
        // read it.
        viewInUSUnits = unitSystem == UnitSystem.US;
        try
        {
            //Only 'WeatherLocation' PSG included - ordering of the readings might be useful later
            var weatherLocationPhenomenaStreamGroup = UserDataManager.WeatherLocation.PhenomenaStreamGroups.FirstOrDefault();

            IsLoadingBottom = false;

            //Load basic readings and top tiles first while waiting for 180day readings to complete
            //These will also be needed by the 180days /forecast later so get cached
            _ = LoadTodaySummaryView(weatherLocationPhenomenaStreamGroup);
            _ = LoadTilesView(weatherLocationPhenomenaStreamGroup);
            
            // The daily readings are awaited because the day tiles, the calendar and the month
            // summaries all need them.
            var psgReadings = await RetrieveCurrentMonthNext14DaysPsgReadings(weatherLocationPhenomenaStreamGroup);
            _ = ProcessTommorrowNextDayTiles(psgReadings);

            //set an empty readings first to show past 7 months before fetching 180 days readings, then reload Calendar with complete data. 
            IPhenomenaStreamGroupReadings oneEightyDaysReadings = Models.API.ResponseData.PhenomenaStream.PhenomenaStreamGroupReadings.Empty;
            _ = ProcessNext28DaysCalendar(psgReadings, oneEightyDaysReadings);
            
            oneEightyDaysReadings = await Retrieve180DaysReadings(); // this call should be under userSetting initialization
            _ = ProcessNext28DaysCalendar(psgReadings, oneEightyDaysReadings);
            
            // Month summaries wait for both the daily readings and the 180-day readings.
            await ProcessMonthSummaries(psgReadings, oneEightyDaysReadings);
        }
        catch (Exception tryEx)
        {
            IsRefreshing = false;
            ToggleLoading(false);
        }
    }

    /// <summary>
    /// Same preconditions as Load180DaysData. Here each step after the tile and summary loads is
    /// awaited in order, the bottom section shows its own loading flag, and the calendar is built
    /// once.
    /// </summary>
    private async Task Load180DaysDataForAndroid()
    {
        //UserData download may not have completed yet so force that if not already downloaded
        if (!await UserDataManager.EnsureSiteDetailsAvailable())
        {
            await HandleErrors(alertMessage: TranslateService.GetTranslatedString("ServerErrorDialogMessage"));
            return;
        }

        if (!await UserDataManager.EnsureLocationAvailable())
        {
            await HandleErrors(TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableTitle"), TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableMessage"));
            return;
        }        
        if (UserDataManager.WeatherLocation?.Latitude == 0 || UserDataManager.WeatherLocation?.Longitude == 0)
        {
            await UserDataManager.ForceRefreshSites();
            await UserDataManager.EnsureSiteDetailsAvailable();
            await UserDataManager.EnsureLocationAvailable();
        }
        await UserDataManager.EnsureTilesConfigAvailable();

        //All persisted with the LocationListProvider.  
        EnsureCurrentSiteAndLocationUpdated();

        //Final check and proceed
        if (UserDataManager.WeatherLocation?.PhenomenaStreamGroups?.All(psg => string.IsNullOrWhiteSpace(psg.Id)) ?? true)
        {
            await HandleErrors(TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableTitle"), TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableMessage"));
            return;
        }

        await InitThresholds();
        HandleDataCancellation();

        //initialise new token source
        retrieve180DaysApiTokenSource = new CancellationTokenSource();
        var unitSystem = await preferenceService.Get<UnitSystem>("UnitSystem");
        viewInUSUnits = unitSystem == UnitSystem.US;
        try
        {
            //Only 'WeatherLocation' PSG included - ordering of the readings might be useful later
            var weatherLocationPhenomenaStreamGroup = UserDataManager.WeatherLocation.PhenomenaStreamGroups.FirstOrDefault();

            IsLoadingBottom = true;
            // Scrolling stays locked until the day tiles are filled.
            IsScrollLocked = true;
            //Load basic readings and top tiles first while waiting for 180day readings to complete
            //These will also be needed by the 180days /forecast later so get cached
            _ = LoadTodaySummaryView(weatherLocationPhenomenaStreamGroup);
            _ = LoadTilesView(weatherLocationPhenomenaStreamGroup);
            // Clears the loading flag while the summary and tile loads are still running. See
            // ToggleLoading for its effect on ChartsDataAvailability.
            ToggleLoading(false);
            var psgReadings = await RetrieveCurrentMonthNext14DaysPsgReadings(weatherLocationPhenomenaStreamGroup);
            await ProcessTommorrowNextDayTiles(psgReadings);
            IsScrollLocked = false;
           
            var oneEightyDaysReadings = await Retrieve180DaysReadings(); // this call should be under userSetting initialization
            await ProcessNext28DaysCalendar(psgReadings, oneEightyDaysReadings);
            
            await ProcessMonthSummaries(psgReadings, oneEightyDaysReadings);
            IsLoadingBottom = false;
        }
        catch (Exception tryEx)
        {
            IsRefreshing = false;
            ToggleLoading(false);
            // Also clears the bottom loading flag, because on this path it was set to true before
            // the requests started.
            IsLoadingBottom = false;
        }
    }

    //triggered to reload today summary and tiles
    private async Task LoadTodaySummaryView(FarmApiPhenomenaStreamGroup psg)
    {
        try
        {
            var todayReadings = await RetrieveTodaySummaryReadings(psg);
            await ProcessTodayWeatherSummary(todayReadings);
            await ProcessReadings(todayReadings);
            if (DeviceInfo.Platform == DevicePlatform.Android)
                loadedData?.OnNext(true);
            else
                TriggerDataLoaded();
        }
        catch (Exception exception)
        {
            // A failure moves the charts from Loading to LoadError through ToggleLoading.
            ToggleLoading(false);
        }
    }

    /// <summary>
    /// Requests readings for every stream group of the location, not only the one passed in, and
    /// builds the tile model through the processor. Tap handlers are attached before
    /// TileComponentModel is published.
    /// </summary>
    private async Task LoadTilesView(FarmApiPhenomenaStreamGroup psg)
    {
        try
        {
            var phenomenaStreamReadings = await RetrievePhenomenaStreamGroupReadings();
            var tileComponentModel = await oneEightyDaysProcessor.ProcessTilesViewReadings(phenomenaStreamReadings);
            foreach (var item in tileComponentModel.TileReadings)
            {
                item.OnTileTapCommand = TileTapCommand;
            }
            TileComponentModel = tileComponentModel;
        }
        catch (Exception ex)
        {
            ToggleLoading(false);
        }
    }

    private async Task ProcessNext28DaysCalendar(IPhenomenaStreamGroupReadings psgReadings, IPhenomenaStreamGroupReadings oneEightyDaysPsgReadings)
    {
        // Replaces CalendarData as a whole, so each call raises one property change.
        CalendarData = await oneEightyDaysProcessor.ProcessDataForCalendar(psgReadings, oneEightyDaysPsgReadings);
    }
    //retrieve hourly readings for today summary charts (temp and rain)
    private async Task<IPhenomenaStreamGroupReadings> RetrieveTodaySummaryReadings(FarmApiPhenomenaStreamGroup psg)
    {
        // Hourly readings for today's range feed the today-summary chart.
        var timeRange = RetrieveDailyTodayTimeRange();
        var result = await RetrieveHourlyPsgReadings(psg, commonPhenomenaList, timeRange);
        return result;
    }

    private async Task<IPhenomenaStreamGroupReadings> RetrieveCurrentMonthNext14DaysPsgReadings(FarmApiPhenomenaStreamGroup psg)
    {
        // Starts at the beginning of the current month and ends 16 days after the beginning of
        // today. For example, on 10 March the range runs from 1 March to the start of 26 March.
        var timeRange = RetrieveCurrentMonthNext14DaysTimeRange();
        var result = await RetrieveDailyPsgReadings(psg, commonPhenomenaList, timeRange);
        return result;
    }
    private async Task<IPhenomenaStreamGroupReadings> Retrieve180DaysReadings()
    {
        var timeRange = Retrieve180DaysTimeRange();
        // This request uses the location's coordinates instead of a stream group Id. An empty
        // result shows the not-found message, but the empty readings are still returned, so the
        // calendar and month summaries are still built from them.
        var result = await RetrieveOneEightyDaysReadings(UserDataManager.WeatherLocation.Latitude, UserDataManager.WeatherLocation.Longitude, oneEightyDaysPhenomenaList, timeRange);
        if (result.IsEmpty)
        {
            HandleErrors(null, TranslateService.GetTranslatedString("SPFDataNotFoundMessage"));
        }
        return result;
    }

    private async Task<IPhenomenaStreamGroupReadings> RetrieveRawPhenomenaStreamGroupReadings(FarmApiPhenomenaStreamGroup weatherLocationPhenomenaStreamGroup)
    {
        //Past 2 hours
        var timeStart = NowInSiteTime.AddHours(-2);
        var timeEnd = NowInSiteTime;

        // Raw frequency over the last two hours, for the latest-reading tiles.
        return await RetrieveRawPsgReadings(weatherLocationPhenomenaStreamGroup, rawReadingPhenomena, (timeStart, timeEnd));
    }
    private async Task<IPhenomenaStreamGroupReadings> RetrievePast24HPhenomenaStreamGroupReadings(FarmApiPhenomenaStreamGroup weatherLocationPhenomenaStreamGroup)
    {
        //Past 24 hours
        var timeRange = RetrievePast24HTimeRange();

        // Uses the daily-tiles request with Past24H over the 24 hours ending now.
        return await Create24HPhenomenaStreamGroupReadingsObservable(weatherLocationPhenomenaStreamGroup, pastAndNext24HReadingsPhenomena, timeRange.timeStart, timeRange.timeEnd, DailyTileReadingType.Past24H);
    }
    private async Task<IPhenomenaStreamGroupReadings> RetrieveRainSinceDayStartPsgReadings(FarmApiPhenomenaStreamGroup weatherLocationPhenomenaStreamGroup)
    {
        var timeRange = RetrieveDayStartTimeRange();
        string[] rainSinceDayStartPhenomena = ["abf4dc15-6a36-3414-9d92-935c545c9dae"]; // rain

        // Requests only the single listed stream, tagged SinceDayStart, from the start of today to
        // now.
        return await Create24HPhenomenaStreamGroupReadingsObservable(weatherLocationPhenomenaStreamGroup, rainSinceDayStartPhenomena, timeRange.timeStart, timeRange.timeEnd, DailyTileReadingType.SinceDayStart);
    }

    private (DateTimeOffset timeStart, DateTimeOffset timeEnd) RetrieveDayStartTimeRange()
    {
        var timeEnd = NowInSiteTime;
        // Starts at the beginning of today in site time, so just after the day begins the range is
        // only minutes long.
        var timeStart = timeEnd.BeginningOfDay();

        return (timeStart, timeEnd);
    }
    private (DateTimeOffset timeStart, DateTimeOffset timeEnd) RetrievePast24HTimeRange()
    {
        var timeEnd = NowInSiteTime;
        // The 24-hour window ends at now in site time.
        var timeStart = timeEnd.OneDayBefore();

        return (timeStart, timeEnd);
    }
    /// <summary>
    /// Starts three requests per stream group, in the order raw, past 24 hours, since day start,
    /// and waits for all of them. Any failure makes WhenAll throw, which LoadTilesView catches. A
    /// null WeatherLocation throws here despite the null-forgiving operator.
    /// </summary>
    private async Task<IList<IPhenomenaStreamGroupReadings>> RetrievePhenomenaStreamGroupReadings()
    {
        var tasks = new List<Task<IPhenomenaStreamGroupReadings>>();
        foreach (var weatherLocationPhenomenaStreamGroup in UserDataManager.WeatherLocation?.PhenomenaStreamGroups!)
        {
            tasks.Add(RetrieveRawPhenomenaStreamGroupReadings(weatherLocationPhenomenaStreamGroup));
            tasks.Add(RetrievePast24HPhenomenaStreamGroupReadings(weatherLocationPhenomenaStreamGroup));
            tasks.Add(RetrieveRainSinceDayStartPsgReadings(weatherLocationPhenomenaStreamGroup));
        }
        return await Task.WhenAll(tasks);
    }
    private async Task ProcessTodayWeatherSummary(IPhenomenaStreamGroupReadings psgReadings)
    {
        // The processor derives today's summary from the hourly readings.
        // UpdateTodayWeatherSummary later edits its footer.
        TodayWeatherSummary = await oneEightyDaysProcessor.FetchTodayWeatherSummaryData(psgReadings);
    }

    /// <summary>
    /// The processor call and the list changes run through the device service's main-thread invoke,
    /// because DaySummaryList is bound to the UI.
    /// </summary>
    private async Task ProcessTommorrowNextDayTiles(IPhenomenaStreamGroupReadings psgReadings)
    {
        await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
        {
            var tilesData = await oneEightyDaysProcessor.FetchDaySummaryTilesData(psgReadings);
            DaySummaryList.Clear();
            if (tilesData != null && tilesData.Any())
            {
                foreach (var tileData in tilesData)
                {
                    DaySummaryList.Add(tileData);
                }
            }

            return Task.CompletedTask;
        });
    }

    /// <summary>
    /// Walks seven consecutive months starting at the current one, each from its first day to
    /// EndOfMonth. For example, in March that is March to September. A null model skips a month, so
    /// fewer than seven can appear.
    /// </summary>
    private async Task ProcessMonthSummaries(IPhenomenaStreamGroupReadings psgReadings, IPhenomenaStreamGroupReadings oneEightyDaysReadings)
    {
        await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
        {
            var startOfMonth = NowInSiteTime.BeginningOfMonth();
            var timeEnd = startOfMonth.EndOfMonth();

            //Master list of the next 7 months
            MonthlySummaryList.Clear();
            for (int month = 0; month < 7; month++)
            {
                var model = await oneEightyDaysProcessor.FetchMonthSummariesData(psgReadings, oneEightyDaysReadings, startOfMonth, timeEnd);
                if (model != null)
                {
                    MonthlySummaryList.Add(model);
                }
                
                startOfMonth = startOfMonth.AddMonths(1);
                timeEnd = startOfMonth.EndOfMonth();
            }
            
            //temp Fix for month duplicate and messed up
            if (MonthlySummaryList.Count > 7)
            {
                HandleMonthsDuplication();
            }

            return Task.CompletedTask;
        });
    }
    
    /// <summary>
    /// Keeps the first entry for each month name and sorts the rest by calendar month number from
    /// the current culture. For example, Sep, Mar, Apr, Mar becomes Mar, Apr, Sep.
    /// </summary>
    private void HandleMonthsDuplication()
    {
        // The culture's MonthNames array ends with an empty thirteenth name, which the filter
        // removes. Index plus one maps January to 1.
        var monthOrder = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.MonthNames
            .Where(m => !string.IsNullOrEmpty(m))
            .Select((name, index) => new { name, index })
            .ToDictionary(m => m.name, m => m.index + 1);
        
        var sortedList = MonthlySummaryList
            .GroupBy(e => e.MonthName)
            .Select(g => g.First()) // keep first of duplicates
            .OrderBy(e => monthOrder[e.MonthName])
            .ToList();
        
        MonthlySummaryList.Clear();
        foreach (var item in sortedList)
            MonthlySummaryList.Add(item);
    }

    /// <summary>
    /// Empty readings after a cancellation end quietly, because the next load will replace them.
    /// Otherwise the error dialog is shown and the chart is left as it was.
    /// </summary>
    private async Task ProcessReadings(IPhenomenaStreamGroupReadings psgReadings)
    {
        if (psgReadings.IsEmpty)
        {
            if (IsDataCancellationRequested)
                return;

            var errorTitle = TranslateService.GetTranslatedString("RetrieveGrowingConditionsErrorDialogTitle");
            var errorMessage = TranslateService.GetTranslatedString("RetrieveGrowingConditionsErrorDialogMessage");

            await HandleErrors(errorTitle, errorMessage);
            return;
        }

        await ProcessReadings(psgReadings.Readings);
    }

    /// <summary>
    /// Each stream is matched by its PhenomenaId. Rain and temperature go straight into the chart,
    /// and wind speed and direction are collected so they can be combined after the loop. Streams
    /// with no data are skipped. Temperature points are kept so the wind series can share an axis
    /// range with them.
    /// </summary>
    private async Task ProcessReadings(IReadOnlyCollection<PhenomenaStreamReadings> phenomenaStreamReadings)
    {
        var todayTimeRange = RetrieveDailyTodayTimeRange();
        WindReadings windReadings = new();
        var tempDataPoints = new List<IDataPoint>();
        EnsureDaySummaryChartInitialized();
        foreach (var readings in phenomenaStreamReadings)
        {
            if (!readings.Data.Any())
                continue;

            var displayUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(readings, UnitDetailsManager);

            switch (readings.PhenomenaId)
            {
                case "Rain":
                    ProcessRainfallReadings(DaySummaryChart, readings, displayUnit, todayTimeRange.timeStart, todayTimeRange.timeEnd);
                    break;
                case "Temperature":
                    ProcessTempReadings(DaySummaryChart, readings, displayUnit, todayTimeRange.timeStart, todayTimeRange.timeEnd, out tempDataPoints);
                    break;
                case "Wind Speed":
                    windReadings.SpeedReadings = readings;
                    break;
                case "Wind Direction":
                    windReadings.DirectionReadings = readings;
                    break;
            }
        }
        await ProcessWindReadings(DaySummaryChart, windReadings, todayTimeRange.timeStart, todayTimeRange.timeEnd, tempDataPoints);
    }

    /// <summary>
    /// Non-pull refreshes show the full loading state on the main thread before reloading. Both
    /// paths cancel and replace the token source inside the load.
    /// </summary>
    private async Task HandleDataRefresh(bool isPullToRefresh = false)
    {
        if (!isPullToRefresh)
        {
            await DeviceService.BeginInvokeOnMainThreadAsync(() =>
            {
                ToggleLoading(true);
                return Task.CompletedTask;
            });
        }

        //Stop requests independent of Today screen but resets cancellation requested state
        if (DeviceInfo.Platform == DevicePlatform.Android)
            await Load180DaysDataForAndroid();
        else
            await Load180DaysData();
    }

    /// <summary>
    /// Passing true always sets Loading. Passing false turns Loading into LoadError and leaves
    /// Loaded or LoadError unchanged. So data counts as loaded only if TriggerDataLoaded set Loaded
    /// before loading was cleared.
    /// </summary>
    private void ToggleLoading(bool value)
    {
        IsLoading180DaysData = value;
        if (value && ChartsDataAvailability != DataAvailability.Loading)
        {
            ChartsDataAvailability = DataAvailability.Loading;
        }
        if (!value && ChartsDataAvailability == DataAvailability.Loading)
        {
            ChartsDataAvailability = DataAvailability.LoadError;
        }
    }

    /// <summary>
    /// On the main thread it marks the charts Loaded unless an error already set LoadError, then
    /// clears loading and signals LoadedData. Loaded is set first, so ToggleLoading(false) does not
    /// turn it into LoadError.
    /// </summary>
    private async void TriggerDataLoaded()
    {
        await DeviceService.BeginInvokeOnMainThreadAsync(() =>
        {
            //if error was thrown earlier, don't try to set data availablilty, it'll cause glitches.
            if (ChartsDataAvailability != DataAvailability.LoadError)
            {
                ChartsDataAvailability = DataAvailability.Loaded;
            }
            ToggleLoading(false);
            loadedData?.OnNext(true);

            return Task.CompletedTask;
        });
    }

    private void HandleDataCancellation()
    {
        // Does nothing when no load has created a token source yet.
        retrieve180DaysApiTokenSource?.SafeCancel(DiagnosticsService);
    }

    /// <summary>
    /// Loading is always cleared, which moves Loading to LoadError. A dialog appears only while the
    /// segment is active and the message is not blank. The title may be null.
    /// </summary>
    private async Task HandleErrors(string alertTitle = null, string alertMessage = null)
    {
        await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
        {
            ToggleLoading(false);

            if (!IsActive)
                return;

            if (!string.IsNullOrWhiteSpace(alertMessage))
            {
                await inAppDialogService.AlertDialog(alertMessage, alertTitle);
            }
        });
    }

    #region Time Ranges
    /// <summary>
    /// Public so other code can use the same today window: from the beginning of today in site time
    /// to that day's end.
    /// </summary>
    public (DateTimeOffset timeStart, DateTimeOffset timeEnd) RetrieveDailyTodayTimeRange()
    {
        var timeStart = NowInSiteTime.BeginningOfDay();
        var timeEnd = timeStart.EndOfDay();

        return (timeStart, timeEnd);
    }
    /// <summary>
    /// Covers seven calendar months from the first day of the current month. For example, starting
    /// 1 March it ends at 1 October, which matches the seven months in ProcessMonthSummaries.
    /// </summary>
    private (DateTimeOffset timeStart, DateTimeOffset timeEnd) Retrieve180DaysTimeRange()
    {
        //Start from 'month' start
        var timeStart = NowInSiteTime.BeginningOfMonth();

        //Next 6 +1 Month from 'month' start
        var timeEnd = timeStart.AddMonths(7);
        return (timeStart, timeEnd);
    }
    private (DateTimeOffset timeStart, DateTimeOffset timeEnd) RetrieveCurrentMonthNext14DaysTimeRange()
    {
        //Start from 'month' start
        var timeStart = NowInSiteTime.BeginningOfMonth();

        var timeEnd = NowInSiteTime.BeginningOfDay().AddDays(16);

        return (timeStart, timeEnd);
    }
    #endregion

    #region Generic Work Helpers
    /// <summary>
    /// Builds "id:unit" pairs. The US customary unit is used when viewInUSUnits is set and a
    /// mapping exists, otherwise the metric one. Ids found in neither map are left out, so the list
    /// can be shorter than the input.
    /// </summary>
    private List<string> GetUnitsOfMeausre(string[] phenomenaList)
    {
        List<string> values = new List<string>();
        foreach (string phenomenaId in phenomenaList)
        {
            if (viewInUSUnits && PhenomenaUnitMappings.USCustomaryUnits.TryGetValue(phenomenaId, out string usustomaryUnit))
                values.Add(phenomenaId + ":" + usustomaryUnit);
            else
            {
                if (PhenomenaUnitMappings.MetricUnits.TryGetValue(phenomenaId, out string metricUnit))
                    values.Add(phenomenaId + ":" + metricUnit);
            }
        }
        return values;
    }
    private async Task<IPhenomenaStreamGroupReadings> RetrieveHourlyPsgReadings(FarmApiPhenomenaStreamGroup psg, string[] phenomenaIds, (DateTimeOffset timeStart, DateTimeOffset timeEnd) timeRange)
    {
        return await RetrievePhenomenaStreamGroupReadings(psg, phenomenaIds, timeRange.timeStart, timeRange.timeEnd, PhenomenaStreamReadingFrequency.Hourly);
    }
    private async Task<IPhenomenaStreamGroupReadings> RetrieveDailyPsgReadings(FarmApiPhenomenaStreamGroup psg, string[] phenomenaIds, (DateTimeOffset timeStart, DateTimeOffset timeEnd) timeRange)
    {
        return await RetrievePhenomenaStreamGroupReadings(psg, phenomenaIds, timeRange.timeStart, timeRange.timeEnd, PhenomenaStreamReadingFrequency.Daily);
    }
    private async Task<IPhenomenaStreamGroupReadings> RetrieveRawPsgReadings(FarmApiPhenomenaStreamGroup psg, string[] phenomenaIds, (DateTimeOffset timeStart, DateTimeOffset timeEnd) timeRange)
    {
        return await RetrievePhenomenaStreamGroupReadings(psg, phenomenaIds, timeRange.timeStart, timeRange.timeEnd, PhenomenaStreamReadingFrequency.Raw);
    }
    private async Task<IPhenomenaStreamGroupReadings> RetrievePhenomenaStreamGroupReadings(FarmApiPhenomenaStreamGroup phenomenaStreamGroup, string[] phenomenaIds, DateTimeOffset timeStart, DateTimeOffset timeEnd, PhenomenaStreamReadingFrequency frequency)
    {
        List<string> unitsOfMeasure = GetUnitsOfMeausre(phenomenaIds);
        // Soil depth is asked for in inches with US units and in centimetres otherwise.
        var soilDepth = viewInUSUnits ? "in" : "cm";//cm (default)

        // With no token source the default token is passed, so such a request cannot be cancelled.
        return await GrowingConditionsManager.RetrievePhenomenaStreamReadings(phenomenaStreamGroup.Id, phenomenaIds, unitsOfMeasure, timeStart, timeEnd, frequency, retrieve180DaysApiTokenSource?.Token ?? default, plantingId: null, depthUnit: soilDepth);
    }
    private async Task<IPhenomenaStreamGroupReadings> Create24HPhenomenaStreamGroupReadingsObservable(FarmApiPhenomenaStreamGroup weatherLocationPhenomenaStreamGroup, string[] phenomenaIds, DateTimeOffset timeStart, DateTimeOffset timeEnd, DailyTileReadingType dailyTileReadingType)
    {
        List<string> unitsOfMeasure = GetUnitsOfMeausre(phenomenaIds);
        var soilDepth = viewInUSUnits ? "in" : "cm";//cm (default)

        // Unlike the plain readings request, this one sends the location's PlantingId.
        return await GrowingConditionsManager.RetrieveDailyTilesPhenomenaStreamReadings(weatherLocationPhenomenaStreamGroup.Id, phenomenaIds, unitsOfMeasure, timeStart, timeEnd, dailyTileReadingType, retrieve180DaysApiTokenSource?.Token ?? default, UserDataManager.WeatherLocation.PlantingId, depthUnit: soilDepth);
    }
    private async Task<IPhenomenaStreamGroupReadings> RetrieveOneEightyDaysReadings(double latitude, double longitude, string[] phenomenaIds, (DateTimeOffset timeStart, DateTimeOffset timeEnd) timeRange, PhenomenaStreamReadingFrequency frequency = PhenomenaStreamReadingFrequency.Daily)
    {
        // Android asks for the json format. Other platforms pass null and leave the format to the
        // manager.
        string format = DeviceInfo.Platform == DevicePlatform.Android ? "json" : null;
        List<string> unitsOfMeasure = GetUnitsOfMeausre(phenomenaIds);
        var fetchedData = await oneEightyDaysManager.RetrieveOneEightyDaysReadings(latitude, longitude, phenomenaIds, unitsOfMeasure, timeRange.timeStart, timeRange.timeEnd, frequency, retrieve180DaysApiTokenSource?.Token ?? default, format);
        return fetchedData;
    }
    #endregion

    #region Chart Data Processing
    /// <summary>
    /// The past-24-hours flag is set when the whole hours since start equal 24. For example, 24.7
    /// hours floors to 24 and sets it, while 23.9 floors to 23 and does not.
    /// </summary>
    private void ProcessRainfallReadings(PredictionsChart chart, PhenomenaStreamReadings readings, string displayUnit, DateTimeOffset start, DateTimeOffset end)
    {
        bool dayLongInterval;
        TimeSpan interval = NowInSiteTime - start;
        dayLongInterval = Math.Floor(interval.TotalHours) == 24;

        string displayFormat = PhenomenaMappings.Mappings["Rain"].DisplayFormat;
        // The rain axis step depends on the selected unit system.
        var chartInterval = CybeTra.Core.Common.Constants.Charts.GetChartInterval(selectedUnitSystem, "abf4dc15-6a36-3414-9d92-935c545c9dae");
        // Rain readings are summed per point, while temperature is averaged.
        var dataPoints = readings.ToDataPoints(start, end, PhenomenaStreamReadingType.Sum, TimeZoneService, UserDataManager, displayUnit, displayFormat);

        chart.PopulatePrimaryActualsAndPredictionsSeries(dataPoints, displayUnit, chartInterval, 0, isPast24HDataPoints: dayLongInterval);
    }
    private void ProcessTempReadings(PredictionsChart chart, PhenomenaStreamReadings readings, string displayUnit, DateTimeOffset start, DateTimeOffset end, out List<IDataPoint> tempDataPoints)
    {
        string displayFormat = PhenomenaMappings.Mappings["Temperature"].DisplayFormat;
        // Temperature uses an axis step of 2 and wind uses 5, the same steps the axis helpers
        // below use.
        var chartInterval = 2;
        // The extra false argument is passed only for temperature. The resulting points are also
        // handed back for the shared wind axis.
        var dataPoints = readings.ToDataPoints(start, end, PhenomenaStreamReadingType.Average, TimeZoneService, UserDataManager, displayUnit, displayFormat,false);
        tempDataPoints = dataPoints;

        chart.PopulateSecondaryActualsAndPredictionsSeries(dataPoints, displayUnit, chartInterval, 0);
    }
    private async Task ProcessWindReadings(PredictionsChart chart, WindReadings readings, DateTimeOffset start, DateTimeOffset end, List<IDataPoint> tempDataPoints = null)
    {
        // Wind points are built against the current UTC time rather than site time.
        DateTimeOffset referenceTime = DateTimeOffset.UtcNow;
        string displayFormat = PhenomenaMappings.Mappings["Wind Speed"].DisplayFormat;
        string displayUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(readings.SpeedReadings, UnitDetailsManager);

        var chartInterval = 5;
        var dataPoints = readings.ToDataPoints(start, end, referenceTime, TimeZoneService, UserDataManager, displayUnit, displayFormat);

        // Wind and temperature share one axis range, computed from both sets of points.
        var minAxisValue = GetDaySummaryChartMinAxisValue(tempDataPoints, dataPoints);
        var maxAxisValue = GetDaySummaryChartMaxAxisValue(tempDataPoints, dataPoints);

        // Direction markers are enabled only when more than five points have a non-zero angle. A
        // null list compares as false.
        chart.HasWindDirectionPoints = dataPoints?.Count(dp => dp.Angle != 0) > 5;
        chart.PopulateTertiaryActualsAndPredictionsSeries(dataPoints, displayUnit, chartInterval, minAxisValue, maxAxisValue);
    }
    /// <summary>
    /// Picks the lower of the two minimums, with missing minimums counting as 0. For example, a
    /// temperature minimum of 8 and a wind minimum of 3 picks the wind value 3 with step 5. A tie
    /// goes to wind.
    /// </summary>
    private double? GetDaySummaryChartMinAxisValue(List<IDataPoint> tempDataPoints, List<IDataPoint> windDataPoints)
    {
        double? chartMinAxisValue = null;
        var tempMinValue = tempDataPoints.GetMinValue().GetValueOrDefault();
        var windMinValue = windDataPoints.GetMinValue().GetValueOrDefault();

        var (tempInterval, _, selectedValue) = tempMinValue < windMinValue
            ? (2, "Temperature", tempMinValue)
            : (5, "Wind Speed", windMinValue);

        chartMinAxisValue = selectedValue;

        return ChartHelpers.GetChartMinAxisValue(chartMinAxisValue, tempInterval);
    }
    /// <summary>
    /// Picks the higher of the two maximums, with missing values counting as 0. For example, a
    /// temperature maximum of 24 and a wind maximum of 18 picks 24 with step 2. A tie goes to wind.
    /// </summary>
    private double? GetDaySummaryChartMaxAxisValue(List<IDataPoint> tempDataPoints, List<IDataPoint> windDataPoints)
    {
        double? chartMaxAxisValue = null;
        var tempMinValue = tempDataPoints.GetMaxValue().GetValueOrDefault();
        var windMinValue = windDataPoints.GetMaxValue().GetValueOrDefault();

        var (tempInterval, _, selectedValue) = tempMinValue > windMinValue
            ? (2, "Temperature", tempMinValue)
            : (5, "Wind Speed", windMinValue);

        chartMaxAxisValue = selectedValue;

        return ChartHelpers.GetChartMaxAxisValue(chartMaxAxisValue, tempInterval);
    }
    #endregion
    #endregion

}
