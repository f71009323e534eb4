/*
 * Refit GET of a 15-day hourly forecast: lat and lon fill the geocode pair, units is passed
 * through, and language and format are fixed in the route.
 */
using System.Threading;
using System.Threading.Tasks;
using Refit;
using CybeTra.Core.Models.WeatherForecast;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IWeatherForecastService
    {
        [Get("/api/v1/weather/forecast/hourly/15day?geocode={lat},{lon}&language=en-US&format=json&units={units}")]
        Task<WeatherForecastsResult> RetrieveWeatherForecast(double lat, double lon, string units, CancellationToken cancellationToken);
    }
}
