namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

/// <summary>
/// Negates a bool; non-bool input counts as false and gives true.
/// </summary>
public class InverseBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return !(value is bool boolValue && boolValue);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return !(value is bool boolValue && boolValue);
    }
}
