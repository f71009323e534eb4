/*
 * Pairs a chart with a nullable OADate value, both fixed at construction and read-only afterwards.
 */
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.Core.Models.GrowingConditions
{
    public class SelectedChartDataPoint
    {
        public SelectedChartDataPoint(IChart chart, double? oaDate)
        {
            Chart = chart;
            OADate = oaDate;
        }

        public IChart Chart { get; }

        public double? OADate { get; }
    }
}
