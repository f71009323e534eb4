/*
 * Builds wind charts from WindReadings: the primary pair from range points with low, high and
 * average values, and the secondary pair from plain points. PopulatePrimarySeries works out the
 * axis bounds and a direction flag and returns them through ref parameters.
 * PopulateSecondarySeries takes those same three values as inputs, so calling the primary method
 * first lets both pairs share one axis and merges the direction flag from both sources.
 */
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Models.Charts
{
    public class WindSpeedAndDirectionChart : PredictionsChart 
    {
        private bool isShowingTomorrow;
        public bool IsShowingTomorrow
        {
            get => isShowingTomorrow;
            set => SetProperty(ref isShowingTomorrow, value);
        }

        public bool PopulatePrimarySeries(
            WindReadings windReadings,
            DateTimeOffset dateStart,
            DateTimeOffset dataEnd,
            DateTimeOffset nowUtc,
            ITimeZoneService timeZoneService,
            IUserDataManager userDataManager,
            string unit,
            string displayFormat,
            ref double minAxisValue,
            ref double maxAxisValue,
            ref bool hasWindDirectionPoints,
            IDiagnosticsService diagnosticsService = null)
        {
            // Step of 5 units used to round the axis bounds, also forwarded as the series
            // interval.
            const double interval = 5;

            var dataPoints = windReadings.ToRangeDataPoints(dateStart, dataEnd, nowUtc, timeZoneService, userDataManager, unit, displayFormat);
            // When dataPoints is null, the ref outputs are left unchanged and the method returns
            // false.
            if (dataPoints != null)
            {
                var actuals = dataPoints.Where(p => !p.Prediction).ToList();
                var predictions = dataPoints.Where(p => p.Prediction).ToList();
                var combinedDataPoints = actuals.Concat(predictions).ToList();

                // Direction counts as present only with more than five points whose Angle is
                // nonzero: six such points gives true, five gives false.
                hasWindDirectionPoints = combinedDataPoints.Count(dp => dp.Angle != 0) > 5;

                // Only RangeDataPoint instances set the axis bounds; points of other types still
                // go into the series.
                var rangeDataPointArray = combinedDataPoints
                                            .OfType<RangeDataPoint>()
                                            .ToArray();

                // Min over nullable lows ignores nulls; if the rounded result is null, the lower
                // bound becomes 0.
                minAxisValue = rangeDataPointArray
                    .Min(p => p.Low)
                    .ToNearestLowerMultipleOfInterval(interval) ?? 0;

                // Highs are used when any exist, otherwise averages; a null result falls back to
                // 5, one interval.
                maxAxisValue = (rangeDataPointArray.Any(p => p.High != null) ?
                    rangeDataPointArray
                        .Max(p => p.High)
                        .ToNearestUpperMultipleOfInterval(interval) :
                     
                    rangeDataPointArray
                        .Max(p => p.Average)
                        .ToNearestUpperMultipleOfInterval(interval)) ??
                5;

                // The bounds are passed as forced values, so the shared routine does not recompute
                // them from the points' own values, which are the averages and could cut off highs
                // and lows.
                PopulatePrimaryActualsAndPredictionsSeries(
                    combinedDataPoints,
                    unit,
                    interval,
                    minAxisValue,
                    maxAxisValue,
                    diagnosticsService);
            }

            // An empty list still reaches the populate call above but returns false.
            return dataPoints != null && dataPoints.Any();
        }

        public bool PopulateSecondarySeries(
            WindReadings windReadings,
            DateTimeOffset dateStart,
            DateTimeOffset dataEnd,
            DateTimeOffset nowUtc,
            ITimeZoneService timeZoneService,
            IUserDataManager userDataManager,
            string unit,
            string displayFormat,
            double minAxisValue, 
            double maxAxisValue,
            bool hasWindDirectionPoints,
            IDiagnosticsService diagnosticsService = null)
        {
            const double interval = 5;

            var dataPoints = windReadings.ToDataPoints(dateStart, dataEnd, nowUtc, timeZoneService, userDataManager, unit, displayFormat);
            // Same test as the primary method: more than five points with a nonzero Angle.
            var combinedHasPointsFromKph = dataPoints.Count(dp => dp.Angle != 0) > 5;

            // Direction counts as present if either the primary range points or these points pass
            // the test.
            HasWindDirectionPoints = hasWindDirectionPoints || combinedHasPointsFromKph;

            // Reuses the primary bounds so both pairs sit on one axis.
            PopulateSecondaryActualsAndPredictionsSeries(
                dataPoints,
                unit,
                interval,
                minAxisValue,
                maxAxisValue,
                diagnosticsService);

            return dataPoints.Any();
        }
    }
}
