/*
 * Holds an optional latitude and longitude, and a Cached flag that is not serialised and starts as
 * true.
 */
using Newtonsoft.Json;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    public class PhenomenaStreamLocation : ICacheable{
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

        [JsonIgnore]
        public bool Cached { get; set; } = true;
    }
}
