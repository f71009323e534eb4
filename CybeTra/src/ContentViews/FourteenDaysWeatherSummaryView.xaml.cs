/*
 * A MAUI content view, built from its XAML part, exposing one DaySummary DataSource bindable
 * property that defaults to null and binds two-way.
 */
using Microsoft.Maui.Controls;
using System.Diagnostics.CodeAnalysis;
using FFImageLoading.Transformations;
using Syncfusion.Maui.Core;

namespace CybeTra.ContentViews;
using CybeTra.Core.Models.DaySummary;

public partial class FourteenDaysWeatherSummaryView : ContentView
{
	public static readonly BindableProperty DataSourceProperty =
		BindableProperty.Create(
			nameof(DataSource),
			typeof(DaySummary),
			typeof(FourteenDaysWeatherSummaryView),
			null,
			BindingMode.TwoWay);

	public FourteenDaysWeatherSummaryView()
	{
		InitializeComponent();
	}

	public DaySummary DataSource
	{
		// Returns null until a value is set or bound.
		get => (DaySummary)GetValue(DataSourceProperty);
		set => SetValue(DataSourceProperty, value);
	}
}
