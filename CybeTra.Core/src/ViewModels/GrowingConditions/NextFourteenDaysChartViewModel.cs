/*
 * Loads fourteen days of hourly readings for the user's weather location and turns them into one
 * combined rain, temperature and wind chart plus a list of weather summaries, one per date range.
 * Navigating to the page forces landscape and calls LoadData, which marks the chart as loading and
 * runs LoadNext14DaysData. The pull-to-refresh command reaches the same method through
 * HandleDataRefresh. That method checks site, location and stream-group data, fetches readings
 * with a token that replaces the previous one, then builds the summaries before the chart series.
 * ChartsDataAvailability moves between Loading, Loaded and LoadError through ToggleLoading,
 * HandleErrors and TriggerDataLoaded.
 */
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using CybeTra.Core.Common;
using System.Diagnostics;
using CybeTra.Core.Commands;
using CybeTra.Core.Common.VisualStates;
using CybeTra.Core.Common.VisualStates.GrowingConditions;
using CybeTra.Core.Common.VisualStates.GrowingConditions.Charts;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Helpers.Interfaces;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.DaySummary;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Processors.Interfaces;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.Interfaces;
using PhenomenaUnitMappings = Common.Phenomena.Common.Constants.PhenomenaUnitMappings;

namespace CybeTra.Core.ViewModels.GrowingConditions
{
    public class NextFourteenDaysChartViewModel :
        BaseViewModel,
        IBaseDayChartViewModel,
        ITooltipAware,
        IDiagnosticsAware,
        IChartLoadingAndErrorAware,
        ITranslateAware
    {
        private readonly IGrowingConditionsManager growingConditionsManager;
        private readonly IThresholdDeterminer thresholdDeterminer;
        private readonly IOneEightyDaysProcessor oneEightyDaysProcessor;
        private readonly global::Common.Phenomena.Interfaces.IUnitDetailsManager unitDetailsManager;
        private readonly IDeviceOrientationService deviceOrientationService;

        private bool isRefreshing;
        private Subject<SelectedChartDataPoint>? selectedOADate;
        private Subject<bool>? loadedData;
        private DaySummary? weatherSummary;
        private FourteenDaysChart? fourteenDaysChart;
        /// <summary>
        /// Both are read from preferences at the start of each load. viewInUSUnits picks the unit
        /// strings and the precipitation depth unit for requests, and selectedUnitSystem feeds the
        /// rain chart interval.
        /// </summary>
        private UnitSystem selectedUnitSystem;
        private bool viewInUSUnits;
        /// <summary>
        /// A new source is created on every load after the previous one is cancelled, so requests
        /// from an older load see cancellation while the newer load uses a fresh token.
        /// </summary>
        private CancellationTokenSource? retrieveApiTokenSource;

        /// <summary>
        /// The phenomena identifiers requested on each load; each one is also the key looked up in
        /// the unit mapping tables by GetUnitsOfMeausre.
        /// </summary>
        private readonly string[] phenomenaList = { 
            "ecaebe94-8ad8-321b-ac35-becc9c6961d3",
            "35268e0f-cc7a-3650-8c9a-f38403ba806c",
            "8e403445-68ff-3148-b222-ea09ae42ade4",
            "abf4dc15-6a36-3414-9d92-935c545c9dae",
            "6245c51e-435e-3873-8565-7fd87eb75289",
            "082317cd-b91d-34ee-a201-742df7853d6f",
        };

        /// <summary>
        /// currentDay is the index of currentDateRange in dateRanges, and, because summaries are
        /// added in the same order, also its index in weatherSummaryList.
        /// </summary>
        private ValueTuple<DateTime, DateTime> currentDateRange;
        private int currentDay = 0;
        private List<DaySummary>? weatherSummaryList = new();
        private List<ValueTuple<DateTime, DateTime>> dateRanges = new();

        /// <summary>
        /// Starts as Loading, so the view shows the loading state before the first load finishes.
        /// </summary>
        private DataAvailability chartsDataAvailability = DataAvailability.Loading;
        private DelegateAsyncCommand? refreshChartDataCommand;
        private DelegateAsyncCommand? closePageCommand;
        private DelegateAsyncCommand? openMinMaxPageCommand;
        private DelegateCommand? toggleTemperatureCommand;
        private DelegateCommand? toggleRainCommand;
        private DelegateCommand? toggleWindCommand;

        public NextFourteenDaysChartViewModel(
            INavigationService navigationService,
            IBaseViewModelServiceContainer baseViewModelServiceContainer,
            IGrowingConditionsManager growingConditionsManager,
            IThresholdDeterminer thresholdDeterminer,
            IOneEightyDaysProcessor oneEightyDaysProcessor,
            global::Common.Phenomena.Interfaces.IUnitDetailsManager unitDetailsManager,
            IDeviceOrientationService deviceOrientationService
        ) : base(
            navigationService,
            baseViewModelServiceContainer
        )
        {
            this.growingConditionsManager = growingConditionsManager;
            this.thresholdDeterminer = thresholdDeterminer;
            this.oneEightyDaysProcessor = oneEightyDaysProcessor;
            this.unitDetailsManager = unitDetailsManager;
            this.deviceOrientationService = deviceOrientationService;

            DeviceService = baseViewModelServiceContainer.DeviceService;
            TranslateService = baseViewModelServiceContainer.TranslateService;
        }

        #region -- Public properties --
        /// <summary>
        /// Creates the subject on first read. LoadedData only emits after something has read this
        /// property, because TriggerDataLoaded calls OnNext on a possibly null field.
        /// </summary>
        public IObservable<bool> LoadedData => loadedData ?? (loadedData = new Subject<bool>()).AsObservable();

        public IObservable<SelectedChartDataPoint> SelectedOADate => selectedOADate ?? (selectedOADate = new Subject<SelectedChartDataPoint>()).AsObservable();

        public ThresholdParam? ThresholdParam { get; private set; }

        public ICustomDeviceService DeviceService { get; private set; }

        public ITranslateService TranslateService { get; private set; }

        public bool IsRefreshing
        {
            get => isRefreshing;
            set => SetProperty(ref isRefreshing, value);
        }

        public DataAvailability ChartsDataAvailability
        {
            get => chartsDataAvailability;
            set => SetProperty(ref chartsDataAvailability, value);
        }

        public DaySummary? WeatherSummary
        {
            get => weatherSummary;
            set => SetProperty(ref weatherSummary, value);
        }

        public FourteenDaysChart? FourteenDaysChart
        {
            get => fourteenDaysChart;
            set => SetProperty(ref fourteenDaysChart, value);
        }

        /// <summary>
        /// Each command is created on first read and the same instance is returned afterwards.
        /// </summary>
        public DelegateAsyncCommand RefreshChartDataCommand => refreshChartDataCommand ??= new DelegateAsyncCommand(ExecuteRefreshChartDataCommand);

        public DelegateAsyncCommand ClosePageCommand => closePageCommand ??= new DelegateAsyncCommand(ExecuteClosePageCommand);

        public DelegateAsyncCommand OpenMinMaxPageCommand => openMinMaxPageCommand ??= new DelegateAsyncCommand(ExecuteOpenMinMaxPageCommand);

        public DelegateCommand ToggleTemperatureCommand => toggleTemperatureCommand ??= new DelegateCommand(ExecuteToggleTemperatureCommand);

        public DelegateCommand ToggleRainCommand => toggleRainCommand ??= new DelegateCommand(ExecuteToggleRainCommand);

        public DelegateCommand ToggleWindCommand => toggleWindCommand ??= new DelegateCommand(ExecuteToggleWindCommand);

        #endregion

        #region -- Private properties --
        /// <summary>
        /// False when no load has created a token source yet.
        /// </summary>
        private bool IsDataCancellationRequested => retrieveApiTokenSource?.IsCancellationRequested ?? false;
        #endregion

        #region -- Overrides --
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Restores portrait when leaving, undoing the landscape switch made in OnNavigatedTo.
            deviceOrientationService.SetPortraitOrientation();
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Orientation is switched before the load is awaited, so the page turns while data is
            // fetched.
            deviceOrientationService.SetLandscapeOrientation();
            await LoadData();
        }
        #endregion

