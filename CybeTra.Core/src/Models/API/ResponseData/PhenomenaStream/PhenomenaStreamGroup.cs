/*
 * Models a phenomena stream group that lists only the IDs of its streams, plus the owning company
 * ID and an IsEmpty marker for the blank placeholder.
 */
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    public class PhenomenaStreamGroup : BasePhenomenaStreamGroup, IEmpty {
        /// <summary>
        /// The placeholder gets an empty list instead of null, so callers can enumerate
        /// PhenomenaStreams without a null check.
        /// </summary>
        public static PhenomenaStreamGroup Empty => new() {PhenomenaStreams = new List<PhenomenaStreamIdOnly>(), IsEmpty = true,};

        public string CompanyId { get; set; }
        public bool IsEmpty { get; set; }
        public List<PhenomenaStreamIdOnly> PhenomenaStreams { get; set; }

        public class PhenomenaStreamIdOnly {
            public string PhenomenaStreamId { get; set; }
        }
    }
}
