/*
 * Gives the procedures' tint colours as text rather than as Color objects.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Resources;

/// <summary>
/// Same colours as the procedures' bool-to-colour converter, as hex text (for image tints).
/// </summary>
public class StandardOperatingProceduresBoolToHexColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The grey is stored as a Color and turned into text with ToArgbHex(true), which includes
        // alpha. White is read from a resource that already holds hex text. Only a true bool picks
        // the grey.
        return value is bool boolValue && boolValue
            ? ((Color)ResourceDictionaries.ColorResourcesDictionary["NoSOPDataDarkGreyColor"]).ToArgbHex(true)
            : ResourceDictionaries.ColorResourcesDictionary["WhiteHex"];
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
