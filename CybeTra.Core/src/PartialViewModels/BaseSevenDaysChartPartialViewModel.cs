/*
 * Base view model for the seven-day phenomena charts. It creates each chart lazily, converts
 * phenomena stream readings into data points, and loads them into the right chart series. A single
 * load state for all charts is kept in ChartsDataAvailability. LoadData sets that state to Loading
 * when a reload is warranted, and most Process methods end by calling FinishProcessingReadings,
 * which promotes it to Loaded unless a failure has already set LoadError. Errors raised in the
 * readings observable are swapped for an empty group by
 * ProcessGeneralPhenomenaStreamReadingsExceptions, so one failed stream marks the whole view as
 * failed without stopping the other charts.
 */
using System.Reactive.Linq;
using Prism.Commands;
using CybeTra.Core.Commands;
using CybeTra.Core.Common;
using CybeTra.Core.Common.VisualStates.GrowingConditions.Charts;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.Interfaces;
using Common.Phenomena.Interfaces;

namespace CybeTra.Core.PartialViewModels
{
    public class BaseSevenDaysChartPartialViewModel : BaseChartPartialViewModel, IChartLoadingAndErrorAware, ITooltipAware
    {
        /// <summary>
        /// One status shared by every chart on the view, not one per chart;
        /// FinishProcessingReadings and HandlePhenomenaGroupRetrievalFailure are the only methods
        /// here that move it after LoadData.
        /// </summary>
        private DataAvailability chartsDataAvailability;
        private DelegateAsyncCommand refreshChartDataCommand;
        private PredictionsChart windChart;
        /// <summary>
        /// Starts true so the very first LoadData always resets the chart state; it is cleared
        /// inside that reset and never set back.
        /// </summary>
        private bool isInitialChartDataLoad = true;
        public BaseSevenDaysChartPartialViewModel(
            ITranslateService translateService,
            IGrowingConditionsManager growingConditionsManager,
            IDiagnosticsService diagnosticsService,
            IUserDataManager userDataManager,
            IGrowingConditionsDataStore growingConditionsDataStore,
            ITimeZoneService timeZoneService,
            IUnitDetailsManager unitDetailsManager)
            : base(
                translateService,
                growingConditionsManager,
                diagnosticsService,
                userDataManager,
                growingConditionsDataStore,
                timeZoneService,
                unitDetailsManager)
        {
        }

        public DataAvailability ChartsDataAvailability
        {
            get => chartsDataAvailability;
            set => SetProperty(ref chartsDataAvailability, value);
        }

        /// <summary>
        /// Created on first access and cached, so every binding sees the same command instance.
        /// Running it only calls LoadData, which resets the chart state only when one of its reload
        /// conditions holds.
        /// </summary>
        public DelegateAsyncCommand RefreshChartDataCommand =>
            refreshChartDataCommand ??= new DelegateAsyncCommand(ExecuteRefreshChartDataCommand);

        public PredictionsChart WindChart
        {
            get => windChart;
            set => SetProperty(ref windChart, value);
        }

        protected TimeSpan SiteTimeZoneOffset => UserDataManager.SiteTimeZoneOffset;

        /// <summary>
        /// Converts the current UTC instant to the site's offset without changing the instant; with
        /// an offset of +10:00, 02:00 UTC reads as 12:00+10:00. The seven-day sum methods use this
        /// as the site's "now".
        /// </summary>
        protected DateTimeOffset NowInSiteTime => DateTimeOffset.UtcNow.ToOffset(SiteTimeZoneOffset);

        protected IObservable<PhenomenaStreamReadings> WindDirectionReadings { get; set; }

        /// <summary>
        /// Looked up from the mappings on every access rather than cached.
        /// </summary>
        protected string WindSpeedDisplayFormat =>
            PhenomenaMappings.Mappings["Wind Speed"].DisplayFormat;

        protected IObservable<PhenomenaStreamReadings> WindSpeedReadings { get; set; }

        private bool ChartsDataLoadedWithErrors => ChartsDataAvailability == DataAvailability.LoadError;

        /// <summary>
        /// The base class loads first, then this method decides whether the charts must be
        /// reloaded. When they must, the state goes to Loading and the first-load flag is cleared,
        /// so later calls only reload after an error or a site or location change.
        /// </summary>
        public override async Task LoadData()
        {
            await base.LoadData();
            if (isInitialChartDataLoad // We are loading for the first time then load the charts for sure
                || ChartsDataLoadedWithErrors // Previously loaded chart(s) with errors
                || CurrentSiteId.HasSiteChanged(UserDataManager) // Site has been changed
                || HasLocationChanged) // Location has been changed
            {
                EnsureCurrentSiteAndLocationUpdated();
                // Setting Loading here also clears a previous LoadError, which
                // FinishProcessingReadings would otherwise keep forever.
                ChartsDataAvailability = DataAvailability.Loading;
                isInitialChartDataLoad = false;
            }
        }

