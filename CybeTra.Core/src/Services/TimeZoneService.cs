/*
 * Converts between UTC and a site's local time for a system time zone id, and answers questions
 * about offsets, ambiguous or invalid local times, and daylight-saving transition dates. A single
 * cached TimeZoneInfo is shared by all methods. EnsureTimeZoneInfoAvailable reloads it whenever a
 * different id is requested, and every method that reads the field calls it first. When an id
 * cannot be resolved, the conversions return their input unchanged and the queries return null.
 * Local times that fall in a spring-forward gap are pushed forward by the rule's daylight delta,
 * and fall-back duplicates are resolved to either the standard or the daylight offset.
 */
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services;

public class TimeZoneService : ITimeZoneService
{
    private readonly IDiagnosticsService diagnosticsService;
    /// <summary>
    /// Holds the zone for the most recently requested id. Calls with different ids replace this one
    /// field.
    /// </summary>
    private TimeZoneInfo? timeZoneInfo;

    public TimeZoneService(IDiagnosticsService diagnosticsService)
    {
        this.diagnosticsService = diagnosticsService;
    }

    #region Public Methods

    /// <summary>
    /// Example for US Eastern on the spring-forward day: 02:30 is invalid and is shifted by the 1h
    /// delta to 03:30, which at UTC-4 gives 07:30 UTC. A siteTime whose Kind conflicts with the
    /// zone makes ConvertTimeToUtc throw, and that exception is not caught here.
    /// </summary>
    public DateTime? ConvertSiteTimeToUtc(DateTime? siteTime, string timeZoneId, bool useStandardTime = true)
    {
        if (!siteTime.HasValue || string.IsNullOrWhiteSpace(timeZoneId))
            return null;

        if (this.EnsureTimeZoneInfoAvailable(timeZoneId))
        {
            if (this.timeZoneInfo.IsInvalidTime(siteTime.Value))
            {
                siteTime = this.AdjustInvalidSiteTime(siteTime.Value);
                if (!siteTime.HasValue)
                    return null;
            }

            // Ambiguous times return straight from the adjuster, which builds the UTC value itself
            // instead of using ConvertTimeToUtc.
            if (this.timeZoneInfo.IsAmbiguousTime(siteTime.Value))
                return this.AdjustAmbiguousSiteTime(siteTime.Value, useStandardTime);

            var convertSiteTimeToUtcTime = TimeZoneInfo.ConvertTimeToUtc(siteTime.Value, this.timeZoneInfo);
            return convertSiteTimeToUtcTime;
        }
        else
        {
            // The id could not be resolved, so the site time comes back unconverted and callers
            // cannot tell that no conversion happened.
            return siteTime;
        }
    }

    public DateTime? ConvertUtcToSiteTime(DateTime? utcTime, string timeZoneId)
    {
        if (!utcTime.HasValue || string.IsNullOrWhiteSpace(timeZoneId))
            return null;

        // An Unspecified kind is taken to mean UTC, so the value can be passed to
        // ConvertTimeFromUtc.
        if (utcTime.Value.Kind == DateTimeKind.Unspecified)
            utcTime = DateTime.SpecifyKind(utcTime.Value, DateTimeKind.Utc);

        if (this.EnsureTimeZoneInfoAvailable(timeZoneId))
        {
            var convertedTimeFromUtc = TimeZoneInfo.ConvertTimeFromUtc(utcTime.Value, this.timeZoneInfo);
            return convertedTimeFromUtc;
        }
        else
        {
            return utcTime;
        }
    }

    public bool? IsAmbiguousTime(DateTime? siteTime, string timeZoneId)
    {
        if (this.EnsureTimeZoneInfoAvailable(timeZoneId) && siteTime.HasValue)
        {
            var result = this.timeZoneInfo.IsAmbiguousTime(siteTime.Value);
            return result;
        }
        return null;
    }

    public bool? IsInvalidTime(DateTime? siteTime, string timeZoneId)
    {
        if (this.EnsureTimeZoneInfoAvailable(timeZoneId) && siteTime.HasValue)
        {
            var result = this.timeZoneInfo.IsInvalidTime(siteTime.Value);
            return result;
        }
        return null;
    }

