/*
 * Predictions chart whose AggregateSeries picks one series to summarize, and whose overridden
 * setters re-announce the derived properties each time a source series is replaced. The
 * parameterless CreateNewChartSeries returns an AggregateChartSeries, so the series it creates can
 * be read back as IAggregateChartSeries.
 */
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.Core.Models.Charts
{
    public class PredictionsChartWithTotal : PredictionsChart
    {
        /// <summary>
        /// Full means exactly seven points with no null value; it is false when AggregateSeries is
        /// null.
        /// </summary>
        public bool IsFullSeries => AggregateSeries?.DataPoints?.Count == 7 && AggregateSeries.DataPoints.All(dp => dp.Value != null);

        /// <summary>
        /// Priority is secondary predictions, then secondary actuals, then primary predictions,
        /// each chosen only if it holds exactly seven points; failing all three, primary actuals
        /// are used at any count. For example, secondary predictions with six points and secondary
        /// actuals with seven picks the secondary actuals. The as cast gives null if the chosen
        /// series is not an IAggregateChartSeries.
        /// </summary>
        public IAggregateChartSeries AggregateSeries
        {
            get
            {
                if (SecondarySeriesPredictions != null && SecondarySeriesPredictions.DataPoints.Count == 7)
                    return SecondarySeriesPredictions as IAggregateChartSeries;

                if (SecondarySeries != null && SecondarySeries.DataPoints.Count == 7)
                    return SecondarySeries as IAggregateChartSeries;

                if (PrimarySeriesPredictions != null && PrimarySeriesPredictions.DataPoints.Count == 7)
                    return PrimarySeriesPredictions as IAggregateChartSeries;

                return PrimarySeries as IAggregateChartSeries;
            }
        }

        public string Units => AggregateSeries?.Units;

        public override IChartSeries PrimarySeries
        {
            get => base.PrimarySeries;
            set
            {
                // Reference comparison skips base assignment and notifications when the same
                // series object is set again.
                if (value != PrimarySeries)
                {
                    base.PrimarySeries = value;
                    RaisePropertyChanged(nameof(AggregateSeries));
                    RaisePropertyChanged(nameof(IsFullSeries));
                    RaisePropertyChanged(nameof(Units));
                }
            }
        }

        public override IChartSeries SecondarySeries
        {
            get => base.SecondarySeries;
            set
            {
                if (value != SecondarySeries)
                {
                    base.SecondarySeries = value;
                    RaisePropertyChanged(nameof(AggregateSeries));
                    RaisePropertyChanged(nameof(IsFullSeries));
                    RaisePropertyChanged(nameof(Units));
                }
            }
        }

        public override IChartSeries SecondarySeriesPredictions
        {
            get => base.SecondarySeriesPredictions;
            set
            {
                if (value != SecondarySeriesPredictions)
                {
                    base.SecondarySeriesPredictions = value;
                    RaisePropertyChanged(nameof(AggregateSeries));
                    RaisePropertyChanged(nameof(IsFullSeries));
                    RaisePropertyChanged(nameof(Units));
                }
            }
        }

        /// <summary>
        /// Unlike the other overridden setters, this one raises no Units notification.
        /// </summary>
        public override IChartSeries PrimarySeriesPredictions
        {
            get => base.PrimarySeriesPredictions;
            set
            {
                if (value != PrimarySeriesPredictions)
                {
                    base.PrimarySeriesPredictions = value;
                    RaisePropertyChanged(nameof(AggregateSeries));
                    RaisePropertyChanged(nameof(IsFullSeries));
                }
            }
        }

        protected override IChartSeries CreateNewChartSeries() => new AggregateChartSeries();
    }
}
