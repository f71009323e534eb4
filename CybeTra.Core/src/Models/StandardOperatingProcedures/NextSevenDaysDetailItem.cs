/*
 * One day cell in the next-seven-days grid of a procedure item, holding hours, day number, item
 * type, colour and aggregated value.
 */
using CybeTra.Core.Common;

namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class NextSevenDaysDetailItem
{
    #region Public Properties

    /// <summary>
    /// Starts at -1 until assigned, while IsHoursDisplayed starts true; readers must treat -1 as a
    /// value that has not been set.
    /// </summary>
    public double Hours { get; set; } = -1;
    
    public int Day { get; set; }
    
    public StandardOperatingProceduresItemType ItemType { get; set; }
    
    public bool IsHoursDisplayed { get; set; } = true;
    
    public bool DayHasErrorData { get; set; }

    public string BackgroundColor { get; set; }

    public string AggregatedValue { get; set; }

    #endregion
}
