/*
 * Drives the growing-conditions chart views: it holds one bindable property for each chart and
 * turns phenomena stream readings into chart series. Readings go through one of the
 * Process*Readings methods. Each of these builds a legend label, then calls
 * ProcessMultipleSeriesChartReadings, which converts the readings into averaged data points and
 * fills the chart. Tapping a data point runs a chart's command, which calls UpdateSelectedDate,
 * and that pushes the chart and date to SelectedOADate subscribers. The list of available stream
 * ids must be refreshed through UpdateAvailablePhenomenaStreams before leaf wetness readings are
 * processed, because the leaf wetness legend depends on it.
 */
using Common.Phenomena.Interfaces;
using Prism;
using Prism.Commands;
using CybeTra.Core.Common;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Services.Interfaces;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using CollectionExtensions = CybeTra.Core.Extensions.CollectionExtensions;

namespace CybeTra.Core.PartialViewModels
{
    public class BaseChartPartialViewModel : BasePartialViewModel, IActiveAware
    {
        /// <summary>
        /// Only the soil temperature, soil moisture and leaf wetness charts are created in the
        /// constructor; this chart and the others stay null until a derived class assigns them.
        /// </summary>
        private PredictionsChart deltaTChart;
        private MultipleSeriesChart leafWetnessChart;
        private bool isActive;
        private PredictionsChart pressureChart;
        /// <summary>
        /// Created lazily by the SelectedOADate getter, so it stays null until something reads that
        /// property.
        /// </summary>
        private Subject<SelectedChartDataPoint> selectedOADate;
        private MultipleSeriesChart soilMoistureChart;
        private MultipleSeriesChart soilTemperatureChart;
        private PredictionsChart tempAndHumidityChart;
        private PredictionsChart vapourPressureDeficitChart;
        private PredictionsChartWithTotal waterBalanceChart;
        private PredictionsChartWithTotal rainfallChart;
        private PredictionsChart temperatureSparkChart;
        private PredictionsChart rainSparkChart;
        private DaySummaryChart daySummaryChart;

        protected IGrowingConditionsDataStore GrowingConditionsDataStore { get; }
        protected ITimeZoneService TimeZoneService { get; }
        protected IUnitDetailsManager UnitDetailsManager { get; }

        public BaseChartPartialViewModel(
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
                  userDataManager)
        {
            TimeZoneService = timeZoneService;
            UnitDetailsManager = unitDetailsManager;
            GrowingConditionsDataStore = growingConditionsDataStore;

            // Each command lambda reads the chart property when the tap happens, not when the
            // command is built, so replacing a chart property changes which chart is reported.
            soilTemperatureChart = new MultipleSeriesChart("Soil Temperature")
            {
                SelectedDataPointCommand = new DelegateCommand<double?>(oaData => UpdateSelectedDate(SoilTemperatureChart, oaData))
            };

            soilMoistureChart = new MultipleSeriesChart("Soil Moisture")
            {
                SelectedDataPointCommand = new DelegateCommand<double?>(oaData => UpdateSelectedDate(SoilMoistureChart, oaData))
            };

            leafWetnessChart = new MultipleSeriesChart("Leaf Wetness")
            {
                SelectedDataPointCommand = new DelegateCommand<double?>(oaData => UpdateSelectedDate(LeafWetnessChart, oaData))
            };
        }

        public event EventHandler IsActiveChanged;

        /// <summary>
        /// The setter goes through Prism's SetProperty, so OnIsActiveChanged runs only when the
        /// value actually changes, and setting the same value again raises no event.
        /// </summary>
        public virtual bool IsActive
        {
            get => isActive;
            set => SetProperty(ref isActive, value, OnIsActiveChanged);
        }

        /// <summary>
        /// The list instance never changes; it is emptied and refilled in place, so bindings rely
        /// on the explicit change notification in UpdateAvailablePhenomenaStreams.
        /// </summary>
        public List<string> AvailablePhenomenaStreamIds { get; } = new List<string>();

        public PredictionsChart DeltaTChart
        {
            get => deltaTChart;
            set => SetProperty(ref deltaTChart, value);
        }

        public MultipleSeriesChart LeafWetnessChart
        {
            get => leafWetnessChart;
            set => SetProperty(ref leafWetnessChart, value);
        }

        public PredictionsChart PressureChart
        {
            get => pressureChart;
            set => SetProperty(ref pressureChart, value);
        }

