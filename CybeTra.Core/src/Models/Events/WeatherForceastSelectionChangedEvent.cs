/*
 * Prism event that carries the selected daily weather forecast model to subscribers.
 */
using Prism.Events;
using CybeTra.Core.Models.WeatherForecast;

namespace CybeTra.Core.Models.Events
{
    public class WeatherForceastSelectionChangedEvent : PubSubEvent<DailyWeatherForecastModel>
    { }
}
