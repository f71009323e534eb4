/*
 * Builds the recommendations tab: it loads the current weather location's standard operating
 * procedure rules and turns their hourly readings into a seven-day header row plus child rows for
 * the view. A load starts from LoadData when the tab becomes active, or when navigation asks for a
 * refresh, and from the refresh command. LoadRecommendationsDataAsync fetches the rules, and
 * ProcessStandardOperatingProceduresRules then picks a loaded, nothing-to-show or error outcome.
 * GetStandardOperatingProceduresData runs four reading requests at once and hands the results to
 * the recommendations processor. That fills the shared phenomenaReadingsList and
 * windDirectionsReadings fields, which are later passed, with the rules list, to the hourly chart
 * page when a day is picked.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui.Graphics;
using Prism.AppModel;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using CybeTra.Core.Common;
using CybeTra.Core.Common.VisualStates.WeatherForecast;
using CybeTra.Core.Commands;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures;
using CybeTra.Core.Models.StandardOperatingProcedures;
using CybeTra.Core.Processors.Interfaces;
using CybeTra.Core.Services;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.DetailedCharts;
using CybeTra.Core.ViewModels.GrowingConditions;
using CybeTra.Core.ViewModels.Locations;
using System.Reactive.Linq;

namespace CybeTra.Core.ViewModels.Recommendations;

/// <summary>
/// Tab view model that also takes part in application lifecycle callbacks, though its resume and
/// sleep handlers do nothing.
/// </summary>
public class RecommendationViewModel : BaseTabViewModel, IApplicationLifecycleAware
{
    #region Constants

    /// <summary>
    /// Sets the number of day columns in HeaderItems (a Total column follows them) and the span
    /// between beginningOfTomorrowOffset and weekFutureOffset.
    /// </summary>
    private const int NumberOfDaysToDisplay = 7;

    #endregion

    #region Fields

    private readonly IStandardOperatingProceduresManager standardOperatingProceduresManager;
    private readonly INavigationService navigationService;
    private readonly IInAppDialogService inAppDialogService;
    private readonly IConnectivityService connectivityService;
    private readonly ICustomDeviceService customDeviceService;
    private readonly IYieldNavigationService yieldNavigationService;
    private readonly IRecommendationsProcessor recommendationsProcessor;
    /// <summary>
    /// Recomputed at the start of every load from the site's current time.
    /// </summary>
    private DateTimeOffset beginningOfTomorrowOffset;
    private DateTimeOffset weekFutureOffset;
    private DelegateAsyncCommand viewInfoCommand;
    private DelegateAsyncCommand goToLocationsCommand;
    private DelegateAsyncCommand<NextSevenDaysHeaderItem> daySelectedCommand;
    private DelegateAsyncCommand<NextSevenDaysDetailItem> sopListItemSelectedCommand;

    private DelegateCommand refreshChartsCommand;
    private bool isRefreshing;
    private bool isRecommendationErrorVisible;
    private string errorMsg;

    /// <summary>
    /// Wind readings built by the processor during the last load that found readings; passed to the
    /// hourly chart page.
    /// </summary>
    private StandardOperatingProceduresReadings windDirectionsReadings;

    /// <summary>
    /// Replaced on every load and may become null when the response is null; ExecuteViewInfoCommand
    /// guards against that with an empty fallback.
    /// </summary>
    private List<StandardOperatingProceduresRulesInfo> standardOperatingProceduresRulesInfoList =
        new List<StandardOperatingProceduresRulesInfo>();

    /// <summary>
    /// The initializer bypasses the DataAvailabilityState setter, so the error flag and message
    /// stay unset until the property is first assigned.
    /// </summary>
    private DataAvailability dataAvailabilityState = DataAvailability.LoadedNothing;
    /// <summary>
    /// The same list instance is cleared and refilled on each load. It is handed by reference to
    /// the hourly chart page, so that page sees later changes.
    /// </summary>
    private List<StandardOperatingProceduresReadings> phenomenaReadingsList = new List<StandardOperatingProceduresReadings>();
    private readonly string[] hourlyReadingsPhenomenaIds =
    {
        "5942441e-290d-3b17-b9f5-976ac306a9ac",    // Business decision - Potato day hours count(link with Ant Score Metric)
        "72c9f478-c7d7-3997-b759-03fbf39a337a",    // Incubation Cumulative Hours
        "ecaebe94-8ad8-321b-ac35-becc9c6961d3",    // Relative Humidity (%RH)
        "8e403445-68ff-3148-b222-ea09ae42ade4",    // Hours_IncubTempBelow5C
        "9a8a15d0-2740-3e21-98ec-9857cf94264e",    // Potato daily maximum temperatur (C)
        "35268e0f-cc7a-3650-8c9a-f38403ba806c", // Wind Speed (km/h)
        "bd26abf9-fd85-380e-892d-a6d32bb58717", // Wind Gust (km/h)
        "a2616eb6-fedf-348f-beeb-329db55fb848", // Incubation Cumulative Hours (BESIDE WEHRLE IN VILND)
        "b634309a-8ef4-3d50-adfe-f5e16b40148d" // New Business decision - Potato day hours count(link with Ant Score Metric)
    };
    private readonly string[] dailyReadingsPhenomenaIds =
    {
        "18324bba-cf1a-306f-86c7-3e8125cd73bd", // Potato blight severity value
        "abf4dc15-6a36-3414-9d92-935c545c9dae" // Modified Wehrle

    };
    #endregion

    #region Constructors

    /// <summary>
    /// Stores the injected services, but builds yieldNavigationService here from the container,
    /// window manager, event aggregator and page accessor instead of receiving it.
    /// </summary>
    public RecommendationViewModel(IStandardOperatingProceduresManager standardOperatingProceduresManager,
        IEventAggregator eventAggregator,
        INavigationService navigationService,
        IPopupNavigationService popupNavigationService,
        IInAppDialogService inAppDialogService,
        IConnectivityService connectivityService,
        ICustomDeviceService customDeviceService,
        IRecommendationsProcessor recommendationsProcessor,
        IBaseViewModelServiceContainer baseViewModelServiceContainer,
        IContainerProvider containerProvider,
        IWindowManager navigationWindow,
        IPageAccessor pageAccessor) : base(navigationService, baseViewModelServiceContainer)
    {
        this.standardOperatingProceduresManager = standardOperatingProceduresManager;
        this.navigationService = navigationService;
        this.inAppDialogService = inAppDialogService;
        this.connectivityService = connectivityService;
        this.customDeviceService = customDeviceService;
        this.recommendationsProcessor = recommendationsProcessor;

        yieldNavigationService = new YieldNavigationService(
            containerProvider,
            navigationWindow,
            eventAggregator,
            pageAccessor
            );
    }
    #endregion

    #region Properties

    public ObservableCollection<NextSevenDaysHeaderItem> NextSevenDays { get; set; } = new();
    /// <summary>
    /// Filled with one entry per displayed day, indexes 0 to 6, followed by a Total entry at index
    /// 7.
    /// </summary>
    public ObservableCollection<NextSevenDaysHeaderItem> HeaderItems { get; set; } = new();
    public ObservableCollection<StandardOperatingProceduresItem> StandardOperatingProceduresItems { get; set; } = new();
    /// <summary>
    /// Rows produced by the processor's GetSopObservables for the last successful load.
    /// </summary>
    public ObservableCollection<StandardOperatingProceduresItem> StandardOperatingProceduresChildren { get; set; } = new();

    public DelegateAsyncCommand GoToLocationsCommand =>
        goToLocationsCommand ?? (goToLocationsCommand = new DelegateAsyncCommand(ExecuteGoToLocationsCommand));

    /// <summary>
    /// Computed from UserDataManager, so the view only updates when UpdateLocationDetails raises
    /// change notifications.
    /// </summary>
    public string WeatherLocationName => UserDataManager.WeatherLocation?.Name;

    /// <summary>
    /// For example, PlantingName "Field A" with NodeName "North" gives "Field A - North"; a blank
    /// or whitespace NodeName gives just "Field A".
    /// </summary>
    public string WeatherLocationSubName =>
        string.IsNullOrWhiteSpace(UserDataManager.WeatherLocation?.NodeName)
            ? UserDataManager.WeatherLocation?.PlantingName
            : $"{UserDataManager.WeatherLocation?.PlantingName} - {UserDataManager.WeatherLocation?.NodeName}";

    public bool IsRefreshing
    {
        get => isRefreshing;
        set => SetProperty(ref isRefreshing, value);
    }
    public DelegateAsyncCommand ViewInfoCommand => viewInfoCommand ??
                                                   (viewInfoCommand = new DelegateAsyncCommand(ExecuteViewInfoCommand));

    public DelegateAsyncCommand<NextSevenDaysHeaderItem> DaySelectedCommand => daySelectedCommand ??
                                                   (daySelectedCommand = new DelegateAsyncCommand<NextSevenDaysHeaderItem>(ExecuteDaySelectedCommand));

    public DelegateAsyncCommand<NextSevenDaysDetailItem> SOPListItemSelectedCommand => sopListItemSelectedCommand ??
                                                    (sopListItemSelectedCommand = new DelegateAsyncCommand<NextSevenDaysDetailItem>(ExecuteSOPListItemSelectedCommand));

    public DelegateCommand RefreshChartsCommand =>
        refreshChartsCommand ?? (refreshChartsCommand = new DelegateCommand(ExecuteRefreshChartsCommand));

    /// <summary>
    /// The side effects run before SetProperty, so they happen even when the value is unchanged.
    /// InitialLoad matches no case and leaves the error flag as it was. Only LoadedNothing shows
    /// the error box, with the setup message.
    /// </summary>
    public DataAvailability DataAvailabilityState
    {
        get => dataAvailabilityState;
        set
        {
            switch (value)
            {
                case DataAvailability.RefreshingError:
                    IsRecommendationErrorVisible = false;
                    break;
                case DataAvailability.LoadedNothing:
                    IsRecommendationErrorVisible = true;
                    ErrorMsg = TranslateService.GetTranslatedString("RecommendationSetupErrorLabel");
                    break;
                case DataAvailability.Loaded:
                    IsRecommendationErrorVisible = false;
                    break;
            }
            SetProperty(ref dataAvailabilityState, value);
        }
    }
    
    public bool IsRecommendationErrorVisible
    {
        get => isRecommendationErrorVisible;
        set => SetProperty(ref isRecommendationErrorVisible, value);
    }
    public string ErrorMsg
    {
        get => errorMsg;
        set => SetProperty(ref errorMsg, value);
    }
    #endregion

    #region Events
    public event EventHandler DataLoaded;
    #endregion

    #region Method
    /// <summary>
    /// The location check runs only if the site details check succeeds. If either fails, the state
    /// becomes RefreshingError with no dialog, and no rules are requested.
    /// </summary>
    public async Task LoadData()
    {
        DataAvailabilityState = DataAvailability.InitialLoad;
        if (!await UserDataManager.EnsureSiteDetailsAvailable() || !await UserDataManager.EnsureLocationAvailable())
        {
            DataAvailabilityState = DataAvailability.RefreshingError;
            return;
        }

        await LoadRecommendationsDataAsync();
    }

    /// <summary>
    /// The location labels are always refreshed; data is reloaded only when the
    /// "RequiresDataRefresh" parameter is present and true.
    /// </summary>
    public override async void OnNavigatedTo(INavigationParameters parameters)
    {
       base.OnNavigatedTo(parameters);
       UpdateLocationDetails();
       if (parameters.TryGetValue("RequiresDataRefresh", out bool isDataRefreshRequired) && isDataRefreshRequired)
       {
           await LoadData();
       }
    }
    /// <summary>
    /// Lifecycle hooks required by IApplicationLifecycleAware; resuming or sleeping triggers no
    /// reload.
    /// </summary>
    public async void OnResume()
    {
    }
    public void OnSleep()
    {
    }
    /// <summary>
    /// Every time the tab becomes active it resets to InitialLoad and reloads everything.
    /// </summary>
    protected override async void OnIsActiveChanged()
    {
        base.OnIsActiveChanged();
        if (IsActive)
        {
            DataAvailabilityState = DataAvailability.InitialLoad;
            await LoadData();
        }
    }
    /// <summary>
    /// Logs the exception and yields a single empty rules response, so an observable sequence that
    /// fails can continue with an empty result instead of an error.
    /// </summary>
    private IObservable<StandardOperatingProceduresRulesInfoResponse> ProcessStandardOperatingProceduresRulesExceptions(Exception exception)
    {
        DiagnosticsService.TrackError(exception);
        return Observable.Return(StandardOperatingProceduresRulesInfoResponse.Empty);
    }
    private async Task ExecuteGoToLocationsCommand()
    {
        var path = NavigationHelper.GetPageNavigationPath<LocationsViewModel>();
        await navigationService.NavigateAsync(path);
    }
    private void UpdateLocationDetails()
    {
        RaisePropertyChanged(nameof(WeatherLocationName));
        RaisePropertyChanged(nameof(WeatherLocationSubName));
    }
    /// <summary>
    /// Any exception from rule retrieval or processing, including a null WeatherLocation, is
    /// logged, sets RefreshingError and shows the refresh error dialog. Failures while fetching
    /// readings are handled inside ProcessStandardOperatingProceduresRules instead.
    /// </summary>
    private async Task LoadRecommendationsDataAsync(bool isRefreshing = false)
    {
        UpdateLocationDetails();
        try
        {
            beginningOfTomorrowOffset = NowInSiteTime.BeginningOfDayAfter();
            weekFutureOffset = beginningOfTomorrowOffset.AddDays(NumberOfDaysToDisplay);
            var psgId = string.Empty;

            // Keeps the id of the last phenomena stream group. If the location has no groups, the
            // initial string.Empty is passed on unchanged.
            foreach (var item in UserDataManager.WeatherLocation.PhenomenaStreamGroups)
            {
                psgId = item.Id;
            }

            CancellationToken cancelSource = CancellationToken.None;
            List<IObservable<StandardOperatingProceduresRulesInfo>> sopObservables = [];
           
            // The processor gets the current site time before any of its methods are called in
            // this load.
            recommendationsProcessor.Now = NowInSiteTime;

            // Rules are requested up to the end of the current day in site time.
            var standardOperatingProceduresRulesInfoResponse =
                await standardOperatingProceduresManager.RetrieveStandardOperatingProceduresRules(psgId,
                    NowInSiteTime.EndOfDay());

            await ProcessStandardOperatingProceduresRules(
                standardOperatingProceduresRulesInfoResponse, psgId, isRefreshing);
        }
        catch (Exception ex)
        {
            DiagnosticsService?.TrackError(ex);
            DataAvailabilityState = DataAvailability.RefreshingError;
            await inAppDialogService.AlertDialog(
                TranslateService.GetTranslatedString("RefreshGrowingConditionsErrorDialogMessage"),
                TranslateService.GetTranslatedString("RefreshGrowingConditionsErrorDialogTitle"));
        }
    }
    /// <summary>
    /// Readings are fetched only when there is at least one rule, at least one rule is valid in the
    /// next seven days and the device is online. Being offline gives the error state, and having no
    /// usable rules gives LoadedNothing.
    /// </summary>
    private async Task ProcessStandardOperatingProceduresRules(StandardOperatingProceduresRulesInfoResponse standardOperatingProceduresRulesInfoResponse, string psgId, bool isRefreshing)
    {
        standardOperatingProceduresRulesInfoList = standardOperatingProceduresRulesInfoResponse?.StandardOperatingProceduresRulesInfo;
        
        CancellationToken cancelSource = CancellationToken.None;

        // A null list makes the null-conditional Count comparison false, so it takes the
        // LoadedNothing branch.
        if (standardOperatingProceduresRulesInfoList?.Count > 0 &&
            recommendationsProcessor.IsAnyRuleValidDuringNextSevenDays(standardOperatingProceduresRulesInfoList))
        {
            if (connectivityService.HasInternetConnection)
            {
                // Only phenomena whose rules have IsNextSevenDaysWithinValidDateRange set are
                // requested. Any failure here clears both collections rather than leaving a
                // partial result.
                try
                {
                    //Get SOP data
                    var sopListHourlyItems = await GetStandardOperatingProceduresData(
                        psgId, standardOperatingProceduresRulesInfoList
                            .Where(info => info.IsNextSevenDaysWithinValidDateRange)
                            .Select(x=>x.PhenomenaId).ToArray());
                    // Set as soon as the readings call returns, even if it returned no rows.
                    DataAvailabilityState = DataAvailability.Loaded;

                    //Update header data.
                    HeaderItems.Clear();

                    // Example: if today in site time is a Wednesday, DayOfWeek gives "Wednesday",
                    // Substring(0, 3) gives "Wed" and the header reads WED, THU, FRI, SAT, SUN,
                    // MON, TUE.
                    for (int i = 0; i < NumberOfDaysToDisplay; i++)
                    {
                        HeaderItems.Add(new()
                        {
                            Index = i,
                            ItemType = StandardOperatingProceduresItemType.Value,
                            Description = NowInSiteTime.AddDays(i).DayOfWeek.ToString().Substring(0, 3).ToUpper()
                        });
                    }

                    // Index equals HeaderItems.Count, which is 7 at this point, so the Total
                    // column follows the seven day columns.
                    HeaderItems.Add(new()
                    {
                        Index = HeaderItems.Count,
                        ItemType = StandardOperatingProceduresItemType.Total,
                        Description = TranslateService.GetTranslatedString("StandardOperatingConditionsTotalLabel")
                    });

                    //Update Children data.
                    StandardOperatingProceduresChildren.Clear();
                    // Rows are added one at a time in the order the processor returned them.
                    sopListHourlyItems.ToList().ForEach(StandardOperatingProceduresChildren.Add);
                }
                catch (Exception ex)
                {
                    DiagnosticsService?.TrackError(ex);
                    // The reset is marshalled to the main thread. The dialog call inside is not
                    // awaited, so the state and collections are reset without waiting for the
                    // dialog to close.
                    await customDeviceService.BeginInvokeOnMainThreadAsync(async () =>
                    {
                        inAppDialogService.AlertDialog(
                                TranslateService.GetTranslatedString("RefreshGrowingConditionsErrorDialogMessage"),
                                TranslateService.GetTranslatedString("RefreshGrowingConditionsErrorDialogTitle"));
                        DataAvailabilityState = DataAvailability.RefreshingError;
                        StandardOperatingProceduresChildren.Clear();
                        HeaderItems.Clear();

                    });
                }
            }
            else
            {
                // The call that queues this work is not awaited, so this method returns before the
                // reset runs on the main thread.
                customDeviceService.BeginInvokeOnMainThreadAsync(async () =>
                {
                    inAppDialogService.AlertDialog(
                            TranslateService.GetTranslatedString("RefreshGrowingConditionsErrorDialogMessage"),
                            TranslateService.GetTranslatedString("RefreshGrowingConditionsErrorDialogTitle"));
                    DataAvailabilityState = DataAvailability.RefreshingError;
                    HeaderItems.Clear();
                    StandardOperatingProceduresChildren.Clear();
                });
            }
        }
        else
        {
            // With no rules, or none valid within seven days, the view shows the setup message
            // through the LoadedNothing state.
            customDeviceService.BeginInvokeOnMainThreadAsync(() =>
            {
                HeaderItems.Clear();
                StandardOperatingProceduresChildren.Clear();
                DataAvailabilityState = DataAvailability.LoadedNothing;
            });
        }
    }
    /// <summary>
    /// Reads cover two windows: the past hour up to now, and now through the end of the day six
    /// days ahead, which is seven calendar days including today. The result is empty when neither
    /// phenomena request returns anything.
    /// </summary>
    private async Task<List<StandardOperatingProceduresItem>> GetStandardOperatingProceduresData(string psgId, IReadOnlyCollection<string> phenomenaIds)
    {
        {
            var oneHourAgo = NowInSiteTime.AddHours(-1).ToUnixTimeMilliseconds();
            //NOW
            var startTime = NowInSiteTime.ToUnixTimeMilliseconds();
            // Offset.Minutes is only the minutes part of the UTC offset. A +05:30 site adds 30
            // minutes to the end time, while a +01:00 site adds nothing.
            var endTime = NowInSiteTime.AddDays(6).EndOfDay().AddMinutes(NowInSiteTime.Offset.Minutes)
                .ToUnixTimeMilliseconds();
            var sopObservables = new List<StandardOperatingProceduresItem>();
            
            
            // Four requests run in parallel through Task.Run, and each stores its result in a
            // captured local. If any of them throws, WhenAll rethrows and the caller's catch
            // handles it.
            var tasks = new List<Task<List<StandardOperatingProceduresReadings>>>();

                List<StandardOperatingProceduresReadings> windPredictionsList = null;
                List<StandardOperatingProceduresReadings> windActualsList = null;
                List<StandardOperatingProceduresReadings> sopPredictionsList = null;
                List<StandardOperatingProceduresReadings> sopActualsList = null;
                

                tasks.Add(Task.Run(async () =>
                {
                    // Readings for the requested phenomena between one hour ago and now; the three
                    // string flags differ from the later request over the forecast window.
                    sopActualsList = await standardOperatingProceduresManager
                        .RetrieveStandardOperatingProceduresReadings(psgId, phenomenaIds,
                            oneHourAgo, startTime, "hourly",
                            "true",
                            "true",
                            "false");
                    return sopActualsList;
                }));


            tasks.Add(Task.Run(async () =>
            {
                // This id is the one listed as wind speed in hourlyReadingsPhenomenaIds, requested
                // over the same past-hour window.
                windActualsList = await standardOperatingProceduresManager
                    .RetrieveStandardOperatingProceduresReadings(psgId,
                        new string[]
                        {
                            "35268e0f-cc7a-3650-8c9a-f38403ba806c"
                        },
                        oneHourAgo, startTime, "hourly",
                        "false",
                        "true",
                        "false");
                return windActualsList;
            }));

            tasks.Add(Task.Run(async () =>
            {
                // Same phenomena as the first request, over the window from now to endTime.
                sopPredictionsList = await standardOperatingProceduresManager
                    .RetrieveStandardOperatingProceduresReadings(psgId, phenomenaIds,
                        startTime, endTime, "hourly",
                        "true",
                        "false",
                        "true");
                return sopPredictionsList;
            }));

            tasks.Add(Task.Run(async () =>
            {
                // Wind speed over the forward window, used with the past-hour wind list to build
                // windDirectionsReadings.
                windPredictionsList = await standardOperatingProceduresManager
                    .RetrieveStandardOperatingProceduresReadings(psgId,
                        new string[]
                        {
                            "35268e0f-cc7a-3650-8c9a-f38403ba806c"
                        },
                        startTime, endTime, "hourly",
                        "false",
                        "false",
                        "true");
                return windPredictionsList;
            }));
         

            await Task.WhenAll(tasks);
            
            // Cleared only after every request has finished, and before the empty check. When
            // nothing comes back, the hourly page gets an empty list while windDirectionsReadings
            // keeps its previous value.
            phenomenaReadingsList.Clear();

            if ((sopActualsList == null || sopActualsList.Count == 0) &&
                (sopPredictionsList == null || sopPredictionsList.Count == 0))
            {
                return sopObservables;
            }

            // The same new list is passed to GetRecommendationsData and then to GetSopObservables,
            // so the second call reads whatever the first call put in it.
            var allSopDateTimeOffsets = new List<StandardOperatingProceduresItem>();

            phenomenaReadingsList.AddRange(
                recommendationsProcessor.GetRecommendationsData(sopPredictionsList, sopActualsList, allSopDateTimeOffsets, phenomenaIds,
                    standardOperatingProceduresRulesInfoList));

            windDirectionsReadings = recommendationsProcessor.GetWindDirectionReadings(windPredictionsList, windActualsList);
            return recommendationsProcessor.GetSopObservables(allSopDateTimeOffsets);
        }
    }
    private void AddAnalyticsInformation(string viewName, Dictionary<string, string> parameters)
    {
        DiagnosticsService.TrackEvent(viewName, parameters);
    }
    /// <summary>
    /// Builds one header per rule for the rule definition page and records an analytics event
    /// first. The page opens only if at least one header was built.
    /// </summary>
    private async Task ExecuteViewInfoCommand()
    {
        AddAnalyticsInformation("SOPRuleDefinitionView", null);

        List<StandardOperatingProceduresRulesHeaderInfo> detailsList = new();

        foreach (var rulesInfo in standardOperatingProceduresRulesInfoList ?? [])
        {
            StandardOperatingProceduresRulesHeaderInfo ruleHeader = new()
            {
                HeaderName = rulesInfo.Name,
                Rules = new List<StandardOperatingProceduresRulesInfoItem>()
            };

            // Display-mapped rules drop mappings whose value is "na" or "error". A header is added
            // only when some mapping remains, and each row's colour is parsed from the mapping's
            // colour string.
            if (rulesInfo.Config?.DisplayMode?.Presentation == "UseDisplayMappings")
            {
                var mappedRulesInfo = rulesInfo.Config.DisplayMappings?.Where(mapping => mapping.Value != "na" && mapping.Value != "error").ToList();
                if (mappedRulesInfo?.Count > 0)
                {
                    mappedRulesInfo.ForEach((mapping) =>
                    {
                        ruleHeader.Rules.Add(new()
                        {
                            GroupName = rulesInfo.Name,
                            Information = mapping.Description,
                            DisplayColour = Color.FromArgb(mapping.Display.Colour)
                        });
                    });

                    detailsList.Add(ruleHeader);
                }
            }
                
            else
            {
                // Rule-list headers are added even when the rule has no rules, which gives a
                // header with no rows.
                rulesInfo?.Config?.Rules?.ForEach((rule) =>
                {
                    ruleHeader.Rules.Add(new()
                    {
                        GroupName = rulesInfo.Name,
                        Information = rule.Description
                    });
                });

                detailsList.Add(ruleHeader);
            }
        }

        if (detailsList.Count > 0)
        {
            var path = NavigationHelper.GetPageNavigationPath<StandardOperatingProceduresRulesInfoViewModel>();
            await navigationService.NavigateAsync(path, new NavigationParameters
            {
                { "Header", TranslateService.GetTranslatedString("StandardOperatingConditionsTitle") },
                { "SubHeader", TranslateService.GetTranslatedString("RuleDefinitionTitle") },
                { "DetailsList", detailsList }
            });
        }
    }
    /// <summary>
    /// The Total column does not open anything; day columns pass their Index, 0 to 6, as the day
    /// offset.
    /// </summary>
    private async Task ExecuteDaySelectedCommand(NextSevenDaysHeaderItem item)
    {
        if(item != null && item.ItemType != StandardOperatingProceduresItemType.Total)
        {
            await OpenHourlyDataScreen(item.Index);            
        }
    }
    /// <summary>
    /// Detail rows pass their own Day value, and Total rows are ignored in the same way as the
    /// header.
    /// </summary>
    private async Task ExecuteSOPListItemSelectedCommand(NextSevenDaysDetailItem item)
    {
        if (item != null && item.ItemType != StandardOperatingProceduresItemType.Total)
        {
            await OpenHourlyDataScreen(item.Day);
        }
    }
    /// <summary>
    /// Passes the shared readings, wind readings and rules list by reference with the chosen day.
    /// The analytics event is recorded only after navigation completes.
    /// </summary>
    private async Task OpenHourlyDataScreen(int day)
    {
        var path = NavigationHelper.GetPageNavigationPath<StandardOperatingProceduresHourlyChartViewModel>();
        await NavigationService.NavigateAsync(path, new NavigationParameters
                    {
                        {"animated", false },
                        { "Information", phenomenaReadingsList },
                        { "WindDirectionsReadings", windDirectionsReadings },
                        { "Index", day },
                        { "RulesInfo", standardOperatingProceduresRulesInfoList }
                    });
        
        AddAnalyticsInformation("SOPHourlyDetailView", new Dictionary<string, string>()
        {
            {"Day", day.ToString() }
        });
    }

    /// <summary>
    /// Drives the pull-to-refresh indicator. LoadRecommendationsDataAsync catches its own
    /// exceptions, so IsRefreshing is reset after both success and failure.
    /// </summary>
    private async void ExecuteRefreshChartsCommand()
    {
        IsRefreshing = true;
        await LoadRecommendationsDataAsync(true);
        IsRefreshing = false;
    }
    #endregion
}
