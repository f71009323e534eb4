namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Core.Common;

/// <summary>
/// Cold days take ColdIcon, hot days HotIcon, other days no icon. The icons may be given per
/// platform (OnPlatform); the one for the running platform is returned.
/// </summary>
public class ExtremeTemperatureIconConverter : IValueConverter
{
    public object ColdIcon { get; set; }

    public object HotIcon { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var icon = value switch
        {
            ExtremeTemperatures.Cold => ColdIcon,
            ExtremeTemperatures.Hot => HotIcon,
            _ => null,
        };

        return icon is OnPlatform<FileImageSource> platformIcon ? (FileImageSource)platformIcon : icon;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
