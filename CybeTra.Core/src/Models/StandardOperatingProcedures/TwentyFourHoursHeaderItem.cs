/*
 * Column header for the 24-hour grid, pairing a TimeItem with an observation flag.
 */
namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class TwentyFourHoursHeaderItem
{
    #region Public Properties

    public TimeItem TimeItem { get; set; }

    public bool IsObservationItem { get; set; }

    #endregion
}
