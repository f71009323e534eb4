/*
 * Formats water balance numbers for display and adds an explicit plus sign to positive values.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Core.Models.GrowingConditions;

public class WaterBalanceLabelConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var stringValue = value?.ToString();

        if (string.IsNullOrWhiteSpace(stringValue))
        {
            return stringValue;
        }

        // The parse uses the current culture because the provider is null. Text that does not
        // parse is returned as it is.
        if (!decimal.TryParse(stringValue, NumberStyles.Float, null, out var decimalValue))
        {
            return stringValue;
        }

        var displayValue = decimalValue.ToString(PhenomenaMappings.Mappings["Water Balance"].DisplayFormat);

        // For example, 2.5 becomes "+" followed by the formatted number. Zero gets no sign, and
        // negative values keep their own minus.
        return decimalValue > 0
            ? $"{"+"}{displayValue}"
            : displayValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
