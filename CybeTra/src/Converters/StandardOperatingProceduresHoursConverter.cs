/*
 * Passes non-negative doubles through and shows an empty string otherwise. For example, -1 becomes
 * "" and 0 stays 0.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

public class StandardOperatingProceduresHoursConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The check is written as not less than zero, so NaN also passes through unchanged.
        if (value is double doubleValue && !(doubleValue < 0))
        {
            return doubleValue;
        }

        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
