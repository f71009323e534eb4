/*
 * Loads the forecast for the user's weather location and turns its hourly records into at most
 * fourteen daily summaries, each with up to three sub-ranges, shown through WeatherForecasts.
 * Navigating to the page or activating the tab calls LoadData, which checks the site and location,
 * picks display units from preferences and then subscribes to the forecast stream in
 * ProcessPhenomenaStreamLocation. Each emitted result goes to ProcessWeatherForecastDataAsync,
 * which normalises the records, groups them by site day, builds daily and sub-range models and
 * swaps the visible list on the main thread. The unit fields and viewInUSUnits set in LoadData
 * must be in place before the models are built, and the grouped data is kept so the detail command
 * can rebuild today's ranges later. Deactivating the tab stops the "last retrieved" timer, reports
 * viewing time and cancels the pending retrieval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Common.VisualStates.WeatherForecast;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models.Events;
using CybeTra.Core.Models.WeatherForecast;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.ViewModels.Locations;
using Common.Phenomena.Interfaces;
using CybeTra.Core.Common;
using Timer = System.Timers.Timer;


namespace CybeTra.Core.ViewModels.WeatherForecast
{
    public class WeatherForecastViewModel : BaseTabViewModel
    {
        #region Fields

        private readonly IConnectivityService connectivityService;
        private readonly ICustomDeviceService deviceService;
        private readonly IEventAggregator eventAggregator;
        private readonly ITimeZoneService timeZoneService;
        private readonly ITranslateService translateService;
        private readonly IWeatherForecastManager weatherForecastManager;
        private readonly IPhenomenaStreamsManager phenomenaStreamsManager;
        private readonly IUnitDetailsManager unitDetailsManager;
        private string currentWeatherLocationId;
        private DataAvailability dataAvailabilityState;
        private bool isLoadingWeatherForecast;
        /// <summary>
        /// Set by CreateDailyWeatherForecast on each load and read later by
        /// ExecuteViewWeatherForecastDetailsCommand, which recalculates today's sub-ranges from it
        /// without fetching again.
        /// </summary>
        private IList<IGrouping<DateTime, WeatherForecastModel>> normalisedWeatherForecastGroupedByDay;
        private bool refreshingWeatherForecast;
        private DelegateAsyncCommand refreshWeatherForecastCommand;
        private DelegateAsyncCommand goToLocationsCommand;
        /// <summary>
        /// Replaced on every load; cancelling the previous source stops the earlier request and its
        /// subscription from delivering results into this view model.
        /// </summary>
        private CancellationTokenSource retrieveWeatherForecastTokenSource;
        private CancellationTokenSource retrievePhenomenaStreamLocationTokenSource;
        /// <summary>
        /// Set each time the tab becomes active and used on deactivation to work out how many
        /// seconds the page was viewed.
        /// </summary>
        private DateTimeOffset timeOfNavigating;
        private DelegateCommand<object> viewWeatherForecastDetailsCommand;
        private DateTime? weatherForecastDataLastRetrievedDate;
        /// <summary>
        /// Created lazily by the formatted-date getter and torn down in
        /// NavigateFromWeatherForecast, so it only ticks while the page is showing.
        /// </summary>
        private Timer weatherForecastDataLastRetrievedDateTimer;
        private string weatherForecastErrorDetailMessage;
        private string weatherForecastErrorHeaderMessage;
        private string griddedWeatherLocationName;
        private string griddedWeatherLocationSubName;

        /// <summary>
        /// The unit flag and the three unit labels below are filled in LoadData before retrieval
        /// starts, then copied into every daily and sub-range model built from that load.
        /// </summary>
        private bool viewInUSUnits;
        private string windSpeedDisplayUnit;
        private string precipitationAmountDisplayUnit;
        private string temperatureDisplayUnit;
        
        /// <summary>
        /// Site-time hour windows, each holding its start hour and end hour, used to split a day's
        /// detail into three parts: 6 to 9, 9 to 12 and 12 to 15.
        /// </summary>
        private readonly (int From, int To)[] threeHourRanges =
        {
            (6, 9), (9, 12), (12, 15)
        };

        #endregion

        #region Properties

        public IOptimizedObservableCollection<DailyWeatherForecastModel> WeatherForecasts { get; } =
            new OptimizedObservableCollection<DailyWeatherForecastModel>();

        #endregion

        public WeatherForecastViewModel(INavigationService navigationService,
            IBaseViewModelServiceContainer baseViewModelServiceContainer,
            IWeatherForecastManager weatherForecastManager,
            ITranslateService translateService,
            ICustomDeviceService deviceService,
            IEventAggregator eventAggregator,
            IConnectivityService connectivityService,
            ITimeZoneService timeZoneService,
            IPhenomenaStreamsManager phenomenaStreamsManager,
            IUnitDetailsManager unitDetailsManager)
            : base(navigationService, baseViewModelServiceContainer)
        {
            this.weatherForecastManager = weatherForecastManager;
            this.translateService = translateService;
            this.deviceService = deviceService;
            this.connectivityService = connectivityService;
            this.eventAggregator = eventAggregator;
            this.timeZoneService = timeZoneService;
            this.phenomenaStreamsManager = phenomenaStreamsManager;
            this.unitDetailsManager = unitDetailsManager;
        }

        #region Properties

        public DataAvailability DataAvailabilityState
        {
            get => dataAvailabilityState;
            set
            {
                // ShouldDisplayError depends on this state, so it is re-announced only when the
                // state actually changes.
                if (SetProperty(ref dataAvailabilityState, value)) RaisePropertyChanged(nameof(ShouldDisplayError));
            }
        }

        public bool IsLoadingWeatherForecast
        {
            get => isLoadingWeatherForecast;
            set => SetProperty(ref isLoadingWeatherForecast, value);
        }

        public DailyWeatherForecastModel PreviouslySelectedForecast { get; set; }

        public bool RefreshingWeatherForecast
        {
            get => refreshingWeatherForecast;
            set => SetProperty(ref refreshingWeatherForecast, value);
        }

        public DelegateAsyncCommand RefreshWeatherForecastCommand
        {
            // Built once on first access and then reused, so the view always binds to the same
            // command instance.
            get { return refreshWeatherForecastCommand ?? (refreshWeatherForecastCommand = new DelegateAsyncCommand(HandleDataRefresh)); }
        }

        public DelegateAsyncCommand GoToLocationsCommand
        {
            get { return goToLocationsCommand ?? (goToLocationsCommand = new DelegateAsyncCommand(ExecuteGoToLocationsCommand)); }
        }

        /// <summary>
        /// Depends on the collection's count rather than a backing field, so the code raises its
        /// change notification by hand after every clear or fill.
        /// </summary>
        public bool ShouldDisplayCacheMessage => WeatherForecasts.Count > 0;

        /// <summary>
        /// Shows the error on a failed first load, or on a failed refresh only when nothing is
        /// listed; for example, RefreshingError with 5 days listed keeps the list and hides the
        /// error.
        /// </summary>
        public bool ShouldDisplayError => DataAvailabilityState == DataAvailability.InitialLoadError
                           || (DataAvailabilityState == DataAvailability.RefreshingError && WeatherForecasts.Count == 0);

        /// <summary>
        /// The key is per weather location, so currentWeatherLocationId must be set before this is
        /// read, or the wrong location's date is used.
        /// </summary>
        public string WeatherLocationLastRetrievedKey => $"WeatherForecastDataLastRetrieved-{currentWeatherLocationId}";

        public DelegateCommand<object> ViewWeatherForecastDetailsCommand
        {
            get => viewWeatherForecastDetailsCommand ?? (viewWeatherForecastDetailsCommand = new DelegateCommand<object>(ExecuteViewWeatherForecastDetailsCommand));
        }

        public DateTime? WeatherForecastDataLastRetrievedDate
        {
            get => weatherForecastDataLastRetrievedDate;
            set
            {
                if (SetProperty(ref weatherForecastDataLastRetrievedDate, value))
                    RaisePropertyChanged(nameof(WeatherForecastDataLastRetrievedDateFormatted));
            }
        }

        public string WeatherForecastDataLastRetrievedDateFormatted
        {
            get
            {
                // A missing date or the default sentinel read back from preferences means no
                // successful retrieval is on record, so no "time ago" text is shown.
                if (!WeatherForecastDataLastRetrievedDate.HasValue || WeatherForecastDataLastRetrievedDate.Value == CybeTra.Core.Common.Constants.DateTime.DefaultWeatherForecastDataLastRetrievedDate)
                {
                    return null;
                }

                // Reading the text starts a 30-second timer if none is running, and each tick
                // raises this property again so the relative text keeps moving while the page is
                // open.
                if (weatherForecastDataLastRetrievedDateTimer == null || !weatherForecastDataLastRetrievedDateTimer.Enabled)
                {
                    weatherForecastDataLastRetrievedDateTimer = new Timer(30000);
                    weatherForecastDataLastRetrievedDateTimer.Elapsed += UpdateWeatherForecastDataLastRetrievedDate;
                    weatherForecastDataLastRetrievedDateTimer.Start();
                }

                // The stored value is converted to local time so it compares with DateTime.Now on
                // the same clock.
                var currentDateTime = DateTime.Now;
                var weatherForecastDataLastRetrievedDate = WeatherForecastDataLastRetrievedDate.Value.ToLocalTime().FormatToTimeAgo(currentDateTime, translateService);

                return weatherForecastDataLastRetrievedDate;
            }
        }

        public string WeatherForecastErrorDetailMessage
        {
            get => weatherForecastErrorDetailMessage;
            set => SetProperty(ref weatherForecastErrorDetailMessage, value);
        }

        public string WeatherForecastErrorHeaderMessage
        {
            get => weatherForecastErrorHeaderMessage;
            set => SetProperty(ref weatherForecastErrorHeaderMessage, value);
        }

        public string GriddedWeatherLocationName
        {
            get => griddedWeatherLocationName;
            set => SetProperty(ref griddedWeatherLocationName, value);
        }

        public string GriddedWeatherLocationSubName
        {
            get => griddedWeatherLocationSubName;
            set => SetProperty(ref griddedWeatherLocationSubName, value);
        }

        /// <summary>
        /// Queries the time service again on every read and shifts the current UTC instant to the
        /// site's offset.
        /// </summary>
        private DateTimeOffset NowInSiteTime => timeZoneService.RetrieveUtcNowOffset().ToOffset(SiteTimeZoneOffset);

        #endregion

        #region Methods

        #region Overrides

        public override async Task OnNavigatedToAsync(INavigationParameters parameters)
        {
            await base.OnNavigatedToAsync(parameters);

            // Marks this as a first load before loading, so a later failure is reported as
            // InitialLoadError and not as a refresh error.
            DataAvailabilityState = DataAvailability.InitialLoad;
            await LoadData();
        }

        /// <summary>
        /// Reacts to tab switches: becoming active reloads the data and starts timing the visit,
        /// and becoming inactive releases the timer and cancels retrieval.
        /// </summary>
        protected override async void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();

            if (IsActive)
            {
                timeOfNavigating = DateTimeOffset.UtcNow;
                // When navigation and activation both trigger a load, the second call to
                // ProcessPhenomenaStreamLocation cancels the first request's token.
                await LoadData();
            }
            else
            {
                NavigateFromWeatherForecast();
            }
        }

        #endregion Overrides

        #region Private

        /// <summary>
        /// Builds the sub-ranges for one day from threeHourRanges, trimming hours that have already
        /// passed when the day is today. For example, at site hour 10 the range 6–9 is skipped
        /// because 11 is at least 9, the range 9–12 becomes 11–12, and 12–15 is kept whole. From
        /// hour 14 onward every range is skipped and the list is empty.
        /// </summary>
        private List<SubWeatherForecastModel> CreateAndCalculateSubWeatherForecast(List<WeatherForecastModel> dayWorthOfWeatherForecastModels, DateTimeOffset nowInSiteTime, DateTime groupedByDay, bool workingWithTodaysData)
        {
            var subWeatherForecast = new List<SubWeatherForecastModel>();

            foreach(var mark in threeHourRanges)
            {
                var fromHour = mark.From;

                if (workingWithTodaysData)
                {
                    // A range is dropped once the next full hour reaches its end, because no
                    // future hour is left inside it.
                    if (nowInSiteTime.Hour + 1 >= mark.To)
                    {
                        continue;
                    }
                    else if (nowInSiteTime.Hour >= mark.From)
                    {
                        // A range already in progress starts at the next hour, so the current,
                        // partly elapsed hour is not counted.
                        fromHour = nowInSiteTime.Hour + 1;
                    }
                }

                var subCalculations = CreateAndCalculateSubWeatherForecast(dayWorthOfWeatherForecastModels, groupedByDay, fromHour, mark.To);

                // Ranges with no matching records come back null and are left out, so a day can
                // have fewer than three sub-ranges.
                if (subCalculations != null)
                {
                    subWeatherForecast.Add(subCalculations);
                }
            }

            return subWeatherForecast;
        }

        /// <summary>
        /// Filters one day's records to the site hours from fromHour to toHour and aggregates them.
        /// Temperature gives the max and min, wind and humidity are averaged, and precipitation
        /// amount is summed.
        /// </summary>
        private SubWeatherForecastModel CreateAndCalculateSubWeatherForecast(List<WeatherForecastModel> groupedWeatherForecastModels, DateTime groupedByDay, int fromHour, int toHour)
        {
            // Transition dates for the site time zone on that day are passed to the filter so the
            // hour matching can allow for daylight-saving changes.
            var timeZoneTransitionDates = this.timeZoneService.RetrieveTimeZoneTransitionDates(groupedByDay, SiteTimeZoneId);
            var subGroupedWeatherForecastModels = groupedWeatherForecastModels.FilterByHourRangeInADay(groupedByDay.Date, fromHour, toHour, this.timeZoneService, UserDataManager.SiteTimeZoneId, timeZoneTransitionDates).ToList();

            // Returns null so the caller can skip an empty range instead of computing Max or Min
            // over no elements.
            if (!subGroupedWeatherForecastModels.Any())
            {
                return null;
            }

            return new SubWeatherForecastModel
            {
                FromHour = fromHour,
                ToHour = toHour,
                MaxTemperature = subGroupedWeatherForecastModels.Max(gr => gr.Temperature),
                MinTemperature = subGroupedWeatherForecastModels.Min(gr => gr.Temperature),
                Wind = subGroupedWeatherForecastModels.Average(gr => gr.Wind),
                PrecipitationAmount = subGroupedWeatherForecastModels.Sum(w => w.PrecipitationAmount),
                Humidity = subGroupedWeatherForecastModels.Average(gr => gr.Humidity),
                TemperatureUnit = this.temperatureDisplayUnit,
                PrecipitationAmountUnit = this.precipitationAmountDisplayUnit,
                WindSpeedUnit = this.windSpeedDisplayUnit,
            };
        }

        /// <summary>
        /// Turns raw hourly records into daily models ordered by site date, each carrying its
        /// sub-ranges.
        /// </summary>
        private List<DailyWeatherForecastModel> CreateDailyWeatherForecast(List<WeatherForecastModel> weatherForecasts)
        {
            try
            {
                var dailyWeatherForecast = new List<DailyWeatherForecastModel>();
                var nowInSiteTime = NowInSiteTime;
                // The whole pipeline runs from one captured site time, although the today check
                // and the final date filter read NowInSiteTime again.
                var normalisedWeatherForecast = NormaliseWeatherForecast(weatherForecasts, nowInSiteTime);
                

                // Records are sorted by time before grouping by site day, so each day's group and
                // its sub-range filtering see the hours in order.
                normalisedWeatherForecastGroupedByDay = normalisedWeatherForecast.OrderBy(weatherForecastModel => weatherForecastModel.TimeStampAsDateTimeOffset).GroupByDay(timeZoneService, SiteTimeZoneId).ToList();

                foreach (var weatherForecastGroupedByDay in normalisedWeatherForecastGroupedByDay)
                {
                    // Groups keyed with a default date are skipped and produce no daily model.
                    if (weatherForecastGroupedByDay.Key != default)
                    {
                        // Today is labelled with its own translated string and gets trimmed
                        // sub-ranges, while other days use the weekday name from the mapping.
                        var workingWithTodaysData = NowInSiteTime.Date == weatherForecastGroupedByDay.Key;
                        var currentDailyWeatherForecast = new DailyWeatherForecastModel
                        {
                            DayOfWeek = !workingWithTodaysData ? translateService.GetTranslatedString(CybeTra.Core.Common.Constants.WeatherForecast.WeatherForecastLabelDayOfTheWeekMapping[weatherForecastGroupedByDay.Key.DayOfWeek]) : translateService.GetTranslatedString("WeatherForecastLabelToday"),
                            SiteDate = weatherForecastGroupedByDay.Key,
                            MaxTemperature = weatherForecastGroupedByDay.Max(gr => gr.Temperature),
                            MinTemperature = weatherForecastGroupedByDay.Min(gr => gr.Temperature),
                            PrecipitationChance = weatherForecastGroupedByDay.Max(gr => gr.PrecipitationChance),
                            PrecipitationAmount = weatherForecastGroupedByDay.Sum(gr => gr.PrecipitationAmount),
                            Wind = weatherForecastGroupedByDay.Average(gr => gr.Wind),
                            Humidity = weatherForecastGroupedByDay.Average(gr => gr.Humidity),
                            IsUSUnits = this.viewInUSUnits,
                            TemperatureUnit = this.temperatureDisplayUnit,
                            PrecipitationAmountUnit = this.precipitationAmountDisplayUnit,
                            WindSpeedUnit = this.windSpeedDisplayUnit
                        };
                        var subWeatherForecastList = weatherForecastGroupedByDay.ToList();

                        var subWeatherForecast = CreateAndCalculateSubWeatherForecast(subWeatherForecastList, nowInSiteTime, weatherForecastGroupedByDay.Key, workingWithTodaysData);
                        currentDailyWeatherForecast.SubWeatherForecasts.AddRange(subWeatherForecast);

                        dailyWeatherForecast.Add(currentDailyWeatherForecast);
                    }
                }

                var finalList = dailyWeatherForecast.OrderBy(w => w.SiteDate).ToList();
                // Keeps the days from today through today plus 13, which is 14 days in all; for
                // example, if today is the 1st, days before the 1st and after the 14th are
                // removed.
                finalList.RemoveAll(w => w.SiteDate < NowInSiteTime.Date || w.SiteDate > NowInSiteTime.Date.AddDays(13));

                return finalList;
            }
            finally
            {
                // Runs even if building the list throws, so the pull-to-refresh indicator is
                // always cleared.
                RefreshingWeatherForecast = false;
            }
        }

        private async Task ExecuteGoToLocationsCommand()
        {
            var uri = NavigationHelper.GetPageNavigationPath<LocationsViewModel>(null, true, false, false);

            await NavigationService.NavigateAsync(uri);
        }

        /// <summary>
        /// Toggles the detail panel of a tapped day, so only one day is open at a time. Tapping the
        /// open day again closes it. For today, the sub-ranges are rebuilt from the stored grouped
        /// data, so hours that passed after loading drop out.
        /// </summary>
        private void ExecuteViewWeatherForecastDetailsCommand(object dailyWeatherForecastModel)
        {
            // Any parameter that is not a daily forecast model is ignored.
            if (dailyWeatherForecastModel is not DailyWeatherForecastModel selectedDailyWeatherForecastModel)
            {
                return;
            }

            // A second tap on the day that is already selected closes it and clears the selection,
            // and no analytics or selection event is sent.
            if(PreviouslySelectedForecast == selectedDailyWeatherForecastModel)
            {
                selectedDailyWeatherForecastModel.IsCollapsed = true;
                PreviouslySelectedForecast = null;
                return;
            }

            var utcNow = this.timeZoneService.RetrieveUtcNow();
            var nowInSiteTime = this.timeZoneService.ConvertUtcToSiteTime(utcNow, SiteTimeZoneId);

            // Only today's sub-ranges depend on the current hour, so other days keep the ranges
            // built at load time.
            if (selectedDailyWeatherForecastModel.SiteDate != null && nowInSiteTime != null && nowInSiteTime.Value.Date == selectedDailyWeatherForecastModel.SiteDate.Value)
            {
                var timeZoneTransitionDates = this.timeZoneService.RetrieveTimeZoneTransitionDates(nowInSiteTime, SiteTimeZoneId);

                // Starting at the next hour matches the trimming done at load time; for example,
                // at 10:20 site time the filter starts at hour 11 and runs to 15.
                var currentHour = nowInSiteTime.Value.Hour + 1;
                var weatherCollectionOfTheDayGrouped = normalisedWeatherForecastGroupedByDay.FirstOrDefault(wf => wf.Key == nowInSiteTime.Value.Date);
                var weatherCollectionOfTheDay = weatherCollectionOfTheDayGrouped?.ToList();
                var subWeatherForecastModels = weatherCollectionOfTheDay?.FilterByHourRangeInADay(nowInSiteTime.Value.Date, currentHour, 15, this.timeZoneService, UserDataManager.SiteTimeZoneId, timeZoneTransitionDates).ToList();

                // If no hours of today are left, the tap is ignored and the day does not expand.
                if (subWeatherForecastModels == null || !subWeatherForecastModels.Any())
                {
                    return;
                }

                // The old ranges are cleared only once new records are known to exist, so a tap
                // that finds nothing keeps the earlier ranges.
                selectedDailyWeatherForecastModel.SubWeatherForecasts.Clear();

                var subCalculations = CreateAndCalculateSubWeatherForecast(subWeatherForecastModels, nowInSiteTime.Value, nowInSiteTime.Value.Date, true);

                // This can be empty even when records exist, for instance when every range has
                // already ended, and then the day is left without ranges and unexpanded.
                if (!subCalculations.Any())
                {
                    return;
                }

                selectedDailyWeatherForecastModel.SubWeatherForecasts.AddRange(subCalculations);
            }

            // Every other day is collapsed so at most one day stays expanded.
            WeatherForecasts.Where(w => w.SiteDate != selectedDailyWeatherForecastModel.SiteDate).ToList().ForEach(w => w.IsCollapsed = true);

            selectedDailyWeatherForecastModel.IsCollapsed = !selectedDailyWeatherForecastModel.IsCollapsed;

            PreviouslySelectedForecast = selectedDailyWeatherForecastModel;

            // The analytics label is the number of days between the selected site date and today,
            // followed by a translated suffix; for example, a day two days ahead gives "2" and
            // then the suffix.
            var FAnalyticsName = $"{(selectedDailyWeatherForecastModel.SiteDate!.Value.Subtract(NowInSiteTime.Date).TotalDays)} {translateService.GetTranslatedString("WeatherForecastDaysOut")}";

            // Detail analytics are recorded only when the day opens, not when it closes.
            if (!selectedDailyWeatherForecastModel.IsCollapsed)
            {
                var additionalParams = new Dictionary<string, string>
                {
                    { "Viewing14dayWeatherDetailForecastDay", FAnalyticsName }
                };

                DiagnosticsService.TrackEvent("Viewing14dayWeatherDetailTotalClicks", additionalParams);

                if (selectedDailyWeatherForecastModel.ExtremeTemperature != ExtremeTemperatures.Unknown)
                {
                    DiagnosticsService.TrackEvent("Viewing14dayWeatherDetailTotalClicksForecastExtemeTemp");
                }

                if (selectedDailyWeatherForecastModel.PrecipitationChance > 0)
                {
                    DiagnosticsService.TrackEvent("Viewing14dayWeatherDetailTotalClicksForecastRainLikelihood");
                }
            }

            // The selection is published whether the day opened or closed on this tap.
            eventAggregator.GetEvent<WeatherForceastSelectionChangedEvent>().Publish(this.PreviouslySelectedForecast);
        }

        private async Task HandleDataRefresh()
        {
            // Setting RefreshingData first lets the error handler tell a failed refresh apart from
            // a failed first load.
            DataAvailabilityState = DataAvailability.RefreshingData;
            RefreshingWeatherForecast = true;

            await LoadData(true);
        }

        /// <summary>
        /// Used when the site or location cannot be ensured, and reported as a first-load error so
        /// ShouldDisplayError shows it.
        /// </summary>
        private void HandleSiteOrLocationNotSetError()
        {
            WeatherForecastErrorHeaderMessage = translateService.GetTranslatedString("WeatherForecastLocationNotSetErrorTitle");
            WeatherForecastErrorDetailMessage = translateService.GetTranslatedString("WeatherForecastContactSupportForAssistance");
            DataAvailabilityState = DataAvailability.InitialLoadError;
        }

        private void HandleWeatherForecastRetrievalErrorsAsync(bool isRefreshing)
        {
            // Runs on the main thread because it changes bound properties, and it is posted
            // without being awaited, so the caller goes on at once.
            deviceService.BeginInvokeOnMainThreadAsync(() =>
            {
                WeatherForecastErrorHeaderMessage = translateService.GetTranslatedString("WeatherForecastLoadDataErrorTitle");

                // The detail text and analytics event depend on the connection state at the moment
                // of the error, not on the exception itself.
                if (!connectivityService.HasInternetConnection)
                {
                    DiagnosticsService.TrackEvent("Viewing14dayWeatherInternetError");
                    WeatherForecastErrorDetailMessage = translateService.GetTranslatedString("WeatherForecastNoInternetError");
                }
                else
                {
                    DiagnosticsService.TrackEvent("Viewing14dayWeatherAPIError");
                    WeatherForecastErrorDetailMessage = translateService.GetTranslatedString("WeatherForecastAPIError");
                }

                // A failed refresh becomes RefreshingError only while the refresh state is still
                // current; otherwise the error screen is shown only when no days are listed.
                if (isRefreshing && DataAvailabilityState == DataAvailability.RefreshingData)
                {
                    DataAvailabilityState = DataAvailability.RefreshingError;
                }
                else if (WeatherForecasts.Count == 0)
                {
                    DataAvailabilityState = DataAvailability.InitialLoadError;
                }

                RaisePropertyChanged(nameof(ShouldDisplayCacheMessage));
                RefreshingWeatherForecast = false;
            });
        }

        /// <summary>
        /// Prepares and starts a load: it clears the list, makes sure site and location details
        /// exist, picks the unit labels and starts retrieval. The forecast itself arrives later
        /// through the subscription set up in ProcessPhenomenaStreamLocation.
        /// </summary>
        private async Task LoadData(bool isRefreshing = false)
        {
            WeatherForecasts.Clear();
            RaisePropertyChanged(nameof(ShouldDisplayCacheMessage));

            // Without site details or a location there is nothing to request, so the error is
            // shown and retrieval never starts.
            if (!await UserDataManager.EnsureSiteDetailsAvailable() || !await UserDataManager.EnsureLocationAvailable())
            {
                HandleSiteOrLocationNotSetError();
                return;
            }

            // A coordinate of exactly zero leads to a forced site refresh followed by the same
            // checks, but their results are not checked before retrieval goes on; a null location
            // makes both comparisons false and skips this step.
            if (this.UserDataManager.WeatherLocation?.Latitude == 0 || this.UserDataManager.WeatherLocation?.Longitude == 0)
            {
                await this.UserDataManager.ForceRefreshSites();
                await this.UserDataManager.EnsureSiteDetailsAvailable();
                await this.UserDataManager.EnsureLocationAvailable();
            }

            // The same comparison sets both the field that later models and the request read and
            // the local used to choose labels.
            var unitSystem = this.viewInUSUnits = await this.PreferenceService.Get<UnitSystem>("UnitSystem") == UnitSystem.US;
            if (unitSystem)
            {
                this.windSpeedDisplayUnit = await "mi h-1".ToDisplayUnit(this.unitDetailsManager);
                this.precipitationAmountDisplayUnit = await "in".ToDisplayUnit(this.unitDetailsManager);
                this.temperatureDisplayUnit = await "degF".ToDisplayUnit(this.unitDetailsManager);
            }
            else
            {
                this.windSpeedDisplayUnit = await "km h-1".ToDisplayUnit(this.unitDetailsManager);
                this.precipitationAmountDisplayUnit = await "mm".ToDisplayUnit(this.unitDetailsManager);
                this.temperatureDisplayUnit = await "degC".ToDisplayUnit(this.unitDetailsManager);
            }

            // Must run after the unit fields are set, because the request and the built models
            // read them.
            await ProcessPhenomenaStreamLocation(isRefreshing);
        }

        private async Task ProcessPhenomenaStreamLocation(bool isRefreshing)
        {
            // The location id is stored first because WeatherLocationLastRetrievedKey reads it
            // just below.
            currentWeatherLocationId = UserDataManager.WeatherLocation?.Id;
            GriddedWeatherLocationName = UserDataManager.WeatherLocation?.Name;
            GriddedWeatherLocationSubName = UserDataManager.WeatherLocation?.PlantingName;
            var weatherLocationLatitude = UserDataManager.WeatherLocation.Latitude;
            var weatherLocationLongitude = UserDataManager.WeatherLocation.Longitude;

            var weatherForecastDataLastRetrieved = await PreferenceService.GetDate(WeatherLocationLastRetrievedKey, CybeTra.Core.Common.Constants.DateTime.DefaultWeatherForecastDataLastRetrievedDate);
            // Shows the stored date from the last fresh retrieval right away, before any new data
            // arrives.
            WeatherForecastDataLastRetrievedDate = weatherForecastDataLastRetrieved;

            // Cancels any request still pending from an earlier load, so only the newest
            // subscription can fill the list.
            retrieveWeatherForecastTokenSource?.SafeCancel(DiagnosticsService);
            retrieveWeatherForecastTokenSource = new CancellationTokenSource();
            // The unit argument follows viewInUSUnits. The same token is passed to the request and
            // to Subscribe, so cancelling it also removes the subscription.
            weatherForecastManager.RetrieveFifteenDayWeatherForecast(weatherLocationLatitude, weatherLocationLongitude, viewInUSUnits ? "e" : "m", retrieveWeatherForecastTokenSource.Token).Catch((Exception exception) =>
                {
                    // Any error in the stream is handled here and replaced with an empty sequence,
                    // so the subscriber never receives an error and the stream just completes.
                    HandleWeatherForecastRetrievalErrorsAsync(isRefreshing);
                    return Observable.Empty<WeatherForecasts>();
                })
                .Subscribe(async records =>
                {
                    await ProcessWeatherForecastDataAsync(records, isRefreshing);
                }, retrieveWeatherForecastTokenSource.Token);
        }

        /// <summary>
        /// Cleans up when the tab goes inactive: it unhooks and disposes the timer so it stops
        /// raising changes, reports how long the page was viewed and cancels pending retrieval.
        /// </summary>
        private void NavigateFromWeatherForecast()
        {
            if (weatherForecastDataLastRetrievedDateTimer != null)
            {
                weatherForecastDataLastRetrievedDateTimer.Stop();
                weatherForecastDataLastRetrievedDateTimer.Elapsed -= UpdateWeatherForecastDataLastRetrievedDate;
                weatherForecastDataLastRetrievedDateTimer.Dispose();
                weatherForecastDataLastRetrievedDateTimer = null;
            }

            // Seconds since the tab became active, formatted with "N", which gives two decimal
            // places and culture-specific group separators.
            var timeSpentViewing = DateTimeOffset.UtcNow.Subtract(timeOfNavigating).TotalSeconds;
            var additionalParams = new Dictionary<string, string>
            {
                { "TimeSpentViewing14dayWeatherParameter", timeSpentViewing.ToString("N") }
            };
            DiagnosticsService.TrackEvent("TimeSpentViewing14dayWeather", additionalParams);

            retrieveWeatherForecastTokenSource?.SafeCancel(DiagnosticsService);

            retrievePhenomenaStreamLocationTokenSource?.SafeCancel(DiagnosticsService);
        }

        /// <summary>
        /// Rebuilds the records as one-hour intervals from the earliest to the latest timestamp. An
        /// interval exists only where a record sits at its start, and its amount comes from that
        /// start record. Humidity, wind, temperature and precipitation chance come from the record
        /// one hour later. For example, with records at 00:00, 01:00 and 03:00, the 00:00 interval
        /// takes its values from 01:00, the 01:00 and 03:00 intervals get null values, and 02:00 is
        /// skipped.
        /// </summary>
        private List<WeatherForecastModel> NormaliseWeatherForecast(List<WeatherForecastModel> weatherForecastsModels, DateTimeOffset nowInSiteTime)
        {
            var normalisedWeatherForecastModels = new List<WeatherForecastModel>();
            var minTime = weatherForecastsModels.OrderBy(wf => wf.TimeStampInSeconds).FirstOrDefault()?.TimeStampAsDateTimeOffset;
            var maxTime = weatherForecastsModels.OrderByDescending(wf => wf.TimeStampInSeconds).FirstOrDefault()?.TimeStampAsDateTimeOffset;

            // No input records means no earliest time, so an empty list is returned before the
            // loop runs.
            if(minTime == null)
            {
                return new List<WeatherForecastModel>();
            }

            var normal = weatherForecastsModels.ToSafeDictionary(wf => wf.TimeStampInSeconds);

            // Steps one hour at a time, so only records that sit exactly on an hour step from the
            // earliest timestamp are matched.
            for (DateTimeOffset currentTime = minTime.Value; currentTime <= maxTime; currentTime = currentTime.AddHours(1))
            {
                long timestamp = currentTime.ToUnixTimeSeconds();

                if (normal.TryGetValue(timestamp, out var precipAmount))
                {
                    var upperBoundDateTime = currentTime.AddHours(1);
                    var upperBound = upperBoundDateTime.ToUnixTimeSeconds();
                    normal.TryGetValue(upperBound, out var upperBoundWeatherForecast);

                    var normalisedWeatherForecastModel = new WeatherForecastModel
                    {
                        StartTimeInSeconds = timestamp,
                        EndTimeInSeconds = upperBound,
                        Humidity = upperBoundWeatherForecast?.Humidity,
                        Wind = upperBoundWeatherForecast?.Wind,
                        Temperature = upperBoundWeatherForecast?.Temperature,
                        PrecipitationChance = upperBoundWeatherForecast?.PrecipitationChance,
                        PrecipitationAmount = precipAmount.PrecipitationAmount
                    };

                    normalisedWeatherForecastModels.Add(normalisedWeatherForecastModel);
                }
            }

            return normalisedWeatherForecastModels;
        }

        /// <summary>
        /// Handles one emitted forecast result: it updates the last-retrieved date, builds the
        /// daily models in the caller's context and then swaps the visible list on the main thread.
        /// </summary>
        private async Task ProcessWeatherForecastDataAsync(WeatherForecasts weatherForecast, bool isRefreshing = false)
        {
            // A null result is treated like a retrieval failure.
            if (weatherForecast is null)
            {
                HandleWeatherForecastRetrievalErrorsAsync(isRefreshing);
                return;
            }

            // Only fresh data fetched while online moves the last-retrieved date, so cached
            // results keep showing the age of the older data.
            if (!weatherForecast.Cached && connectivityService.HasInternetConnection)
            {
                var nowUtc = timeZoneService.RetrieveUtcNow();
                await PreferenceService.SetDate(WeatherLocationLastRetrievedKey, nowUtc);
                WeatherForecastDataLastRetrievedDate = nowUtc;
            }

            // An empty result ends the load with LoadedNothing and leaves the list empty.
            if (!weatherForecast.Any())
            {
                DataAvailabilityState = DataAvailability.LoadedNothing;
                return;
            }

            // Each record gets its start time in site time before grouping and range filtering
            // run.
            weatherForecast.ForEach(wf => wf.StartSiteTime = wf.TimeStampAsDateTimeOffset.ToOffset(SiteTimeZoneOffset).ToSiteDateTime());

            var dailyWeatherForecast = CreateDailyWeatherForecast(weatherForecast);

            deviceService.BeginInvokeOnMainThreadAsync(() =>
            {
                // The list is cleared again on the main thread so each emitted result replaces
                // what is shown instead of adding to it.
                WeatherForecasts.Clear();

                DataAvailabilityState = DataAvailability.Loaded;

                foreach (var dailyWeatherForecastModel in dailyWeatherForecast)
                {
                    WeatherForecasts.Add(dailyWeatherForecastModel);
                }

                RefreshingWeatherForecast = false;
                RaisePropertyChanged(nameof(ShouldDisplayCacheMessage));
                // Raising this also starts the refresh timer through the getter if it is not
                // already running.
                RaisePropertyChanged(nameof(WeatherForecastDataLastRetrievedDateFormatted));
            });
        }

        /// <summary>
        /// Called by the timer on its own thread; it only raises a change so the binding reads the
        /// relative text again.
        /// </summary>
        private void UpdateWeatherForecastDataLastRetrievedDate(object sender, ElapsedEventArgs e)
        {
            RaisePropertyChanged(nameof(WeatherForecastDataLastRetrievedDateFormatted));
        }

        #endregion Private

        #endregion Methods
    }
}
