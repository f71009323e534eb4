/*
 * A MAUI content view whose layout is built from XAML and which exposes a bindable command
 * property, so a parent page can supply the command through a binding.
 */
using Microsoft.Maui.Controls;
using System.Windows.Input;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.ContentViews;

public partial class MonthlySummaryView : ContentView
{
    /// <summary>
    /// No default value is given, so the command stays null until it is set or bound.
    /// </summary>
    public static readonly BindableProperty ToggleStateCommandProperty = BindableProperty.Create(nameof(ToggleStateCommand), typeof(ICommand), typeof(MonthlySummaryView));

    private MonthlySummaryView Root;
    private Grid CollapsibleView;

    public MonthlySummaryView()
    {
        // Loads the XAML layout.
        InitializeComponent();
    }

    public ICommand ToggleStateCommand
    {
        get => (ICommand)GetValue(ToggleStateCommandProperty);
        set => SetValue(ToggleStateCommandProperty, value);
    }
}
