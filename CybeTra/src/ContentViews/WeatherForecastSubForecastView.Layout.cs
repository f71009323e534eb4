/*
 * Builds one row of six equal-width columns bound by property name to the inherited binding
 * context: time frame, minimum and maximum temperature, precipitation, wind and humidity, with the
 * middle four paired with unit labels.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Core;
using CybeTra.Core.Models.WeatherForecast;
using CybeTra.Core.Services.WeatherForecast;
using CybeTra.Core.Utilities;
using Syncfusion.Maui.Core;

namespace CybeTra.ContentViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class WeatherForecastSubForecastView : ContentView
{
	public WeatherForecastSubForecastView()
	{
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		var grid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star)
			}
		};

		grid.Add(CreateBoundLabel(nameof(SubWeatherForecastModel.TimeFrameString)), 0, 0);
		grid.Add(CreateValueWithUnit(nameof(SubWeatherForecastModel.MinTemperature), nameof(SubWeatherForecastModel.TemperatureUnit)), 1, 0);
		grid.Add(CreateValueWithUnit(nameof(SubWeatherForecastModel.MaxTemperature), nameof(SubWeatherForecastModel.TemperatureUnit)), 2, 0);
		grid.Add(CreateValueWithUnit(nameof(SubWeatherForecastModel.PrecipitationAmount), nameof(SubWeatherForecastModel.PrecipitationAmountUnit)), 3, 0);
		grid.Add(CreateValueWithUnit(nameof(SubWeatherForecastModel.Wind), nameof(SubWeatherForecastModel.WindSpeedUnit)), 4, 0);
		grid.Add(CreateBoundLabel(nameof(SubWeatherForecastModel.Humidity)), 5, 0);

		Content = grid;
	}

	private static Label CreateBoundLabel(string path)
	{
		var label = new Label();
		// With no explicit source, the path resolves against the label's inherited BindingContext.
		label.SetBinding(Label.TextProperty, path);
		return label;
	}

	/// <summary>
	/// Places the value label first and its unit label 2 units to the right.
	/// </summary>
	private static HorizontalStackLayout CreateValueWithUnit(string valuePath, string unitPath)
	{
		return new HorizontalStackLayout
		{
			Spacing = 2,
			Children =
			{
				CreateBoundLabel(valuePath),
				CreateBoundLabel(unitPath)
			}
		};
	}
}
