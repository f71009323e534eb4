/*
 * A rule's per-day availability for one phenomena ID, plus an Empty value for the case where there
 * is none.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class StandardOperatingProceduresItem
{
    #region Public Properties

    [JsonIgnore]
    public bool IsEmpty { get; set; }

    public string PhenomenaID { get; set; }

    public string RuleName { get; set; }
    
    public List<NextSevenDaysDetailItem>? TodayAndNextSevenDaysAvailableHours { get; set; }

    /// <summary>
    /// Builds a new instance on every read, so no caller can change a shared empty item. Test with
    /// IsEmpty, because a reference comparison with Empty is always false.
    /// </summary>
    [JsonIgnore]
    public static StandardOperatingProceduresItem Empty => new StandardOperatingProceduresItem
    { IsEmpty = true, PhenomenaID = string.Empty, RuleName = string.Empty, TodayAndNextSevenDaysAvailableHours = new List<NextSevenDaysDetailItem>() };
    
    #endregion
}
