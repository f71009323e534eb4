namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

/// <summary>
/// A reading with a unit is aligned to the end, next to its unit; without one it starts at the
/// start of its columns.
/// </summary>
public class UnitValueToTextAlignment : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return string.IsNullOrWhiteSpace(value as string) ? TextAlignment.Start : TextAlignment.End;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
