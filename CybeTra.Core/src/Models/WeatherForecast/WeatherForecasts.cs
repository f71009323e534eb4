/*
 * A list of forecast samples that implements ICacheable, with Cached starting as true.
 */
using Newtonsoft.Json;
using CybeTra.Core.Models.API.ResponseData;

namespace CybeTra.Core.Models.WeatherForecast
{
    public class WeatherForecasts : List<WeatherForecastModel>, ICacheable
    {
        #region Public Properties
        
        public bool Cached { get; set; } = true;

        #endregion
    }
}
