/*
 * Colours a day by its extreme-temperature flag, using two colours set as properties on the
 * converter.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Core.Common;

/// <summary>
/// Cold days take ColdTemperatureColor, hot days HotTemperatureColor, other days no colour.
/// </summary>
public class ExtremeTemperatureColorConverter : IValueConverter
{
    public Color ColdTemperatureColor { get; set; }

    public Color HotTemperatureColor { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any other value, including null, gives Transparent, so no highlight shows. A Cold or Hot
        // colour that was never set comes back as null.
        return value switch
        {
            ExtremeTemperatures.Cold => ColdTemperatureColor,
            ExtremeTemperatures.Hot => HotTemperatureColor,
            _ => Colors.Transparent,
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
