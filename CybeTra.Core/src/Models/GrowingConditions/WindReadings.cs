/*
 * Groups the wind direction, speed and gust reading sets into one settable container.
 */
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;

namespace CybeTra.Core.Models.GrowingConditions;

public class WindReadings
{
    public PhenomenaStreamReadings DirectionReadings { get; set; }
    public PhenomenaStreamReadings SpeedReadings { get; set; }
    public PhenomenaStreamReadings GustReadings { get; set; }
}
