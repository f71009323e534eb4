/*
 * A time label split into hour, minutes and suffix strings.
 */
namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class TimeItem
{
    #region Public Properties
    
    public string Hour { get; set; }
    
    public string Minutes { get; set; }
    
    public string TimeSuffix { get; set; }
    
    #endregion
}
