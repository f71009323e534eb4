/*
 * Turns a CSS colour string into a MAUI colour. A null, non-string or empty value falls back to
 * the third multiple-series chart colour.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Common.Utilities;
using Microsoft.Maui.Graphics;
using Resources;

public class StandardOperatingProceduresColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string stringValue || string.IsNullOrEmpty(stringValue))
        {
            // No background color supplied - use the third chart series color
            return ResourceDictionaries.ColorResourcesDictionary["MultipleSeriesChartThirdSeriesColor"];
        }

        return ColorUtilities.ParseCssColor(stringValue);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Binding in this direction is not supported.
        throw new NotImplementedException();
    }
}
