using System.Windows.Input;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.ContentViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MonthlySummaryView : ContentView
{
    /// <summary>
    /// InitializeComponent must run first so the XAML-defined children exist before any binding
    /// applies.
    /// </summary>
    public MonthlySummaryView()
    {
        InitializeComponent();
    }

    public ICommand ToggleStateCommand
    {
        // Reads through the bindable property so values set by XAML bindings or styles are
        // returned, not a backing field.
        get => (ICommand)GetValue(ToggleStateCommandProperty);
        set => SetValue(ToggleStateCommandProperty, value);
    }
}
