/*
 * Scrolls the page's forecast list to whichever daily forecast is published through Prism's event
 * aggregator.
 */
using Microsoft.Maui.Controls;
using Prism.Events;
using Prism.Ioc;
using CybeTra.Core.Models.Events;
using CybeTra.Core.Models.WeatherForecast;

namespace CybeTra.Views.WeatherForecast;

public partial class WeatherForecastPage : BaseContentPage
{
	public WeatherForecastPage()
	{
		InitializeComponent();

		var eventAggregator = ContainerLocator.Container.Resolve<IEventAggregator>();
		// The handler runs on the UI thread because it scrolls a view.
		eventAggregator?.GetEvent<WeatherForceastSelectionChangedEvent>()?.Subscribe(WeatherForceastSelectionChanged, ThreadOption.UIThread);
	}

	public void WeatherForceastSelectionChanged(object selectedForecast)
	{
		// Payloads of any other type are ignored.
		if (selectedForecast is DailyWeatherForecastModel forecast)
		{
			WeatherForecastListView.ScrollTo(forecast, ScrollToPosition.MakeVisible, animated: false);
		}
	}
}
