/*
 * Wraps the readings for a stream group and supplies a blank placeholder (Empty) and a copy method
 * (Clone). Clone gives each copy its own list and its own reading wrappers. The reading data,
 * metadata and phenomena inside those wrappers stay shared with the source, so changing them in
 * one is visible in the other.
 */
using Newtonsoft.Json;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    public class PhenomenaStreamGroupReadings : IPhenomenaStreamGroupReadings
    {
        [JsonIgnore]
        public static PhenomenaStreamGroupReadings Empty => new()
        {
            IsEmpty = true,
            Readings = new List<PhenomenaStreamReadings>()
        };
        public IReadOnlyCollection<PhenomenaStreamReadings> Readings { get; set; }

        [JsonIgnore]
        public bool IsEmpty { get; set; }

        /// <summary>
        /// Starts from a MemberwiseClone, so IsEmpty and Cached are copied as they are. It then
        /// replaces Readings with a new list built from new PhenomenaStreamReadings objects. Each
        /// new object copies only Data, Metadata and Phenomena. TileType, PhenomenaStreamGroupId
        /// and NormalisedPhenomena keep their default values in the copy.
        /// </summary>
        public PhenomenaStreamGroupReadings Clone()
        {
            var clone = (PhenomenaStreamGroupReadings)MemberwiseClone();
            var readingsList = new List<PhenomenaStreamReadings>();
            // When Readings is null the method returns null instead of a copy, so callers must
            // handle a null result.
            if (Readings == null)
            {
                return null;
            }
            foreach (var reading in Readings)
            {
                var readingClone = new PhenomenaStreamReadings()
                {
                    Data = reading.Data,
                    Metadata = reading.Metadata,
                    Phenomena = reading.Phenomena
                };
                readingsList.Add(readingClone);
            
            }

            clone.Readings = readingsList;
            return clone;
        }
        
        [JsonIgnore]
        public bool Cached { get; set; } = true;
    }
}