        /// <summary>
        /// Because `??` binds more loosely than the member call, the first read creates the subject
        /// and returns its AsObservable wrapper, and every later read returns the subject itself
        /// typed as IObservable. Until the first read there is no subject, and selections reported
        /// in that time are lost.
        /// </summary>
        public IObservable<SelectedChartDataPoint> SelectedOADate =>
            selectedOADate ?? (selectedOADate = new Subject<SelectedChartDataPoint>()).AsObservable();

        public MultipleSeriesChart SoilMoistureChart
        {
            get => soilMoistureChart;
            set => SetProperty(ref soilMoistureChart, value);
        }

        public MultipleSeriesChart SoilTemperatureChart
        {
            get => soilTemperatureChart;
            set => SetProperty(ref soilTemperatureChart, value);
        }

        public PredictionsChart TempAndHumidityChart
        {
            get => tempAndHumidityChart;
            set => SetProperty(ref tempAndHumidityChart, value);
        }

        public PredictionsChart VapourPressureDeficitChart
        {
            get => vapourPressureDeficitChart;
            set => SetProperty(ref vapourPressureDeficitChart, value);
        }

        public PredictionsChartWithTotal WaterBalanceChart
        {
            get => waterBalanceChart;
            set => SetProperty(ref waterBalanceChart, value);
        }

        public PredictionsChartWithTotal RainfallChart
        {
            get => rainfallChart;
            set => SetProperty(ref rainfallChart, value);
        }

        public DaySummaryChart DaySummaryChart
        {
            get => daySummaryChart;
            set => SetProperty(ref daySummaryChart, value);
        }

        public PredictionsChart TemperatureSparkChart
        {
            get => temperatureSparkChart;
            set => SetProperty(ref temperatureSparkChart, value);
        }

        public PredictionsChart RainSparkChart
        {
            get => rainSparkChart;
            set => SetProperty(ref rainSparkChart, value);
        }

        protected async Task ClearChartSeries(MultipleSeriesChart multipleSeriesChart)
        {
            // Does nothing when the chart or its series collection is null, so callers can pass
            // charts that have not been created yet.
            if (multipleSeriesChart?.Series == null)
            {
                return;
            }

            await multipleSeriesChart.Series.ClearAsync();
        }