        /// <summary>
        /// Creates the chart only once; later calls keep the existing instance and its series. The
        /// lambda reads the DeltaTChart property when a point is selected, so UpdateSelectedDate
        /// gets whatever chart the property holds at that moment.
        /// </summary>
        protected void EnsureDeltaTChartInitialized()
        {
            if (DeltaTChart != null)
            {
                return;
            }

            DeltaTChart = new PredictionsChart { SelectedDataPointCommand = new DelegateCommand<double?>(x => UpdateSelectedDate(DeltaTChart, x)) };
        }

        /// <summary>
        /// Same create-once pattern as the delta T chart, with selection routed to
        /// UpdateSelectedDate for the pressure chart.
        /// </summary>
        protected void EnsurePressureChartInitialized()
        {
            if (PressureChart != null)
            {
                return;
            }

            PressureChart = new PredictionsChart { SelectedDataPointCommand = new DelegateCommand<double?>(x => UpdateSelectedDate(PressureChart, x)) };
        }

        /// <summary>
        /// Uses PredictionsChartWithTotal rather than PredictionsChart; selection is routed to
        /// UpdateSelectedDate for the rainfall chart.
        /// </summary>
        protected void EnsureRainfallChartInitialized()
        {
            if (RainfallChart != null)
            {
                return;
            }

            RainfallChart = new PredictionsChartWithTotal { SelectedDataPointCommand = new DelegateCommand<double?>(x => UpdateSelectedDate(RainfallChart, x)) };
        }

        /// <summary>
        /// One chart serves both temperature (primary series) and humidity (secondary series), so
        /// both Process methods rely on this single instance.
        /// </summary>
        protected void EnsureTempAndHumidityChartInitialized()
        {
            if (TempAndHumidityChart != null)
            {
                return;
            }

            TempAndHumidityChart = new PredictionsChart { SelectedDataPointCommand = new DelegateCommand<double?>(x => UpdateSelectedDate(TempAndHumidityChart, x)) };
        }

        protected void EnsureVapourPressureDeficitChartInitialized()
        {
            if (VapourPressureDeficitChart != null)
            {
                return;
            }

            VapourPressureDeficitChart = new PredictionsChart { SelectedDataPointCommand = new DelegateCommand<double?>(x => UpdateSelectedDate(VapourPressureDeficitChart, x)) };
        }

        /// <summary>
        /// Unlike the other charts, no SelectedDataPointCommand is set, so tapping a water balance
        /// point never reaches UpdateSelectedDate.
        /// </summary>
        protected void EnsureWaterBalanceChartInitialized()
        {
            if (WaterBalanceChart != null)
            {
                return;
            }

            WaterBalanceChart = new PredictionsChartWithTotal(); //Water Balace no longer uses tooltips.
        }

        /// <summary>
        /// Same create-once pattern; the wind chart is owned by this class, while the other charts
        /// are properties of the base class.
        /// </summary>
        protected void EnsureWindChartInitialized()
        {
            if (WindChart != null)
            {
                return;
            }

            WindChart = new PredictionsChart { SelectedDataPointCommand = new DelegateCommand<double?>(x => UpdateSelectedDate(WindChart, x)) };
        }

        /// <summary>
        /// LoadError is sticky: once any stream has failed, later successful charts do not
        /// overwrite it, so the view still reports the failure. Loading becomes Loaded on the first
        /// successful call.
        /// </summary>
        protected void FinishProcessingReadings()
        {
            if (ChartsDataAvailability != DataAvailability.LoadError)
            {
                ChartsDataAvailability = DataAvailability.Loaded;
            }
        }

        /// <summary>
        /// Only sets the state; logging the error is left to the caller, as in
        /// ProcessGeneralPhenomenaStreamReadingsExceptions.
        /// </summary>
        protected void HandlePhenomenaGroupRetrievalFailure()
        {
            ChartsDataAvailability = DataAvailability.LoadError;
        }

