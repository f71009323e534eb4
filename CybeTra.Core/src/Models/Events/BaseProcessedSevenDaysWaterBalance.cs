/*
 * Prism events carrying processed water balance points; the next and past seven-day subclasses
 * give subscribers separate channels with one payload type.
 */
using System.Collections.Generic;
using Prism.Events;
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.Core.Models.Events;

public class BaseProcessedSevenDaysWaterBalance : PubSubEvent<List<IDataPoint>>
{ }

public class ProcessedNextSevenDaysWaterBalance : 
	BaseProcessedSevenDaysWaterBalance
{ }

public class ProcessedPastSevenDaysWaterBalance :
	BaseProcessedSevenDaysWaterBalance
{
	
}
