/*
 * Holds the data for a calendar view: a container with summary temperature and rain values,
 * threshold flags, unit labels and forecast times, plus an observable list of per-day items. Each
 * day item carries its own values and flags, and its FormattedDate property uses a longer label
 * only for today or the first of a month.
 */
using CybeTra.Core.Common;
using System;
using System.Collections.ObjectModel;

namespace CybeTra.Core.Models
{
    public class CalendarComponentModel
    {
        public double? MaximunTemp { get; set; }
        public double? MinimumTemp { get; set; }
        public string RainSum { get; set; }
        public string LongTermAvgMinMaxTemp { get; set; }
        public string LongTermAvgRainSum { get; set; }
        public bool IsMaxTempThresholdReached { get; set; }
        public bool IsMinTempThresholdReached { get; set; }
        public string TempUnit { get; set; }
        public string RainUnit { get; set; }
        public string Next14DaysForecastTime { get; set; }
        public string SeasonalForecastTime { get; set; }

        /// <summary>
        /// Starts as an empty collection, so callers can add day items without creating one first.
        /// </summary>
        public ObservableCollection<CalendarModel> CalendarItems { get; set; } = new ObservableCollection<CalendarModel>();
    }

    public class CalendarModel
    {
        public DateTime Date { get; set; }
        public double? UpperValue { get; set; }
        public double? LowerValue { get; set; }
        public string RainRange { get; set; }
        public double RainSum { get; set; }
        public double BarValue { get; set; }
        public CalendarViewMode ViewMode { get; set; }

        public string FormattedDate
        {
            get
            {
                // Uses the current culture: the 1st of a month shows as day plus short month name,
                // such as "1 Mar", today likewise, and any other day as a two-digit day, such as
                // "05".
                var format = (IsDateToday || IsFirstDayOfMonth) ? "d MMM" : "dd";

                return Date.ToString(format);
            }
        }

        public bool IsDateToday { get; set; }
        /// <summary>
        /// Items count as valid unless a caller clears this flag.
        /// </summary>
        public bool IsValidItem { get; set; } = true;
        /// <summary>
        /// Derived from Date on every read, so it changes whenever Date is set.
        /// </summary>
        public bool IsFirstDayOfMonth => Date.Day == 1;
        public bool IsMaxTempThresholdReached { get; set; }
        public bool IsMinTempThresholdReached { get; set; }
        public bool IsDateWithinRange { get; set; }
        public bool IsDelayed { get; set; }
    }    
}
