/*
 * Looks up phenomena icons in two steps. A static table first maps each PhenomenaType to a
 * resource key, and that key is then resolved in the running application's resources. RetrieveIcon
 * is internal, so PhenomenaIdToIconConverter, which derives the type from a stream id, shares the
 * same lookup.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Core.Models.GrowingConditions;

/// <summary>
/// Gives the phenomena type's icon from the icon resources; a type without an icon gives null.
/// </summary>
public class PhenomenaTypeToIconConverter : IValueConverter
{
    /// <summary>
    /// Eto and Etc share the EtcIcon key. A type missing from this table returns null rather than
    /// throwing.
    /// </summary>
    private static readonly IDictionary<PhenomenaType, string> IconKeys = new Dictionary<PhenomenaType, string>
    {
        { PhenomenaType.BarometricPressure, "PressureIcon" },
        { PhenomenaType.DeltaT, "DeltaTIcon" },
        { PhenomenaType.LeafWetness, "LeafWetnessIcon" },
        { PhenomenaType.Rain, "RainfallIcon" },
        { PhenomenaType.RelativeHumidity, "HumidityIcon" },
        { PhenomenaType.Temperature, "TemperatureIcon" },
        { PhenomenaType.Wind, "WindIcon" },
        { PhenomenaType.Wind180Days, "Wind180DaysIcon" },
        { PhenomenaType.SoilMoisture, "SoilMoistureIcon" },
        { PhenomenaType.SoilTemp, "SoilTempIcon" },
        { PhenomenaType.Eto, "EtcIcon" },
        { PhenomenaType.Etc, "EtcIcon" },
        { PhenomenaType.GrowthStage, "GrowthStageIcon" },
        { PhenomenaType.WaterBalance, "WaterPhenomenaStreamIcon" },
        { PhenomenaType.VapourPressureDeficit, "VapourPressureDeficitIcon" },
        { PhenomenaType.WindDirection, "WindDirectionIcon" },
    };

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is PhenomenaType phenomenaType ? RetrieveIcon(phenomenaType) : null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Icons are kept per platform (OnPlatform); the one for the running platform is returned.
    /// </summary>
    internal static ImageSource RetrieveIcon(PhenomenaType phenomenaType)
    {
        // A missing Application.Current and an absent key both end in null here. The
        // null-conditional call then yields null, and null != true.
        if (!IconKeys.TryGetValue(phenomenaType, out var iconKey) ||
            Application.Current?.Resources.TryGetValue(iconKey, out var icon) != true)
        {
            return null;
        }

        // An OnPlatform icon is converted to its value for the current platform. A plain
        // ImageSource passes through, and a resource of any other type gives null.
        return icon is OnPlatform<FileImageSource> platformIcon ? (FileImageSource)platformIcon : icon as ImageSource;
    }
}
