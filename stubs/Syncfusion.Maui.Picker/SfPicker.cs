// Stand-in for Syncfusion.Maui.Picker (SfPicker): keeps its items and the selected index/item, raises SelectionChanged; draws nothing.
using System.Collections;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Picker;

/// <summary>A picker of one item of ItemsSource (shown by DisplayMemberPath).</summary>
public class SfPicker : PickerBase
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource), typeof(IList), typeof(SfPicker));

    public static readonly BindableProperty DisplayMemberPathProperty = BindableProperty.Create(
        nameof(DisplayMemberPath), typeof(string), typeof(SfPicker));

    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
        nameof(SelectedIndex), typeof(int), typeof(SfPicker), -1, BindingMode.TwoWay, propertyChanged: OnSelectedIndexChanged);

    /// <summary>Raised when the selected index changes.</summary>
    public event EventHandler<PickerSelectionChangedEventArgs> SelectionChanged;

    public IList ItemsSource
    {
        get => (IList)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public string DisplayMemberPath
    {
        get => (string)GetValue(DisplayMemberPathProperty);
        set => SetValue(DisplayMemberPathProperty, value);
    }

    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    /// <summary>The item at SelectedIndex, or null.</summary>
    public object SelectedItem =>
        ItemsSource != null && SelectedIndex >= 0 && SelectedIndex < ItemsSource.Count ? ItemsSource[SelectedIndex] : null;

    /// <summary>The text shown for an item: its DisplayMemberPath value, or the item itself.</summary>
    public string GetDisplayText(object item)
    {
        var value = string.IsNullOrEmpty(DisplayMemberPath) ? item : item?.GetType().GetProperty(DisplayMemberPath)?.GetValue(item);
        return value?.ToString();
    }

    private static void OnSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var picker = (SfPicker)bindable;
        picker.SelectionChanged?.Invoke(picker, new PickerSelectionChangedEventArgs((int)oldValue, (int)newValue));
    }
}

/// <summary>The old and new selected index.</summary>
public class PickerSelectionChangedEventArgs : EventArgs
{
    public PickerSelectionChangedEventArgs(int oldValue, int newValue)
    {
        OldValue = oldValue;
        NewValue = newValue;
    }

    public int OldValue { get; }

    public int NewValue { get; }
}
