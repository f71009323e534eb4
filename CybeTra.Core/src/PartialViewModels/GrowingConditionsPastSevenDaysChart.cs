/*
 * Loads and charts a site's weather readings for the past seven days. LoadData sets a window from
 * a week ago to the start of today in site time, asks for hourly and daily readings from every
 * phenomena stream group, zips all the requests, and processes the combined result on the main
 * thread under a single-entry lock. ProcessReadings flattens the groups, removes duplicate
 * weather-station streams, orders streams by depth, and hands each one to the base class handler
 * for its phenomena id; wind speed and direction are gathered and drawn together at the end.
 * Navigation with a refresh flag, the refresh command, and reactivation after a unit-system or
 * location change all reload the data.
 */
using Common.Phenomena.Interfaces;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using CybeTra.Core.Common;
using CybeTra.Core.Common.VisualStates.GrowingConditions.Charts;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Events;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using PhenomenaUnits = Common.Phenomena.Common.Constants.PhenomenaUnitMappings;

namespace CybeTra.Core.PartialViewModels
{
    public class GrowingConditionsPastSevenDaysChart : BasePastSevenDaysChartPartialViewModel
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IPreferenceService preferenceService;

        /// <summary>
        /// Used to run loading, processing and alerts on the main thread.
        /// </summary>
        public readonly ICustomDeviceService deviceService;
        private readonly IInAppDialogService inAppDialogService;

        /// <summary>
        /// Rebuilt on each navigation as "phenomenaId:unit" entries for every id that has a
        /// mapping.
        /// </summary>
        private readonly List<string> usUnitsOfMeasure = new List<string>();
        private readonly List<string> metricUnitsOfMeasure = new List<string>();

        /// <summary>
        /// Requested at hourly frequency; each id only reaches a chart if ProcessReadings has a
        /// case for it.
        /// </summary>
        private readonly string[] hourlyReadingsPhenomenaIds =
        {
            Constants.Id.Phenomena.BarometricPressureId,
            Constants.Id.Phenomena.RelativeHumidityId,
            Constants.Id.Phenomena.TemperatureId,
            Constants.Id.Phenomena.WindSpeedId,
            Constants.Id.Phenomena.WindDirectionId,
            Constants.Id.Phenomena.SoilMoistureId,
            Constants.Id.Phenomena.SoilTemperatureId,
            Constants.Id.Phenomena.LeafWetnessId,
            Constants.Id.Phenomena.DeltaTId,
            Constants.Id.Phenomena.VpdId
        };

        /// <summary>
        /// Requested at daily frequency and, unlike the hourly set, together with the location's
        /// planting id.
        /// </summary>
        private readonly string[] dailyReadingsPhenomenaIds =
        {
            Constants.Id.Phenomena.WaterBalanceId,
            Constants.Id.Phenomena.DailyPrecipitationId
        };

        public GrowingConditionsPastSevenDaysChart(
            ITranslateService translateService,
            IGrowingConditionsManager growingConditionsManager,
            IDiagnosticsService diagnosticsService,
            IUserDataManager userDataManager,
            IEventAggregator eventAggregator,
            IGrowingConditionsDataStore growingConditionsDataStore,
            ITimeZoneService timeZoneService,
            IUnitDetailsManager unitDetailsManager,
            IPreferenceService preferenceService,
            ICustomDeviceService deviceService,
            IInAppDialogService inAppDialogService) : base(
            translateService,
            growingConditionsManager,
            diagnosticsService,
            userDataManager,
            growingConditionsDataStore,
            timeZoneService,
            unitDetailsManager)
        {
            this.eventAggregator = eventAggregator;
            this.preferenceService = preferenceService;
            this.deviceService = deviceService;
            this.inAppDialogService = inAppDialogService;
        }

        /// <summary>
        /// The window bounds are set in LoadData and reused by every chart handler in
        /// ProcessReadings, so all charts share one time axis.
        /// </summary>
        private DateTimeOffset weekAgoOffset;
        private DateTimeOffset beginningOfTodayOffset;
        /// <summary>
        /// Records the unit choice of the last load so OnIsActiveChanged can detect a later change.
        /// </summary>
        private bool viewInUSUnits;

        private bool isRefreshing;

        /// <summary>
        /// Allows one ProcessReadings run at a time, so results from overlapping loads cannot
        /// interleave clearing and filling of the same charts.
        /// </summary>
        private readonly SemaphoreSlim processReadingsLock = new(1, 1);

