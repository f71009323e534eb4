namespace CybeTra.Converters;

using System.Globalization;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Picker;

/// <summary>
/// Gives a command the newly selected picker index instead of the event args.
/// </summary>
public class SfPickerSelectionChangedEventArgsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (value as PickerSelectionChangedEventArgs)?.NewValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
