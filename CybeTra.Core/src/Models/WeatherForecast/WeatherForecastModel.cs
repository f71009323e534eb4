/*
 * Forecast sample for one time window. It stores Unix-second timestamps, exposes them as
 * DateTimeOffset values and shows a summary line in the debugger.
 */
using System.Diagnostics;
using Newtonsoft.Json;

namespace CybeTra.Core.Models.WeatherForecast
{
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
    public class WeatherForecastModel
    {
        #region Public Properties

        public double? Humidity { get; set; }

        public double? PrecipitationAmount { get; set; }

        public double? PrecipitationChance { get; set; }

        /// <summary>
        /// Site-local times are not read from JSON; they stay at their default until code sets
        /// them.
        /// </summary>
        [JsonIgnore]
        public DateTime StartSiteTime { get; set; }

        [JsonIgnore]
        public DateTime EndSiteTime { get; set; }

        public double? Temperature { get; set; }

        /// <summary>
        /// Each conversion runs on every read and returns a UTC offset built from the matching
        /// seconds field.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset TimeStampAsDateTimeOffset => DateTimeOffset.FromUnixTimeSeconds(TimeStampInSeconds);
        
        [JsonIgnore]
        public DateTimeOffset StartTimeAsDateTimeOffset => DateTimeOffset.FromUnixTimeSeconds(StartTimeInSeconds);
        
        [JsonIgnore]
        public DateTimeOffset EndTimeAsDateTimeOffset => DateTimeOffset.FromUnixTimeSeconds(EndTimeInSeconds);

        /// <summary>
        /// Only this timestamp travels through JSON. The start and end seconds are ignored by the
        /// serializer and stay 0 until set, which converts to the Unix epoch.
        /// </summary>
        public long TimeStampInSeconds { get; set; }
       
        [JsonIgnore]
        public long StartTimeInSeconds { get; set; }
        
        [JsonIgnore]
        public long EndTimeInSeconds { get; set; }

        public double? Wind { get; set; }

        #endregion

        #region Private Properties

        /// <summary>
        /// Uses fixed day-first date patterns. The class attribute refers to this property through
        /// nameof, so a rename keeps the link.
        /// </summary>
        private string DebuggerDisplay => $"Time {StartSiteTime.ToString("dd/MM/yyyy HH:mm")} - {EndSiteTime.ToString("dd/MM/yyyy HH:mm")} | Temp {Temperature} | Hum {Humidity} | Wind {Wind} | Prec % {PrecipitationChance} | Prec mm {PrecipitationAmount} ";
        #endregion
    }
}