        public bool IsRefreshing
        {
            get => isRefreshing;
            set => SetProperty(ref isRefreshing, value);
        }

        public override async Task LoadData()
        {
            // Only assigns when the state differs, so an existing Loading state is left untouched.
            if (ChartsDataAvailability != DataAvailability.Loading)
            {
                ChartsDataAvailability = DataAvailability.Loading;
            }

            // Must run before NowInSiteTime and SiteTimeZoneOffset are read below.
            await base.LoadData();

            // The checks run in order and stop at the first failure; when site details fail, the
            // location check is not made.
            if (!await UserDataManager.EnsureSiteDetailsAvailable()
                || !await UserDataManager.EnsureLocationAvailable())
            {
                ChartsDataAvailability = DataAvailability.LoadError;
                return;
            }

            // Example: if site time is day 10 at 14:30, today begins at day 10 00:00 and the
            // window starts at day 3 00:00, both at the site's offset.
            beginningOfTodayOffset = NowInSiteTime.BeginningOfDay();
            var weekAgoDate = NowInSiteTime.Date.AddDays(-7);
            weekAgoOffset = new DateTimeOffset(weekAgoDate, SiteTimeZoneOffset);

            // Read once here; it selects the request units, the depth unit and the rainfall chart
            // interval.
            var unitSystem = await preferenceService.Get<UnitSystem>(Preferences.UnitSystem.Id);

            // Runs the rainfall handler with no readings and the final flag set before any request
            // is made; real rainfall data later goes through the same method with the flag
            // cleared.
            ProcessRainfallReadings(null, string.Empty, weekAgoOffset,
                Constants.Charts.GetChartInterval(unitSystem, Constants.Id.Phenomena.DailyPrecipitationId), true);

            // The requests and the subscription cannot be cancelled from here.
            var ct = CancellationToken.None;
            var weatherRequestObservables =
                new List<IObservable<IPhenomenaStreamGroupReadings>>();

            viewInUSUnits = unitSystem == UnitSystem.US;
            // Soil depths are requested in inches for US units and in centimetres otherwise.
            var primaryUnit = viewInUSUnits
                ? "in"
                : "cm";
            var hourlyReadingsUnit =
                GetUnitsOfMeausre(hourlyReadingsPhenomenaIds, unitSystem == UnitSystem.US);
            var dailyReadingsUnit =
                GetUnitsOfMeausre(dailyReadingsPhenomenaIds, unitSystem == UnitSystem.US);

            // There can be multiple weather station phenomena stream groups for a single account's Location
            foreach (var phenomenaStreamGroup in UserDataManager.WeatherLocation.PhenomenaStreamGroups)
            {
                // One hourly request and one daily request are made per stream group, so n groups
                // give 2n observables to zip.
                var hourlyReadingsObservable = GrowingConditionsManager.
                    RetrievePastSevenDaysPhenomenaStreamReadings(phenomenaStreamGroup.Id,
                        hourlyReadingsPhenomenaIds,
                        hourlyReadingsUnit, weekAgoOffset, beginningOfTodayOffset,
                        PhenomenaStreamReadingFrequency.Hourly, ct, depthUnit: primaryUnit);

                // Errors from this request go to ProcessGeneralPhenomenaStreamReadingsExceptions,
                // and the observable it returns takes this request's place in the Zip.
                weatherRequestObservables.Add(hourlyReadingsObservable.
                    Catch<IPhenomenaStreamGroupReadings, Exception>(ProcessGeneralPhenomenaStreamReadingsExceptions));

                var dailyReadingsObservable = GrowingConditionsManager.
                    RetrievePastSevenDaysPhenomenaStreamReadings(phenomenaStreamGroup.Id,
                        dailyReadingsPhenomenaIds,
                        dailyReadingsUnit, weekAgoOffset, beginningOfTodayOffset,
                        PhenomenaStreamReadingFrequency.Daily, ct, UserDataManager.WeatherLocation.PlantingId,
                        depthUnit: primaryUnit);

                weatherRequestObservables.Add(dailyReadingsObservable.
                    Catch<IPhenomenaStreamGroupReadings, Exception>(ProcessGeneralPhenomenaStreamReadingsExceptions));
            }

            // Zip emits only once every request has produced a value; with no stream groups the
            // list is empty, so the empty result is handled directly instead.
            if (weatherRequestObservables.Count == 0)
            {
                // ProcessReadings treats an empty list as a retrieval failure and shows the error
                // alert.
                await ProcessReadings(new List<IPhenomenaStreamGroupReadings>());
                return;
            }

            // The readings are processed on the main thread, one result at a time, because
            // processing updates bound chart state.
            Observable.Zip(weatherRequestObservables).Subscribe(
                    async phenomenaStreamGroupReadingsCollection =>
                    {
                        // Dispatched to the main thread because processing updates bound chart
                        // state.
                        await deviceService.BeginInvokeOnMainThreadAsync(async () =>
                        {
                            // Waits if an earlier result is still being processed.
                            await processReadingsLock.WaitAsync();
                            try
                            {
                                await ProcessReadings(phenomenaStreamGroupReadingsCollection);
                            }
                            finally
                            {
                                // Released in finally, so a failing run cannot block every later
                                // load.
                                processReadingsLock.Release();
                            }
                        });
                    },
                    DiagnosticsService, ct);
        }