        /// <summary>
        /// async void, so an exception thrown here cannot be awaited by the caller. Listeners are
        /// told; the stored site and location stay as last loaded, so a switched site is seen as a
        /// change by the view's own checks.
        /// </summary>
        protected virtual async void OnIsActiveChanged()
        {
            IsActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual async Task ProcessLeafWetnessReadings(
            Models.API.ResponseData.PhenomenaStream.PhenomenaStreamReadings readings,
            MultipleSeriesChart chart,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            bool canSelectDataPoints = true,
            bool hasPredicitions = false)
        {
            // Ids are lowercased before the Contains check, and null ids count as non-matching.
            // The result depends on the ids last stored by UpdateAvailablePhenomenaStreams, so
            // that call must come first.
            var hasMultipleLeafWetnessStreams = AvailablePhenomenaStreamIds.Where(pId => pId?.ToLower().Contains(PhenomenaMappings.LeafWetnessStreamsNamePrefix) ?? false)
                                                                           .HasMultipleElements();

            // With a single leaf wetness stream, the legend is just the normalised phenomena id;
            // only when several streams match does it change to a depth-based label that tells the
            // series apart.
            var legendLabel = readings.NormalisedPhenomena.Id;
            if (hasMultipleLeafWetnessStreams)
            {
                // Stays empty when the reading has no depth metadata, and the depth value passed
                // to the formatter is then null as well.
                string unitDisplay = string.Empty;
                if (readings.Metadata?.Depth != null)
                {
                    unitDisplay = await readings.Metadata.Depth.Units.ToDisplayUnit(UnitDetailsManager);
                }

                legendLabel = this.FormatLeafWetnessMultipleSeriesChartLegendLabel(readings.Metadata?.Depth?.Value, unitDisplay);
            }

            // Leaf wetness uses a chart interval of 5, against 2 for soil moisture and 1 for soil
            // temperature. Selection defaults to on here but off for the soil charts.
            await ProcessMultipleSeriesChartReadings(
                readings,
                timeStart,
                timeEnd,
                chart,
                5d,
                legendLabel,
                canSelectDataPoints,
                hasPredicitions);
        }

        protected async Task ProcessMultipleSeriesChartReadings(
            Models.API.ResponseData.PhenomenaStream.PhenomenaStreamReadings readings,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            MultipleSeriesChart chart,
            double chartInterval,
            string seriesDisplayName,
            bool canSelectDataPoints = false,
            bool hasPredictions = false)
        {
            // Without metadata the units stay empty, and the depth passed to the chart below is
            // null.
            string units = string.Empty;

            if (readings.Metadata != null)
            {
                units = await readings.Metadata.Units.ToDisplayUnit(UnitDetailsManager);
            }

            // The display format is looked up by the chart's PhenomenaId, so every chart routed
            // here needs an entry in PhenomenaMappings.Mappings.
            string format = PhenomenaMappings.Mappings[chart.PhenomenaId].DisplayFormat;

            // Points are averaged readings clipped to the timeStart–timeEnd range. They use the
            // reading's own units, which differ from the depth units used in the legend labels.
            var dataPoints = readings.ToDataPoints(
                timeStart,
                timeEnd,
                PhenomenaStreamReadingType.Average,
                TimeZoneService,
                UserDataManager,
                units,
                format);

            await chart.PopulateActualsAndPredictionsSeries(
                readings.Metadata?.Depth?.Value,
                dataPoints,
                units,
                chartInterval,
                seriesDisplayName,
                canSelectDataPoints,
                hasPredictions);
        }

        protected virtual async Task ProcessSoilMoistureReadings(
            Models.API.ResponseData.PhenomenaStream.PhenomenaStreamReadings readings,
            MultipleSeriesChart chart,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            bool canSelectDataPoints = false,
            bool hasPredicitons = false)
        {
            string unitDisplay = string.Empty;
            // The depth units feed only the legend label; the series values are formatted with the
            // reading units in ProcessMultipleSeriesChartReadings.
            if (readings.Metadata?.Depth != null)
            {
                unitDisplay = await readings.Metadata.Depth.Units.ToDisplayUnit(UnitDetailsManager);
            }

            string formattedDepthName = this.FormatSoilMoistureMultipleSeriesChartLegendLabel(readings.Metadata?.Depth?.Value, unitDisplay);

            await ProcessMultipleSeriesChartReadings(
                readings,
                timeStart,
                timeEnd,
                chart,
                2d,
                formattedDepthName,
                canSelectDataPoints,
                hasPredicitons);
        }

        protected virtual async Task ProcessSoilTemperatureReadings(
            Models.API.ResponseData.PhenomenaStream.PhenomenaStreamReadings readings,
            MultipleSeriesChart chart,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            bool canSelectDataPoints = false,
            bool hasPredicitons = false)
        {
            string unitDisplay = string.Empty;
            if (readings.Metadata?.Depth != null)
            {
                unitDisplay = await readings.Metadata.Depth.Units.ToDisplayUnit(UnitDetailsManager);
            }

            // Every soil temperature depth becomes its own named series, and the chart interval
            // here is 1.
            string formattedDepthName = this.FormatSoilTempMultipleSeriesChartLegendLabel(readings.Metadata?.Depth?.Value, unitDisplay);

            await ProcessMultipleSeriesChartReadings(
                readings,
                timeStart,
                timeEnd,
                chart,
                1d,
                formattedDepthName,
                canSelectDataPoints,
                hasPredicitons);
        }

        protected void UpdateAvailablePhenomenaStreams(IReadOnlyCollection<Models.API.ResponseData.PhenomenaStream.PhenomenaStreamReadings> phenomenaStreamReadingsCollection)
        {
            // The list is rebuilt from scratch each time. Ids are added in collection order, and
            // duplicates are kept.
            AvailablePhenomenaStreamIds.Clear();
            foreach (var phenomenaStreamReading in phenomenaStreamReadingsCollection)
            {
                AvailablePhenomenaStreamIds.Add(phenomenaStreamReading.NormalisedPhenomena.Id);
            }

            // Needed because the list reference never changes, so a binding would not notice the
            // new contents otherwise.
            RaisePropertyChanged(nameof(AvailablePhenomenaStreamIds));
        }

        protected void UpdateSelectedDate(IChart chart, double? oaDate)
        {
            // oaDate may be null, and it is forwarded to subscribers unchanged.
            var selectedDataPoint = new SelectedChartDataPoint(chart, oaDate);

            // If SelectedOADate has never been read, there is no subject and the selection is
            // dropped.
            selectedOADate?.OnNext(selectedDataPoint);
        }

        protected DaySummaryChart InitializePredictionsChart()
        {
            // The new chart is only returned, not stored. Its command reports whatever the
            // DaySummaryChart property holds when tapped, so the caller should assign the result
            // to that property.
            return new DaySummaryChart()
            {
                SelectedDataPointCommand = new DelegateCommand<double?>(x => UpdateSelectedDate(DaySummaryChart, x))
            };
        }
    }
}
