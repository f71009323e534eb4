/*
 * Turns hourly standard-operating-procedure readings for several phenomena into a seven-day
 * summary per rule, and also provides helpers for wind direction and hourly views. Actual
 * observations and forecast predictions are merged into one readings object per phenomenon. That
 * object holds one day-0 observation entry, followed by predictions keyed by site-local day index
 * and start hour. GetRecommendationsData then classifies each of days 0 to 6 from the sopEval and
 * sopScore values of those entries. Now must be set before any call, because day indices, the
 * date-range check and the day-0 entry threshold are all measured from it.
 */
#region Using Directives

using System.Diagnostics;
using System.Globalization;
using System.Reactive;
using System.Reactive.Linq;
using CybeTra.Core.Common;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures;
using CybeTra.Core.Models.StandardOperatingProcedures;
using CybeTra.Core.Processors.Interfaces;
using CybeTra.Core.Services.Interfaces;

#endregion

namespace CybeTra.Core.Processors
{
    #region Constructors

    /// <summary>
    /// Keeps no state between calls except the settable Now, so one instance can serve repeated
    /// calls as long as Now is updated first.
    /// </summary>
    public class RecommendationsProcessor(
        IUserDataManager userDataManager,
        IDiagnosticsService diagnosticsService) : IRecommendationsProcessor
    {
        /// <summary>
        /// Supplies the site time-zone offset, which is read again each time SiteTimeZoneOffset is
        /// used rather than cached.
        /// </summary>
        private readonly IUserDataManager userDataManager = userDataManager;
        /// <summary>
        /// Receives date-range parse failures and errors passed to
        /// ProcessStandardOperatingProceduresExceptions.
        /// </summary>
        private readonly IDiagnosticsService diagnosticsService = diagnosticsService;

        /// <summary>
        /// Readings for this phenomenon get the day-0 display-mapping description appended to their
        /// rule name in GetRecommendationsData.
        /// </summary>
        private const string RainfallPhenomenaID = "67b01ce5-8cb2-4294-ad38-73ee44dca9ec";

        #endregion

        #region -- Public properties --

        /// <summary>
        /// Reference instant for every "today" and "next seven days" calculation in this class; the
        /// constructor leaves it at default(DateTimeOffset), so callers must assign it first.
        /// </summary>
        public DateTimeOffset Now { get; set; }

        #endregion

        #region -- Private properties --

        /// <summary>
        /// Offset used to turn UTC prediction timestamps and day-month range dates into site-local
        /// times.
        /// </summary>
        private TimeSpan SiteTimeZoneOffset
        {
            get
            {
                return userDataManager.SiteTimeZoneOffset;
            }
        }

        #endregion

        #region -- Public helper methods --

        /// <summary>
        /// Marks each rules info whose date rule overlaps Now through Now plus six days, and
        /// returns true if at least one was marked. A rules info with no rule of type "date" counts
        /// as always valid. The list items are mutated through IsNextSevenDaysWithinValidDateRange;
        /// the flag is only ever set to true here.
        /// </summary>
        public bool IsAnyRuleValidDuringNextSevenDays(List<StandardOperatingProceduresRulesInfo> standardOperatingProceduresRulesInfoList)
        {
            var isAnyRuleValidDuringNextSevenDays = false;
            DateTimeOffset todayDate = Now;

            foreach (var standardOperatingProceduresRulesInfo in standardOperatingProceduresRulesInfoList)
            {
                // Only the first rule of type "date" is examined; any null along Config or Rules
                // leaves dateRule null, so the item falls through to being treated as valid.
                var dateRule = standardOperatingProceduresRulesInfo?.Config?.Rules?.Where(rule => rule.Type == "date").FirstOrDefault();

                if(dateRule != null)
                {
                    foreach (var condition in dateRule.Conditions)
                    {
                        // Each condition's Value is expected to serialise to a JSON list of
                        // start/end pairs; a value that is null or does not yield a list is
                        // skipped.
                        var dateRanges = condition.Value?.ToString().FromSafeJson<List<StandardOperatingProceduresDateRange>>();

                        if (dateRanges != null)
                        {
                            foreach (var dateRange in dateRanges)
                            {
                                DateTimeOffset startDate;
                                DateTimeOffset endDate;

                                try
                                {
                                    // Ranges carry day and month only, so ParseExact fills in the
                                    // current year. A range whose end falls before its start spans
                                    // the year end: when today is on or before its end it began in
                                    // the previous year, otherwise it ends in the following year.
                                    var start = DateTime.ParseExact(dateRange.start, Common.Constants.DateTime.Formatting.DateMonthFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                                    
                                    // The start is taken at midnight of the parsed day in site
                                    // time, so any moment on that site-local day is on or after
                                    // it.
                                    startDate = new DateTimeOffset(start, SiteTimeZoneOffset);

                                    var end = DateTime.ParseExact(dateRange.end, Common.Constants.DateTime.Formatting.DateMonthFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                                    
                                    if(end < start)
                                    {
                                        // Worked example: a range from 1 Dec to 28 Feb with today
                                        // on 10 Jan gives an end of 28 Feb this year, which is not
                                        // before today. The start therefore becomes 1 Dec of last
                                        // year. With today on 15 Dec, the end becomes 28 Feb of
                                        // next year instead.
                                        if (todayDate.ToOffset(SiteTimeZoneOffset).Date <= end)
                                        {
                                            start = start.AddYears(-1);
                                            startDate = new DateTimeOffset(start, SiteTimeZoneOffset);
                                        }
                                        else
                                        {
                                            end = end.AddYears(1);
                                        }
                                    }

                                    // The end is passed through EndOfDay before the comparison
                                    // below.
                                    endDate = new DateTimeOffset(end, SiteTimeZoneOffset).EndOfDay();
                                }
                                catch(Exception ex) 
                                {
                                    // A range that fails to parse is reported and skipped; the
                                    // remaining ranges and conditions are still checked.
                                    diagnosticsService.TrackError(ex);
                                    continue;
                                }

                                // Probes seven instants, Now plus 0 to 6 whole days, keeping Now's
                                // time of day. A range starting on the seventh day after today is
                                // therefore not seen.
                                for (var i = 0; i < 7; i++)
                                {
                                    if (todayDate.AddDays(i) >= startDate && todayDate.AddDays(i) <= endDate)
                                    {
                                        standardOperatingProceduresRulesInfo.IsNextSevenDaysWithinValidDateRange = true;
                                        isAnyRuleValidDuringNextSevenDays = true;
                                        break;
                                    }
                                }

                                // Once this info is marked, its remaining ranges are skipped; the
                                // condition loop itself keeps running, but each later condition
                                // stops after its first range.
                                if (standardOperatingProceduresRulesInfo.IsNextSevenDaysWithinValidDateRange)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // Skips the unconditional marking below, so an item with a date rule is valid
                    // only if one of its ranges matched.
                    continue;
                }

                standardOperatingProceduresRulesInfo.IsNextSevenDaysWithinValidDateRange = true;
                isAnyRuleValidDuringNextSevenDays = true;
            }

            return isAnyRuleValidDuringNextSevenDays;
        }

        /// <summary>
        /// For every phenomenon id that has predictions, builds a merged readings object and seven
        /// per-day summary items, appends a StandardOperatingProceduresItem to the caller's
        /// sopList, and returns the merged readings in phenomenaIds order. Ids without predictions
        /// add nothing to either list. A rules info with a matching PhenomenaId must exist, because
        /// sopRulesInfo is dereferenced without a null check.
        /// </summary>
        public List<StandardOperatingProceduresReadings> GetRecommendationsData(
            List<StandardOperatingProceduresReadings> sopPredictionsList, 
            List<StandardOperatingProceduresReadings> sopActualsList, 
            List<StandardOperatingProceduresItem> sopList, 
            IReadOnlyCollection<string> phenomenaIds,
            List<StandardOperatingProceduresRulesInfo> standardOperatingProceduresRulesInfoList)
        {
            // Sort the readings with there phenomenaIDs
            List<StandardOperatingProceduresReadings> calculatedSOPList = [];

            foreach (var phenomenaId in phenomenaIds)
            {
                // Only the first actuals and first predictions entry per phenomenon id are used;
                // duplicates are ignored.
                var actualReadings = (from r in sopActualsList where r.Phenomena.ID == phenomenaId select r).FirstOrDefault();
                var predictionReadings = (from r in sopPredictionsList where r.Phenomena.ID == phenomenaId select r).FirstOrDefault();
                var customText = ": ";

                if (predictionReadings != null)
                {
                    var calculatedReading = GetMergedObservationsAndPredictions(actualReadings, predictionReadings);
                    var sopRulesInfo = (from info in standardOperatingProceduresRulesInfoList where info.PhenomenaId == phenomenaId select info).FirstOrDefault();
                    var items = new List<NextSevenDaysDetailItem>();

                    for (var i = 0; i < 7; i++)
                    {
                        var item = new NextSevenDaysDetailItem { Day = i, ItemType = StandardOperatingProceduresItemType.Value };

                        items.Add(item);

                        // Display-mapping presentation shows colours and scores rather than hour
                        // counts, so GetSopObservables will add no Total for a rule where every
                        // day has this flag cleared.
                        if(sopRulesInfo.Config?.DisplayMode?.Presentation == "UseDisplayMappings")
                        {
                            item.IsHoursDisplayed = false;
                        }

                        if (calculatedReading == null)
                        {
                            item.DayHasErrorData = true;
                        }
                        else if(i == 0 && calculatedReading.Data.Where(d => d.Day == i).Count() < 24 - Now.Hour)
                        {
                            item.DayHasErrorData = true;
                        }
                        else if (i != 0 && calculatedReading.Data.Where(d => d.Day == i).Count() != 24)
                        {
                            item.DayHasErrorData = true;
                        }
                        else if (calculatedReading.Data.Where(d => d.Day == i && d.Value.ContainsKey("sopEval") && d.Value["sopEval"] == "error").Count() > 0)
                        {
                            item.DayHasErrorData = true;
                        }
                        else if (calculatedReading.Data.Where(d => d.Day == i && d.Value.ContainsKey("sopEval") && d.Value["sopEval"] == "na").Count() == 24)
                        {
                            item.Hours = -1;
                        }
                        else
                        {
                            StandardOperatingProceduresDisplayMapping? displayMapping = null;

                            // Evaluate the calculations and set the item.Hours
                            if(sopRulesInfo.Config?.DisplayMode?.Method == "DailySum")
                            {
                                // Counts forecast hours whose sopEval is the string "true"; the
                                // observation entry is excluded even when it falls on day 0.
                                item.Hours = GetFilteredData(calculatedReading.Data, i).Where(d => !d.IsObservationItem && d.Value["sopEval"] == "true").Count();
                            }
                            else if(sopRulesInfo.Config?.DisplayMode?.Method == "DailyMax")
                            {
                                item.Hours = -1;
                                var data = GetFilteredData(calculatedReading.Data, i).ToList();

                                if (data.Count() > 0)
                                {
                                    // Picks the entry with the greatest sopEval string under
                                    // culture-sensitive comparison; on a tie the later entry wins.
                                    // Example: values "1", "3", "2" select "3".
                                    var max = data.Aggregate((item1, item2) => string.Compare(item1.Value["sopEval"], item2.Value["sopEval"]) > 0 ? item1 : item2);

                                    if(max != null)
                                    {
                                        var sopEval = max.Value["sopEval"];
                                        displayMapping = sopRulesInfo.Config.DisplayMappings.Where(m => m.Value == sopEval).FirstOrDefault();
                                    }
                                }
                            }
                            else if (sopRulesInfo.Config?.DisplayMode?.Method == "DailyMode")
                            {
                                item.Hours = -1;
                                var groupedByValues = GetFilteredData(calculatedReading.Data, i)
                                    .GroupBy(d => d.Value["sopEval"])
                                    .Select(group => new
                                    {
                                        sopEvalValue = group.Key,
                                        Items = group.ToList()
                                    }).ToList();

                                // DefaultIfEmpty makes an empty day give 0 here and a null result
                                // below instead of throwing.
                                var maxItems = groupedByValues.Select(tt => tt.Items.Count()).DefaultIfEmpty().Max();
                                // Takes the most frequent sopEval value and breaks ties by
                                // choosing the greater string. Example: "1","1","2","2","3" has
                                // counts 2, 2 and 1; "1" and "2" tie, and "2" is chosen. An empty
                                // day flows through DefaultIfEmpty as null, so result is null.
                                var result = groupedByValues.Where(tt => tt.Items.Count() == maxItems).DefaultIfEmpty().Aggregate((item1, item2) => string.Compare(item1.sopEvalValue, item2.sopEvalValue) > 0 ? item1 : item2)?.Items.FirstOrDefault();

                                if (result != null)
                                {
                                    var sopEval = result.Value["sopEval"];
                                    displayMapping = sopRulesInfo.Config.DisplayMappings.Where(m => m.Value == sopEval).FirstOrDefault();
                                }
                            }
                            else if (sopRulesInfo.Config?.DisplayMode?.Method == "DailyLast")
                            {
                                item.Hours = -1;
                                // Picks the entry with the latest end time, with the later entry
                                // winning a tie; an empty day yields null through DefaultIfEmpty.
                                var result = GetFilteredData(calculatedReading.Data, i).DefaultIfEmpty().Aggregate((item1, item2) => item1.TimeEndInMilliSeconds > item2.TimeEndInMilliSeconds ? item1 : item2);
                                
                                if (result != null)
                                {
                                    var sopEval = result.Value["sopEval"];
                                    displayMapping = sopRulesInfo.Config.DisplayMappings.Where(m => m.Value == sopEval).FirstOrDefault();
                                }
                            }
                            else
                            {
                                // An unrecognised or missing method marks the day as error data
                                // and moves on to the next day.
                                item.DayHasErrorData = true;
                                continue;
                            }

                            // A day reaches the display-mapping branch only when a mapping with a
                            // Display was found. Otherwise it falls through, and unless the
                            // presentation is ShowCountInDefaultColour it ends as error data.
                            // Because DailySum sets no mapping, its count is kept only under
                            // ShowCountInDefaultColour.
                            if(sopRulesInfo.Config?.DisplayMode?.Presentation == "UseDisplayMappings")
                            {
                                if(displayMapping?.Display != null)
                                {
                                    item.BackgroundColor = displayMapping.Display.Colour;

                                    // The score is taken over all of the day's entries, including
                                    // "na" ones and the observation, not just the filtered set
                                    // used to choose the mapping.
                                    var dayItems = calculatedReading.Data.Where(d => d.Day == i).ToList();

                                    // Process the readings if there is 'sopScore' key in the readings at least once request from API 
                                    if (dayItems.Where(d => d.Value.ContainsKey("sopScore") && d.Value["sopScore"] != null).ToList().Count > 0) 
                                    {
                                        item.Hours = GetAggregatedValue(sopRulesInfo, dayItems);
                                    }

                                    // Only the day-0 description is appended, so the rainfall rule
                                    // name reflects today's mapped state.
                                    if(phenomenaId == RainfallPhenomenaID && i == 0)
                                    {
                                        customText += displayMapping.Description;
                                    }

                                    // Keeps the colour and any score, and skips the error marking
                                    // at the end of the loop body.
                                    continue;
                                }
                            }

                            if(sopRulesInfo.Config?.DisplayMode?.Presentation == "ShowCountInDefaultColour")
                            {
                                // Allow display of hours count.
                                continue;
                            }

                            item.DayHasErrorData = true;
                        }
                    }

                    // items always holds seven entries at this point, so each phenomenon with
                    // predictions adds exactly one item to sopList.
                    if (items.Count > 0)
                    {
                        var name = sopRulesInfo.Name;

                        if(phenomenaId == RainfallPhenomenaID)
                        {
                            // With no day-0 mapping description, the rainfall name still gains the
                            // ": " separator with nothing after it.
                            name += customText;
                        }

                        sopList.Add(new StandardOperatingProceduresItem
                        {
                            PhenomenaID = sopRulesInfo.PhenomenaId,
                            RuleName = name,
                            TodayAndNextSevenDaysAvailableHours = items
                        });
                    }

                    // The merged readings are returned so that callers can build hourly views with
                    // GetTwentyFourHourReadings.
                    calculatedSOPList.Add(calculatedReading);
                }
            }

            return calculatedSOPList;
        }

        /// <summary>
        /// Merges only the first element of each list; a null or empty list counts as absent. The
        /// result is never null, and with no actuals it contains an empty observation entry.
        /// </summary>
        public StandardOperatingProceduresReadings GetWindDirectionReadings(List<StandardOperatingProceduresReadings> windPredictionsList, List<StandardOperatingProceduresReadings> windActualsList)
        {
            StandardOperatingProceduresReadings? windActualReadings = null;
            StandardOperatingProceduresReadings? windPredictionsReadings = null;

            if (windActualsList != null && windActualsList.Count > 0)
            {
                windActualReadings = windActualsList[0];
            }

            if (windPredictionsList != null && windPredictionsList.Count > 0)
            {
                windPredictionsReadings = windPredictionsList[0];
            }

            return GetMergedObservationsAndPredictions(windActualReadings, windPredictionsReadings);
        }

        /// <summary>
        /// Appends a Total item to each rule that shows hour counts on at least one day, then
        /// returns the same item objects in a new list. Total sums only positive hours, so -1
        /// markers are skipped. Example: hours 3, -1, 5, 0 give a Total of 8.
        /// </summary>
        public List<StandardOperatingProceduresItem> GetSopObservables(List<StandardOperatingProceduresItem> sopList)
        {
            List<StandardOperatingProceduresItem> advisoryList = [];

            foreach (var item in sopList)
            {
                if (item.TodayAndNextSevenDaysAvailableHours.Any(h => h.IsHoursDisplayed))
                {
                    var total = (from d in item.TodayAndNextSevenDaysAvailableHours where d.Hours > 0 select d.Hours).Sum();
                    item.TodayAndNextSevenDaysAvailableHours.Add(new NextSevenDaysDetailItem { ItemType = StandardOperatingProceduresItemType.Total, Hours = total });
                }

                advisoryList.Add(item);
            }

            return advisoryList;
        }

        /// <summary>
        /// Produces one WindDirectionItem per reading, in input order. Angle is parsed from
        /// windDirectionDegrees with invariant culture and is left at its default when that key is
        /// missing or null.
        /// </summary>
        public List<WindDirectionItem> GetTwentyFourHoursWindDirections(List<HourlyReadingsItem> twentyFourHoursReadingsItems)
        {
            var windDirectionItems = new List<WindDirectionItem>();

            foreach (var item in twentyFourHoursReadingsItems)
            {
                WindDirectionItem windDirectionItem = new WindDirectionItem();
                windDirectionItem.IsObservationItem = item.IsObservationItem;
                if (item.Readings.ContainsKey("windDirectionDegrees") && item.Readings["windDirectionDegrees"] != null)
                {
                    windDirectionItem.Angle = Convert.ToDouble(item.Readings["windDirectionDegrees"], CultureInfo.InvariantCulture);
                }

                windDirectionItems.Add(windDirectionItem);
            }

            return windDirectionItems;
        }

        /// <summary>
        /// Returns exactly 24 slots for a day's hourly view, filling hours with no reading with
        /// empty placeholders. For dayIndex 0 the first slot holds the observation entry (or an
        /// empty one), and 23 hourly slots follow from startHour, spilling into day 1 past
        /// midnight. For later days startHour is ignored, and the slots cover hours 0 to 23 of that
        /// day.
        /// </summary>
        public List<HourlyReadingsItem> GetTwentyFourHourReadings(StandardOperatingProceduresReadings readings, int dayIndex, int startHour)
        {
            var twentyFourReadings = (from d in readings.Data where d.Day == dayIndex select d)
                .Select(d => new HourlyReadingsItem
                {
                    IsObservationItem = d.IsObservationItem,
                    StartHour = d.StartHour,
                    Readings = d.Value
                }).ToList();

            var hourlyReadings = new List<HourlyReadingsItem>();

            // The observation carries StartHour -1, so it is placed explicitly as the first slot
            // rather than matched by hour in the loop below.
            if (dayIndex == 0) // get twenty four hours readings from start hour if day of readings is zero 
            {
                if (twentyFourReadings != null)
                {
                    var observation = twentyFourReadings.Where(item => item.IsObservationItem).FirstOrDefault();

                    if (observation != null)
                    {
                        hourlyReadings.Add(observation);
                    }
                    else
                    {
                        hourlyReadings.Add(new HourlyReadingsItem
                        {
                            StartHour = startHour,
                            Readings = [],
                        });
                    }
                }
                else
                {
                    hourlyReadings.Add(new HourlyReadingsItem
                    {
                        StartHour = startHour,
                        Readings = [],
                    });
                }
            }

            int iteration;

            if (dayIndex > 0)// get twenty four hours readings from 00 hrs if day of readings is greater than zero 
            {
                startHour = 0;
                iteration = 24;
            }
            else// get less hours readings by one if day of readings is zero
            {
                // One fewer hourly slot because the observation slot already occupies one of the
                // 24.
                iteration = 23;
            }

            for (var i = 0; i < iteration; i++)
            {
                if (twentyFourReadings != null)
                {
                    // Slots are matched by StartHour only; when two entries share an hour, the
                    // first one in the data wins.
                    var model = twentyFourReadings.Where(item => item.StartHour == startHour).FirstOrDefault();

                    if (model != null)
                    {
                        hourlyReadings.Add(model);
                    }
                    else
                    {
                        hourlyReadings.Add(new HourlyReadingsItem
                        {
                            StartHour = startHour,
                            Readings = [],
                        });
                    }
                }
                else
                {
                    hourlyReadings.Add(new HourlyReadingsItem
                    {
                        StartHour = startHour,
                        Readings = [],

                    });
                }


                startHour++;

                // Rolls over into the next day's entries when hours run past 23 and slots remain.
                // Example: dayIndex 0 with startHour 20 gives observation, hours 20 to 23 of day
                // 0, then hours 0 to 18 of day 1.
                if (startHour == 24 && i < iteration - 1)
                {
                    twentyFourReadings = (from d in readings.Data where d.Day == dayIndex + 1 select d)
                    .Select(d => new HourlyReadingsItem
                    {
                        IsObservationItem = d.IsObservationItem,
                        StartHour = d.StartHour,
                        Readings = d.Value
                    })?.ToList();

                    startHour = 0;
                }
            }

            return hourlyReadings;
        }

        #endregion

        #region -- Protected helper methods --

        /// <summary>
        /// Logs the exception and replaces the failure with a single Empty item; its signature fits
        /// the handler that Rx's Catch accepts, so a stream can continue instead of faulting.
        /// </summary>
        protected IObservable<StandardOperatingProceduresItem> ProcessStandardOperatingProceduresExceptions(Exception exception)
        {
            diagnosticsService.TrackError(exception);

            return Observable.Return(StandardOperatingProceduresItem.Empty);
        }

        #endregion

        #region -- Private helper methods --

        /// <summary>
        /// Always returns a new, non-null readings object whose Data starts with exactly one
        /// observation entry, followed by the predictions that survive de-duplication. Metadata and
        /// Phenomena come from actuals when present, otherwise from predictions; when both are
        /// null, only the empty observation is present.
        /// </summary>
        private StandardOperatingProceduresReadings? GetMergedObservationsAndPredictions(StandardOperatingProceduresReadings? actuals, StandardOperatingProceduresReadings? predictions)
        {
            var phenomenaReadings = new StandardOperatingProceduresReadings
            {
                Data = []
            };

            if (actuals != null)
            {
                phenomenaReadings.Metadata = actuals.Metadata;
                phenomenaReadings.Phenomena = actuals.Phenomena;
            }
            else if (predictions != null)
            {
                phenomenaReadings.Metadata = predictions.Metadata;
                phenomenaReadings.Phenomena = predictions.Phenomena;
            }

            AddObservationToPhenomenaReadings(phenomenaReadings, actuals);
            AddPredictionsToPhenomenaReadings(phenomenaReadings, predictions);

            return phenomenaReadings;
        }

        private void AddObservationToPhenomenaReadings(StandardOperatingProceduresReadings phenomenaReadings, StandardOperatingProceduresReadings? actuals)
        {
            // Selects the latest actual by end time, breaking ties by the later recorded time, and
            // rewrites it in place as the day-0 observation. The entry object is shared with the
            // actuals list, so that list sees the changes too.
            StandardOperatingProceduresData observation = null;

            // Get the most recent observation in the Actuals
            if (actuals?.Data?.Count > 0)
            {
                var mostRecentEndTime = actuals.Data.Max(d => d.TimeEndInMilliSeconds);
                observation = (from d in actuals.Data where d.TimeEndInMilliSeconds == mostRecentEndTime select d)
                              .Aggregate((item1, item2) => item1.TimeRecordedInMilliSeconds > item2.TimeRecordedInMilliSeconds ? item1 : item2);

                // Set the correct values to represent an observation
                observation.Day = 0;
                // StartHour and Minute of -1 keep the observation from matching any prediction
                // hour during de-duplication.
                observation.IsObservationItem = true;
                observation.StartHour = -1;
                observation.Minute = -1;

                phenomenaReadings.Data.Add(observation);
            }
            else
            {
                // A placeholder observation is added when there are no actuals, so day 0 always
                // carries one observation entry toward its count threshold.
                observation = GetEmptyObservation();

                phenomenaReadings.Data.Add(observation);
            }
        }

        private void AddPredictionsToPhenomenaReadings(StandardOperatingProceduresReadings phenomenaReadings, StandardOperatingProceduresReadings? predictions)
        {
            if (predictions != null)
            {
                foreach (StandardOperatingProceduresData prediction in predictions.Data)
                {
                    // Prediction timestamps are in UTC and will need to be converted to site specific timezones

                    var predictionStartDate = DateTimeOffset.FromUnixTimeMilliseconds(prediction.TimeStartInMilliSeconds).ToOffset(SiteTimeZoneOffset);
                    // The day index is computed from the site-local start against the beginning of
                    // Now's day, through an extension method.
                    var predictionEndDate = DateTimeOffset.FromUnixTimeMilliseconds(prediction.TimeEndInMilliSeconds).ToOffset(SiteTimeZoneOffset);
                    var day = predictionStartDate.GetDifferenceBetweenDatesInDays(Now.BeginningOfDay().Date);

                    // When hour is same for the actual now with the one being analysed so we have the most ideal scenario where we should discard the prediction

                    if (day == 0 && Now >= predictionStartDate)
                    {
                        // Drops day-0 predictions that started at or before Now, including the one
                        // for the current hour; the observation stands in for those hours.
                        continue;
                    }

                    // An existing entry for the same day and hour recorded no later than this
                    // prediction is replaced by it; when a later-recorded entry exists the
                    // prediction is skipped, so each hour keeps only its newest forecast.
                    if (phenomenaReadings.Data.Exists(d => d.Day == day && d.StartHour == predictionStartDate.Hour && d.TimeRecordedInMilliSeconds <= prediction.TimeRecordedInMilliSeconds))
                    {
                        // The observation has StartHour -1, so only earlier predictions can be
                        // replaced here. When two predictions share the same recorded time, the
                        // one processed later replaces the earlier one.
                        var existingHour = phenomenaReadings.Data.Where(d => d.Day == day && d.StartHour == predictionStartDate.Hour && d.TimeRecordedInMilliSeconds <= prediction.TimeRecordedInMilliSeconds)!.FirstOrDefault();
                        
                        if (existingHour != null)
                        {
                            phenomenaReadings.Data.Remove(existingHour);
                        }
                        
                        prediction.Day = day;
                        prediction.StartHour = predictionStartDate.Hour;
                        prediction.Minute = predictionStartDate.Minute;
                        prediction.TimeStart = predictionStartDate;
                        prediction.TimeEnd = predictionEndDate;
                        
                        phenomenaReadings.Data.Add(prediction);
                    }
                    else
                    {
                        // Reached when every entry for this day and hour was recorded later than
                        // this prediction, or when there is none. Example: forecasts for day 1
                        // hour 5 recorded at 200 then 100 keep the one at 200, in either order.
                        if (phenomenaReadings.Data.Exists(d => d.Day == day && d.StartHour == predictionStartDate.Hour))
                        {
                            continue;
                        }

                        // The prediction object is updated in place, so the caller's predictions
                        // list sees the new day, hour and site-local times.
                        prediction.Day = day;
                        prediction.StartHour = predictionStartDate.Hour;
                        prediction.Minute = predictionStartDate.Minute;
                        prediction.TimeStart = predictionStartDate;
                        prediction.TimeEnd = predictionEndDate;
                        
                        phenomenaReadings.Data.Add(prediction);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the placeholder observation used when no actuals exist; its empty Value
        /// dictionary has no sopEval, so the filter helper never selects it.
        /// </summary>
        private StandardOperatingProceduresData GetEmptyObservation()
        {
            var observation = new StandardOperatingProceduresData
            {
                Day = 0,
                IsObservationItem = true,
                StartHour = -1,
                Minute = -1,
                Value = []
            };

            return observation;
        }

        /// <summary>
        /// Selects the day's entries that have a sopEval other than "na"; on day 0 this can include
        /// the observation if it carries sopEval.
        /// </summary>
        private IEnumerable<StandardOperatingProceduresData> GetFilteredData(List<StandardOperatingProceduresData> data, int day)
        {
            return data.Where(d => d.Day == day && d.Value.ContainsKey("sopEval") && d.Value["sopEval"] != "na");
        }

        /// <summary>
        /// Reduces the non-null sopScore values, parsed with invariant culture, according to the
        /// display method. DailyMode yields their average, and any method without a branch here,
        /// such as DailyLast, yields 0. A value that cannot be converted to a double makes the
        /// conversion throw.
        /// </summary>
        private double GetAggregatedValue(StandardOperatingProceduresRulesInfo ruleInfo, List<StandardOperatingProceduresData> data)
        {
            var validData = data.Where(d => d.Value.ContainsKey("sopScore") && d.Value["sopScore"] != null).ToList();

            if(validData.Count == 0)
            {
                return 0;
            }

            if (ruleInfo.Config?.DisplayMode?.Method == "DailyMax")
            {
                return validData.Max(d => Convert.ToDouble(d.Value["sopScore"], CultureInfo.InvariantCulture));
            }
            else if (ruleInfo.Config?.DisplayMode?.Method == "DailyMin")
            {
                return validData.Min(d => Convert.ToDouble(d.Value["sopScore"], CultureInfo.InvariantCulture));
            }
            else if (ruleInfo.Config?.DisplayMode?.Method == "DailyMode")
            {
                return validData.Average(d => Convert.ToDouble(d.Value["sopScore"], CultureInfo.InvariantCulture));
            }
            else if (ruleInfo.Config?.DisplayMode?.Method == "DailySum")
            {
                return validData.Sum(d => Convert.ToDouble(d.Value["sopScore"], CultureInfo.InvariantCulture));
            }

            return 0;
        }
        #endregion
    }
}