        /// <summary>
        /// DeltaTChart is dereferenced without a null check, so EnsureDeltaTChartInitialized must
        /// have run first. Averages over the start to end range are plotted with a fixed tick
        /// interval of 1.
        /// </summary>
        protected void ProcessDeltaTReadings(
            PhenomenaStreamReadings readings,
            string displayUnit,
            DateTimeOffset start,
            DateTimeOffset end)
        {
            const string displayFormat = "a2616eb6-fedf-348f-beeb-329db55fb848";
            var dataPoints = readings.ToDataPoints(
                start,
                end,
                PhenomenaStreamReadingType.Average,
                TimeZoneService,
                UserDataManager,
                displayUnit,
                PhenomenaMappings.Mappings[displayFormat].DisplayFormat);
            DeltaTChart.PopulatePrimarySeries(dataPoints, displayUnit, 1, DiagnosticsService);
            FinishProcessingReadings();
        }

        /// <summary>
        /// Fills the secondary series of the shared temperature and humidity chart, which must
        /// already exist; ProcessTempReadings fills the primary series of the same chart.
        /// </summary>
        protected void ProcessHumidityReadings(
            PhenomenaStreamReadings readings,
            string displayUnit,
            DateTimeOffset start,
            DateTimeOffset end)
        {
            const string displayFormat = "Relative Humidity";
            var dataPoints = readings.ToDataPoints(
                start,
                end,
                PhenomenaStreamReadingType.Average,
                TimeZoneService,
                UserDataManager,
                displayUnit,
                PhenomenaMappings.Mappings[displayFormat].DisplayFormat,
                false);
            // Hardcode 10 as the secondary value ticks to 10,15,20,25,30, etc (used to calculate chart maximum)
            TempAndHumidityChart.PopulateSecondarySeries(dataPoints, displayUnit, 10, DiagnosticsService);
            FinishProcessingReadings();
        }

        /// <summary>
        /// Adds only the state update after the base processing finishes, so the state is promoted
        /// only once the awaited base work has completed.
        /// </summary>
        protected override async Task ProcessLeafWetnessReadings(
            PhenomenaStreamReadings readings,
            MultipleSeriesChart chart,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            bool canSelectDataPoints = true,
            bool hasPredicitions = false)
        {
            await base.ProcessLeafWetnessReadings(readings, chart, timeStart, timeEnd, canSelectDataPoints, hasPredicitions);
            FinishProcessingReadings();
        }

        /// <summary>
        /// Unlike delta T and temperature, the tick interval is supplied by the caller.
        /// </summary>
        protected void ProcessPressureReadings(
            PhenomenaStreamReadings readings,
            string displayUnit,
            DateTimeOffset start,
            DateTimeOffset end,
            double chartInterval)
        {
            const string displayFormat = "Barometric Pressure";
            var dataPoints = readings.ToDataPoints(
                start,
                end,
                PhenomenaStreamReadingType.Average,
                TimeZoneService,
                UserDataManager,
                displayUnit,
                PhenomenaMappings.Mappings[displayFormat].DisplayFormat);
            PressureChart.PopulatePrimarySeries(dataPoints, displayUnit, chartInterval, DiagnosticsService);
            FinishProcessingReadings();
        }

        /// <summary>
        /// Rainfall is summed into seven-day points relative to the site's current time and shown
        /// as actuals and predictions in the secondary series. When isInitialCall is true the chart
        /// is filled but the shared state is left untouched, so that call does not report the
        /// charts as Loaded.
        /// </summary>
        protected void ProcessRainfallReadings(
            PhenomenaStreamReadings readings,
            string displayUnit,
            DateTimeOffset startDateOffset,
            double chartInterval,
            bool isInitialCall = false)
        {
            const string displayFormat = "Rain";
            var dataPoints = PhenomenaStreamReadingsExtensions.ToSevenDaySumDataPoints(readings,
                startDateOffset,
                displayUnit,
                PhenomenaMappings.Mappings[displayFormat].DisplayFormat,
                NowInSiteTime,
                UserDataManager,
                TimeZoneService);
            // Called here, unlike the delta T, pressure and temperature paths, so this method
            // works even if the chart has not been created yet.
            EnsureRainfallChartInitialized();
            RainfallChart.PopulateSecondaryActualsAndPredictionsSeries(dataPoints, displayUnit, chartInterval, diagnosticsService: DiagnosticsService);
            if (!isInitialCall)
            {
                FinishProcessingReadings();
            }
        }

        /// <summary>
        /// Same pattern as the leaf wetness override: base processing first, then the shared state
        /// update.
        /// </summary>
        protected override async Task ProcessSoilMoistureReadings(
            PhenomenaStreamReadings readings,
            MultipleSeriesChart chart,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            bool canSelectDataPoints = false,
            bool hasPredicitons = false)
        {
            await base.ProcessSoilMoistureReadings(readings, chart, timeStart, timeEnd, canSelectDataPoints, hasPredicitons);
            FinishProcessingReadings();
        }

