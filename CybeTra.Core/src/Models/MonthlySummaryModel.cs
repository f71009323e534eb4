/*
 * Holds one month's summary for a bindable list: temperature and rain charts, threshold settings,
 * daily extremes with threshold flags, text summaries and the month's time range. Only the two
 * charts and the expanded state go through BindableBase.SetProperty and raise change
 * notifications. The remaining auto-properties notify nothing, so a bound view only picks up their
 * values as they stand when it reads them.
 */
using Prism.Mvvm;
using CybeTra.Core.Models.Charts;
using System;

namespace CybeTra.Core.Models
{
    public class MonthlySummaryModel : BindableBase
    {
        private PredictionsChart temperatureChart;
        public PredictionsChart TemperatureChart
        {
            get => temperatureChart;
            // SetProperty raises PropertyChanged only when the new chart differs from the stored
            // one.
            set => SetProperty(ref temperatureChart, value);
        }

        private PredictionsChart rainChart;
        public PredictionsChart RainChart
        {
            get => rainChart;
            set => SetProperty(ref rainChart, value);
        }

        public ThresholdParam Threshold { get; set; }

        private bool isItemExpanded;
        /// <summary>
        /// Notifies on change, so a bound view can expand or collapse the month's row.
        /// </summary>
        public bool IsItemExpanded
        {
            get => isItemExpanded;
            set => SetProperty(ref isItemExpanded, value);
        }

        public string MonthName { get; set; }

        public double? DailyMaxTemperature { get; set; }

        public bool IsDailyMaxTempThresholdReached { get; set; }

        public double? DailyMinTemperature { get; set; }

        public bool IsDailyMinTempThresholdReached { get; set; }

        public string TemperatureUnit { get; set; }

        public string RainSum { get; set; }

        public string RainUnit { get; set; }

        public string DaysAboveMaxThreshold { get; set; }

        public string DaysBelowMinThreshold { get; set; }

        public string MinMaxOfMaxTemperature { get; set; }

        public string MinMaxOfMinTemperature { get; set; }

        public string RainDaysAboveMaxThreshold { get; set; }

        public string MinMaxOfLongTermAvgTemperature { get; set; }

        public string RainSumOfLongTermAvgRain { get; set; }

        /// <summary>
        /// Start and end of the month as offsets, stored together as a named tuple.
        /// </summary>
        public (DateTimeOffset begin, DateTimeOffset end) MonthlyTimeRange { get; set; }
    }
}
