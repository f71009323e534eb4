/*
 * Represents one phenomena type as a selectable filter. It turns the inherited PhenomenaType into
 * localized long and short labels through the injected ITranslateService. Each label getter picks
 * a translation key with a switch and translates it on every read, so nothing is cached and labels
 * follow whatever the service returns at that moment. Equality and hashing use PhenomenaType
 * alone, so two filters of the same type are equal in sets, dictionaries and list lookups even
 * when IsOldWorldSite differs.
 */
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Models.Locations;

public class LocationPhenomenaFilter : BasePhenomenaStream
{
    #region Private Members

    /// <summary>
    /// Used by both label getters on every read; the constructor stores it as given.
    /// </summary>
    private readonly ITranslateService translateService;

    #endregion

    #region Constructors

    public LocationPhenomenaFilter(ITranslateService translateService)
    {
        this.translateService = translateService;
    }

    #endregion

    #region Public Properties

    public string Name
    {
        // Starts from the unknown key, so any PhenomenaType value without a case below still gets
        // a translated fallback label instead of an empty string.
        get
        {
            var translationKey = "PhenomenaTypeUnknown";
            
            switch (PhenomenaType)
            {
                case PhenomenaType.Eto:
                    translationKey = "PhenomenaTypeEto";
                    break;
                    
                case PhenomenaType.DeltaT:
                    translationKey = "PhenomenaTypeDeltaT";
                    break;
                    
                case PhenomenaType.RelativeHumidity:
                    translationKey = "PhenomenaTypeRelativeHumidity";
                    break;
                    
                case PhenomenaType.LeafWetness:
                    translationKey = "PhenomenaTypeLeafWetness";
                    break;
                    
                // Rain uses a key ending in Display, unlike the other long-label keys, which are
                // the type name with the PhenomenaType prefix.
                case PhenomenaType.Rain:
                    translationKey = "PhenomenaTypeRainDisplay";
                    break;
                    
                case PhenomenaType.Temperature:
                    translationKey = "PhenomenaTypeTemperature";
                    break;
                    
                case PhenomenaType.VapourPressureDeficit:
                    translationKey = "PhenomenaTypeVapourPressureDeficit";
                    break;
                    
                case PhenomenaType.Wind:
                    translationKey = "PhenomenaTypeWind";
                    break;
            }

            return translateService.GetTranslatedString(translationKey);
        }
    }

    public string ShortName
    {
        // Same case set as Name, but every key ends in Short, including the fallback. A type added
        // to one switch needs a matching case in the other, or it falls back to the unknown label.
        get
        {
            var translationKey = "PhenomenaTypeUnknownShort";
            
            switch (PhenomenaType)
            {
                case PhenomenaType.DeltaT:
                    translationKey = "PhenomenaTypeDeltaTShort";
                    break;
                    
                case PhenomenaType.Eto:
                    translationKey = "PhenomenaTypeEtoShort";
                    break;
                    
                case PhenomenaType.RelativeHumidity:
                    translationKey = "PhenomenaTypeRelativeHumidityShort";
                    break;
                    
                case PhenomenaType.LeafWetness:
                    translationKey = "PhenomenaTypeLeafWetnessShort";
                    break;
                    
                case PhenomenaType.Rain:
                    translationKey = "PhenomenaTypeRainShort";
                    break;
                    
                case PhenomenaType.Temperature:
                    translationKey = "PhenomenaTypeTemperatureShort";
                    break;
                    
                case PhenomenaType.VapourPressureDeficit:
                    translationKey = "PhenomenaTypeVapourPressureDeficitShort";
                    break;
                    
                case PhenomenaType.Wind:
                    translationKey = "PhenomenaTypeWindShort";
                    break;
            }

            return translateService.GetTranslatedString(translationKey);
        }
    }

    /// <summary>
    /// Plain flag; it plays no part in labels, equality or hashing.
    /// </summary>
    public bool IsOldWorldSite { get; set; }
    
    #endregion
    
    #region Equality Members

    /// <summary>
    /// A null or non-filter argument fails the pattern match and returns false. Otherwise only the
    /// two PhenomenaType values are compared.
    /// </summary>
    public override bool Equals(object otherPhenomena)
    {
        return otherPhenomena is LocationPhenomenaFilter phenomena && phenomena.PhenomenaType.Equals(PhenomenaType);
    }

    /// <summary>
    /// Hashes the same single field that Equals compares, so equal filters always produce equal
    /// hashes.
    /// </summary>
    public override int GetHashCode()
    {
        return PhenomenaType.GetHashCode();
    }

    #endregion
}
