/*
 * Retrieval parameters for day charts that add a tomorrow flag to the base actuals and predictions
 * settings. CloneAndUpdate builds a new instance in which every argument left null keeps the
 * current value. When showing tomorrow and a predictions start exists, the chart time range starts
 * there instead of at the base start.
 */
using System;
using CybeTra.Core.Common;

namespace CybeTra.Core.Models.Charts;

public class DayChartsPhenomenaStreamReadingsRetrievalParameters : PhenomenaStreamReadingsRetrievalParameters
{
	/// <summary>
	/// Whether we're in tomorrow or today mode - this is used to decide the time range for the chart.
	/// Will limit chart to tomorrow's predictions potentially, even if today's actuals continue to come in.
	/// </summary>
	public bool IsShowingTomorrow { get; set; }
	
	public DayChartsPhenomenaStreamReadingsRetrievalParameters(bool isShowingTomorrow,
		PhenomenaStreamReadingFrequency actualsFrequency,
		DateTimeOffset actualsStart,
		DateTimeOffset actualsEnd,
		PhenomenaStreamReadingFrequency predictionsFrequency = PhenomenaStreamReadingFrequency.Hourly,
		DateTimeOffset? predictionsStart = null,
		DateTimeOffset? predictionsEnd = null)
		: base(actualsFrequency, actualsStart, actualsEnd, predictionsFrequency, predictionsStart, predictionsEnd)
	{
		IsShowingTomorrow = isShowingTomorrow;
	}

	/// <summary>
	/// For example, CloneAndUpdate(isShowingTomorrow: true) copies every frequency and date and
	/// changes only the flag. Passing null cannot clear a predictions date, because it falls back
	/// to the existing one.
	/// </summary>
	public DayChartsPhenomenaStreamReadingsRetrievalParameters CloneAndUpdate(bool? isShowingTomorrow = null,
		PhenomenaStreamReadingFrequency? actualsFrequency = null,
		DateTimeOffset? actualsStart = null,
		DateTimeOffset? actualsEnd = null,
		PhenomenaStreamReadingFrequency? predictionsFrequency = null,
		DateTimeOffset? predictionsStart = null,
		DateTimeOffset? predictionsEnd = null)
	{
		// The base exposes the actuals window as Start and End, which feed back in as actualsStart
		// and actualsEnd.
		return new DayChartsPhenomenaStreamReadingsRetrievalParameters(
				isShowingTomorrow ?? IsShowingTomorrow,
				actualsFrequency ?? ActualsFrequency,
				actualsStart ?? Start,
				actualsEnd ?? End,
				predictionsFrequency ?? PredictionsFrequency,
					predictionsStart ?? PredictionsStart,
					predictionsEnd ?? PredictionsEnd);
	}
	
	public override (DateTimeOffset, DateTimeOffset) RetrieveChartDataPointTimeRange()
	{
		var timeRange = base.RetrieveChartDataPointTimeRange();
		// Only the start moves; the end of the base range is kept.
		if (IsShowingTomorrow && PredictionsStart.HasValue)
			timeRange.Item1 = PredictionsStart.Value;
		
		return timeRange;
	}
}