        /// <summary>
        /// Does nothing while inactive; otherwise it rebuilds the unit lists and reloads only when
        /// the navigation asks for a refresh.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (!IsActive)
                return;

            base.OnNavigatedTo(parameters);

            // Cleared first so repeated navigations do not append duplicate entries.
            usUnitsOfMeasure.Clear();
            metricUnitsOfMeasure.Clear();

            foreach (var phenomenaId in hourlyReadingsPhenomenaIds)
            {
                var usUnit = string.Empty;
                // Ids with no US mapping are skipped; the same holds for the metric lookup below.
                if (PhenomenaUnits.USCustomaryUnits.TryGetValue(phenomenaId, out usUnit))
                {
                    usUnitsOfMeasure.Add($"{phenomenaId}:{usUnit}");
                }

                var metricUnit = string.Empty;
                if (PhenomenaUnits.MetricUnits.TryGetValue(phenomenaId, out metricUnit))
                {
                    metricUnitsOfMeasure.Add($"{phenomenaId}:{metricUnit}");
                }
            }

            foreach (var phenomenaId in dailyReadingsPhenomenaIds)
            {
                var usUnit = string.Empty;
                if (PhenomenaUnits.USCustomaryUnits.TryGetValue(phenomenaId, out usUnit))
                {
                    usUnitsOfMeasure.Add($"{phenomenaId}:{usUnit}");
                }

                var metricUnit = string.Empty;
                if (PhenomenaUnits.MetricUnits.TryGetValue(phenomenaId, out metricUnit))
                {
                    metricUnitsOfMeasure.Add($"{phenomenaId}:{metricUnit}");
                }
            }

            // A missing parameter and a false value are treated alike: no reload.
            if (!parameters.TryGetValue(NavigationParameterConstants.RequiresDataRefresh,
                    out bool requiresDataRefresh) || !requiresDataRefresh)
                return;

