/*
 * Limits seven-day axis labels to those no later than seven days after the current site time.
 */
using CybeTra.Core.Common;
using System;

namespace CybeTra.ContentViews.Charts;

public class BaseNextSevenDaysChart : BaseSevenDaysChart
{
    protected override bool ShouldShowPrimaryAxisLabel(DateTimeOffset nowInSiteTime,
        DateTimeOffset labelDateTimeInSiteTime)
    {
        if (!base.ShouldShowPrimaryAxisLabel(nowInSiteTime, labelDateTimeInSiteTime))
        {
            return false;
        }

        var maxDateTime = nowInSiteTime.AddDays(7);

        // With now at 10:00, a label seven days later at 09:00 is shown, and one at 11:00 is
        // hidden.
        return labelDateTimeInSiteTime.Subtract(maxDateTime).TotalDays <= 0;
    }
}
