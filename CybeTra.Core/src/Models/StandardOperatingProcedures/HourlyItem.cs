/*
 * One hour's value for a condition, together with display hints: a hex colour string, a warning
 * icon flag, an observation flag and a rule mapping description.
 */
namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class HourlyItem
{
    #region Public Properties

    public int Hour { get; set; }
       
    public double Value { get; set; }
    
    public bool IsObservationItem { get; set; }

    public string RuleMappingDescription { get; set; }

    public string HexColor { get; set; }
    
    public bool ShowWarningIcon { get; set; }
    
    #endregion
}
