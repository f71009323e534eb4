/*
 * Pairs a named condition with its list of hourly items.
 */
namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class ConditionItem
{
    #region Public Properties
    
    public string Name { get; set; }
    
    public List<HourlyItem> TwentyFourHoursData { get; set; }
    
    #endregion
}
