namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

/// <summary>
/// Rounds a number to NumberOfDecimalPlacesToRound places (none by default) and gives its text; 2.456
/// with 2 places gives "2.46". Null gives null.
/// </summary>
public class NumberRoundingConverter : IValueConverter
{
    public int NumberOfDecimalPlacesToRound { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not IConvertible convertible || value is string)
        {
            return value?.ToString();
        }

        var rounded = Math.Round(convertible.ToDouble(culture), NumberOfDecimalPlacesToRound, MidpointRounding.AwayFromZero);

        return rounded.ToString(culture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