        #region -- Interface property methods --
        public async Task LoadData()
        {
            // Resets a previous Loaded or LoadError state to Loading before fetching.
            ToggleLoading(true);

            // Load Data
            await LoadNext14DaysData();
        }

        /// <summary>
        /// Switches the shown summary only when minDate leaves the current range. In that case the
        /// matching range's index becomes currentDay, and the summary at that index is published.
        /// Example: with currentDay 0 and minDate inside the third range, FindDateRangeIndex gives
        /// 2, so WeatherSummary becomes weatherSummaryList[2]. Dates inside the current range, or
        /// matching no range, change nothing.
        /// </summary>
        public void ProcessWeatherSummary(DateTime minDate, DateTime maxDate)
        {
            // Check if the minDate is within the current date range
            if (!minDate.IsDateInRange(currentDateRange))
            {
                // Attempt to find the appropriate date range for the minDate
                int newIndex = minDate.FindDateRangeIndex(dateRanges);

                // -1 is treated as no matching range, so the shown summary stays as it was.
                if (newIndex != -1)
                {
                    // Update the current date range and day
                    currentDateRange = dateRanges.ElementAtOrDefault(newIndex);
                    currentDay = newIndex;

                    // Process the weather summary for the updated day
                    ProcessWeatherSummary(currentDay);
                }
            }
        }
        #endregion

