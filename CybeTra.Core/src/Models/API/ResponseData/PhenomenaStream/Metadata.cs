/*
 * Describes a stream's readings: the sensor depth, name, units and type text.
 */
namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    public class Metadata {
        public SensorDepth Depth { get; set; }
        public string Name { get; set; }
        public string Units { get; set; }
        public string Type { get; set; }
    }
}
