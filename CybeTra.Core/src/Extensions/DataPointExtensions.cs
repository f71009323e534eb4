using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Extensions
{
    public static class DataPointExtensions
    {
        /// <summary>
        /// The lowest value (a range point's low counts), rounded down to the interval when one is
        /// given; null when no point has a value.
        /// </summary>
        public static double? GetMinValue(this List<IDataPoint> dataPoints, double? interval = null)
        {
            var minValue = dataPoints?.SelectMany(PlottedValues).Min();
            return interval.HasValue ? minValue.ToNearestLowerMultipleOfInterval(interval.Value) : minValue;
        }

        /// <summary>
        /// The highest value (a range point's high counts), rounded up to the interval when one is
        /// given; null when no point has a value.
        /// </summary>
        public static double? GetMaxValue(this List<IDataPoint> dataPoints, double? interval = null)
        {
            var maxValue = dataPoints?.SelectMany(PlottedValues).Max();
            return interval.HasValue ? maxValue.ToNearestUpperMultipleOfInterval(interval.Value) : maxValue;
        }

        /// <summary>
        /// The sum of the values, missing ones counting as zero, rounded to the given decimals.
        /// </summary>
        public static double SumValues(this List<IDataPoint> dataPoints, int decimals)
        {
            return Math.Round(dataPoints?.Sum(dataPoint => dataPoint?.Value ?? 0) ?? 0, decimals);
        }

        /// <summary>
        /// E.g. 7.3 with interval 5 gives 5, and -8 gives -10. Null stays null.
        /// </summary>
        public static double? ToNearestLowerMultipleOfInterval(this double? value, double interval)
        {
            if (!value.HasValue)
            {
                return null;
            }

            // Decimal arithmetic keeps multiples of fractional intervals (0.1, 0.2) exact.
            var decimalInterval = (decimal)interval;
            return (double)(Math.Floor((decimal)value.Value / decimalInterval) * decimalInterval);
        }

        /// <summary>
        /// E.g. 12 with interval 5 gives 15, and 10 stays 10. Null stays null.
        /// </summary>
        public static double? ToNearestUpperMultipleOfInterval(this double? value, double interval)
        {
            if (!value.HasValue)
            {
                return null;
            }

            var decimalInterval = (decimal)interval;
            return (double)(Math.Ceiling((decimal)value.Value / decimalInterval) * decimalInterval);
        }

        /// <summary>
        /// True when there is no series yet or its points differ from the given ones, in order.
        /// </summary>
        public static bool HasDifferentData(this IChartSeries chartSeries, List<IDataPoint> dataPoints, IDiagnosticsService diagnosticsService = null)
        {
            try
            {
                if (chartSeries?.DataPoints is null || dataPoints is null)
                {
                    return true;
                }

                return !chartSeries.DataPoints.SequenceEqual(dataPoints);
            }
            catch (Exception exception)
            {
                diagnosticsService?.TrackError(exception);
                return true;
            }
        }

        /// <summary>
        /// A copy of the point with the same time, values and shown text; false for no point.
        /// </summary>
        public static bool TryClone(this DataPoint dataPoint, out DataPoint clonedDataPoint)
        {
            clonedDataPoint = dataPoint switch
            {
                null => null,
                RangeDataPoint rangeDataPoint => new RangeDataPoint(rangeDataPoint.DateTime, rangeDataPoint.High, rangeDataPoint.Low,
                    rangeDataPoint.Average, rangeDataPoint.Units, rangeDataPoint.Prediction, null, rangeDataPoint.TooltipDisplayValue),
                _ => new DataPoint(dataPoint.DateTime, dataPoint.Value, dataPoint.Units, null, dataPoint.Angle, dataPoint.Probability,
                    dataPoint.Prediction, dataPoint.TooltipDisplayValue, dataPoint.ShowDataMarker, dataPoint.WindDirectionCompass)
            };

            if (clonedDataPoint != null)
            {
                clonedDataPoint.ShowTrackball = dataPoint.ShowTrackball;
            }

            return clonedDataPoint != null;
        }

        /// <summary>
        /// Adds empty points at the start and the end of the chart's range (in site time) when the
        /// data does not reach them, so the axis always spans the whole range. A boundary at or
        /// after now is a prediction, except on past-24-hour charts. An empty list stays empty.
        /// </summary>
        public static void InsertStartAndEndRangeDataPoints(this List<IDataPoint> dataPoints, DateTimeOffset nowUtc, DateTimeOffset start, DateTimeOffset end,
            string units, string displayFormat, ITimeZoneService timeZoneService, bool isRangeDataPoint, bool isPast24HDataPoints, IUserDataManager userDataManager)
        {
            if (dataPoints is null || dataPoints.Count == 0)
            {
                return;
            }

            var startSiteTime = timeZoneService.ConvertUtcToSiteTime(start.UtcDateTime, userDataManager.SiteTimeZoneId);
            var endSiteTime = timeZoneService.ConvertUtcToSiteTime(end.UtcDateTime, userDataManager.SiteTimeZoneId);

            if (startSiteTime.HasValue && dataPoints.Min(dataPoint => dataPoint.DateTime) > startSiteTime.Value)
            {
                dataPoints.Insert(0, CreateEmptyDataPoint(startSiteTime.Value, !isPast24HDataPoints && start >= nowUtc, units, displayFormat, isRangeDataPoint));
            }

            if (endSiteTime.HasValue && dataPoints.Max(dataPoint => dataPoint.DateTime) < endSiteTime.Value)
            {
                dataPoints.Add(CreateEmptyDataPoint(endSiteTime.Value, !isPast24HDataPoints && end >= nowUtc, units, displayFormat, isRangeDataPoint));
            }
        }

        private static IDataPoint CreateEmptyDataPoint(DateTime dateTime, bool prediction, string units, string displayFormat, bool isRangeDataPoint)
        {
            var dataPoint = isRangeDataPoint
                ? new RangeDataPoint(dateTime, null, null, null, units, prediction, displayFormat)
                : new DataPoint(dateTime, null, units, displayFormat, prediction: prediction);
            // A boundary point has no reading to show.
            dataPoint.ShowTrackball = false;
            return dataPoint;
        }

        private static IEnumerable<double?> PlottedValues(IDataPoint dataPoint)
        {
            return dataPoint is RangeDataPoint rangeDataPoint
                ? new[] { rangeDataPoint.Low, rangeDataPoint.High, rangeDataPoint.Value }
                : new[] { dataPoint?.Value };
        }
    }
}
