/*
 * Tells whether the value's text equals any entry in the parameter list. Invert flips the answer.
 */
namespace CybeTra.Converters;

using System.Collections;
using System.Globalization;
using Microsoft.Maui.Controls;

public class VisualStateToBooleanConverter : IValueConverter
{
    public bool Invert { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        string valueAsString = value?.ToString();

        if (string.IsNullOrWhiteSpace(valueAsString))
        {
            return false;
        }

        // A string parameter is itself enumerable, so it would be matched one character at a time.
        if (parameter is not IEnumerable parameterList)
        {
            return false;
        }

        var perform = false;

        // Null and blank entries are skipped. The comparison is ordinal and case-sensitive, and
        // the first match ends the loop.
        foreach (object param in parameterList)
        {
            string paramAsString = param?.ToString();

            if (string.IsNullOrWhiteSpace(paramAsString))
            {
                continue;
            }

            if (paramAsString == valueAsString)
            {
                perform = true;
                break;
            }
        }

        // Invert applies only after a real comparison. A blank value or a non-list parameter gives
        // false either way.
        return this.Invert ? !perform : perform;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
