namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Core.Extensions;

/// <summary>
/// Gives the icon of the phenomena a stream id belongs to ("Soil Moisture 10cm" takes the soil
/// moisture icon); an unknown id gives null.
/// </summary>
public class PhenomenaIdToIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string phenomenaId)
        {
            return null;
        }

        return PhenomenaTypeToIconConverter.RetrieveIcon(phenomenaId.ToPhenomenaTypeId().ToPhenomenaType());
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
