// Stand-in for Syncfusion.Maui.Picker (SfDatePicker): keeps the selected date and format, raises SelectionChanged and OkButtonClicked; draws nothing.
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Picker;

/// <summary>A picker of a date.</summary>
public class SfDatePicker : PickerBase
{
    public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(
        nameof(SelectedDate), typeof(DateTime?), typeof(SfDatePicker), DateTime.Today, BindingMode.TwoWay, propertyChanged: OnSelectedDateChanged);

    public static readonly BindableProperty FormatProperty = BindableProperty.Create(
        nameof(Format), typeof(DatePickerFormat), typeof(SfDatePicker), DatePickerFormat.Default);

    /// <summary>Raised when the selected date changes.</summary>
    public event EventHandler<DatePickerSelectionChangedEventArgs> SelectionChanged;

    public DateTime? SelectedDate
    {
        get => (DateTime?)GetValue(SelectedDateProperty);
        set => SetValue(SelectedDateProperty, value);
    }

    /// <summary>Order and form of the day, month and year columns.</summary>
    public DatePickerFormat Format
    {
        get => (DatePickerFormat)GetValue(FormatProperty);
        set => SetValue(FormatProperty, value);
    }

    /// <summary>The selected date as the columns show it.</summary>
    public string FormattedDate => SelectedDate?.ToString(Format switch
    {
        DatePickerFormat.dd_MMM_yyyy => "dd MMM yyyy",
        DatePickerFormat.dd_MM_yyyy => "dd MM yyyy",
        DatePickerFormat.yyyy_MM_dd => "yyyy MM dd",
        _ => "d",
    });

    private static void OnSelectedDateChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var picker = (SfDatePicker)bindable;
        picker.SelectionChanged?.Invoke(picker, new DatePickerSelectionChangedEventArgs((DateTime?)oldValue, (DateTime?)newValue));
    }
}

/// <summary>The old and new selected date.</summary>
public class DatePickerSelectionChangedEventArgs : EventArgs
{
    public DatePickerSelectionChangedEventArgs(DateTime? oldValue, DateTime? newValue)
    {
        OldValue = oldValue;
        NewValue = newValue;
    }

    public DateTime? OldValue { get; }

    public DateTime? NewValue { get; }
}

public enum DatePickerFormat
{
    Default,
    dd_MM_yyyy,
    dd_MMM_yyyy,
    yyyy_MM_dd,
}