        #region -- Public methods --
        /// <summary>
        /// Both ends fall on a beginning of day in site time. Example: at 15:30 site time, start is
        /// 00:00 of that day and end is 00:00 fourteen days later. Retrieval, summaries and chart
        /// series each call this separately.
        /// </summary>
        public (DateTimeOffset start, DateTimeOffset end) RetrieveNext14DaysTimeRange()
        {
            var start = NowInSiteTime.BeginningOfDay();
            var end = NowInSiteTime.BeginningOfDay().AddDays(14);

            return (start, end);
        }
        #endregion

        #region -- Command execution methods --
        private async Task ExecuteRefreshChartDataCommand()
        {
            // Passing true skips the Loading reset in HandleDataRefresh, so the current chart
            // stays visible while the refresh spinner runs.
            IsRefreshing = true;
            await HandleDataRefresh(true);
            // The catch in LoadNext14DaysData also clears this flag. This line covers the
            // early-return error paths and successful loads.
            IsRefreshing = false;
        }

        private Task ExecuteClosePageCommand()
        {
            // The event is tracked before navigating back; OnNavigatedFrom then restores portrait.
            DiagnosticsService.TrackEvent("Next14Closed");

            return NavigationService.GoBackAsync();
        }

        private Task ExecuteOpenMinMaxPageCommand()
        {
            DiagnosticsService.TrackEvent("Next14SetMinMaxOpened");

            return Task.CompletedTask;
        }

        private void ExecuteToggleTemperatureCommand()
        {
            // Before a successful load there is no chart to toggle.
            if (FourteenDaysChart == null) return;
            // Flips the flag on the current chart instance. Each load replaces that instance in
            // EnsureChartInitialized.
            FourteenDaysChart.IsTempVisible = !FourteenDaysChart.IsTempVisible;

            // The event name reflects the state after the flip.
            var analyticsEvent = FourteenDaysChart.IsTempVisible ? "Next14TempShown" : "Next14TempHidden";
            DiagnosticsService.TrackEvent(analyticsEvent);
        }

        private void ExecuteToggleRainCommand()
        {
            // Same guard and pattern as the temperature toggle.
            if (FourteenDaysChart == null) return;
            FourteenDaysChart.IsRainVisible = !FourteenDaysChart.IsRainVisible;

            var analyticsEvent = FourteenDaysChart.IsRainVisible ? "Next14RainShown" : "Next14RainHidden";
            DiagnosticsService.TrackEvent(analyticsEvent);
        }

        private void ExecuteToggleWindCommand()
        {
            if (FourteenDaysChart == null) return;
            FourteenDaysChart.IsWindVisible = !FourteenDaysChart.IsWindVisible;

            var analyticsEvent = FourteenDaysChart.IsWindVisible ? "Next14WindShown" : "Next14WindHidden";
            DiagnosticsService.TrackEvent(analyticsEvent);
        }

