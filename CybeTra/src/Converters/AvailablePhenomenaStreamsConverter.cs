namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Core.Extensions;

/// <summary>
/// True when the available stream ids hold the phenomena given as parameter. Ids are compared by
/// their phenomena type id, so "Soil Moisture 10cm" counts for "Soil Moisture".
/// </summary>
public class AvailablePhenomenaStreamsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not IEnumerable<string> phenomenaStreamIds || parameter is not string phenomenaId)
        {
            return false;
        }

        var phenomenaTypeId = phenomenaId.ToPhenomenaTypeId();

        return phenomenaStreamIds.Any(id => string.Equals(id?.ToPhenomenaTypeId(), phenomenaTypeId, StringComparison.OrdinalIgnoreCase));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
