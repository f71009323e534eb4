/*
 * Builds one gradient brush per data point, colouring its two ends against the monthly summary's
 * temperature thresholds. The result keeps the input's order and count, so brushes match points by
 * index.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using CybeTra.Core.Models;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;


namespace CybeTra.Common.Helpers
{
    public static class SparkChartHelper
    {
        public static List<Brush> ConvertDataPointsToGradients(List<IDataPoint> dataPoints, MonthlySummaryModel model)
        {
            var colorsList = new List<Brush>();
            double? maxThreshold = model.Threshold?.MaxTemp;
            double? minThreshold = model.Threshold?.MinTemp;
            // These colours carry over between iterations. A point that is not a RangeDataPoint
            // reuses the previous point's colours, starting from white, and every point stays
            // white when either threshold is missing.
            string bottomColor = "#FFFFFF", topColor = "#FFFFFF";

            foreach (var dataPoint in dataPoints)
            {
                if (dataPoint is RangeDataPoint rangeDataPoint && maxThreshold != null && minThreshold != null)
                {
                    // Both comparisons are inclusive, so a High equal to MaxTemp counts as above
                    // it. With thresholds 5 and 25, a range of 3 to 27 gets a red top and a blue
                    // bottom, while 10 to 27 is red at both ends.
                    var isHighAboveThreshold = rangeDataPoint.High >= maxThreshold;
                    var isLowBelowThreshold = rangeDataPoint.Low <= minThreshold;
                    // When a range crosses both thresholds, the bottom is blue and the top red;
                    // otherwise both ends take the same colour.
                    bottomColor = isLowBelowThreshold ? "#8ED4FC" : isHighAboveThreshold ? "#EB7A7A" : "#FFFFFF";
                    topColor = isHighAboveThreshold ? "#EB7A7A" : isLowBelowThreshold ? "#8ED4FC" : "#FFFFFF";
                }
                var gradient = new LinearGradientBrush
                {
                    GradientStops = new GradientStopCollection
                    {
                        new() { Offset = 0.0f, Color =  Color.FromArgb(topColor) },
                        new() { Offset = 1.0f, Color = Color.FromArgb(bottomColor) },
                    }
                };

                colorsList.Add(gradient);
            }

            return colorsList;
        }
    }
}
