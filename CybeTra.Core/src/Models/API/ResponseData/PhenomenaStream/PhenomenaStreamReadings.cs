/*
 * Groups the readings of one stream with its metadata, its raw phenomena and a normalised
 * phenomena, the tile type and the group ID. Actuals, Predictions and Spf split Data by the end of
 * each reading's Type. They are rebuilt as new lists on every read and are not serialised.
 * PhenomenaId and Depth are read through NormalisedPhenomena and Metadata, so they are null when
 * those are null.
 */
using System.Diagnostics;
using Common.Phenomena.Interfaces;
using Newtonsoft.Json;
using CybeTra.Core.Common;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class PhenomenaStreamReadings : IPhenomenaStreamUniqueKeyAware {
        [JsonIgnore]
        public static PhenomenaStreamReadings Empty => new()
        {
            Data = new List<PhenomenaStreamReading>(),
            Metadata = new Metadata(),
            Phenomena = new global::Common.Phenomena.Models.Phenomena()
        };

        /// <summary>
        /// The match ignores case, so a Type of "HourlyActual" is included. A null Type is left
        /// out. Data must not be null, because Where throws on a null source.
        /// </summary>
        [JsonIgnore]
        public IReadOnlyCollection<PhenomenaStreamReading> Actuals =>Data.Where(r => r.Type?.ToLower().EndsWith("actual") ?? false).ToList();

        [JsonIgnore]
        public IReadOnlyCollection<PhenomenaStreamReading> Predictions => Data.Where(r =>  r.Type?.ToLower().EndsWith("prediction") ?? false).ToList();
        
        [JsonIgnore]
        public IReadOnlyCollection<PhenomenaStreamReading> Spf => Data.Where(r => r.Type?.ToLower().EndsWith("spf") ?? false).ToList();

        public IReadOnlyCollection<PhenomenaStreamReading> Data { get; set; }
        public Metadata Metadata { get; set; }
        public global::Common.Phenomena.Models.Phenomena Phenomena { get; set; }
        
        /// <summary>
        /// Comes from NormalisedPhenomena, not from Phenomena, so the two can differ.
        /// </summary>
        [JsonIgnore]
        public string PhenomenaId => NormalisedPhenomena?.Id;
        public TileType TileType { get; set; }
        public string PhenomenaStreamGroupId { get; set; }
        
        [JsonIgnore]
        public SensorDepth Depth => Metadata?.Depth;

        public IPhenomena NormalisedPhenomena { get; set; }
        
        private string DebuggerDisplay => $"{TileType} | {Phenomena.Name} | Readings {Data?.Count}";
    }
}
