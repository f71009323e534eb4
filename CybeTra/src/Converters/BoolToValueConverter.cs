/*
 * Maps a bool to one of two objects set on the converter, and maps back by equality with
 * TrueValue.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

/// <summary>
/// Gives TrueValue for true and FalseValue for anything else.
/// </summary>
public class BoolToValueConverter : IValueConverter
{
    public object TrueValue { get; set; }

    public object FalseValue { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool boolValue && boolValue ? TrueValue : FalseValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any value not equal to TrueValue, including FalseValue or null, converts back to false.
        return Equals(value, TrueValue);
    }
}
