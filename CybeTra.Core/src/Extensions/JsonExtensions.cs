/*
 * Wraps Newtonsoft.Json serialisation and deserialisation with one shared settings object and
 * sends any exception to the optional diagnostics service.
 */
using Newtonsoft.Json;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Extensions
{
    /// <summary>
    /// JSON conversions that never throw: a failure is reported and gives an empty string or the
    /// default value.
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// Ignore skips a property that points back to an object already being serialised, instead
        /// of throwing on the cycle.
        /// </summary>
        private static readonly JsonSerializerSettings SafeJsonSerializerSettings = new()
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string ToSafeJson(this object value, IDiagnosticsService diagnosticsService = null)
        {
            try
            {
                return JsonConvert.SerializeObject(value, SafeJsonSerializerSettings);
            }
            catch (Exception exception)
            {
                diagnosticsService?.TrackError(exception);
                return string.Empty;
            }
        }

        public static T FromSafeJson<T>(this string json, IDiagnosticsService diagnosticsService = null)
        {
            // Blank or whitespace-only input returns default(T), which is null for reference types
            // and zero for numbers, without reporting anything.
            if (string.IsNullOrWhiteSpace(json))
            {
                return default;
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(json, SafeJsonSerializerSettings);
            }
            catch (Exception exception)
            {
                diagnosticsService?.TrackError(exception);
                return default;
            }
        }
    }
}
