/*
 * Prism event that delivers a list of chart data points to subscribers.
 */
using System.Collections.Generic;
using Prism.Events;
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.Core.Models.Events;

public class ProcessSparkChartDataPointEvent : 
	PubSubEvent<List<IDataPoint>>
{
	
}