    /// <summary>
    /// Method responsible to retrieve the DST dates for the current date selected
    /// </summary>
    /// <param name="siteTime">Site Time</param>
    /// <param name="timeZoneId">TimeZone Id</param>
    /// <returns>Start/End DST dates, otherwise null</returns>
    public (DateTime start, DateTime end)? RetrieveTimeZoneTransitionDates(DateTime? siteTime, string timeZoneId)
    {
        if (!siteTime.HasValue || string.IsNullOrWhiteSpace(timeZoneId) || !this.EnsureTimeZoneInfoAvailable(timeZoneId))
            return null;

        // Takes the first rule, in GetAdjustmentRules order, that ends after siteTime. A zone with
        // no such rule gives null.
        var annualDaylightSavingAdjustmentRule = timeZoneInfo
            .GetAdjustmentRules()
            .FirstOrDefault(ar => ar.DateEnd > siteTime);
        if (annualDaylightSavingAdjustmentRule == null)
            return null;

        var transitionTimeEnd = annualDaylightSavingAdjustmentRule.DaylightTransitionEnd;
        var transitionTimeStart = annualDaylightSavingAdjustmentRule.DaylightTransitionStart;

        // Both transitions are placed in siteTime's calendar year. For a southern-hemisphere zone,
        // such as a start in October and an end in April, the returned start is later than the
        // end.
        var annualDaylightSavingAdjustmentRuleEndDate = CreateTransitionTimeZoneDate(siteTime.Value, transitionTimeEnd);
        var annualDaylightSavingAdjustmentRuleStartDate = CreateTransitionTimeZoneDate(siteTime.Value, transitionTimeStart);

        if (!annualDaylightSavingAdjustmentRuleEndDate.HasValue || !annualDaylightSavingAdjustmentRuleStartDate.HasValue)
            return null;

        return (annualDaylightSavingAdjustmentRuleStartDate.Value, annualDaylightSavingAdjustmentRuleEndDate.Value);
    }

    /// <summary>
    /// Retrieve the site time offset value
    /// </summary>
    /// <param name="siteTime">Site Time</param>
    /// <param name="timeZoneId">TimeZone Id</param>
    /// <returns>Offset value, otherwise null</returns>
    public TimeSpan? RetrieveSiteTimeOffset(DateTime? siteTime, string timeZoneId)
    {
        if (!siteTime.HasValue || string.IsNullOrWhiteSpace(timeZoneId))
            return null;

        if (this.EnsureTimeZoneInfoAvailable(timeZoneId))
        {
            var offset = this.timeZoneInfo.GetUtcOffset(siteTime.Value);
            return offset;
        }
        return null;
    }

    /// <summary>
    /// Method responsible to retrieve the UTC DateTime
    /// </summary>
    /// <returns>A DateTime (Utc)</returns>
    public DateTime RetrieveUtcNow()
    {
        var result = DateTime.UtcNow;
        return result;
    }

