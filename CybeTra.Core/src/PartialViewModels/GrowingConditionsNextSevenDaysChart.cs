/*
 * Loads and charts growing-condition readings for the seven days from the start of tomorrow in
 * site time. LoadData first checks that site and location details are available, LoadChartData
 * fixes the time window, and RetrieveNextSevenDaysData requests hourly and daily readings for
 * every phenomena stream group of the weather location, in the user's unit system. The zipped
 * results are passed to the main thread and processed one at a time under a semaphore. Processing
 * flattens them, drops duplicate weather-station streams, sorts by depth and routes each stream to
 * its chart by phenomena id. Navigation, resume, activation changes and the refresh command can
 * each start this load path again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using PhenomenaUnitMappings = Common.Phenomena.Common.Constants.PhenomenaUnitMappings;
using Common.Phenomena.Interfaces;
using Prism.AppModel;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Common;
using CybeTra.Core.Common.VisualStates.GrowingConditions;
using CybeTra.Core.Common.VisualStates.StandardOperatingProcedures;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Events;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Services.Interfaces;
using ChartsDataAvailability = CybeTra.Core.Common.VisualStates.GrowingConditions.Charts.DataAvailability;

namespace CybeTra.Core.PartialViewModels
{
    public class GrowingConditionsNextSevenDaysChart : BaseNextSevenDaysChartPartialViewModel, IApplicationLifecycleAware
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IInAppDialogService inAppDialogService;
        private readonly IConnectivityService connectivityService;
        private readonly ICustomDeviceService customDeviceService;
        private readonly IPreferenceService preferenceService;

        /// <summary>
        /// Start of the requested and charted window, recomputed by LoadChartData on every load.
        /// The end is always seven days later: a start at midnight of day 11 gives an end at
        /// midnight of day 18.
        /// </summary>
        private DateTimeOffset beginningOfTomorrowOffset;
        private DateTimeOffset weekFutureOffset;

        /// <summary>
        /// False while no location id has been recorded, so a first load is not treated as a
        /// change. A recorded id compared with a null weather location yields true.
        /// </summary>
        private bool HasLocationChanged => CurrentLocationId != null && CurrentLocationId != UserDataManager.WeatherLocation?.Id;

        private DelegateAsyncCommand viewInfoCommand;
        private DelegateCommand refreshChartsCommand;

        private bool isRefreshing;

        /// <summary>
        /// Count of one, so processing runs started by overlapping loads (for example a refresh
        /// during a resume) run one after another instead of interleaving chart clearing and series
        /// updates.
        /// </summary>
        private readonly SemaphoreSlim processReadingsLock = new(1, 1);

        /// <summary>
        /// Records the unit system used by the last retrieval, so OnIsActiveChanged can detect a
        /// later change to the preference.
        /// </summary>
        private bool viewInUSUnits;

        /// <summary>
        /// Rebuilt on each navigation as "id:unit" entries, one list per unit system.
        /// </summary>
        private readonly List<string> usUnitsOfMeasure = [];
        private readonly List<string> metricUnitsOfMeasure = [];

        /// <summary>
        /// Requested at hourly frequency, and also used to build the hourly unit list sent with
        /// each request.
        /// </summary>
        private readonly string[] hourlyReadingsPhenomenaIds =
        [
            "5942441e-290d-3b17-b9f5-976ac306a9ac", "72c9f478-c7d7-3997-b759-03fbf39a337a",
            "ecaebe94-8ad8-321b-ac35-becc9c6961d3", "8e403445-68ff-3148-b222-ea09ae42ade4",
            "9a8a15d0-2740-3e21-98ec-9857cf94264e", "35268e0f-cc7a-3650-8c9a-f38403ba806c",
            "bd26abf9-fd85-380e-892d-a6d32bb58717", "a2616eb6-fedf-348f-beeb-329db55fb848",
            "b634309a-8ef4-3d50-adfe-f5e16b40148d"
        ];

        /// <summary>
        /// Requested at daily frequency, together with the location's planting id.
        /// </summary>
        private readonly string[] dailyReadingsPhenomenaIds =
        [
            "18324bba-cf1a-306f-86c7-3e8125cd73bd", "abf4dc15-6a36-3414-9d92-935c545c9dae"
        ];

        private DataAvailability dataAvailabilityState = DataAvailability.LoadedNothing;

        public GrowingConditionsNextSevenDaysChart(ITranslateService translateService,
            IGrowingConditionsManager growingConditionsManager,
            IDiagnosticsService diagnosticsService,
            IUserDataManager userDataManager,
            IEventAggregator eventAggregator,
            IGrowingConditionsDataStore growingConditionsDataStore,
            ITimeZoneService timeZoneService,
            ICustomDeviceService customDeviceService,
            IUnitDetailsManager unitDetailsManager,
            IPreferenceService preferenceService,
            IInAppDialogService inAppDialogService) : base(
            translateService, growingConditionsManager, diagnosticsService, userDataManager,
            growingConditionsDataStore, timeZoneService, unitDetailsManager)
        {
            this.eventAggregator = eventAggregator;
            this.customDeviceService = customDeviceService;
            this.preferenceService = preferenceService;
            this.inAppDialogService = inAppDialogService;
        }

        public bool IsRefreshing
        {
            get => isRefreshing;
            set => SetProperty(ref isRefreshing, value);
        }

        /// <summary>
        /// Created on first access and reused afterwards, so bindings always see the same command
        /// instance.
        /// </summary>
        public DelegateCommand RefreshChartsCommand => refreshChartsCommand ??= new DelegateCommand(ExecuteRefreshChartsCommand);

        public DataAvailability DataAvailabilityState
        {
            get => dataAvailabilityState;
            set => SetProperty(ref dataAvailabilityState, value);
        }

        public override async Task LoadData()
        {
            // The base load runs first. The location check only runs if the site check succeeds,
            // because the || operator short-circuits.
            await base.LoadData();

            if (!await UserDataManager.EnsureSiteDetailsAvailable() || 
                !await UserDataManager.EnsureLocationAvailable())
            {
                // On failure the chart load is skipped, so series already drawn stay as they were.
                ChartsDataAvailability = ChartsDataAvailability.LoadError;
                return;
            }

            await LoadChartData();
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Inactive views return before base navigation handling, so their unit lists are not
            // rebuilt and no reload happens.
            if (!IsActive)
            {
                return;
            }

            base.OnNavigatedTo(parameters);

            // Clearing first keeps repeated navigations from piling up duplicate entries.
            usUnitsOfMeasure.Clear();
            metricUnitsOfMeasure.Clear();

            // Each id adds one entry per unit system that has a mapping for it. An id missing from
            // a mapping is skipped, so the two lists can differ in length.
            foreach (var phenomena in hourlyReadingsPhenomenaIds)
            {
                if (PhenomenaUnitMappings.USCustomaryUnits.TryGetValue(phenomena, out var usUnit))
                {
                    usUnitsOfMeasure.Add($"{phenomena}:{usUnit}");
                }

                if (PhenomenaUnitMappings.MetricUnits.TryGetValue(phenomena, out var metricUnit))
                {
                    metricUnitsOfMeasure.Add($"{phenomena}:{metricUnit}");
                }
            }

            foreach (var phenomena in dailyReadingsPhenomenaIds)
            {
                if (PhenomenaUnitMappings.USCustomaryUnits.TryGetValue(phenomena, out var usUnit))
                {
                    usUnitsOfMeasure.Add($"{phenomena}:{usUnit}");
                }

                if (PhenomenaUnitMappings.MetricUnits.TryGetValue(phenomena, out var metricUnit))
                {
                    metricUnitsOfMeasure.Add($"{phenomena}:{metricUnit}");
                }
            }

            // Reloads only when the parameter is present, is a bool and is true; a missing
            // parameter leaves the current charts untouched.
            if (parameters.TryGetValue("RequiresDataRefresh", out bool requiresDataRefresh) && requiresDataRefresh)
            {
                await LoadData();
            }
        }

        public async void OnResume()
        {
            // Reloads on every resume, with no check of IsActive or of whether anything changed.
            await LoadData();
        }

        public void OnSleep()
        {
        }

        public async void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();

            // The preference is read on every activation change, but a reload only happens when
            // the view is active.
            var currentUnitSystem = await preferenceService.Get<UnitSystem>("UnitSystem");

            // Reloads when the unit preference differs from the one used by the last retrieval, or
            // when the location id differs from the one last loaded.
            if ((IsActive && viewInUSUnits.HasUnitSystemChanged(currentUnitSystem)) ||
                (IsActive && HasLocationChanged))
            {
                await customDeviceService.BeginInvokeOnMainThreadAsync(async () => await LoadData());
            }
        }

        private async Task ProcessReadings(IList<IPhenomenaStreamGroupReadings> phenomenaStreamGroupReadingsCollection)
        {
            // An empty result still ends the loading state. The error dialog is then shown only if
            // the view is active, because HandleErrors checks IsActive.
            if (phenomenaStreamGroupReadingsCollection.IsEmpty())
            {
                ChartsDataAvailability = ChartsDataAvailability.Loaded;
                var alertTitle = TranslateService.GetTranslatedString("RetrieveGrowingConditionsErrorDialogTitle");
                var alertMessage = TranslateService.GetTranslatedString("RetrieveGrowingConditionsErrorDialogMessage");
                await HandleErrors(alertTitle, alertMessage);
                return;
            }

            // Get rid of any existing series for Leaf Wetness
            await ClearChartSeries(LeafWetnessChart);

            // Flattens every group's streams into one list, removes duplicate weather-station
            // streams against the weather-station group id, then sorts by depth, deepest first.
            // Null depths compare lowest, so depths 10, null and 30 come out as 30, 10, null. The
            // final ToArray makes the call below resolve to the per-stream overload.
            var phenomenaStreamReadingsCollection =
                phenomenaStreamGroupReadingsCollection.SelectMany(phenomenaStreamGroupReadings => phenomenaStreamGroupReadings.Readings)
                                                    .ToArray()
                                                    .RemoveDuplicateWeatherStationStreams(UserDataManager.WeatherStationPhenomenaStreamGroupId)
                                                    .OrderByDescending(phenomenaStreamReadings => phenomenaStreamReadings.Depth?.Value)
                                                    .ToArray();

            await ProcessReadings(phenomenaStreamReadingsCollection);
        }

        /// <summary>
        /// Handles each stream in the order given. Wind speed and direction are gathered into one
        /// WindReadings and drawn once after the loop, because that call takes both together.
        /// </summary>
        private async Task ProcessReadings(IReadOnlyCollection<PhenomenaStreamReadings> phenomenaStreamReadingsCollection)
        {
            // update valid phenomena for this phenomena stream group
            UpdateAvailablePhenomenaStreams(phenomenaStreamReadingsCollection);

            WindReadings windReadings = new();

            foreach (var phenomenaStreamReadings in phenomenaStreamReadingsCollection)
            {
                string displayUnit = null;

                // Streams without metadata are processed with a null display unit.
                if (phenomenaStreamReadings.Metadata != null)
                {
                    displayUnit = await phenomenaStreamReadings.Metadata.Units.ToDisplayUnit(UnitDetailsManager);
                }

                // Read once per stream; the value only feeds the chart intervals of the cases that
                // need one.
                var unitSystem = await preferenceService.Get<UnitSystem>("UnitSystem");

                // Each case makes sure its chart exists before adding data to it. A stream whose
                // id matches no case is skipped.
                switch (phenomenaStreamReadings.Phenomena.Id)
                {
                    case "72c9f478-c7d7-3997-b759-03fbf39a337a":
                        EnsureTempAndHumidityChartInitialized();
                        ProcessHumidityReadings(phenomenaStreamReadings, displayUnit, beginningOfTomorrowOffset, weekFutureOffset);
                        break;
                    case "ecaebe94-8ad8-321b-ac35-becc9c6961d3":
                        EnsureTempAndHumidityChartInitialized();
                        ProcessTempReadings(phenomenaStreamReadings, displayUnit, beginningOfTomorrowOffset, weekFutureOffset);
                        break;
                    case "5942441e-290d-3b17-b9f5-976ac306a9ac":
                        EnsurePressureChartInitialized();
                        ProcessPressureReadings(phenomenaStreamReadings, displayUnit, beginningOfTomorrowOffset, weekFutureOffset, CybeTra.Core.Common.Constants.Charts.GetChartInterval(unitSystem, "5942441e-290d-3b17-b9f5-976ac306a9ac"));
                        break;
                    case "a2616eb6-fedf-348f-beeb-329db55fb848":
                        EnsureDeltaTChartInitialized();
                        ProcessDeltaTReadings(phenomenaStreamReadings, displayUnit, beginningOfTomorrowOffset, weekFutureOffset);
                        break;
                    case "b634309a-8ef4-3d50-adfe-f5e16b40148d":
                        EnsureVapourPressureDeficitChartInitialized();
                        ProcessVapourPressureDeficitReadings(phenomenaStreamReadings, displayUnit, beginningOfTomorrowOffset, weekFutureOffset);
                        break;
                    case "18324bba-cf1a-306f-86c7-3e8125cd73bd":
                        EnsureWaterBalanceChartInitialized();
                        ProcessWaterBalanceReadings(phenomenaStreamReadings, displayUnit, beginningOfTomorrowOffset, CybeTra.Core.Common.Constants.Charts.GetChartInterval(unitSystem, "18324bba-cf1a-306f-86c7-3e8125cd73bd"));
                        // Publishes the water-balance data points once they have been processed. A
                        // missing primary series publishes null.
                        eventAggregator.GetEvent<ProcessedNextSevenDaysWaterBalance>().Publish(WaterBalanceChart.PrimarySeries?.DataPoints);
                        break;
                    case "abf4dc15-6a36-3414-9d92-935c545c9dae":
                        EnsureRainfallChartInitialized();
                        ProcessRainfallReadings(phenomenaStreamReadings, displayUnit, beginningOfTomorrowOffset, CybeTra.Core.Common.Constants.Charts.GetChartInterval(unitSystem, "abf4dc15-6a36-3414-9d92-935c545c9dae"), false);
                        break;
                    case "8e403445-68ff-3148-b222-ea09ae42ade4":
                        EnsureWindChartInitialized();
                        // If several streams share this id, the last one wins. After the depth
                        // sort, that is the shallowest, or one with no depth.
                        windReadings.SpeedReadings = phenomenaStreamReadings;
                        break;
                    case "35268e0f-cc7a-3650-8c9a-f38403ba806c":
                        EnsureWindChartInitialized();
                        windReadings.DirectionReadings = phenomenaStreamReadings;
                        break;
                    case "bd26abf9-fd85-380e-892d-a6d32bb58717":
                        // Awaited so that leaf-wetness series are added in stream order, before
                        // the next stream is handled.
                        await ProcessLeafWetnessReadings(phenomenaStreamReadings, LeafWetnessChart, beginningOfTomorrowOffset, weekFutureOffset, true, true);
                        break;
                }

                displayUnit = null;
            }

            // Runs even when no wind streams arrived, in which case the speed and direction
            // properties are left unset.
            await ProcessWindReadings(windReadings, beginningOfTomorrowOffset, weekFutureOffset);
        }

        private async Task LoadChartData(bool isRefreshing = false)
        {
            try
            {
                // Avoids raising a property change when a load is already in progress.
                if (ChartsDataAvailability != ChartsDataAvailability.Loading)
                {
                    ChartsDataAvailability = ChartsDataAvailability.Loading;
                }

                // Recomputed on each load, so a refresh after midnight moves the window forward by
                // a day.
                beginningOfTomorrowOffset = NowInSiteTime.BeginningOfDayAfter();
                weekFutureOffset = beginningOfTomorrowOffset.AddDays(7);

                var siteId = string.Empty;

                foreach (var phenomenaStreamGroup in UserDataManager.WeatherLocation.PhenomenaStreamGroups)
                {
                    siteId = phenomenaStreamGroup.Id;
                }

                await RetrieveNextSevenDaysData();
            }
            catch (Exception exception) 
            {
                // Errors are only tracked. The availability state is left at Loading, and no
                // dialog is shown from here.
                DiagnosticsService?.TrackError(exception);
            }
        }

        /// <summary>
        /// Builds one hourly and one daily request per stream group, each wrapped so that a failing
        /// request goes to the shared exception handler instead of ending the combined sequence.
        /// The token is None, so the requests are never cancelled from here.
        /// </summary>
        private async Task RetrieveNextSevenDaysData()
        {
            CancellationToken cancellationToken = CancellationToken.None;
            List<IObservable<IPhenomenaStreamGroupReadings>> phenomenaStreamGroupReadingsObservables = new();

            var unitSystem = await preferenceService.Get<UnitSystem>("UnitSystem");

            // Stored before the requests are built, so the activation check compares later
            // preferences against the system actually requested.
            viewInUSUnits = unitSystem == UnitSystem.US;

            // Passed to both requests. It is "in" for US units and "cm" otherwise.
            var lengthUnit = viewInUSUnits ? "in" : "cm";
            var hourlyUnitsMeasurements = GetUnitsOfMeausre(hourlyReadingsPhenomenaIds, viewInUSUnits);
            var dailyUnitsMeasurements = GetUnitsOfMeausre(dailyReadingsPhenomenaIds, viewInUSUnits);

            foreach (var phenomenaStreamGroup in UserDataManager.WeatherLocation.PhenomenaStreamGroups)
            {
                var hourlyReadings = GrowingConditionsManager.RetrieveNextSevenDaysPhenomenaStreamReadings(phenomenaStreamGroup.Id,
                                                         hourlyReadingsPhenomenaIds, hourlyUnitsMeasurements,
                                                         beginningOfTomorrowOffset, weekFutureOffset,
                                                         PhenomenaStreamReadingFrequency.Hourly, cancellationToken, null, lengthUnit);
                // Catch replaces a failing sequence with the one returned by
                // ProcessGeneralPhenomenaStreamReadingsExceptions, so the other requests can still
                // be zipped.
                phenomenaStreamGroupReadingsObservables.Add(Observable.Catch<IPhenomenaStreamGroupReadings, Exception>(hourlyReadings, ProcessGeneralPhenomenaStreamReadingsExceptions));

                var dailyReadings = GrowingConditionsManager.RetrieveNextSevenDaysPhenomenaStreamReadings(phenomenaStreamGroup.Id,
                                                         dailyReadingsPhenomenaIds, dailyUnitsMeasurements,
                                                         beginningOfTomorrowOffset, weekFutureOffset,
                                                         PhenomenaStreamReadingFrequency.Daily,
                                                         cancellationToken, UserDataManager.WeatherLocation.PlantingId, lengthUnit);
                // Only the daily request carries the planting id; the hourly request passes null.
                phenomenaStreamGroupReadingsObservables.Add(Observable.Catch<IPhenomenaStreamGroupReadings, Exception>(dailyReadings, ProcessGeneralPhenomenaStreamReadingsExceptions));
            }

            // Zip emits once every request has produced a value, so with no stream groups the empty
            // result is handled directly instead.
            if (phenomenaStreamGroupReadingsObservables.Count == 0)
            {
                await ProcessReadings(new List<IPhenomenaStreamGroupReadings>());
                return;
            }

            // Items are ordered by group, with hourly before daily within each group. The readings
            // are then processed on the main thread, one result at a time, because processing
            // updates bound chart state.
            Observable.Zip(phenomenaStreamGroupReadingsObservables)
                    .Subscribe(async phenomenaStreamGroupReadingsCollection => await customDeviceService.BeginInvokeOnMainThreadAsync(async () =>
                    {
                        // Waited on inside the main-thread callback and always released in
                        // finally, so a processing exception cannot leave later runs blocked.
                        await processReadingsLock.WaitAsync();
                        try
                        {
                            await ProcessReadings(phenomenaStreamGroupReadingsCollection);
                        }
                        finally
                        {
                            processReadingsLock.Release();
                        }
                    }),
                    DiagnosticsService, cancellationToken);
        }

        /// <summary>
        /// Drives the pull-to-refresh indicator around a full chart reload.
        /// </summary>
        private async void ExecuteRefreshChartsCommand()
        {
            IsRefreshing = true;
            await LoadChartData(true);
            // LoadChartData catches its own exceptions, so this line is reached even after a
            // failed load, and the indicator is always cleared.
            IsRefreshing = false;
        }

        /// <summary>
        /// Builds "id:unit" request entries. In US mode an id without a US unit falls back to its
        /// metric unit; in metric mode only metric units are used. Ids with neither mapping are
        /// left out. For example, in US mode an id mapped only to a metric unit yields
        /// "id:metricUnit".
        /// </summary>
        private List<string> GetUnitsOfMeausre(string[] phenomenaList, bool isUSUnits)
        {
            List<string> metricRequestObj = new List<string>();

            foreach (var phenomena in phenomenaList)
            {
                if (isUSUnits && PhenomenaUnitMappings.USCustomaryUnits.TryGetValue(phenomena, out var usUnit))
                {
                    metricRequestObj.Add($"{phenomena}:{usUnit}");
                }
                else if (PhenomenaUnitMappings.MetricUnits.TryGetValue(phenomena, out var metricUnit))
                {
                        metricRequestObj.Add($"{phenomena}:{metricUnit}");
                }
            }

            return metricRequestObj;
        }

        private async Task HandleErrors(string alertTitle = null, string alertMessage = null)
        {
            // Runs on the main thread because it opens a dialog. Nothing is shown when the view is
            // inactive or the message is blank, and the title may be null.
            await customDeviceService.BeginInvokeOnMainThreadAsync(async () =>
            {
                if (!IsActive)
                {
                    return;
                }

                if (!string.IsNullOrWhiteSpace(alertMessage))
                {
                    await inAppDialogService.AlertDialog(alertMessage, alertTitle);
                }
            });
        }
    }
}
