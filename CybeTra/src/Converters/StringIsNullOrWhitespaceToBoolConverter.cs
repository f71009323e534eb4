/*
 * Reports whether a Color has a blank hex form. Any value that is not a Color, including null,
 * gives true.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

public class StringIsNullOrWhitespaceToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is Color color)
        {
            // The result is true only when ToHex returns an empty or whitespace string.
            return string.IsNullOrWhiteSpace(color.ToHex());
        }

        return true;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
