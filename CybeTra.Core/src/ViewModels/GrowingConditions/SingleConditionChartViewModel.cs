/*
 * Backs a popup that charts one growing condition for a tapped tile over a fourteen-day window
 * that starts at the beginning of today in site time. Navigation supplies the tile, and
 * OnNavigatedTo then works out the display name, the stream ids, the chart view flag and the
 * reading frequency, in that order, before LoadData requests readings. LoadData picks the unit of
 * measure from the user's preference and subscribes to the manager's stream. Each result, or an
 * empty result put in place of an error, goes to ProcessChartReadings, which builds a fresh
 * PredictionsChart and takes either the wind path or the general path. Both paths end in
 * FinishLoadingData, which marks the chart loaded and notifies LoadedData subscribers.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Common.Phenomena.Interfaces;
using Microsoft.Maui.Graphics;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using CybeTra.Core.Common;
using CybeTra.Core.Common.VisualStates.DetailedCharts;
using CybeTra.Core.Exceptions;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Helpers.Interfaces;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.NavigationParameters;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.Interfaces;

namespace CybeTra.Core.ViewModels.GrowingConditions;

public class SingleConditionChartViewModel : BaseViewModel, IBaseDayChartViewModel, ITooltipAware, IDiagnosticsAware, ITranslateAware
{
    private readonly IThresholdDeterminer thresholdDeterminer;
    private readonly IUnitDetailsManager unitDetailsManager;
    private readonly IGrowingConditionsManager growingConditionsManager;
    private PredictionsChart chart;
    private Subject<SelectedChartDataPoint>? selectedOADate;
    /// <summary>
    /// Stays null until the LoadedData getter first runs, so a load that finishes before anyone
    /// reads LoadedData emits nothing.
    /// </summary>
    private Subject<bool> loadedData;
    private string phenomenaId;
    private string phenomenaName;
    private string phenomenaUnit;
    private Color seriesColor;
    /// <summary>
    /// Every id in this list is requested in one stream call; SetPhenomenaIdsToFetchData appends to
    /// it.
    /// </summary>
    private List<string> phenomenaIds = [];
    public PhenomenaType PhenomenaType { get; set; } = PhenomenaType.Temperature;
    private bool isShowingHourlyChart;
    private bool isShowingDailyChart;
    private bool isShowingMultiSeriesChart;
    /// <summary>
    /// Must be set by SetPhenomenaFrequency before LoadData runs, because LoadData passes it
    /// straight to the stream request.
    /// </summary>
    private PhenomenaStreamReadingFrequency phenomenaFrequency;
    private DelegateCommand closePopupCommand;
    private IPopupNavigationService popupNavigationService;


    public SingleConditionChartViewModel(INavigationService navigationService,
            IGrowingConditionsManager growingConditionsManager,
            IThresholdDeterminer thresholdDeterminer,
            IUnitDetailsManager unitDetailsManager,
            IBaseViewModelServiceContainer baseViewModelServiceContainer,
            IPopupNavigationService popupNavigationService)
        : base(navigationService, baseViewModelServiceContainer)
    {
        this.thresholdDeterminer = thresholdDeterminer;
        this.growingConditionsManager = growingConditionsManager;
        this.unitDetailsManager = unitDetailsManager;
        this.popupNavigationService = popupNavigationService;
        // Both services are taken from the same container the base class receives and are exposed
        // as public properties.
        DeviceService = baseViewModelServiceContainer.DeviceService;
        TranslateService = baseViewModelServiceContainer.TranslateService;
    }

    public ThresholdParam ThresholdParam { get; private set; }
        public ICustomDeviceService DeviceService { get; private set; }
        public ITranslateService TranslateService { get; private set; }
        /// <summary>
        /// The subject is created the first time this getter runs, and only the read-only
        /// observable is handed out.
        /// </summary>
        public IObservable<bool> LoadedData => loadedData ?? (loadedData = new Subject<bool>()).AsObservable();
        public IObservable<SelectedChartDataPoint> SelectedOADate => selectedOADate ?? (selectedOADate = new Subject<SelectedChartDataPoint>()).AsObservable();
    public DelegateCommand ClosePopupCommand => closePopupCommand ?? (closePopupCommand = new DelegateCommand(ExecuteClosePopupCommand));
    public PredictionsChart Chart { get => chart; set => SetProperty(ref chart, value); }
    public string PhenomenaId { get => phenomenaId; set => SetProperty(ref phenomenaId, value); }
    public string PhenomenaName { get => phenomenaName; set => SetProperty(ref phenomenaName, value); }
    public string PhenomenaUnit { get => phenomenaUnit; set => SetProperty(ref phenomenaUnit, value); }
    public Color SeriesColor { get => seriesColor; set => SetProperty(ref seriesColor, value); }
    public bool IsShowingHourlyChart { get => isShowingHourlyChart; set => SetProperty(ref isShowingHourlyChart, value); }
    public bool IsShowingDailyChart { get => isShowingDailyChart; set => SetProperty(ref isShowingDailyChart, value); }
    public bool IsShowingMultiSeriesChart { get => isShowingMultiSeriesChart; set => SetProperty(ref isShowingMultiSeriesChart, value); }
    public TileModel TileModel { get; set; }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        // If the parameter is missing, or it carries no tile, nothing is set and no data is
        // loaded.
        if (parameters.TryGetValue("DetailedChartParameters", out DayTileChartNavigationParameters? navigationParameters))
        {
            if (navigationParameters == null || navigationParameters.TileModel == null)
            {
                return;
            }

            TileModel = navigationParameters.TileModel;
            phenomenaId = TileModel.PhenomenaId;
            PhenomenaType = TileModel.PhenomenaType;
            // SetPhenomenaName reads PhenomenaId, so this call must come after the id is assigned
            // above.
            PhenomenaName = SetPhenomenaName(PhenomenaType);

            DiagnosticsService.TrackEvent($"{PhenomenaName} OneEightyDaysTileTapped");
            SetPhenomenaIdsToFetchData(TileModel.PhenomenaId);
            RaisePropertyChanged(nameof(PhenomenaId));
            // Both setters below must run before LoadData, which reads the ids and the frequency
            // they set.
            SetChartView();
            SetPhenomenaFrequency();
            LoadData();
        }
    }

    private void SetChartView()
    {
        // Only one flag is set to true and the other flags are left as they are. Rain, ETc and ETo
        // are shown daily, and every other type is shown hourly.
        switch (PhenomenaType)
        {
            case PhenomenaType.Rain:
            case PhenomenaType.Etc:
            case PhenomenaType.Eto:
                IsShowingDailyChart = true;
                break;
            default:
                IsShowingHourlyChart = true;
                break;
        }
    }

    private void SetPhenomenaFrequency()
    {
        // When there is no site, or the site does not display hourly readings, the result falls
        // back to Daily.
        var isSiteHourlyDisplayAvailable = UserDataManager.Site?.DisplayReadingsHourly ?? false;
        var phenomenaFrequencyOverride = isSiteHourlyDisplayAvailable
            ? PhenomenaStreamReadingFrequency.Hourly
            : PhenomenaStreamReadingFrequency.Daily;

        // Rain, ETc and ETo are always requested daily. Any other type follows the site setting
        // worked out above, so temperature is requested hourly only on sites that display readings
        // hourly.
        switch (PhenomenaType)
        {
            case PhenomenaType.Rain:
            case PhenomenaType.Etc:
            case PhenomenaType.Eto:
                phenomenaFrequency = PhenomenaStreamReadingFrequency.Daily;
                break;
            default:
                phenomenaFrequency = phenomenaFrequencyOverride;
                break;
        }
    }

        private void SetPhenomenaIdsToFetchData(string phenomenaId)
        {
            // The lookup uses the PhenomenaId property, which holds the same tile id as the
            // parameter. An unmapped id adds a null entry to the list.
            PhenomenaMappings.Mappings.TryGetValue(PhenomenaId, out PhenomenaMappings.PhenomenaMapping? phenomenaMapping);
            phenomenaIds.Add(phenomenaMapping?.StandardPhenomenaId);

            // For wind direction a second stream is requested alongside the mapped one, so that
            // ProcessChartReadings can pair speed and direction readings.
            if (phenomenaId == "Wind Direction")
            {
                phenomenaIds.Add("8e403445-68ff-3148-b222-ea09ae42ade4");
            }
        }

        private async void LoadData()
    {
        // The thresholds are awaited and stored before any readings are requested.
        ThresholdParam = await thresholdDeterminer.GetThresholds();
        PhenomenaMappings.Mappings.TryGetValue(PhenomenaId, out PhenomenaMappings.PhenomenaMapping? item);
        var standardPhenomenaId = item?.StandardPhenomenaId;
        var unitOfMeasure = new List<string>();
        var skipLocalUnitConversion = string.Empty;

        // The US unit is used only when the preference is US and a US mapping exists. Otherwise
        // the metric mapping is used when one exists. Either way the request holds at most one
        // "id:unit" entry, and depthUnit becomes "in" only in the US case and "cm" in every other
        // case.
        if ((await PreferenceService.Get<UnitSystem>("UnitSystem") == Common.UnitSystem.US)
            && global::Common.Phenomena.Common.Constants.PhenomenaUnitMappings.USCustomaryUnits.TryGetValue(standardPhenomenaId, out var usCustomaryUnit))
        {
            unitOfMeasure.Add($"{standardPhenomenaId}:{usCustomaryUnit}");
            skipLocalUnitConversion = "in";
        }
        else
        {
            if (global::Common.Phenomena.Common.Constants.PhenomenaUnitMappings.MetricUnits.TryGetValue(
                standardPhenomenaId, out var metricUnit))
            {
                unitOfMeasure.Add($"{standardPhenomenaId}:{metricUnit}");
                skipLocalUnitConversion = "cm";
            }
            else
            {
                skipLocalUnitConversion = "cm";
            }
        }

        // The range runs from the start of today to the start of the day 13 days later.
        var timeRange = RetrieveNext14DaysTimeRange();
        growingConditionsManager
            .RetrievePhenomenaStreamReadings(
                TileModel.PhenomenaStreamGroupId,
                phenomenaIds,
                unitOfMeasure,
                timeRange.Item1,
                timeRange.Item2,
                phenomenaFrequency,
                CancellationToken.None,
                handleException: false,
                depthUnit: skipLocalUnitConversion)
            .Catch<IPhenomenaStreamGroupReadings, Exception>(ProcessGeneralPhenomenaStreamReadingsExceptions)
            .Catch<IPhenomenaStreamGroupReadings, Refit.ApiException>(ProcessGeneralPhenomenaStreamReadingsExceptions)
            .Subscribe(phenomenaStreamGroupReadings =>
            {
                ProcessChartReadings(phenomenaStreamGroupReadings);
            });
    }

    protected void ProcessChartReadings(IPhenomenaStreamGroupReadings phenomenaStreamGroupReadings)
    {
        // A new chart replaces the old one on every result, so nothing from an earlier load
        // remains.
        EnsureChartInitialized();
        Chart.DataAvailability = DataAvailability.Loading;
        // A null result, an empty result or a result with no readings ends loading straight away,
        // leaving the new chart without series.
        if (phenomenaStreamGroupReadings == null || phenomenaStreamGroupReadings.IsEmpty || phenomenaStreamGroupReadings.Readings == null)
        {
            FinishLoadingData(false);
            return;
        }

        var windReadings = new WindReadings();
        var timeRange = RetrieveNext14DaysTimeRange();
        // Streams are sorted by their PhenomenaId into speed and direction. A stream with no data
        // calls FinishLoadingData on its own, so LoadedData can emit again when
        // ProcessWindReadings finishes.
        if (PhenomenaId == "Wind Direction")
        {
            foreach (var phenomenaStreamReadings in phenomenaStreamGroupReadings.Readings)
            {
                if (phenomenaStreamReadings.Data.Any())
                {
                    switch (phenomenaStreamReadings.PhenomenaId)
                    {
                        case "Wind Speed":
                            windReadings.SpeedReadings = phenomenaStreamReadings;
                            break;
                        case "Wind Direction":
                            windReadings.DirectionReadings = phenomenaStreamReadings;
                            break;
                    }
                }
                else
                {
                    FinishLoadingData(true);
                }
            }
            // The task is not awaited, so this method returns before the series are populated.
            _ = ProcessWindReadings(windReadings, timeRange);
        }
        else
        {
            // The stream at the tapped tile's depth is charted (for a tile without a depth, one
            // without a depth).
            var phenomenaStreamReadings = phenomenaStreamGroupReadings.Readings?.FirstOrDefault(readings => readings.Depth?.Value == TileModel.Depth?.Value);
            // If no stream matches the depth, null is passed on, and ProcessReadings ends loading
            // with no data.
            _ = ProcessReadings(phenomenaStreamReadings, timeRange);
        }
    }

    protected async Task ProcessReadings(PhenomenaStreamReadings readings, (DateTimeOffset,DateTimeOffset) timeRange)
    {

        // The lifted negation gives null when readings or Data is null, and "?? true" turns that
        // into true. So a missing stream, missing data and empty data all end loading early.
        if (!readings?.Data?.Any() ?? true)
        {
            FinishLoadingData(false);
            return;
        }

        var phenomenaUnit = string.Empty;
        if (readings.Metadata != null)
        {
            phenomenaUnit = await readings.Metadata.Units.ToDisplayUnit(unitDetailsManager);
            // For this one id the unit label is left empty, while phenomenaUnit itself is still
            // passed on to the seven-day sums below.
            PhenomenaUnit = PhenomenaId == "35268e0f-cc7a-3650-8c9a-f38403ba806c" ? string.Empty : phenomenaUnit;
        }

        var localisedUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(readings, unitDetailsManager);

        // Unlike the TryGetValue lookups, this indexer requires a mapping to exist for
        // PhenomenaId.
        var displayFormat = PhenomenaMappings.Mappings[PhenomenaId].DisplayFormat;

        var hadFourDaysOfReadings = false;

        // The flag is set only when the whole number of hours from the range start to now in site
        // time is exactly 24.
        if (Math.Floor((NowInSiteTime - timeRange.Item1).TotalHours) == 24)
        {
            hadFourDaysOfReadings = true;
        }

        var defaultDataInterval = 2d;

        if (PhenomenaMappings.Mappings.TryGetValue(this.PhenomenaId, out var mapping) && mapping != null)
        {
            if (mapping.DefaultChartInterval != null)
            {
                // A mapping's own interval replaces the default of 2 only when it has a value.
                defaultDataInterval = mapping.DefaultChartInterval.GetValueOrDefault(2);
            }
        }

        var readingsType = GetReadingType(TileModel.PhenomenaType);

        // Aggregate 7 days sum for ET and Rain

        if (TileModel.PhenomenaType == PhenomenaType.Rain
            || TileModel.PhenomenaType == PhenomenaType.Etc
            || TileModel.PhenomenaType == PhenomenaType.Eto)
        {
            // Rain and ET are charted as rolling sums over a window of 7 days, while other types
            // are charted as per-reading points split into actuals and predictions.
            var sevenDaySumDataPoints = PhenomenaStreamReadingsExtensions.ToSevenDaySumDataPoints(readings, timeRange.Item1, phenomenaUnit, displayFormat, NowInSiteTime, UserDataManager, TimeZoneService, 7);
            Chart.PopulatePrimarySeries(sevenDaySumDataPoints, localisedUnit, defaultDataInterval);
        }
        else
        {
            // The reading type chosen above is used only here. Water balance therefore reaches
            // this branch as Sum, while temperature and most other types use Average.
            var dataPoints = readings.Data
            .ToDataPoints(
                timeRange.Item1,
                timeRange.Item2,
                readingsType,
                TimeZoneService,
                UserDataManager,
                localisedUnit,
                displayFormat,
                hadFourDaysOfReadings);

            Chart.PopulatePrimaryActualsAndPredictionsSeries(
                dataPoints,
                localisedUnit,
                defaultDataInterval);
        }

        FinishLoadingData(true);
    }

    private async Task ProcessWindReadings(WindReadings windReadings, (DateTimeOffset, DateTimeOffset) timeRange)
    {
        // Loading is still marked finished here, so listeners on LoadedData are not left waiting
        // when the wind data cannot be charted.
        if (Chart == null)
        {
            FinishLoadingData(true);
            return;
        }
        if (windReadings == null || windReadings.SpeedReadings == null || windReadings.SpeedReadings.Metadata == null)
        {
            FinishLoadingData(true);
            return;
        }

        var localizedUnits = string.Empty;
        localizedUnits = await windReadings.SpeedReadings.Metadata.Units.ToDisplayUnit(unitDetailsManager);
        // The format always comes from the wind speed mapping, because the speed values are what
        // get plotted.
        var displayFormat = PhenomenaMappings.Mappings["Wind Speed"].DisplayFormat;
        // This conversion is given UtcNow as the current time, while the general path uses
        // NowInSiteTime.
        var windDataPoints = windReadings.ToDataPoints(timeRange.Item1, timeRange.Item2, DateTimeOffset.UtcNow, TimeZoneService, UserDataManager, localizedUnits, displayFormat);
        // Direction arrows are enabled only when more than 5 points have a nonzero angle. For
        // example, 6 such points give true and 5 give false. A null list compares as false.
        Chart.HasWindDirectionPoints = windDataPoints?.Count(dp => dp.Angle != 0) > 5;
        // Wind uses a fixed chart interval of 5 instead of the mapping's default.
        Chart.PopulatePrimaryActualsAndPredictionsSeries(
            windDataPoints,
            localizedUnits,
            5);
        FinishLoadingData(true);
    }

    private PhenomenaStreamReadingType GetReadingType(PhenomenaType phenomenaType)
    {
        // Water balance is summed like rain and ET, but ProcessReadings does not aggregate it over
        // seven days.
        switch (phenomenaType)
        {
            case PhenomenaType.Rain:
            case PhenomenaType.Etc:
            case PhenomenaType.Eto:
            case PhenomenaType.WaterBalance:
                return PhenomenaStreamReadingType.Sum;
            default:
                return PhenomenaStreamReadingType.Average;
        }
    }

    protected void FinishLoadingData(bool hasAnyData)
    {
        // The chart is marked Loaded whether or not any data arrived.
        Chart.DataAvailability = DataAvailability.Loaded;
        loadedData?.OnNext(true);
    }

    protected IObservable<IPhenomenaStreamGroupReadings> ProcessGeneralPhenomenaStreamReadingsExceptions(Exception exception)
    {
        DiagnosticsService.TrackError(exception);
        // The empty group lets the Catch operators keep the subscription alive in place of the
        // error.
        return Observable.Return(PhenomenaStreamGroupReadings.Empty);
    }

    private (DateTimeOffset, DateTimeOffset) RetrieveNext14DaysTimeRange()
    {
        // Both ends are taken from the same day start. For example, if now is partway through day
        // 0, the range runs from day 0 at 00:00 to day 13 at 00:00.
        var fromDate = NowInSiteTime.BeginningOfDay();
        var toDate = NowInSiteTime.BeginningOfDay().AddDays(13);
        return (fromDate, toDate);
    }

    private void EnsureChartInitialized()
    {
        // This always creates a new chart, and the setter raises a change so the view rebinds to
        // it.
        Chart = new PredictionsChart();
    }

    private string SetPhenomenaName(PhenomenaType phenomenaType)
    {
        // The id is checked before the type, so a tile with the "Wind Direction" id gets that name
        // whatever its type.
        if (PhenomenaId == "Wind Direction")
        {
            return "Wind Direction";
        }

        switch (phenomenaType)
        {
            case PhenomenaType.Temperature:
                return "Air Temperature";
            case PhenomenaType.Rain:
                return "Rain";
            case PhenomenaType.RelativeHumidity:
                return "Humidity";
            case PhenomenaType.SoilMoisture:
                return "Soil Moisture";
            case PhenomenaType.SoilTemp:
                return "Soil Temperature";
            case PhenomenaType.VapourPressureDeficit:
                return "VPD";
            case PhenomenaType.WaterBalance:
                return "Water Balance";
            case PhenomenaType.Etc:
                return "ETc";
            case PhenomenaType.Eto:
                return "ETo";
            case PhenomenaType.DeltaT:
                return "Delta T";
            case PhenomenaType.BarometricPressure:
                return "Pressure";
            case PhenomenaType.LeafWetness:
                return "Leaf Wetness";
            case PhenomenaType.Wind:
                return "Wind Speed";
            case PhenomenaType.WindDirection:
                return "Wind Direction";
            default:
                // A type that is not listed gets an empty name, which then appears in the tracked
                // event text.
                return string.Empty;
        }
    }

    private async void ExecuteClosePopupCommand()
    {
        // The display name, not the stream id, is logged in the close event before the popup is
        // removed.
        var phenomenaId = PhenomenaName;
        DiagnosticsService.TrackEvent($"{phenomenaId} SingleConditionChartClosed");
        await popupNavigationService.Pop();
    }
}
