/*
 * Header cell for the next-seven-days grid, holding a positional index, an item type and
 * description text.
 */
using CybeTra.Core.Common;

namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class NextSevenDaysHeaderItem
{
    #region Public Properties

    public int Index { get; set; }
    
    public StandardOperatingProceduresItemType ItemType { get; set; }
    
    public string Description { get; set; }

    #endregion
}
