namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

/// <summary>
/// A grouped rule's title shows only when the rule carries both its group name and its type
/// text: true when every bound value is a non-blank text.
/// </summary>
public class CustomGroupedSOPsComplexConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        return values != null && values.Length > 0 && values.All(v => !string.IsNullOrWhiteSpace(v as string));
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
