/*
 * Holds a latitude and longitude pair as plain settable doubles.
 */
namespace CybeTra.Core.Models.Locations
{
    public class Coordinates
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
