namespace CybeTra.Converters;

using System.Collections;
using System.Globalization;
using Microsoft.Maui.Controls;

/// <summary>
/// Gives the text of the collection element at the index given as parameter (the first element
/// without one); an index outside the collection gives an empty string.
/// </summary>
public class CollectionElementToTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not IEnumerable collection || value is string)
        {
            return string.Empty;
        }

        var index = 0;

        if (parameter != null && !int.TryParse(parameter.ToString(), out index))
        {
            return string.Empty;
        }

        var element = collection.Cast<object>().ElementAtOrDefault(index);

        return element?.ToString() ?? string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
