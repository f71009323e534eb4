namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Common.Utilities;

/// <summary>
/// Turns a series colour into the single-brush palette a chart series takes.
/// </summary>
public class ColorToPaletteBrushesConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return ColorUtilities.ColorToPalette(value as Color);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
