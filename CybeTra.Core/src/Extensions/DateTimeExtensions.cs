using CybeTra.Core.Common;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Extensions
{
    /// <summary>
    /// Day and month boundaries are taken in the offset the value carries, so a value already in
    /// the site's offset gives the site's days. An end boundary is the start of the next day or
    /// month, so consecutive ranges meet without a gap.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static DateTimeOffset BeginningOfDay(this DateTimeOffset dateTimeOffset)
        {
            return new DateTimeOffset(dateTimeOffset.Date, dateTimeOffset.Offset);
        }

        public static DateTimeOffset EndOfDay(this DateTimeOffset dateTimeOffset)
        {
            return dateTimeOffset.BeginningOfDay().AddDays(1);
        }

        public static DateTimeOffset BeginningOfDayAfter(this DateTimeOffset dateTimeOffset)
        {
            return dateTimeOffset.BeginningOfDay().AddDays(1);
        }

        public static DateTimeOffset BeginningOfMonth(this DateTimeOffset dateTimeOffset)
        {
            return new DateTimeOffset(dateTimeOffset.Year, dateTimeOffset.Month, 1, 0, 0, 0, dateTimeOffset.Offset);
        }

        public static DateTimeOffset EndOfMonth(this DateTimeOffset dateTimeOffset)
        {
            return dateTimeOffset.BeginningOfMonth().AddMonths(1);
        }

        public static DateTimeOffset OneDayBefore(this DateTimeOffset dateTimeOffset)
        {
            return dateTimeOffset.AddDays(-1);
        }

        public static DateTimeOffset OneDayAfter(this DateTimeOffset dateTimeOffset)
        {
            return dateTimeOffset.AddDays(1);
        }

        public static DateTimeOffset TruncateToHour(this DateTimeOffset dateTimeOffset)
        {
            return new DateTimeOffset(dateTimeOffset.Year, dateTimeOffset.Month, dateTimeOffset.Day, dateTimeOffset.Hour, 0, 0, dateTimeOffset.Offset);
        }

        /// <summary>
        /// The wall-clock time of a value already in the site's offset.
        /// </summary>
        public static DateTime ToSiteDateTime(this DateTimeOffset siteDateTimeOffset)
        {
            return siteDateTimeOffset.DateTime;
        }

        /// <summary>
        /// Whole calendar days from the other date to this value's date (in this value's offset);
        /// 0 on the same day, 1 on the day after.
        /// </summary>
        public static int GetDifferenceBetweenDatesInDays(this DateTimeOffset dateTimeOffset, DateTime otherDate)
        {
            return (dateTimeOffset.Date - otherDate.Date).Days;
        }

        /// <summary>
        /// True when the dates are at most the given number of calendar days apart.
        /// </summary>
        public static bool IsWithinRange(this DateTime dateTime, DateTime referenceDate, int days)
        {
            return Math.Abs((dateTime.Date - referenceDate.Date).Days) <= days;
        }

        /// <summary>
        /// Start inclusive, end exclusive.
        /// </summary>
        public static bool IsDateInRange(this DateTime dateTime, (DateTime start, DateTime end) range)
        {
            return dateTime >= range.start && dateTime < range.end;
        }

        /// <summary>
        /// The index of the range holding the date, or -1.
        /// </summary>
        public static int FindDateRangeIndex(this DateTime dateTime, List<(DateTime start, DateTime end)> dateRanges)
        {
            return dateRanges?.FindIndex(range => dateTime.IsDateInRange(range)) ?? -1;
        }

        /// <summary>
        /// Splits [start, end) into consecutive one-day ranges; the last one is cut at end.
        /// </summary>
        public static List<(DateTime start, DateTime end)> GenerateDateRanges(DateTime start, DateTime end)
        {
            var dateRanges = new List<(DateTime start, DateTime end)>();

            for (var dayStart = start; dayStart < end; dayStart = dayStart.AddDays(1))
            {
                var dayEnd = dayStart.AddDays(1);
                dateRanges.Add((dayStart, dayEnd < end ? dayEnd : end));
            }

            return dateRanges;
        }

        /// <summary>
        /// "Just now" under a minute, then minutes, hours, days and weeks ago.
        /// </summary>
        public static string FormatToTimeAgo(this DateTime dateTime, DateTime now, ITranslateService translateService)
        {
            var elapsed = now - dateTime;

            if (elapsed.TotalMinutes < 1)
            {
                return translateService.GetTranslatedString(Strings.TextResources.TimelineDataLastRetrievedJustNow);
            }

            if (elapsed.TotalHours < 1)
            {
                return string.Format(translateService.GetTranslatedString(Strings.TextResources.LastRetrievedDateMinutesAgoFormat), (int)elapsed.TotalMinutes);
            }

            if (elapsed.TotalDays < 1)
            {
                return string.Format(translateService.GetTranslatedString(Strings.TextResources.LastRetrievedDateHoursAgoFormat), (int)elapsed.TotalHours);
            }

            if (elapsed.TotalDays < 7)
            {
                return string.Format(translateService.GetTranslatedString(Strings.TextResources.LastRetrievedDateDaysAgoFormat), (int)elapsed.TotalDays);
            }

            return string.Format(translateService.GetTranslatedString(Strings.TextResources.LastRetrievedDateWeeksAgoFormat), (int)(elapsed.TotalDays / 7));
        }

        /// <summary>
        /// Seconds since the Unix epoch, reading the value as UTC.
        /// </summary>
        public static long ToEpochSeconds(this DateTime utcDateTime)
        {
            return (long)(utcDateTime - DateTime.UnixEpoch).TotalSeconds;
        }
    }
}
