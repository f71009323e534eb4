/*
 * Holds shared growing-conditions state as Rx BehaviorSubjects, so each subscriber gets the
 * current value at once and then every later OnNext. Values start at the past-seven-days segment,
 * empty stream lists and false flags.
 */
using System.Collections.Generic;
using System.Reactive.Subjects;
using CybeTra.Core.Common;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.DataStores;

public class GrowingConditionsDataStore : IGrowingConditionsDataStore
{
    public BehaviorSubject<GrowingConditionsSegments> CurrentlySelectedSegment { get; } = new(GrowingConditionsSegments.PastSevenDays);

    /// <summary>
    /// This has a setter, so assigning a new subject leaves existing subscribers on the old
    /// instance.
    /// </summary>
    public BehaviorSubject<ICollection<IPhenomenaStreamWithMetadata>> PhenomenaStreams { get; set; } = new(new List<IPhenomenaStreamWithMetadata>());

    public BehaviorSubject<ICollection<IPhenomenaStreamWithMetadata>> OneEightyPhenomenaStreams { get; set; } = new(new List<IPhenomenaStreamWithMetadata>());

    public BehaviorSubject<bool> IsShowingDailyCharts { get; } = new(false);

    public BehaviorSubject<bool> HasEtcReadings { get; } = new(false);

    public BehaviorSubject<bool> HasMultipleLeafWetnessReadings { get; } = new(false);
}