        protected override async Task ProcessSoilTemperatureReadings(
            PhenomenaStreamReadings readings,
            MultipleSeriesChart chart,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            bool canSelectDataPoints = false,
            bool hasPredicitons = false)
        {
            await base.ProcessSoilTemperatureReadings(readings, chart, timeStart, timeEnd, canSelectDataPoints, hasPredicitons);
            FinishProcessingReadings();
        }

        /// <summary>
        /// Average temperatures go to the primary series of the shared chart with a fixed tick
        /// interval of 2.
        /// </summary>
        protected void ProcessTempReadings(
            PhenomenaStreamReadings readings,
            string displayUnit,
            DateTimeOffset start,
            DateTimeOffset end)
        {
            const string displayFormat = "Temperature";
            var dataPoints = readings.ToDataPoints(
                start,
                end,
                PhenomenaStreamReadingType.Average,
                TimeZoneService,
                UserDataManager,
                displayUnit,
                PhenomenaMappings.Mappings[displayFormat].DisplayFormat);
            TempAndHumidityChart.PopulatePrimarySeries(dataPoints, displayUnit, 2, DiagnosticsService);
            FinishProcessingReadings();
        }

        /// <summary>
        /// If ToDataPoints yields null the method returns before touching the chart or the state,
        /// so the state stays as it was, for example Loading, unless another chart finishes.
        /// </summary>
        protected void ProcessVapourPressureDeficitReadings(
            PhenomenaStreamReadings readings,
            string displayUnit,
            DateTimeOffset start,
            DateTimeOffset end)
        {
            const string displayFormat = "b634309a-8ef4-3d50-adfe-f5e16b40148d";
            var dataPoints = readings.ToDataPoints(
                start,
                end,
                PhenomenaStreamReadingType.Average,
                TimeZoneService,
                UserDataManager,
                displayUnit,
                PhenomenaMappings.Mappings[displayFormat].DisplayFormat);
            if (dataPoints == null)
            {
                return;
            }

            // Takes the largest data point value. If every value is at most 1, the axis uses steps
            // of 0.25, otherwise steps of 1. For example, values 0.4 and 0.9 give 0.9 and an
            // interval of 0.25; adding 1.3 gives an interval of 1.0.
            var min = dataPoints.Max(dataPoint => dataPoint.Value);
            var chartInterval = 1.0;
            if (min <= 1)
            {
                chartInterval = 0.25;
            }

            VapourPressureDeficitChart.PopulatePrimarySeries(dataPoints, displayUnit, chartInterval, DiagnosticsService);
            FinishProcessingReadings();
        }

        /// <summary>
        /// Same seven-day summing as rainfall, but plotted as the primary series, and it always
        /// updates the shared state.
        /// </summary>
        protected void ProcessWaterBalanceReadings(
            PhenomenaStreamReadings readings,
            string displayUnit,
            DateTimeOffset startDateOffset,
            double chartInterval)
        {
            const string displayFormat = "Water Balance";
            var dataPoints = PhenomenaStreamReadingsExtensions.ToSevenDaySumDataPoints(readings,
                startDateOffset,
                displayUnit,
                PhenomenaMappings.Mappings[displayFormat].DisplayFormat,
                NowInSiteTime,
                UserDataManager,
                TimeZoneService);
            EnsureWaterBalanceChartInitialized();
            WaterBalanceChart.PopulatePrimarySeries(dataPoints, displayUnit, chartInterval, DiagnosticsService);
            FinishProcessingReadings();
        }

        /// <summary>
        /// Has the shape of a Catch handler for the group readings observable: it logs the
        /// exception and marks the view as failed before replacing the error.
        /// </summary>
        protected IObservable<IPhenomenaStreamGroupReadings> ProcessGeneralPhenomenaStreamReadingsExceptions(
            Exception exception)
        {
            DiagnosticsService.TrackError(exception);
            HandlePhenomenaGroupRetrievalFailure();
            // Swapping the error for an empty group keeps the observable chain alive, so the other
            // charts can still complete; the view is marked as failed.
            return Observable.Return(PhenomenaStreamGroupReadings.Empty);
        }

        /// <summary>
        /// Kept separate so the command can await the full LoadData, including the base class load.
        /// </summary>
        private async Task ExecuteRefreshChartDataCommand()
        {
            await LoadData();
        }
    }
}
