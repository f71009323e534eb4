/*
 * A .NET MAUI header view that exposes a day summary, an expand-icon flag and an expand-chart
 * command as bindable properties. A parent page binds these, and the XAML built in the constructor
 * displays and invokes them.
 */
using Microsoft.Maui.Controls;
using System.Windows.Input;
using CybeTra.Core.Models.DaySummary;

namespace CybeTra.ContentViews;

public partial class WeatherSummaryHeaderView : ContentView {
    
    /// <summary>
    /// No default value is given, so DataSource reads null until a binding or setter assigns one.
    /// </summary>
    public static readonly BindableProperty DataSourceProperty =
        BindableProperty.Create(nameof(DataSource), typeof(DaySummary), typeof(WeatherSummaryHeaderView));
    
    public static readonly BindableProperty ExpandIconVisibleProperty =
        BindableProperty.Create(nameof(ExpandIconVisible), typeof(bool), typeof(WeatherSummaryHeaderView));
    
    public static readonly BindableProperty ExpandChartCommandProperty =
        BindableProperty.Create(nameof(ExpandChartCommand), typeof(ICommand), typeof(WeatherSummaryHeaderView));

    /// <summary>
    /// Each wrapper goes through GetValue and SetValue, so bindings observe changes.
    /// </summary>
    public DaySummary DataSource {
        get => (DaySummary)GetValue(DataSourceProperty);
        set => SetValue(DataSourceProperty, value);
    }

    public bool ExpandIconVisible {
        get => (bool)GetValue(ExpandIconVisibleProperty);
        set => SetValue(ExpandIconVisibleProperty, value);
    }
    
    public ICommand ExpandChartCommand {
        get => (ICommand)GetValue(ExpandChartCommandProperty);
        set => SetValue(ExpandChartCommandProperty, value);
    }
    
    /// <summary>
    /// InitializeComponent builds the XAML-defined layout.
    /// </summary>
    public WeatherSummaryHeaderView() {
        InitializeComponent();
    }
}
