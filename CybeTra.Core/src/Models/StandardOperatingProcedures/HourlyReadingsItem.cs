/*
 * Named string readings for a period that starts at StartHour, flagged as an observation item or
 * not.
 */
namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class HourlyReadingsItem
{
    #region Public Properties

    public int StartHour { get; set; }
    
    public Dictionary<string, string> Readings { get; set; }
    
    public bool IsObservationItem { get; set; }
    
    #endregion
}
