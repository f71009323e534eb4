/*
 * Sizes a procedures element from a bool flag and a width literal passed as the converter
 * parameter.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

/// <summary>
/// True gives the width given as parameter, false collapses to 0.
/// </summary>
public class StandardOperatingProceduresBoolToWidthConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The parameter is parsed with the invariant culture, so "12.5" means 12.5 whatever the
        // device locale. A missing or unparseable parameter also gives 0.
        if (value is bool boolValue && boolValue &&
            double.TryParse(parameter?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var width))
        {
            return width;
        }

        return 0d;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
