namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

/// <summary>
/// Turns an image file name or the image's bytes into an ImageSource; an ImageSource passes through.
/// </summary>
public class ImageToImageSourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        switch (value)
        {
            case ImageSource imageSource:
                return imageSource;
            case string fileName when !string.IsNullOrWhiteSpace(fileName):
                return ImageSource.FromFile(fileName);
            case byte[] bytes:
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            default:
                return null;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
