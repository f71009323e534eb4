/*
 * Splits one list of data points into actual readings and predictions, and feeds them into paired
 * series (primary, secondary, tertiary), each pair having its own predictions series. The three
 * public Populate methods only pick the target pair and forward to one private routine. That
 * routine bridges the two lines by copying the last actual point that has a value into the
 * predictions. It then works out shared axis bounds and replaces a series only when the new points
 * differ from the ones it already holds. Setters raise change notifications through SetProperty.
 */
using System.Reactive;
using CybeTra.Core.Common;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Models.Charts
{
    public class PredictionsChart : Chart
    {
        /// <summary>
        /// Starts true, so direction points count as present until a caller sets otherwise.
        /// </summary>
        private bool hasWindDirectionPoints = true;
        public bool HasWindDirectionPoints
        {
            get => hasWindDirectionPoints;
            set => SetProperty(ref hasWindDirectionPoints, value);
        }

        private IChartSeries primarySeriesPredictions;
        /// <summary>
        /// Virtual; PredictionsChartWithTotal overrides it to also raise notifications for its
        /// derived properties.
        /// </summary>
        public virtual IChartSeries PrimarySeriesPredictions
        {
            get => primarySeriesPredictions;
            set => SetProperty(ref primarySeriesPredictions, value);
        }

        private IChartSeries secondarySeriesPredictions;
        /// <summary>
        /// Virtual for the same reason as PrimarySeriesPredictions.
        /// </summary>
        public virtual IChartSeries SecondarySeriesPredictions
        {
            get => secondarySeriesPredictions;
            set => SetProperty(ref secondarySeriesPredictions, value);
        }

        private IChartSeries tertiarySeriesPredictions;
        public IChartSeries TertiarySeriesPredictions
        {
            get => tertiarySeriesPredictions;
            set => SetProperty(ref tertiarySeriesPredictions, value);
        }

        /// <summary>
        /// Only this entry point passes isPast24HDataPoints through; the secondary and tertiary
        /// ones leave it false, so they add the bridging point whenever the other conditions hold.
        /// </summary>
        public void PopulatePrimaryActualsAndPredictionsSeries(List<IDataPoint> dataPoints, string units, double interval, double? forcedMinAxisValue = null, double? forcedMaxAxisValue = null, IDiagnosticsService diagnosticsService = null, bool isPast24HDataPoints = false, bool canSelectDataPoint = true)
        {
            PopulateActualsAndPredictionsSeries(SeriesToPopulate.Primary, dataPoints, units, interval, forcedMinAxisValue, forcedMaxAxisValue, diagnosticsService, isPast24HDataPoints, canSelectDataPoint);
        }

        public void PopulateSecondaryActualsAndPredictionsSeries(List<IDataPoint> dataPoints, string units, double interval, double? forcedMinAxisValue = null, double? forcedMaxAxisValue = null, IDiagnosticsService diagnosticsService = null, bool canSelectDataPoint = true)
        {
            PopulateActualsAndPredictionsSeries(SeriesToPopulate.Secondary, dataPoints, units, interval, forcedMinAxisValue, forcedMaxAxisValue, diagnosticsService, canSelectDataPoint: canSelectDataPoint);
        }

        public void PopulateTertiaryActualsAndPredictionsSeries(List<IDataPoint> dataPoints, string units, double interval, double? forcedMinAxisValue = null, double? forcedMaxAxisValue = null, IDiagnosticsService diagnosticsService = null, bool canSelectDataPoint = true)
        {
            PopulateActualsAndPredictionsSeries(SeriesToPopulate.Tertiary, dataPoints, units, interval, forcedMinAxisValue, forcedMaxAxisValue, diagnosticsService, canSelectDataPoint: canSelectDataPoint);
        }

        private void PopulateActualsAndPredictionsSeries(SeriesToPopulate seriesToPopulate, List<IDataPoint> dataPoints, string units, double interval, double? forcedMinAxisValue = null, double? forcedMaxAxisValue = null, IDiagnosticsService diagnosticsService = null, bool isPast24HDataPoints = false, bool canSelectDataPoint = true)
        {
            // The Prediction flag alone decides which list a point joins; each list keeps the
            // input order until it is sorted by DateTime when its series is built.
            var actuals = dataPoints.Where(p => !p.Prediction).ToList();
            var predictions = dataPoints.Where(p => p.Prediction).ToList();

            // This is the latest actual by DateTime that has a value, so trailing actuals with
            // null values never become the bridge.
            var lastPastDataPoint = actuals.OrderBy(p => p.DateTime).LastOrDefault(p => p.Value.HasValue);
            // The copy goes into predictions so the predicted line starts where the actual line
            // ends. It is skipped for past-24h data, and also when a prediction already sits at
            // that time, where it would be a duplicate.
            if (lastPastDataPoint != null &&
                !isPast24HDataPoints &&
                !predictions.Any(p => p.DateTime == lastPastDataPoint.DateTime))
            {
                (lastPastDataPoint as DataPoint).TryClone(out DataPoint clonedLastPast);
                // TryClone may leave the clone null, and then no bridge is added; the copy has its
                // trackball turned off, so only the original actual point shows one.
                if (clonedLastPast != null)
                {
                    clonedLastPast.ShowTrackball = false;
                    predictions.Add(clonedLastPast);
                }
            }

            // Forced bounds win; otherwise the bounds come from the min and max over every input
            // point, actual and predicted, passed through the interval-rounding extensions. On an
            // empty list, Min and Max over nullable values yield null.
            var minAxisValue = forcedMinAxisValue != null ? forcedMinAxisValue.Value : dataPoints.Min(p => p.Value).ToNearestLowerMultipleOfInterval(interval);
            var maxAxisValue = forcedMaxAxisValue != null ? forcedMaxAxisValue.Value : dataPoints.Max(p => p.Value).ToNearestUpperMultipleOfInterval(interval);

            // Each branch builds a new series only when HasDifferentData reports a change, so
            // unchanged data keeps the existing object and raises no notification. Both series of
            // a pair get the same bounds, so actuals and predictions share one axis.
            switch (seriesToPopulate)
            {
                case SeriesToPopulate.Primary:
                    if (PrimarySeries.HasDifferentData(actuals, diagnosticsService))
                        PrimarySeries = CreateNewChartSeries(actuals.OrderBy(p => p.DateTime).ToList(), interval, units, minAxisValue, maxAxisValue, canSelectDataPoint);

                    if (PrimarySeriesPredictions.HasDifferentData(predictions, diagnosticsService))
                        PrimarySeriesPredictions = CreateNewChartSeries(predictions.OrderBy(p => p.DateTime).ToList(), interval, units, minAxisValue, maxAxisValue, canSelectDataPoint);
                    break;

                case SeriesToPopulate.Secondary:
                    if (SecondarySeries.HasDifferentData(actuals, diagnosticsService))
                        SecondarySeries = CreateNewChartSeries(actuals.OrderBy(p => p.DateTime).ToList(), interval, units, minAxisValue, maxAxisValue, canSelectDataPoint);

                    if (SecondarySeriesPredictions.HasDifferentData(predictions, diagnosticsService))
                        SecondarySeriesPredictions = CreateNewChartSeries(predictions.OrderBy(p => p.DateTime).ToList(), interval, units, minAxisValue, maxAxisValue, canSelectDataPoint);
                    break;

                case SeriesToPopulate.Tertiary:
                    if (TertiarySeries.HasDifferentData(actuals, diagnosticsService))
                        TertiarySeries = CreateNewChartSeries(actuals.OrderBy(p => p.DateTime).ToList(), interval, units, minAxisValue, maxAxisValue, canSelectDataPoint);

                    if (TertiarySeriesPredictions.HasDifferentData(predictions, diagnosticsService))
                        TertiarySeriesPredictions = CreateNewChartSeries(predictions.OrderBy(p => p.DateTime).ToList(), interval, units, minAxisValue, maxAxisValue, canSelectDataPoint);
                    break;
            }
        }
    }
}
