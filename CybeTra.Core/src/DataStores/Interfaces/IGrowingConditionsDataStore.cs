/*
 * Exposes growing-conditions screen state as BehaviorSubjects, so each new subscriber at once
 * receives the latest segment, stream lists and display flags.
 */
using System.Collections.Generic;
using System.Reactive.Subjects;
using CybeTra.Core.Common;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.DataStores.Interfaces
{
    public interface IGrowingConditionsDataStore
    {
        BehaviorSubject<GrowingConditionsSegments> CurrentlySelectedSegment { get; }
        /// <summary>
        /// Has a setter, so assigning a new subject leaves existing subscribers attached to the old
        /// instance.
        /// </summary>
        BehaviorSubject<ICollection<IPhenomenaStreamWithMetadata>> PhenomenaStreams { get; set; }
        BehaviorSubject<ICollection<IPhenomenaStreamWithMetadata>> OneEightyPhenomenaStreams { get; set; }
        BehaviorSubject<bool> IsShowingDailyCharts { get; }
        BehaviorSubject<bool> HasEtcReadings { get; }
        BehaviorSubject<bool> HasMultipleLeafWetnessReadings { get; }
    }
}