            await LoadData();
        }

        /// <summary>
        /// Created on first access and cached.
        /// </summary>
        public DelegateCommand RefreshChartsCommand =>
            refreshChartsCommand ?? (refreshChartsCommand = new DelegateCommand(ExecuteRefreshChartsCommand));

        private DelegateCommand refreshChartsCommand;

        /// <summary>
        /// False when no current location has been recorded; otherwise true whenever the weather
        /// location's id differs, including when there is no weather location at all.
        /// </summary>
        private bool HasLocationChanged
        {
            get
            {
                if (CurrentLocationId != null)
                {
                    return CurrentLocationId != UserDataManager.WeatherLocation?.Id;
                }
                
                return false;
            }
        }

        /// <summary>
        /// Reloads on the main thread only while active, and only when the unit preference no
        /// longer matches the last load or the location has changed.
        /// </summary>
        public async void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            var unitSystem = await preferenceService.Get<UnitSystem>(Preferences.UnitSystem.Id);

            if ((IsActive && BoolExtensions.HasUnitSystemChanged(viewInUSUnits, unitSystem)) ||
                (IsActive && HasLocationChanged))
            {
                await deviceService.BeginInvokeOnMainThreadAsync(async () => { await LoadData(); });
            }
        }

        private async Task ProcessReadings(
            IList<IPhenomenaStreamGroupReadings> phenomenaStreamGroupReadingsCollection)
        {
            // An empty result still ends the loading state, as Loaded, and then shows a translated
            // error alert.
            if (phenomenaStreamGroupReadingsCollection.IsEmpty())
            {
                ChartsDataAvailability = DataAvailability.Loaded;
                var alertTitle = TranslateService.GetTranslatedString("RetrieveGrowingConditionsErrorDialogTitle");
                var alertMessage = TranslateService.GetTranslatedString("RetrieveGrowingConditionsErrorDialogMessage");

                await HandleErrors(alertTitle, alertMessage);
                return;
            }

            // Get rid of any existing series for Soil Moisture
            await ClearChartSeries(SoilMoistureChart);
            // Get rid of any existing series for Soil Temperature
            await ClearChartSeries(SoilTemperatureChart);
            // Get rid of any existing series for Leaf Wetness
            await ClearChartSeries(LeafWetnessChart);

            // Flattens every group's streams, drops duplicate weather-station streams using the
            // station's group id, and orders by depth descending; for depths 10, 30 and none the
            // order is 30, 10, then the stream without depth.
            var processedPhenomenaStreamReadings = phenomenaStreamGroupReadingsCollection
                .SelectMany(phenomenaStreamGroupReadings => phenomenaStreamGroupReadings.Readings)
                .ToArray()
                .RemoveDuplicateWeatherStationStreams(UserDataManager.WeatherStationPhenomenaStreamGroupId)
                .ToArray()
                .OrderByDescending(phenomenaStreamReadings => phenomenaStreamReadings.Depth?.Value);

            // Passes the ordered streams on to the per-stream overload below.
            await ProcessReadings(processedPhenomenaStreamReadings.ToArray());
        }

        private async Task ProcessReadings(
            IReadOnlyCollection<PhenomenaStreamReadings> phenomenaStreamReadingsCollection)
        {
            // Updated before charting; listeners are told about AvailablePhenomenaStreamIds only
            // after every stream has been handled.
            UpdateAvailablePhenomenaStreams(phenomenaStreamReadingsCollection);

            var windReadings = new WindReadings();

            // In the hourly phenomena we have general phenomena data points as well as soil phenomena
            // with specific depths
            foreach (var phenomenaStreamReadings in phenomenaStreamReadingsCollection)
            {
                // Stays null when the stream has no metadata, and the chart handlers receive null.
                string displayUnit = null;
                if (phenomenaStreamReadings.Metadata != null)
                {
                    displayUnit = await phenomenaStreamReadings.Metadata.Units.ToDisplayUnit(UnitDetailsManager);
                }

                // Fetched for every stream and used to choose the chart interval for pressure,
                // water balance and rainfall.
                var unitSystem = await preferenceService.Get<UnitSystem>(Preferences.UnitSystem.Id);

                // Streams whose id has no case here are ignored.
                switch (phenomenaStreamReadings.Phenomena.Id)
                {
                    // Humidity and temperature share one chart, so both cases use the same
                    // initializer.
                    case Constants.Id.Phenomena.RelativeHumidityId:
                        EnsureTempAndHumidityChartInitialized();
                        ProcessHumidityReadings(phenomenaStreamReadings, displayUnit,
                            weekAgoOffset, beginningOfTodayOffset);
                        break;

                    case Constants.Id.Phenomena.TemperatureId:
                        EnsureTempAndHumidityChartInitialized();
                        ProcessTempReadings(phenomenaStreamReadings, displayUnit, weekAgoOffset,
                            beginningOfTodayOffset);
                        break;

                    case Constants.Id.Phenomena.BarometricPressureId:
                        EnsurePressureChartInitialized();
                        ProcessPressureReadings(phenomenaStreamReadings, displayUnit,
                            weekAgoOffset, beginningOfTodayOffset, Constants.Charts.GetChartInterval(unitSystem, Constants.Id.Phenomena.BarometricPressureId));
                        break;

                    case Constants.Id.Phenomena.DeltaTId:
                        EnsureDeltaTChartInitialized();
                        ProcessDeltaTReadings(phenomenaStreamReadings, displayUnit, weekAgoOffset,
                            beginningOfTodayOffset);
                        break;

                    case Constants.Id.Phenomena.VpdId:
                        EnsureVapourPressureDeficitChartInitialized();
                        ProcessVapourPressureDeficitReadings(phenomenaStreamReadings, displayUnit,
                            weekAgoOffset, beginningOfTodayOffset);
                        break;

                    case Constants.Id.Phenomena.WaterBalanceId:
                        EnsureWaterBalanceChartInitialized();
                        ProcessWaterBalanceReadings(phenomenaStreamReadings, displayUnit, weekAgoOffset, Constants.Charts.GetChartInterval(unitSystem, Constants.Id.Phenomena.WaterBalanceId));
                        // Publishes the water balance chart's primary data points, or null when
                        // there is no primary series, so other listeners can use them.
                        eventAggregator.GetEvent<ProcessedPastSevenDaysWaterBalance>()
                            .Publish(WaterBalanceChart.PrimarySeries?.DataPoints);
                        break;

                    case Constants.Id.Phenomena.DailyPrecipitationId:
                        EnsureRainfallChartInitialized();
                        ProcessRainfallReadings(phenomenaStreamReadings, displayUnit, weekAgoOffset, Constants.Charts.GetChartInterval(unitSystem, Constants.Id.Phenomena.DailyPrecipitationId), false);
                        break;
                    
                    case Constants.Id.Phenomena.WindSpeedId:
                        EnsureWindChartInitialized();
                        // Wind speed and direction are only stored here; they are charted together
                        // after the loop, once both may have arrived.
                        windReadings.SpeedReadings = phenomenaStreamReadings;
                        break;

                    case Constants.Id.Phenomena.WindDirectionId:
                        EnsureWindChartInitialized();
                        windReadings.DirectionReadings = phenomenaStreamReadings;
                        break;

                    case Constants.Id.Phenomena.SoilMoistureId:
                        // The soil moisture, soil temperature and leaf wetness charts were cleared
                        // earlier in this load, so these handlers fill them afresh.
                        await ProcessSoilMoistureReadings(phenomenaStreamReadings, SoilMoistureChart, weekAgoOffset,
                            beginningOfTodayOffset, true, false);
                        break;

                    case Constants.Id.Phenomena.SoilTemperatureId:
                        await ProcessSoilTemperatureReadings(phenomenaStreamReadings, SoilTemperatureChart,
                            weekAgoOffset, beginningOfTodayOffset, true, false);
                        break;

                    case Constants.Id.Phenomena.LeafWetnessId:
                        await ProcessLeafWetnessReadings(phenomenaStreamReadings, LeafWetnessChart,
                            weekAgoOffset, beginningOfTodayOffset, true, false);
                        break;
                }
            }

            // Runs once after the loop even if no wind stream arrived, in which case the
            // WindReadings object has neither property set.
            await ProcessWindReadings(windReadings, weekAgoOffset, beginningOfTodayOffset);
            // Raised last so the view sees the complete set of streams.
            RaisePropertyChanged(nameof(AvailablePhenomenaStreamIds));
        }

        /// <summary>
        /// IsRefreshing is true while LoadData runs and is reset once it returns.
        /// </summary>
        private async void ExecuteRefreshChartsCommand()
        {
            IsRefreshing = true;

            await LoadData();

            IsRefreshing = false;
        }

        /// <summary>
        /// Builds "phenomenaId:unit" entries; with US units an id lacking a US mapping falls back
        /// to its metric unit, and an id with neither mapping is left out.
        /// </summary>
        private List<string> GetUnitsOfMeausre(string[] phenomenaList, bool isUSUnits)
        {
            var units = new List<string>();

            foreach (var phenomenaId in phenomenaList)
            {
                var unit = string.Empty;

                if (isUSUnits && PhenomenaUnits.USCustomaryUnits.TryGetValue(phenomenaId, out unit))
                {
                    units.Add($"{phenomenaId}:{unit}");
                }
                else if (PhenomenaUnits.MetricUnits.TryGetValue(phenomenaId, out unit))
                {
                    units.Add($"{phenomenaId}:{unit}");
                }
            }

            return units;
        }

        /// <summary>
        /// Switches to the main thread, does nothing if the view is no longer active, and shows the
        /// alert only when the message has text; the title may be null.
        /// </summary>
        private async Task HandleErrors(string alertTitle = default,
            string alertMessage = default)
        {
            await deviceService.BeginInvokeOnMainThreadAsync(
                async () =>
                {
                    if (!IsActive)
                        return;

                    if (!string.IsNullOrWhiteSpace(alertMessage))
                    {
                        await inAppDialogService.AlertDialog(alertMessage, alertTitle);
                    }
                });
        }
    }
}
