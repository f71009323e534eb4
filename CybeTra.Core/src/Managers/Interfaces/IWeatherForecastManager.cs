/*
 * Requests a forecast for a latitude and longitude in the given units, delivered as an observable
 * of WeatherForecasts.
 */
using System;
using System.Threading;
using CybeTra.Core.Models.WeatherForecast;

namespace CybeTra.Core.Managers.Interfaces
{
    public interface IWeatherForecastManager
    {
        IObservable<WeatherForecasts> RetrieveFifteenDayWeatherForecast(
            double lat, double lon, string units,
            CancellationToken cancellationToken);
    }
}
