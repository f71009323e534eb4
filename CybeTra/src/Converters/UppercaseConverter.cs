/*
 * Binding converter that upper-cases a value's text using the binding's culture, or the current
 * culture when none is given; it converts one way only.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

/// <summary>
/// Upper-cases the value's text; null stays null.
/// </summary>
public class UppercaseConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The culture changes the result: a Turkish culture turns i into dotted İ.
        return value?.ToString()?.ToUpper(culture ?? CultureInfo.CurrentCulture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
