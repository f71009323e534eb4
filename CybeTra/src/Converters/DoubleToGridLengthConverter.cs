/*
 * Lets a numeric binding size a grid row or column as a fixed length.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

/// <summary>
/// Turns a number into an absolute GridLength; anything else gives Auto.
/// </summary>
public class DoubleToGridLengthConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is IConvertible convertible && value is not string)
        {
            return new GridLength(convertible.ToDouble(culture));
        }

        return GridLength.Auto;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
