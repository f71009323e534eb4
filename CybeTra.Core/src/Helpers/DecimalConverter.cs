/*
 * Newtonsoft.Json converter for decimal and nullable decimal. It reads JSON numbers or numeric
 * strings and writes values back as invariant-culture JSON strings, so 1.5m goes out as "1.5" in
 * quotes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;

namespace CybeTra.Core.Helpers
{
    public class DecimalConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(decimal) || objectType == typeof(decimal?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);

            // Numeric tokens convert directly, while strings fall to the next check. There,
            // NumberStyles.Number accepts a sign, thousands separators and surrounding white
            // space, so "1,234.5" reads as 1234.5.
            if (token.Type is JTokenType.Integer or JTokenType.Float)
            {
                return token.ToObject<decimal>();
            }

            // String parsing uses the invariant culture, as writing does.
            if (token.Type is JTokenType.String && decimal.TryParse($"{token}", NumberStyles.Number, CultureInfo.InvariantCulture, out var decimalParsed))
            {
                return decimalParsed;
            }

            // A JSON null is accepted only for decimal?. For plain decimal it falls through to the
            // exception, as do boolean, object and array tokens.
            if (token.Type is JTokenType.Null && objectType == typeof(decimal?))
            {
                return null;
            }

            throw new JsonSerializationException($"Unhandled situation when reading json value {token.Type}");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes the value's invariant text as a JSON string. A null or blank value writes
            // nothing.
            var jsonValue = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (string.IsNullOrWhiteSpace(jsonValue))
            {
                return;
            }

            JToken jValue = JToken.FromObject(jsonValue);
            jValue.WriteTo(writer);
        }
    }
}
