/*
 * Sensor entry; End is typed object, so it can hold null or any shape, unlike the long Start.
 */
namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream
{
    public class PhenomenaStreamSensor
    {
        public object End { get; set; }

        public string SensorId { get; set; }

        public string SourceId { get; set; }

        public long Start { get; set; }
    }
}
