/*
 * Models one phenomena stream as returned by the API: its height and height unit, location,
 * sensors, name and time zone, on top of the base stream fields. Properties marked JsonIgnore are
 * not bound by Newtonsoft and only carry state inside the app: whether the stream comes from a
 * weather station, the group it belongs to, and the Cached flag.
 */
using System.Diagnostics;
using Newtonsoft.Json;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class PhenomenaStream : BasePhenomenaStream, IPhenomenaStreamWithHeight
    {
        /// <summary>
        /// `new` hides the base class Empty, and each read builds a fresh instance.
        /// </summary>
        public static new PhenomenaStream Empty => new();
        public double? Height { get; set; }
        [JsonIgnore]
        public bool IsFromWeatherStation { get; set; }
        [JsonIgnore]
        public string PhenomenaStreamGroupId { get; set; }
        public PhenomenaStreamLocation Location { get; set; }
        public string Name { get; set; }
        public List<PhenomenaStreamSensor> Sensors { get; set; }
        public string TimeZone { get; set; }
        public string HeightUnit { get; set; }
        
        private string DebuggerDisplay => $"{PhenomenaId} | {Id}";

        /// <summary>
        /// Starts as true on every new instance, including Empty, until other code clears it.
        /// </summary>
        [JsonIgnore]
        public bool Cached { get; set; } = true;
    }
}
