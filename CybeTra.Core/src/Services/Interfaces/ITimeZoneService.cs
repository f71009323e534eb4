/*
 * Converts between UTC and a site's local time by time zone id, checks for ambiguous or invalid
 * local times, and gives transition dates, offsets and the current UTC time. The site-time methods
 * take nullable inputs and return nullable results, so callers must handle null.
 */
using System;

namespace CybeTra.Core.Services.Interfaces
{
    public interface ITimeZoneService
    {
        /// <summary>
        /// Only this method takes useStandardTime, which defaults to true.
        /// </summary>
        DateTime? ConvertSiteTimeToUtc(DateTime? siteTime, string timeZoneId, bool useStandardTime = true);

        DateTime? ConvertUtcToSiteTime(DateTime? utcTime, string timeZoneId);

        bool? IsAmbiguousTime(DateTime? siteTime, string timeZoneId);

        bool? IsInvalidTime(DateTime? siteTime, string timeZoneId);

        (DateTime start, DateTime end)? RetrieveTimeZoneTransitionDates(DateTime? siteTime, string timeZoneId);

        TimeSpan? RetrieveSiteTimeOffset(DateTime? siteTime, string timeZoneId);

        DateTime RetrieveUtcNow();

        DateTimeOffset RetrieveUtcNowOffset();
    }
}
