/*
 * Describes a precipitation band by lower and upper bounds, a range type and a percentage.
 */
using CybeTra.Core.Common;

namespace CybeTra.Core.Models
{
    public class PrecipitationRange
    {
        public double Lower { get; set; }
        public double Upper { get; set; }
        public PrecipitationRangeType Type { get; set; }
        public double Percentage { get; set; }
    }
}
