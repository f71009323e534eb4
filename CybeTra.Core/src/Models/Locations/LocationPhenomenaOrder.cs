/*
 * Wraps a PhenomenaSortOrder as a selectable sort option. It produces localized long and short
 * labels through ITranslateService on each read. Instances compare by Type alone, so options
 * created with different service instances still match.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Models.Locations;

public class LocationPhenomenaOrder
{
    #region Private Members

    private readonly ITranslateService translateService;

    #endregion

    #region Constructors

    public LocationPhenomenaOrder(ITranslateService translateService)
    {
        this.translateService = translateService;
    }

    #endregion

    #region Public Properties

    public PhenomenaSortOrder Type { get; set; }

    /// <summary>
    /// Sort orders without a listed arm yield an empty string, not a translated fallback.
    /// </summary>
    public string Name =>
        Type switch
        {
            PhenomenaSortOrder.Highest => translateService.GetTranslatedString("LocationSortHighest"),
            PhenomenaSortOrder.Lowest => translateService.GetTranslatedString("LocationSortLowest"),
            PhenomenaSortOrder.AlphabeticalDesc => translateService.GetTranslatedString("LocationSortAlphabeticalDesc"),
            PhenomenaSortOrder.AlphabeticalAsc => translateService.GetTranslatedString("LocationSortAlphabeticalAsc"),
            _ => string.Empty
        };

    /// <summary>
    /// Mirrors Name with keys ending in Short, and also returns an empty string for unlisted
    /// orders.
    /// </summary>
    public string ShortName =>
        Type switch
        {
            PhenomenaSortOrder.Highest => translateService.GetTranslatedString("LocationSortHighestShort"),
            PhenomenaSortOrder.Lowest => translateService.GetTranslatedString("LocationSortLowestShort"),
            PhenomenaSortOrder.AlphabeticalDesc => translateService.GetTranslatedString("LocationSortAlphabeticalDescShort"),
            PhenomenaSortOrder.AlphabeticalAsc => translateService.GetTranslatedString("LocationSortAlphabeticalAscShort"),
            _ => string.Empty
        };

    #endregion

    #region Equality Members

    /// <summary>
    /// Null or non-order arguments return false; translateService is not part of the comparison.
    /// </summary>
    public override bool Equals(object otherPhenomena)
    {
        return otherPhenomena is LocationPhenomenaOrder phenomena && phenomena.Type.Equals(Type);
    }

    /// <summary>
    /// Uses the same single field as Equals, keeping hashing consistent with equality.
    /// </summary>
    public override int GetHashCode()
    {
        return Type.GetHashCode();
    }

    #endregion
}
