/*
 * Turns a CSS colour string into a MAUI colour, with white as the fallback. The fallback covers
 * null, non-string and empty values.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Common.Utilities;
using Resources;

public class StringToMAUIColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Whitespace-only strings are not empty, so they go on to the parser.
        if (value is not string stringValue || string.IsNullOrEmpty(stringValue))
        {
            // No background color supplied - use white
            return ResourceDictionaries.ColorResourcesDictionary["White"];
        }

        return ColorUtilities.ParseCssColor(stringValue);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
