/*
 * Data point with high, low and average values for one time, whose equality uses time, high, low
 * and units.
 */
namespace CybeTra.Core.Models.Charts
{
    public class RangeDataPoint : DataPoint
    {
        /// <summary>
        /// The point's own value is the average; the label, when given, is the text shown for it.
        /// </summary>
        public RangeDataPoint(DateTime dateTime, double? high, double? low, double? average, string units, bool prediction, string displayFormat, string label = null)
            : base(dateTime, average, units, displayFormat, prediction: prediction, tooltipDisplayValue: label)
        {
            High = high;
            Low = low;
            Average = average;
        }

        public double? Average { get; }
        public double? High { get; }
        public double? Low { get; }

        /// <summary>
        /// Average and the prediction flag are not compared, so points that differ only in those
        /// count as equal; a plain DataPoint never equals a RangeDataPoint here.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var rangeDataPointObject = obj as RangeDataPoint;

            if (rangeDataPointObject != null
                && rangeDataPointObject.DateTime.Equals(DateTime)
                && rangeDataPointObject.High.Equals(High)
                && rangeDataPointObject.Low.Equals(Low)
                && rangeDataPointObject.Units.Equals(Units))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Units are left out of the hash, though Equals compares them; equal points still hash
        /// alike because they share time, high and low.
        /// </summary>
        public override int GetHashCode() => (DateTime, High, Low).GetHashCode();
    }
}
