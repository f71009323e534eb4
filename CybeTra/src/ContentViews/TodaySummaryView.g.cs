using global::System.Windows.Input;
using global::Microsoft.Maui.Controls;
using global::Microsoft.Maui.Controls.Xaml;
namespace CybeTra.ContentViews;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class TodaySummaryView : global::Microsoft.Maui.Controls.ContentView
{
	public TodaySummaryView()
	{
		InitializeComponent();
	}

	public static readonly global::Microsoft.Maui.Controls.BindableProperty WeatherSummaryDataSourceProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("WeatherSummaryDataSource", typeof(global::CybeTra.Core.Models.DaySummary.DaySummary), typeof(global::CybeTra.ContentViews.TodaySummaryView), default(global::CybeTra.Core.Models.DaySummary.DaySummary));
	public global::CybeTra.Core.Models.DaySummary.DaySummary WeatherSummaryDataSource
	{
		get => (global::CybeTra.Core.Models.DaySummary.DaySummary)GetValue(WeatherSummaryDataSourceProperty);
		set => SetValue(WeatherSummaryDataSourceProperty, value);
	}
	
	public static readonly global::Microsoft.Maui.Controls.BindableProperty ExpandIconVisibleProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("ExpandIconVisible", typeof(bool), typeof(global::CybeTra.ContentViews.TodaySummaryView), null);
	public bool ExpandIconVisible
	{
		get => (bool)GetValue(ExpandIconVisibleProperty);
		set => SetValue(ExpandIconVisibleProperty, value);
	}
	
	public static readonly global::Microsoft.Maui.Controls.BindableProperty ExpandChartCommandProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("ExpandChartCommand", typeof(global::System.Windows.Input.ICommand), typeof(global::CybeTra.ContentViews.TodaySummaryView), default(global::System.Windows.Input.ICommand));
	public global::System.Windows.Input.ICommand ExpandChartCommand
	{
		get => (global::System.Windows.Input.ICommand)GetValue(ExpandChartCommandProperty);
		set => SetValue(ExpandChartCommandProperty, value);
	}
}
