/*
 * Column-shaped forecast payload read with System.Text.Json, where each named field is its own
 * list of values. Most numeric lists use nullable element types, so gaps arrive as null. Three
 * double lists instead use a private converter that reads null entries as NaN and writes NaN back
 * as null, so gaps survive a round trip.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.WeatherForecast;

public class WeatherForecastsResult
{
    #region Public Properties

    [JsonPropertyName("cloudCover")]
    public List<int?> CloudCover { get; set; }

    [JsonPropertyName("dayOfWeek")]
    public List<string> DayOfWeek { get; set; }

    [JsonPropertyName("dayOrNight")]
    public List<string?> DayOrNight { get; set; }

    /// <summary>
    /// The only property whose list itself, not just its elements, is declared nullable.
    /// </summary>
    [JsonPropertyName("expirationTimeUtc")]
    public List<int?>? ExpirationTimeUtc { get; set; }

    [JsonPropertyName("iconCode")]
    public List<int?> IconCode { get; set; }
    
    [JsonPropertyName("iconCodeExtend")]
    public List<int?> IconCodeExtend { get; set; }

    [JsonPropertyName("precip24Hour")]
    public List<double?> Precip24Hour { get; set; }

    [JsonPropertyName("precipChance")]
    public List<int?> PrecipChance { get; set; }
    
    [JsonPropertyName("precipType")]
    public List<string?> PrecipType { get; set; }

    /// <summary>
    /// Null entries in the non-nullable element lists are read as double.NaN.
    /// </summary>
    [JsonPropertyName("pressureMeanSeaLevel")]
    [JsonConverter(typeof(NullAsNaNListConverter))]
    public List<double> PressureMeanSeaLevel { get; set; }

    /// <summary>
    /// Keeps missing amounts as null, while QpfSnow below turns them into NaN through the
    /// converter.
    /// </summary>
    [JsonPropertyName("qpf")]
    public List<double?> Qpf { get; set; }

    [JsonPropertyName("qpfSnow")]
    [JsonConverter(typeof(NullAsNaNListConverter))]
    public List<double> QpfSnow { get; set; }

    [JsonPropertyName("relativeHumidity")]
    public List<int?> RelativeHumidity { get; set; }

    [JsonPropertyName("temperature")]
    public List<int?> Temperature { get; set; }

    [JsonPropertyName("temperatureDewPoint")]
    public List<int?> TemperatureDewPoint { get; set; }

    [JsonPropertyName("temperatureFeelsLike")]
    public List<int?> TemperatureFeelsLike { get; set; }

    [JsonPropertyName("temperatureHeatIndex")]
    public List<int?> TemperatureHeatIndex { get; set; }

    [JsonPropertyName("temperatureWindChill")]
    public List<int?> TemperatureWindChill { get; set; }
    
    [JsonPropertyName("uvDescription")]
    public List<string?> UvDescription { get; set; }

    [JsonPropertyName("uvIndex")]
    public List<int?> UvIndex { get; set; }

    [JsonPropertyName("validTimeUtc")]
    public List<int?> ValidTimeUtc { get; set; }

    /// <summary>
    /// Visibility also uses the converter, so a missing reading appears as NaN, not null.
    /// </summary>
    [JsonPropertyName("visibility")]
    [JsonConverter(typeof(NullAsNaNListConverter))]
    public List<double> Visibility { get; set; }

    [JsonPropertyName("windDirection")]
    public List<int?> WindDirection { get; set; }

    [JsonPropertyName("windDirectionCardinal")]
    public List<string?> WindDirectionCardinal { get; set; }

    [JsonPropertyName("windGust")]
    public List<int?> WindGust { get; set; }

    [JsonPropertyName("windSpeed")]
    public List<int?> WindSpeed { get; set; }

    [JsonPropertyName("wxPhraseLong")]
    public List<string?> WxPhraseLong { get; set; }

    [JsonPropertyName("wxPhraseShort")]
    public List<string?> WxPhraseShort { get; set; }

    [JsonPropertyName("wxSeverity")]
    public List<int?> WxSeverity { get; set; }
    
    #endregion

    /// <summary>
    /// Private nested converter, applied by attribute to the three List&lt;double&gt; properties.
    /// </summary>
    private sealed class NullAsNaNListConverter : JsonConverter<List<double>>
    {
        public override List<double>? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Reads the array as nullable doubles first, so null entries don't fail
            // deserialization into a non-nullable list. A null result returns null.
            List<double?>? values = JsonSerializer.Deserialize<List<double?>>(ref reader, options);
            if (values == null)
            {
                return null;
            }

            // Sized to the input count. For example, [1013.2, null] becomes [1013.2, NaN].
            var result = new List<double>(values.Count);
            foreach (double? value in values)
            {
                result.Add(value ?? double.NaN);
            }

            return result;
        }

        /// <summary>
        /// Writes NaN as JSON null because JSON numbers cannot hold NaN. For example, [NaN, 5] is
        /// written as [null,5].
        /// </summary>
        public override void Write(Utf8JsonWriter writer, List<double> value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            foreach (double item in value)
            {
                if (double.IsNaN(item))
                {
                    writer.WriteNullValue();
                }
                else
                {
                    writer.WriteNumberValue(item);
                }
            }

            writer.WriteEndArray();
        }
    }
}