    /// <summary>
    /// Method responsible to retrieve the UTC Offset
    /// </summary>
    /// <returns>A DateTimeOffset (Utc)</returns>
    public DateTimeOffset RetrieveUtcNowOffset()
    {
        var result = DateTimeOffset.UtcNow;
        return result;
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Fixed rules give a month and day directly. Floating rules give "Nth weekday of month" and
    /// need a calendar walk.
    /// </summary>
    private static DateTime? CreateTransitionTimeZoneDate(DateTime siteTime, TimeZoneInfo.TransitionTime transitionTime)
    {
        var result = transitionTime.IsFixedDateRule
            ? CreateFixedTransitionTimeZoneDate(siteTime, transitionTime)
            : CreateFluentTransitionTimeZoneDate(siteTime, transitionTime);
        return result;
    }

    private static DateTime? CreateFixedTransitionTimeZoneDate(DateTime siteTime, TimeZoneInfo.TransitionTime transitionTime)
    {
        var result = new DateTime(siteTime.Year, transitionTime.Month, transitionTime.Day, transitionTime.TimeOfDay.Hour, transitionTime.TimeOfDay.Minute, transitionTime.TimeOfDay.Second);
        return result;
    }

    /// <summary>
    /// Finds the Nth given weekday of the month; Week 5 means the last, and when the month has only
    /// four such days the fourth one is taken.
    /// </summary>
    private static DateTime? CreateFluentTransitionTimeZoneDate(DateTime siteTime, TimeZoneInfo.TransitionTime transitionTime)
    {
        // Walks each day of the month and counts occurrences of the target weekday. Example: week
        // 2, Sunday, March 2024. March 1 is a Friday, the 3rd raises the count to 2, and the 10th
        // matches.
        var start = new DateTime(siteTime.Year, transitionTime.Month, 1);
        var end = start.AddMonths(1);

        int currentWeek = 1;

        for (var date = start; date < end; date = date.AddDays(1))
        {
            if (currentWeek == transitionTime.Week && date.DayOfWeek == transitionTime.DayOfWeek)
            {
                var result = new DateTime(siteTime.Year, transitionTime.Month, date.Day, transitionTime.TimeOfDay.Hour, transitionTime.TimeOfDay.Minute, transitionTime.TimeOfDay.Second);
                return result;
            }

            if (date.DayOfWeek == transitionTime.DayOfWeek)
            {
                currentWeek++;
            }
        }

        // Week 5 means the last occurrence. October 2024 has Sundays 6, 13, 20 and 27, so the loop
        // finds no fifth one and this search backs up from the 31st to the 27th.
        if (transitionTime.Week == 5)
        {
            var last = end.AddDays(-1);
            while (last.DayOfWeek != transitionTime.DayOfWeek)
                last = last.AddDays(-1);
            return new DateTime(siteTime.Year, transitionTime.Month, last.Day, transitionTime.TimeOfDay.Hour, transitionTime.TimeOfDay.Minute, transitionTime.TimeOfDay.Second);
        }
        // Weeks 1 to 4 always match inside the loop, because every month contains at least four of
        // each weekday.
        return null;
    }

    /// <summary>
    /// Reuses the cached zone when its Id equals the request. A failed lookup is reported and
    /// returns false but leaves the previously cached zone in the field, so callers must check the
    /// result.
    /// </summary>
    private bool EnsureTimeZoneInfoAvailable(string timeZoneId)
    {
        if (this.timeZoneInfo?.Id == timeZoneId)
            return true;

        try
        {
            this.timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            return true;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return false;
    }

    /// <summary>
    /// Returns null, after tracking an event, when the zone has no adjustment rules or none whose
    /// date range contains siteTime. Unexpected exceptions are tracked as errors with the zone
    /// details.
    /// </summary>
    private DateTime? AdjustInvalidSiteTime(DateTime siteTime)
    {
        try
        {
            //We're ignoring the studyCultureInfo.Calendar.GetEra(siteTime) != 0
            //since this should never happen as we will add to the site time the respective DailyLightSaving Offset anyway
            var timeZoneInfoAdjustmentRules = this.timeZoneInfo.GetAdjustmentRules();
            if (!timeZoneInfoAdjustmentRules.Any())
            {
                this.diagnosticsService.TrackEvent("TimeZoneHasNoAdjustmentsRules", new Dictionary<string, string> { { "Data", this.FormatTimeZoneAnalyticsDetails() } });
                return null;
            }

            var timeZoneInfoAdjustmentRule = timeZoneInfoAdjustmentRules
                .FirstOrDefault(c => c.DateStart <= siteTime && c.DateEnd >= siteTime);

            if (timeZoneInfoAdjustmentRule == null)
            {
                this.diagnosticsService.TrackEvent("TimeZoneHasNoAdjustmentsRulesForSpecificDate", new Dictionary<string, string> { { "Data", this.FormatTimeZoneAnalyticsDetails() } });
                return null;
            }

            // Adding the daylight delta moves the time past the skipped interval, for example
            // 02:30 plus 1h gives 03:30.
            var result = siteTime.Add(timeZoneInfoAdjustmentRule.DaylightDelta);
            return result;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex, new Dictionary<string, string> { { "Data", this.FormatTimeZoneAnalyticsDetails() } });
        }
        return null;
    }

    /// <summary>
    /// The standard path subtracts BaseUtcOffset directly. For example, a fall-back 01:30 in US
    /// Eastern (base −5h) gives 06:30 UTC. Otherwise the daylight offset (−4h) gives 05:30 UTC.
    /// </summary>
    private DateTime? AdjustAmbiguousSiteTime(DateTime siteTime, bool useStandardTime)
    {
        if (useStandardTime)
            return DateTime.SpecifyKind(siteTime.Add(-this.timeZoneInfo.BaseUtcOffset), DateTimeKind.Utc);

        TimeSpan result;

        try
        {
            // Picks the ambiguous offset that differs from the base offset. FirstOrDefault yields
            // TimeSpan.Zero when none is found, so a zero offset also leads to the null return
            // below.
            result = this.timeZoneInfo
                .GetAmbiguousTimeOffsets(siteTime)
                .FirstOrDefault(x => !x.Equals(this.timeZoneInfo.BaseUtcOffset));

            if (result == default)
            {
                this.diagnosticsService.TrackEvent("TimeZoneHasNoDaylightSavingOffset", new Dictionary<string, string> { { "Data", this.FormatTimeZoneAnalyticsDetails() } });
                return null;
            }
        }
        catch
        {
            // GetAmbiguousTimeOffsets throws for a time it does not consider ambiguous, and that
            // case is reported here as an event.
            this.diagnosticsService.TrackEvent("TimeZoneHasNoAmbiguousTimeOffsets", new Dictionary<string, string> { { "Data", this.FormatTimeZoneAnalyticsDetails() } });
            return null;
        }

        return DateTime.SpecifyKind(siteTime.Add(-result), DateTimeKind.Utc);
    }

    private string FormatTimeZoneAnalyticsDetails()
    {
        // The null-conditional access lets this run even before any zone has been loaded.
        return $"Time Zone: Id {this.timeZoneInfo?.Id} | Name {this.timeZoneInfo?.StandardName}";
    }

    #endregion Private Methods
}
