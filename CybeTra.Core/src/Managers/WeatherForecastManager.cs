/*
 * Fetches a fifteen-day forecast for a coordinate through a lazily created Refit client and serves
 * it through the local machine cache, keyed by coordinate and units. The fetch delegate passed to
 * the cache calls the API and, when the response is null, logs it and yields null. Otherwise it
 * flattens the response's parallel arrays into a list of per-time forecast models.
 */
using System;
using System.Linq;
using System.Threading;
using Refit;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.WeatherForecast;
using CybeTra.Core.Services;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Managers
{
    public class WeatherForecastManager : BaseManager, IWeatherForecastManager
    {
        private const string WeatherForecastCacheKeyFormat = "weatherForecast-{0}-{1}";
        
        private readonly DiagnosticsService diagnosticsService;
        private readonly ICacheService cacheService;
        
        /// <summary>
        /// The client is created on first use from the base class's authenticated HttpClient, so
        /// none is built until a forecast is requested.
        /// </summary>
        private readonly Lazy<IWeatherForecastService> weatherForecastService;

        public WeatherForecastManager(
            IGlobalApiAuthenticatedHttpClientService globalApiAuthenticatedHttpClientService,
            DiagnosticsService diagnosticsService,
            ICacheService cacheService) : base(globalApiAuthenticatedHttpClientService)
        {
            this.diagnosticsService = diagnosticsService;
            this.cacheService = cacheService;

            weatherForecastService = new Lazy<IWeatherForecastService>(()
                => RestService.For<IWeatherForecastService>(AuthenticatedHttpClient));
        }

        /// <summary>
        /// This will retrieve the 15 day weather forecast
        /// </summary>
        public IObservable<WeatherForecasts> RetrieveFifteenDayWeatherForecast(double lat, double lon, string units,
            CancellationToken cancellationToken)
        {
            string geolocation = FormatGeolocationCacheKey(lat, lon);
            
            // The key combines coordinate and units, so each unit system is cached separately. For
            // example, lat 51.5, lon -0.12 and units "m" give "weatherForecast-51.5,-0.12-m". The
            // returned observable comes straight from the cache helper, which runs the delegate
            // below.
            return cacheService.LocalMachineCache.GetAndFetchLatestKeyedData(
                string.Format(WeatherForecastCacheKeyFormat, geolocation, units),
                async () =>
                {
                    var weatherForecastsResult =
                        await weatherForecastService.Value.RetrieveWeatherForecast(lat, lon, units, cancellationToken);
                    if (weatherForecastsResult == null)
                    {
                        diagnosticsService.TrackError(
                            new Exception("No weather forecast returned for geocode  " + geolocation));
                        // Don't keep throwing, if there is a wifi issue or no data for an area we'll notice a lot of exceptions.
                        return null;
                    }

                    return FormatWeatherForecast(weatherForecastsResult);
                }, null, nameof(RetrieveFifteenDayWeatherForecast));
        }
        
        private string FormatGeolocationCacheKey(double lat, double lon) => $"{lat},{lon}";
        private WeatherForecasts FormatWeatherForecast(WeatherForecastsResult weatherForecastsResult)
        {
            var weatherForecast = new WeatherForecasts();
            
            // A missing response or an empty time list yields an empty collection, not null.
            if(weatherForecastsResult?.ValidTimeUtc?.Any() != true)
            {
                return weatherForecast;
            }

            // The arrays are parallel, so index i of each belongs to ValidTimeUtc[i]. A null
            // timestamp skips that index, and a missing array leaves its field null. Any array
            // that is present is indexed up to the length of ValidTimeUtc.
            for (int i = 0; i < weatherForecastsResult.ValidTimeUtc.Count; i++)
            {
                if (weatherForecastsResult.ValidTimeUtc[i] is { } validTimeUtc)
                {
                    weatherForecast.Add(new WeatherForecastModel
                    {
                        TimeStampInSeconds = validTimeUtc,
                        Temperature = weatherForecastsResult.Temperature?[i],
                        Humidity = weatherForecastsResult.RelativeHumidity?[i],
                        PrecipitationAmount = weatherForecastsResult.Qpf?[i],
                        PrecipitationChance = weatherForecastsResult.PrecipChance?[i],
                        Wind = weatherForecastsResult.WindSpeed?[i]
                    });
                }
            }

            return weatherForecast;
        }
    }
}
