/*
 * Picks one field from a separator-delimited string, using the converter parameter as a zero-based
 * index. A field reading true or false in any case is returned as a bool.
 */
namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;

public class TextSeparatorConverter : IValueConverter
{
    public char Separator { get; set; } = '|';

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string valueAsString || string.IsNullOrWhiteSpace(valueAsString))
        {
            return null;
        }

        int paramIndex;

        // A missing or non-numeric parameter gives null.
        if (!int.TryParse(parameter as string, out paramIndex))
        {
            return null;
        }

        // For example, "a|True|c" with parameter "1" splits into three parts and picks "True". The
        // lowercase check matches it, so the bool true is returned.
        string[] parts = valueAsString.Split(this.Separator);

        if (paramIndex >= 0 && parts.Length > paramIndex)
        {
            string result = parts[paramIndex];
            string resultWithUpperCase = result?.ToLower();

            if (string.Equals(resultWithUpperCase, bool.TrueString.ToLower()) ||
                string.Equals(resultWithUpperCase, bool.FalseString.ToLower()))
            {
                if (bool.TryParse(result, out var boolResult))
                {
                    return boolResult;
                }

                return false;
            }

            return result;
        }

        // When the index is out of range or negative, the whole input string comes back unchanged.
        return valueAsString;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
