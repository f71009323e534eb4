/*
 * Shows hourly standard operating procedure results one day at a time. Navigation parameters
 * supply the phenomena readings, optional wind direction readings, a starting day index and the
 * rule definitions; ProcessDataForSelectedDate then rebuilds three bound collections: hour
 * headers, one row per applicable rule with optional condition sub-rows, and wind directions. Day
 * 0 is a rolling next-24-hours view that opens with a "LAST" observation column, while later days
 * run from midnight. The date command shifts dayIndex and rebuilds, the expand command remembers
 * one open phenomena ID so it survives rebuilds, and the info command turns the rule definitions
 * into a legend page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.Maui.Devices;
using Prism.Commands;
using Prism.Navigation;
using CybeTra.Core.Commands;
using CybeTra.Core.Common.VisualStates.StandardOperatingProceduresHourlyData;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models;
using CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures;
using CybeTra.Core.Models.Events;
using CybeTra.Core.Models.StandardOperatingProcedures;
using CybeTra.Core.Processors.Interfaces;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.GrowingConditions;

namespace CybeTra.Core.ViewModels.DetailedCharts
{
    public class StandardOperatingProceduresHourlyChartViewModel : BaseViewModel
    {
        /// <summary>
        /// Number of header columns built per day; on day 0 the "LAST" column counts as one of
        /// them.
        /// </summary>
        private const int NumberOfHoursToDisplay = 24;
        private const int NumberOfDaysToDisplay = 7;
        private readonly ITranslateService translateService;
        private readonly IRecommendationsProcessor recommendationsProcessor;

        private DelegateCommand<object> changeSelectedDateCommand;
        private DelegateCommand<string> expandCommand;
        private DelegateCommand closePopupCommand;
        private DelegateAsyncCommand viewInfoCommand;
        /// <summary>
        /// 0 is the rolling next-24-hours view and 1 to 6 are whole days ahead; the back/forward
        /// flags are derived from it on each rebuild.
        /// </summary>
        private int dayIndex;
        private DataAvailability dataAvailabilityState = DataAvailability.Loading;
        private bool canGoBack;
        private bool canGoForward;
        private List<StandardOperatingProceduresRulesInfo> standardOperatingProceduresRulesInfoList;
        private List<StandardOperatingProceduresReadings> phenomenaReadingsList;
        private StandardOperatingProceduresReadings windDirectionsReadings;
        /// <summary>
        /// Phenomena ID of the row the user left open, reapplied when rows are recreated for
        /// another day; empty means none is open.
        /// </summary>
        private string expandedItemPhenomenaID = string.Empty;
        private string selectedDate = string.Empty;
        /// <summary>
        /// Captured once on navigation, so day 0 headers and day labels stay relative to that
        /// moment while the user pages between days.
        /// </summary>
        private DateTimeOffset now;
        private IYieldNavigationService yieldNavigationService;
        private INavigationService navigationService;
        private IBaseViewModelServiceContainer serviceContainer;

        public ObservableCollection<TwentyFourHoursHeaderItem> TwentyFourHours { get; set; } = new ObservableCollection<TwentyFourHoursHeaderItem>();

        public ObservableCollection<StandardOperatingProceduresTwentyFourHoursDetailItem> StandardOperatingProceduresTwentyFourHoursDetailItems { get; set; } = new ObservableCollection<StandardOperatingProceduresTwentyFourHoursDetailItem>();

        public ObservableCollection<WindDirectionItem> WindDirections { get; set; } = new ObservableCollection<WindDirectionItem>();

        public StandardOperatingProceduresHourlyChartViewModel(
            INavigationService navigationService,
            IBaseViewModelServiceContainer baseViewModelServiceContainer,
            ITranslateService translateService,
            IRecommendationsProcessor recommendationsProcessor,
            IYieldNavigationService yieldNavigationService)
            : base(navigationService, baseViewModelServiceContainer)
        {
            this.translateService = translateService;
            this.recommendationsProcessor = recommendationsProcessor;
            this.yieldNavigationService = yieldNavigationService;
            this.navigationService = navigationService;
            this.serviceContainer = baseViewModelServiceContainer;
        }

        /// <summary>
        /// Gets or sets a value indicating the data availability state for this page.
        /// </summary>
        public DataAvailability DataAvailabilityState
        {
            get
            {
                return dataAvailabilityState;
            }

            set
            {
                SetProperty(ref dataAvailabilityState, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the currently selected date.
        /// </summary>
        public string SelectedDate
        {
            get
            {
                return selectedDate;
            }

            set
            {
                SetProperty(ref selectedDate, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the back button should be displayed.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                return canGoBack;
            }

            set
            {
                SetProperty(ref canGoBack, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the forward button should be displayed.
        /// </summary>
        public bool CanGoForward
        {
            get
            {
                return canGoForward;
            }

            set
            {
                SetProperty(ref canGoForward, value);
            }
        }

        /// <summary>
        /// Gets command for expand/collapse of hourly item.
        /// </summary>
        public DelegateCommand<string> ExpandCommand => expandCommand ?? (expandCommand = new DelegateCommand<string>(ExecuteExpandCommand));

        /// <summary>
        /// Gets command to close popup.
        /// </summary>
        public DelegateCommand ClosePopupCommand => closePopupCommand ?? (closePopupCommand = new DelegateCommand(ExecuteClosePopupCommand));

        /// <summary>
        /// Gets change selected date command.
        /// </summary>
        public DelegateCommand<object> ChangeSelectedDateCommand => changeSelectedDateCommand ?? (changeSelectedDateCommand = new DelegateCommand<object>(ExecuteChangeSelectedDateCommand));

        /// <summary>
        /// Gets view information command.
        /// </summary>
        public DelegateAsyncCommand ViewInfoCommand => viewInfoCommand ?? (viewInfoCommand = new DelegateAsyncCommand(ExecuteViewInfoCommand));

        /// <inheritdoc/>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The base call runs first; the page data is only taken once all required parameters
            // are present.
            base.OnNavigatedTo(parameters);

            // A missing readings list leaves the page as it is, still in the loading state; an
            // empty one shows the load error below.
            if (!parameters.TryGetValue("Information", out List<StandardOperatingProceduresReadings> indexList) || indexList == null)
            {
                return;
            }

            // Wind readings are optional; without them the wind row stays empty.
            parameters.TryGetValue("WindDirectionsReadings", out StandardOperatingProceduresReadings windDir);

            if (!parameters.TryGetValue("Index", out int index))
            {
                return;
            }

            if (!parameters.TryGetValue("RulesInfo", out List<StandardOperatingProceduresRulesInfo> standardOperatingProceduresRulesInfoList))
            {
                return;
            }

            // Stored before the empty check so the date command and info command have state even
            // when the page shows an error.
            dayIndex = index;
            this.standardOperatingProceduresRulesInfoList = standardOperatingProceduresRulesInfoList;

            phenomenaReadingsList = indexList;
            windDirectionsReadings = windDir;

            if (indexList.Count == 0)
            {
                DataAvailabilityState = DataAvailability.LoadError;
                return;
            }

            // Only set once there is data to show; the rebuild reads it for the current hour and
            // the day labels.
            now = NowInSiteTime;
            this.ProcessDataForSelectedDate();
        }

        /// <summary>
        /// Runs again on each day change, and it clears and refills every collection from the
        /// stored readings, so it can be repeated. The loading state is set first, and the final
        /// state depends on whether any rule produced a row.
        /// </summary>
        private async void ProcessDataForSelectedDate()
        {
            await DeviceService.BeginInvokeOnMainThreadAsync(() =>
            {
                DataAvailabilityState = DataAvailability.Loading;
                return Task.CompletedTask;
            });

            var currentHour = 0;
            bool isPresent = false;
            // Offset.Minutes is the minute part of the site offset, so whole-hour offsets always
            // take the else branch. Example at +05:30: at 10:20 the minute 20 is below 30, so the
            // 10:30 slot is still ahead, isPresent is true and currentHour is 10; at 10:45
            // currentHour becomes 11.
            if (now.Offset.Minutes > 0 && now.Minute < now.Offset.Minutes)
            {
                isPresent = true;
                currentHour = now.Hour;
            }
            else
            {
                currentHour = now.Hour + 1;
            }

            // Day 0 has nothing before it and day 6 is the last day offered, so those ends hide
            // one arrow each.
            switch (dayIndex)
            {
                case 0:
                    CanGoBack = false;
                    CanGoForward = true;
                    break;
                case 6:
                    CanGoBack = true;
                    CanGoForward = false;
                    break;
                default:
                    CanGoBack = true;
                    CanGoForward = true;
                    break;
            }

            if (dayIndex == 0)
            {
                SelectedDate = translateService.GetTranslatedString("Next24HoursLabel");
            }
            else
            {
                var day = now.BeginningOfDay().AddDays(dayIndex);
                // Builds the weekday abbreviation followed by day and month abbreviation; trailing
                // periods that some cultures add to abbreviated names are trimmed from each part.
                SelectedDate = $"{day.ToString("ddd").TrimEnd('.')} {day.ToString("dd MMM").TrimEnd('.')}";
            }

            // Cleared before refilling so a day change never mixes columns or rows from the
            // previous day.
            TwentyFourHours.Clear();
            StandardOperatingProceduresTwentyFourHoursDetailItems.Clear();
            WindDirections.Clear();

            if (dayIndex == 0)
            {
                // The first day 0 column stands for the latest observation rather than a forecast
                // hour.
                TwentyFourHours.Add(new TwentyFourHoursHeaderItem()
                {
                    IsObservationItem = true,
                    TimeItem = new TimeItem()
                    {
                        Hour = "LAST",
                    },
                });

                // Starting at 1 leaves 23 forecast columns after "LAST", for 24 in total; "%h"
                // gives a 12-hour number without padding and "tt" the AM/PM designator.
                for (int i = 1; i < NumberOfHoursToDisplay; i++)
                {
                    // When the offset slot in the current hour has not passed yet, the first
                    // column is this hour, e.g. 10:20 at +05:30 gives "10", ":30", "AM"; otherwise
                    // the columns start one hour later.
                    if (isPresent)
                    {
                        TwentyFourHours.Add(new TwentyFourHoursHeaderItem()
                        {
                            TimeItem = new TimeItem()
                            {
                                Hour = now.AddHours(i - 1).ToString("%h"),
                                Minutes = ":" + now.Offset.Minutes,
                                TimeSuffix = now.AddHours(i - 1).ToString("tt"),
                            },
                        });
                    }
                    else
                    {
                        TwentyFourHours.Add(new TwentyFourHoursHeaderItem()
                        {
                            TimeItem = new TimeItem()
                            {
                                Hour = now.AddHours(i).ToString("%h"),
                                Minutes = now.Offset.Minutes != 0 ? ":" + now.Offset.Minutes : string.Empty,
                                TimeSuffix = now.AddHours(i).ToString("tt"),
                            },
                        });
                    }
                }
            }
            else
            {
                // Later days label all 24 hours from midnight; only the hour of day is used, so
                // the date of NowInSiteTime does not matter here. Hour 0 shows as "12" "AM".
                for (int i = 0; i < NumberOfHoursToDisplay; i++)
                {
                    var hour = NowInSiteTime.BeginningOfDay().AddHours(i);
                    TwentyFourHours.Add(new TwentyFourHoursHeaderItem()
                    {
                        TimeItem = new TimeItem()
                        {
                            Hour = hour.ToString("%h"),
                            Minutes = NowInSiteTime.Offset.Minutes != 0 ? ":" + NowInSiteTime.Offset.Minutes : string.Empty,
                            TimeSuffix = hour.ToString("tt"),
                        },
                    });
                }
            }

            // Wind Direction
            if (this.windDirectionsReadings != null)
            {
                // The same dayIndex and currentHour are passed as for the rule rows, so the wind
                // column lines up with the rule columns.
                var hourlyWindDirectionItems = recommendationsProcessor.GetTwentyFourHourReadings(this.windDirectionsReadings, dayIndex, currentHour);
                recommendationsProcessor.GetTwentyFourHoursWindDirections(hourlyWindDirectionItems).ForEach(this.WindDirections.Add);
            }

            // RULES TABLE
            foreach (var ruleInfo in standardOperatingProceduresRulesInfoList)
            {
                // Rules not valid within the next seven days get no row on any day.
                if (!ruleInfo.IsNextSevenDaysWithinValidDateRange)
                {
                    continue;
                }

                // Phenomenas details
                var heatStressReadings = phenomenaReadingsList.Where(r => r.Phenomena.ID == ruleInfo.PhenomenaId).FirstOrDefault();

                if (heatStressReadings != null)
                {
                    var twentyFourHoursData = recommendationsProcessor.GetTwentyFourHourReadings(heatStressReadings, dayIndex, currentHour);

                    var householItem = new StandardOperatingProceduresTwentyFourHoursDetailItem(translateService);
                    householItem.RuleName = ruleInfo?.Name;
                    householItem.PhenomenaID = heatStressReadings.Phenomena.ID;
                    // The main row is coloured from the "sopEval" reading of each hour.
                    householItem.TwentyFourHoursData = GetTwentyFourHoursDisplayData(twentyFourHoursData, ruleInfo?.Config.DisplayMappings, "sopEval");

                    // Each rule flagged for the expanded view adds a sub-row coloured from that
                    // rule's own mapping key instead of "sopEval".
                    foreach (var rule in ruleInfo?.Config.Rules)
                    {
                        if (rule.DisplayIn24hrScreenExpansion)
                        {
                            var conditionItem = new ConditionItem
                            {
                                Name = rule.PhenomenaDisplayName,
                                TwentyFourHoursData = GetTwentyFourHoursDisplayData(twentyFourHoursData, ruleInfo?.Config.DisplayMappings, rule.Mapping.Eval),
                            };

                            // The list is created lazily, so it stays null when no rule is
                            // flagged, and IsActivity below is then false.
                            if (householItem.Conditions == null)
                            {
                                householItem.Conditions = new List<ConditionItem>();
                            }

                            householItem.Conditions.Add(conditionItem);
                        }
                    }

                    // Set that hourly item has conditions
                    householItem.IsActivity = householItem.Conditions?.Count > 0;

                    if (householItem.IsActivity)
                    {
                        // Counts forecast hours whose "sopEval" reading is exactly "true"; the
                        // observation column is excluded, so on day 0 at most 23 hours can count.
                        householItem.TotalIdealSprayingTimeInTwentyFourHours = twentyFourHoursData.Where(item => !item.IsObservationItem && item.Readings.ContainsKey("sopEval") && item.Readings["sopEval"] == "true").Count();
                    }

                    // Reopens the row the user had expanded before the rebuild, matching by
                    // phenomena ID.
                    if (householItem.PhenomenaID == this.expandedItemPhenomenaID)
                    {
                        householItem.IsExpanded = true;
                    }

                    StandardOperatingProceduresTwentyFourHoursDetailItems.Add(householItem);
                }
            }

            // No rows means every rule was out of range or had no readings, which is shown as an
            // error rather than an empty table.
            if (StandardOperatingProceduresTwentyFourHoursDetailItems.Count == 0)
            {
                DataAvailabilityState = DataAvailability.LoadError;
            }
            else
            {
                await DeviceService.BeginInvokeOnMainThreadAsync(() =>
                {
                    DataAvailabilityState = DataAvailability.Loaded;
                    return Task.CompletedTask;
                });
            }
        }

        /// <summary>
        /// Turns each hourly reading into a display cell for one key: the cell text is the reading
        /// under mappingValue, and the colour and icon come from the display mapping whose Value
        /// equals that reading.
        /// </summary>
        private List<HourlyItem> GetTwentyFourHoursDisplayData(
            List<HourlyReadingsItem> hourlyReadingsItems,
            List<StandardOperatingProceduresDisplayMapping> displayMappings,
            string mappingValue)
        {
            var items = new List<HourlyItem>();

            foreach (var hourlyReadingsItem in hourlyReadingsItems)
            {
                var item = new HourlyItem()
                {
                    Hour = hourlyReadingsItem.StartHour,
                    IsObservationItem = hourlyReadingsItem.IsObservationItem,
                    RuleMappingDescription = hourlyReadingsItem.Readings.ContainsKey(mappingValue) ? hourlyReadingsItem.Readings[mappingValue] : string.Empty,
                };

                // A matching mapping sets the icon and colour; if no mapping has that value, both
                // are left as initialised and the colour falls back below.
                if (displayMappings != null && hourlyReadingsItem.Readings.ContainsKey(mappingValue))
                {
                    var displayValue = displayMappings?.Where(m => m.Value == (hourlyReadingsItem.Readings.ContainsKey(mappingValue) ? hourlyReadingsItem.Readings[mappingValue] : string.Empty)).FirstOrDefault()?.Display;

                    if (displayValue != null)
                    {
                        item.ShowWarningIcon = displayValue.Icon == "Warning";
                        item.HexColor = displayValue.Colour;
                    }
                }
                else
                {
                    // No mappings, or no reading under this key, always shows the warning icon
                    // with the fallback colour.
                    item.ShowWarningIcon = true;
                    item.HexColor = "#5D5E6F";
                }

                // Catches a matched mapping with an empty colour as well as no match at all.
                if (string.IsNullOrEmpty(item.HexColor))
                {
                    item.HexColor = "#5D5E6F";
                }

                // A number is only shown in cells without the warning icon, and it is always read
                // from "sopScore", whatever key the cell is coloured by.
                if (!item.ShowWarningIcon)
                {
                    if (hourlyReadingsItem.Readings != null && hourlyReadingsItem.Readings.ContainsKey("sopScore"))
                    {
                        // Parsed with the invariant culture so a stored "12.345" reads the same on
                        // any device locale, then rounded to 12.35 for display.
                        var readingValue = Convert.ToDouble(hourlyReadingsItem.Readings["sopScore"], System.Globalization.CultureInfo.InvariantCulture);
                        item.Value = MathsHelper.Round(readingValue, 2);
                    }
                }

                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// The parameter is a signed day step; Convert.ToInt16 accepts a boxed number or a numeric
        /// string, and null becomes 0, which just rebuilds the same day.
        /// </summary>
        private void ExecuteChangeSelectedDateCommand(object days)
        {
            var toMove = Convert.ToInt16(days);

            // Uses the arrow flags as bounds: from day 0 a step of -1 is ignored, while from day 3
            // a step of +1 moves to day 4 and rebuilds.
            if ((!CanGoBack && toMove < 0) || (!CanGoForward && toMove > 0))
            {
                return;
            }

            dayIndex += toMove;
            this.ProcessDataForSelectedDate();
        }

        /// <summary>
        /// Accordion behaviour: every other row collapses, the matching row toggles, and the
        /// remembered ID is kept only if that row ends up open.
        /// </summary>
        private void ExecuteExpandCommand(string phenomenaID)
        {
            // Cleared first so collapsing the open row, or an ID with no row, leaves nothing to
            // reopen on the next rebuild.
            this.expandedItemPhenomenaID = string.Empty;
            foreach (var item in StandardOperatingProceduresTwentyFourHoursDetailItems)
            {
                if (item.PhenomenaID != phenomenaID)
                {
                    item.IsExpanded = false;
                    continue;
                }

                item.IsExpanded = !item.IsExpanded;

                if (item.IsExpanded)
                {
                    this.expandedItemPhenomenaID = item.PhenomenaID;
                }

                // On iOS an event is published after each matching row is toggled; on other
                // platforms nothing is published.
                if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
                {
                    serviceContainer.EventAggregator.GetEvent<HourlySopToggleEvent>().Publish();
                }
            }
        }

        /// <summary>
        /// Builds a legend of all rule definitions, including rules out of the seven-day range,
        /// opens it when there is anything to show, then pops the current popup.
        /// </summary>
        private async Task ExecuteViewInfoCommand()
        {
            DiagnosticsService.TrackEvent("SOPRuleDefinitionView");

            var ruleInfoList = new List<StandardOperatingProceduresRulesHeaderInfo>();

            foreach (var rulesInfo in standardOperatingProceduresRulesInfoList)
            {
                // Rule header
                var ruleHeader = new StandardOperatingProceduresRulesHeaderInfo
                {
                    HeaderName = rulesInfo.Name,
                    Rules = new List<StandardOperatingProceduresRulesInfoItem>(),
                };

                // Rules shown through display mappings list one coloured entry per mapping; other
                // rules list each rule's description without a colour.
                if (rulesInfo.Config?.DisplayMode?.Presentation == "UseDisplayMappings")
                {
                    // The "na" and "error" mapping values are left out of the legend.
                    var mappings = rulesInfo.Config.DisplayMappings?.Where(mapping => mapping.Value != "na" && mapping.Value != "error")?.ToList();

                    if (mappings?.Count > 0)
                    {
                        mappings.ForEach(mapping =>
                        {
                            ruleHeader.Rules.Add(new StandardOperatingProceduresRulesInfoItem()
                            {
                                GroupName = rulesInfo.Name,
                                Information = mapping.Description,
                                DisplayColour = Microsoft.Maui.Graphics.Color.FromArgb(mapping.Display.Colour),
                            });
                        });

                        // A mappings rule adds its header only when at least one mapping remains
                        // after filtering.
                        ruleInfoList.Add(ruleHeader);
                    }
                }
                else
                {
                    rulesInfo?.Config?.Rules?.ForEach(rule =>
                    {
                        ruleHeader.Rules.Add(new StandardOperatingProceduresRulesInfoItem()
                        {
                            GroupName = rulesInfo.Name,
                            Information = rule.Description,
                        });
                    });

                    // This header is added even when the rule has no definitions, leaving an empty
                    // group.
                    ruleInfoList.Add(ruleHeader);
                }
            }

            // With no headers to show the legend page is not opened, but the popup is still popped
            // below.
            if (ruleInfoList.Count > 0)
            {
                var page = NavigationHelper.GetPageNavigationPath<StandardOperatingProceduresRulesInfoViewModel>();

                // The legend navigation is started without being awaited, and the pop on the last
                // line is awaited after it.
                this.navigationService.NavigateAsync(page, new NavigationParameters
                {
                    { "Header", TranslateService.GetTranslatedString("StandardOperatingConditionsTitle") },
                    { "SubHeader", TranslateService.GetTranslatedString("RuleDefinitionTitle") },
                    { "DetailsList", ruleInfoList },
                });
            }

            await yieldNavigationService.Pop();
        }

        /// <summary>
        /// Closes this page through the base class's navigation service rather than the yield
        /// navigation service used by the info command.
        /// </summary>
        private async void ExecuteClosePopupCommand()
        {
            await this.NavigationService.GoBackAsync();
        }
    }
}
