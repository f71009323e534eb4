/*
 * Sensor metric summary: the metric's id, code and name, past and forecast series as GeneralData
 * lists, and nullable today, forecast, rain probability and total values. Value and UtcTime give a
 * single timed value alongside the two series.
 */
using System;
using System.Collections.Generic;

namespace CybeTra.Core.Models.API.ResponseData.Plantings
{
    public class GeneralSensorData : BaseFarmApiResponse
    {
        public string ContextId { get; set; }

        public List<GeneralData> ForecastData { get; set; }

        public string Id { get; set; }

        public string MetricCode { get; set; }

        public int MetricId { get; set; }

        public string MetricName { get; set; }

        public List<GeneralData> PastData { get; set; }

        public double? TodayForecastRainProbabilityValue { get; set; }

        public double? TodayForecastValue { get; set; }

        public double? TodayValue { get; set; }

        public double? TotalForecastValue { get; set; }

        public double? TotalPastValue { get; set; }

        public DateTime? UtcTime { get; set; }

        public double? Value { get; set; }
    }
}
