namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Charts;

/// <summary>
/// Gives a command the index of the newly selected data point instead of the event args; -1 when
/// the selection was cleared.
/// </summary>
public class ChartSelectionEventArgsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ChartSelectionChangedEventArgs args)
        {
            return null;
        }

        return args.NewIndexes?.Count > 0 ? args.NewIndexes[0] : -1;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
