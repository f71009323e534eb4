/*
 * Maps each chart data point to a solid brush from the shared colour resources. Order is kept, so
 * brushes align with points by index.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using CybeTra.Resources;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.Common.Helpers
{
    public static class WaterBalanceChartHelper
    {
        public static List<Brush> ConvertDataPointsToColors(List<IDataPoint> dataPoints)
        {
            var colorsList = new List<Brush>();

            // A null list yields an empty brush list rather than throwing.
            if (dataPoints != null)
            {
                foreach (var dataPoint in dataPoints)
                {
                    // A null Value counts as zero and so gets LightBlue like any non-negative
                    // value. Only negative values get BrandBlue.
                    if (dataPoint.Value.GetValueOrDefault() >= 0)
                    {
                        colorsList.Add(new SolidColorBrush((Color)(ResourceDictionaries.ColorResourcesDictionary["LightBlue"])));
                    }
                    else
                    {
                        colorsList.Add(new SolidColorBrush((Color)(ResourceDictionaries.ColorResourcesDictionary["BrandBlue"])));
                    }
                }
            }

            return colorsList;
        }
    }
}
