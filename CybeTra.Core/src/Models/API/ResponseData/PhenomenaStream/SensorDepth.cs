/*
 * A depth given as a numeric value with its units string.
 */
namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream
{
    public class SensorDepth
    {
        public double Value { get; set; }

        public string Units { get; set; }
    }
}
