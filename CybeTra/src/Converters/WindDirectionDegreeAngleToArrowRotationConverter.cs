namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

/// <summary>
/// Wind direction is the compass bearing the wind comes from; the arrow points the way it blows,
/// so it turns half a circle further: 90 (from the east) gives 270. No angle gives 0.
/// </summary>
public class WindDirectionDegreeAngleToArrowRotationConverter : IValueConverter
{
    private const double HalfCircleDegrees = 180;
    private const double FullCircleDegrees = 360;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not IConvertible convertible || value is string)
        {
            return 0d;
        }

        return (convertible.ToDouble(culture) + HalfCircleDegrees) % FullCircleDegrees;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
