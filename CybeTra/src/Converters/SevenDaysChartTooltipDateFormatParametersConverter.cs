namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

/// <summary>
/// Gives a seven-day chart point's tooltip the hour it covers as format parameters: {0} its time
/// and {1} an hour later.
/// </summary>
public class SevenDaysChartTooltipDateFormatParametersConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not DateTime dateTime)
        {
            return null;
        }

        return new object[] { dateTime, dateTime.AddHours(1) };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
