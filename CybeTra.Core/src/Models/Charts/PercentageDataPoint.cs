namespace CybeTra.Core.Models.Charts
{
    /// <summary>
    /// A point whose value is a percentage; a chart holding one uses a fixed 0 to 100 axis.
    /// </summary>
    public class PercentageDataPoint : DataPoint
    {
        public PercentageDataPoint(DateTime dateTime, double? value, string units, string displayFormat, bool prediction = false)
            : base(dateTime, value, units, displayFormat, prediction: prediction)
        {
        }
    }
}