        #endregion
        #region -- Private helpers --
        private async Task InitThresholds()
        {
            // Thresholds are fetched again on every load, before the token source is replaced.
            ThresholdParam = await thresholdDeterminer.GetThresholds();
        }
        /// <summary>
        /// true always ends in Loading. false changes state only while still Loading, turning it
        /// into LoadError. After TriggerDataLoaded has set Loaded, a false call leaves Loaded in
        /// place.
        /// </summary>
        private void ToggleLoading(bool value)
        {
            if (value && ChartsDataAvailability != DataAvailability.Loading)
            {
                ChartsDataAvailability = DataAvailability.Loading;
            }

            if (!value && ChartsDataAvailability == DataAvailability.Loading)
            {
                ChartsDataAvailability = DataAvailability.LoadError;
            }
        }
        private async Task LoadNext14DaysData()
        {
            // The site-details failure shows only a message, so the dialog gets a null title.
            if (!await UserDataManager.EnsureSiteDetailsAvailable())
            {
                await HandleErrors(alertMessage: TranslateService.GetTranslatedString("ServerErrorDialogMessage"));
                return;
            }

            if (!await UserDataManager.EnsureLocationAvailable())
            {
                await HandleErrors(
                    TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableTitle"),
                    TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableMessage"));
                return;
            }

            // ?? true treats a missing location or group list as having no groups, and All returns
            // true on an empty list. The error therefore shows unless at least one group has a
            // non-blank Id.
            if (UserDataManager.WeatherLocation?.PhenomenaStreamGroups?.All(psg => string.IsNullOrWhiteSpace(psg.Id)) ?? true)
            {
                // there are no data stream groups
                await HandleErrors(
                    TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableTitle"),
                    TranslateService.GetTranslatedString("PhenomenaStreamGroupIdNotAvailableMessage"));
                return;
            }

            await InitThresholds();

            // Cancels any previous load's requests before its token source is replaced on the next
            // line.
            HandleDataCancellation();

            retrieveApiTokenSource = new CancellationTokenSource();

            // Read before retrieval because GetUnitsOfMeausre, the depth unit and the rain
            // interval all depend on it.
            selectedUnitSystem = await PreferenceService.Get<UnitSystem>("UnitSystem");
            viewInUSUnits = selectedUnitSystem == UnitSystem.US;

            try
            {
                // The check above guarantees a non-empty group list, and the first group is the
                // one used.
                var psg = UserDataManager.WeatherLocation!.PhenomenaStreamGroups!.FirstOrDefault()!;
                var psgReadings = await RetrieveNext14DaysReadings(psg);

                // Summaries come first because LoadWeatherSummaries resets currentDay to 0.
                // ProcessWeatherSummary below then publishes the first range's summary after every
                // load.
                await LoadWeatherSummaries(psgReadings);
                await ProcessChartReadings(psgReadings);

                ProcessWeatherSummary(currentDay);

                // This runs even when ProcessChartReadings has reported an error.
                // TriggerDataLoaded then keeps LoadError but still emits on LoadedData.
                TriggerDataLoaded();
            }
            catch (Exception)
            {
                // Any exception from retrieval or processing ends here: the spinner is cleared and
                // a still-Loading chart becomes LoadError. Exceptions from the awaits before the
                // try propagate to the caller instead.
                IsRefreshing = false;

                ToggleLoading(false);

                return;
            }
        }
        private void HandleDataCancellation()
        {
            retrieveApiTokenSource?.SafeCancel(DiagnosticsService);
        }

        private async Task HandleErrors(
            string? alertTitle = null,
            string? alertMessage = null
            )
        {
            // Runs on the main thread because it changes bound state and shows a dialog. A blank
            // message ends loading as LoadError without an alert.
            await DeviceService.BeginInvokeOnMainThreadAsync(async () =>
            {
                ToggleLoading(false);

                if (!string.IsNullOrWhiteSpace(alertMessage))
                {
                    await InAppDialogService.AlertDialog(alertMessage, alertTitle);
                }
            });
        }

        private async Task<IPhenomenaStreamGroupReadings> RetrieveNext14DaysReadings(FarmApiPhenomenaStreamGroup psg)
        {
            var timeRange = RetrieveNext14DaysTimeRange();

            // Uses the same fourteen-day range that the summaries and chart series later cut the
            // readings into.
            return await RetrieveHourlyPsgReadings(psg, phenomenaList, timeRange);
        }
        private async Task<IPhenomenaStreamGroupReadings> RetrieveHourlyPsgReadings(
            FarmApiPhenomenaStreamGroup psg,
            string[] phenomenaIds,
            (DateTimeOffset start, DateTimeOffset end) timeRange
            )
        {
            return await RetrievePhenomenaStreamGroupReadings(
                psg,
                phenomenaIds,
                timeRange.start,
                timeRange.end,
                PhenomenaStreamReadingFrequency.Hourly
                );
        }
        private async Task<IPhenomenaStreamGroupReadings> RetrievePhenomenaStreamGroupReadings(
            FarmApiPhenomenaStreamGroup phenomenaStreamGroup,
            string[] phenomenaIds,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            PhenomenaStreamReadingFrequency frequency
            )
        {
            // Unit strings go with the request so readings come back in the selected system;
            // precipitation depth is requested in inches for US and centimetres otherwise.
            var units = GetUnitsOfMeausre(phenomenaIds);
            var precipUOM = viewInUSUnits ? "in" : "cm";

            // A missing token source falls back to CancellationToken.None.
            return await growingConditionsManager.RetrievePhenomenaStreamReadings(
                phenomenaStreamGroup.Id,
                phenomenaIds,
                units,
                timeStart,
                timeEnd,
                frequency,
                retrieveApiTokenSource?.Token ?? CancellationToken.None,
                plantingId: null,
                depthUnit: precipUOM);
        }
        /// <summary>
        /// Builds one "id:unit" entry per identifier, preferring the US mapping when US units are
        /// selected and falling back to the metric mapping. An identifier in neither table is left
        /// out, so the result can be shorter than the input. Example: with US selected, an id found
        /// only in MetricUnits yields its metric entry.
        /// </summary>
        private List<string> GetUnitsOfMeausre(string[] phenomenaList)
        {
            var units = new List<string>();

            foreach (var item in phenomenaList) {
                if (viewInUSUnits && PhenomenaUnitMappings.USCustomaryUnits.TryGetValue(item, out var customaryUnit))
                {
                    units.Add($"{item}:{customaryUnit}");
                }
                else if (PhenomenaUnitMappings.MetricUnits.TryGetValue(item, out var metricUnit))
                {
                    units.Add($"{item}:{metricUnit}");
                }
            }
            return units;
        }
        private async Task LoadWeatherSummaries(IPhenomenaStreamGroupReadings psgReadings)
        {
            // Calculate Date Ranges to Split Readings
            var timeRange = RetrieveNext14DaysTimeRange();

            // Ranges are generated from the DateTime parts of the offsets. currentDateRange and
            // currentDay restart at the first range, so a reload always shows the first summary.
            dateRanges = CybeTra.Core.Extensions.DateTimeExtensions.GenerateDateRanges(timeRange.start.DateTime, timeRange.end.DateTime);
            currentDateRange = dateRanges.FirstOrDefault();
            currentDay = 0;

            //Process the readings to the Weather Summary DataModel

            // Since processing is dependant on the readings we just processed reset the list
            weatherSummaryList?.Clear();


            // Summaries are fetched one at a time in range order, keeping weatherSummaryList
            // index-aligned with dateRanges for the lookup in ProcessWeatherSummary.
            foreach (var dateRange in dateRanges)
            {
                var weatherSummaryObj =
                    await oneEightyDaysProcessor.FetchWeatherSummaryData(psgReadings, dateRange);

                weatherSummaryList?.Add(weatherSummaryObj);
            }
        }

        private void ProcessWeatherSummary(int currentDay)
        {
            // An index past the end, or an empty list, gives null, which clears WeatherSummary.
            WeatherSummary = weatherSummaryList?.ElementAtOrDefault(currentDay);
        }
        private async Task ProcessChartReadings(IPhenomenaStreamGroupReadings psgReadings)
        {
            // Empty readings caused by a cancelled load return silently, leaving the newer load to
            // set the state. Otherwise an error dialog is shown and no chart is built.
            if (psgReadings.IsEmpty)
            {
                if (IsDataCancellationRequested)
                {
                    return;
                }

                var alertTitle = TranslateService.GetTranslatedString("RetrieveGrowingConditionsErrorDialogTitle");
                var alertMessage = TranslateService.GetTranslatedString("RetrieveGrowingConditionsErrorDialogMessage");

                await HandleErrors(alertTitle, alertMessage);

                return;
            }

            await ProcessReadings(psgReadings.Readings);
        }
        private async Task ProcessReadings(IReadOnlyCollection<PhenomenaStreamReadings> phenomenaStreamReadings)
        {
            var timeRange = RetrieveNext14DaysTimeRange();
            var windReadings = new WindReadings();
            // Temperature points are collected here so that the wind axis bounds can take the
            // temperature range into account.
            List<IDataPoint>? tempDataPoints = new List<IDataPoint>();

            // A new chart is made on every load, so series from an earlier load are never mixed
            // in.
            EnsureChartInitialized();

            foreach (var readings in phenomenaStreamReadings)
            {
                // Streams without data are skipped, and their series are simply not populated.
                if (!readings.Data.Any())
                {
                    continue;
                }

                var displayUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(readings, unitDetailsManager);

                // Only these four PhenomenaId values are charted; other streams are ignored. Wind
                // speed and direction are held until the loop ends so both halves can be combined.
                switch (readings.PhenomenaId)
                {
                    case "Rain":
                        ProcessRainfallReadings(FourteenDaysChart!, readings, displayUnit, timeRange.start, timeRange.end);
                        break;
                    case "Temperature":
                        // Passed by ref so the points built for temperature come back to this
                        // method for the wind axis bounds.
                        ProcessTempReadings(FourteenDaysChart!, readings, displayUnit, timeRange.start, timeRange.end, ref tempDataPoints);
                        break;
                    case "Wind Speed":
                        windReadings.SpeedReadings = readings;
                        break;
                    case "Wind Direction":
                        windReadings.DirectionReadings = readings;
                        break;
                }
            }

            // Runs after the loop so the temperature points are already filled. With no
            // temperature data, the empty list from above is passed.
            await ProcessWindReadings(FourteenDaysChart!, windReadings, timeRange.start, timeRange.end, tempDataPoints);
        }

        private void EnsureChartInitialized()
        {
            // Always replaces the chart, so visibility flags on the new instance start from its
            // constructor values.
            FourteenDaysChart = new FourteenDaysChart();
        }

        private void ProcessRainfallReadings(
            PredictionsChart chart,
            PhenomenaStreamReadings readings,
            string displayUnit,
            DateTimeOffset start,
            DateTimeOffset end)
        {
            // True only when between 24 and 25 whole hours have passed since start. Example: 24.6
            // hours floors to 24 and gives true, while 23.9 floors to 23 and gives false.
            var displayTestingBar = Math.Floor((NowInSiteTime - start).TotalHours) == 24;
            var phenomenaConfiguration = PhenomenaMappings.Mappings["Rain"];
            // The rain axis interval depends on the selected unit system.
            var unit = CybeTra.Core.Common.Constants.Charts.GetChartInterval(selectedUnitSystem, "abf4dc15-6a36-3414-9d92-935c545c9dae");
            // Rain values use the Sum reading type, while temperature uses Average.
            var primaryActualsDataPoints = readings.ToDataPoints(
                start,
                end,
                PhenomenaStreamReadingType.Sum,
                TimeZoneService,
                UserDataManager,
                displayUnit,
                phenomenaConfiguration.DisplayFormat,
                false);

            // The rain axis is pinned to a minimum of 0 and has no fixed maximum.
            chart.PopulatePrimaryActualsAndPredictionsSeries(
                primaryActualsDataPoints,
                displayUnit,
                unit,
                forcedMinAxisValue: 0,
                forcedMaxAxisValue: null,
                isPast24HDataPoints: displayTestingBar);
        }

        private void ProcessTempReadings(
            PredictionsChart chart,
            PhenomenaStreamReadings readings,
            string displayUnit,
            DateTimeOffset start,
            DateTimeOffset end,
            ref List<IDataPoint>? tempDataPoints)
        {
            var phenomenaConfiguration = PhenomenaMappings.Mappings["Temperature"];
            // 2 is the same interval that the axis bound helpers use when temperature decides the
            // shared bound.
            var unit = 2d;

            // Overwrites the caller's list through the ref parameter. When several "Temperature"
            // streams exist, the last one wins.
            tempDataPoints = readings.ToDataPoints(
                start,
                end,
                PhenomenaStreamReadingType.Average,
                TimeZoneService,
                UserDataManager,
                displayUnit,
                phenomenaConfiguration.DisplayFormat,
                false);

            chart.PopulateSecondaryActualsAndPredictionsSeries(
                tempDataPoints,
                displayUnit,
                unit,
                forcedMinAxisValue: 0,
                forcedMaxAxisValue: null);
        }

        private async Task ProcessWindReadings(
            PredictionsChart chart,
            WindReadings readings,
            DateTimeOffset start,
            DateTimeOffset end,
            List<IDataPoint>? tempDataPoints = null)
        {
            var now = DateTimeOffset.UtcNow;
            var windPhenomenaConfiguration = PhenomenaMappings.Mappings["Wind Speed"];
            // The display unit comes from the speed readings. 5 is the interval the bound helpers
            // use when wind decides the shared bound.
            var displayUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(readings.SpeedReadings, unitDetailsManager);
            var unit = 5d;
            var tertiaryActualsDataPoints = readings.ToDataPoints(
                start, end, now, TimeZoneService, UserDataManager,
                units: displayUnit, displayFormat: windPhenomenaConfiguration.DisplayFormat);
            // Temperature and wind share this axis, so the bounds are taken from whichever series
            // reaches further.
            var yMin = GetDaySummaryChartMinAxisValue(tempDataPoints, tertiaryActualsDataPoints);
            var yMax = GetDaySummaryChartMaxAxisValue(tempDataPoints, tertiaryActualsDataPoints);

            // Direction markers are enabled only with more than five points whose angle is
            // non-zero: five such points give false, six give true.
            chart.HasWindDirectionPoints = tertiaryActualsDataPoints is not null && (tertiaryActualsDataPoints.Count(dp => dp.Angle != 0) > 5);

            chart.PopulateTertiaryActualsAndPredictionsSeries(
                tertiaryActualsDataPoints,
                displayUnit,
                unit,
                forcedMinAxisValue: yMin,
                forcedMaxAxisValue: yMax);
        }
        private double? GetDaySummaryChartMinAxisValue(List<IDataPoint>? tempDataPoints, List<IDataPoint>? windDataPoints)
        {
            double? palceholder = null;
            double interval;
            double? value;

            // A missing or empty series counts as 0. Example: temperature minimum -4 with no wind
            // data gives -4 < 0, so temperature decides with interval 2. A tie goes to wind with
            // interval 5.
            var tempMin = tempDataPoints.GetMinValue().GetValueOrDefault();
            var windMin = windDataPoints.GetMinValue().GetValueOrDefault();

            if (tempMin < windMin)
            {
                interval = 2d;
                value = tempMin;
            }
            else
            {
                interval = 5d;
                value = windMin;
            }

            // The null placeholder is passed through unchanged to the helper.
            return ChartHelpers.GetChartMinAxisValue(value, interval, palceholder);
        }
        private double? GetDaySummaryChartMaxAxisValue(List<IDataPoint>? tempDataPoints, List<IDataPoint>? windDataPoints)
        {
            double? palceholder = null;
            double interval;
            double? value;

            // Example: a temperature maximum of 31 and a wind maximum of 12 pick 31 with interval
            // 2. A tie, or missing temperature data with wind above 0, picks wind with interval 5.
            var tempMax = tempDataPoints.GetMaxValue().GetValueOrDefault();
            var windMaxValue = windDataPoints.GetMaxValue().GetValueOrDefault();

            if (tempMax > windMaxValue)
            {
                interval = 2d;
                value = tempMax;
            }
            else
            {
                interval = 5d;
                value = windMaxValue;
            }

            return ChartHelpers.GetChartMaxAxisValue(value, interval, palceholder);
        }

        private async void TriggerDataLoaded()
        {
            await DeviceService.BeginInvokeOnMainThreadAsync(() =>
            {
                // A LoadError set earlier by HandleErrors is kept. Otherwise the state becomes
                // Loaded, which the following ToggleLoading(false) leaves unchanged.
                if (ChartsDataAvailability != DataAvailability.LoadError)
                {
                    ChartsDataAvailability = DataAvailability.Loaded;
                }

                ToggleLoading(false);

                // Emits even after a load error, so subscribers learn that a load attempt
                // finished, not that it succeeded.
                loadedData?.OnNext(true);

                return Task.CompletedTask;
            });
        }

        private async Task HandleDataRefresh(bool isPullToRefresh = false)
        {
            // Non-refresh reloads show the loading state first, on the main thread because it is
            // bound state.
            if (!isPullToRefresh)
            {
                await DeviceService.BeginInvokeOnMainThreadAsync(() =>
                {
                    ToggleLoading(true);

                    return Task.CompletedTask;
                });
            }

            await LoadNext14DaysData();
        }
        #endregion
    }
}
