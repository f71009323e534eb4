/*
 * Wraps a raw coordinate array, which Location reads as longitude first, then latitude.
 */
namespace CybeTra.Core.Models.Locations
{
    public class LatLong
    {
        public double[] Coordinates { get; set; }
    }
}
