/*
 * Picks a procedures background colour from the shared colour dictionary by a bool flag.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Resources;

/// <summary>
/// True (no procedure data) gives the procedures' dark grey, false white.
/// </summary>
public class StandardOperatingProceduresBoolToColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only a true bool selects the grey. False, null or any non-bool value falls through to
        // White.
        return value is bool boolValue && boolValue
            ? ResourceDictionaries.ColorResourcesDictionary["NoSOPDataDarkGreyColor"]
            : ResourceDictionaries.ColorResourcesDictionary["White"];
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
