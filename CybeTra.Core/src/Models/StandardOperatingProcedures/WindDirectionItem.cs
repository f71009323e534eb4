/*
 * Wind angle for one slot; ShowDataMarker is true only when an angle is present.
 */
namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class WindDirectionItem
{
    #region Public Properties
    
    public bool IsObservationItem { get; set; }

    public double? Angle { get; set; }

    public bool ShowDataMarker => Angle != null;

    #endregion
}
