/*
 * Keeps only seven-day axis labels that fall before the current site day.
 */
using System;

namespace CybeTra.ContentViews.Charts;

public class BasePastSevenDaysChart : BaseSevenDaysChart
{
    protected override bool ShouldShowPrimaryAxisLabel(DateTimeOffset nowInSiteTime,
        DateTimeOffset labelDateTimeInSiteTime)
    {
        if (!base.ShouldShowPrimaryAxisLabel(nowInSiteTime, labelDateTimeInSiteTime))
        {
            return false;
        }

        // The cutoff is site-local midnight today, so a label at 00:00 today is already hidden.
        return labelDateTimeInSiteTime < new DateTimeOffset(nowInSiteTime.Date, nowInSiteTime.Offset);
    }
}
