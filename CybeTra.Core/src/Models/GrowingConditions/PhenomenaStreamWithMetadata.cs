/*
 * Pairs a farm-returned phenomena with its normalised form and its metadata, and tags it with a
 * tile type and a stream group id. PhenomenaId and Depth are read through from the normalised
 * phenomena and the metadata rather than being stored.
 */
using Common.Phenomena.Interfaces;
using Common.Phenomena.Models;
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Interfaces;
using System.Diagnostics;

namespace CybeTra.Core.Models.GrowingConditions
{
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class PhenomenaStreamWithMetadata : IPhenomenaStreamWithMetadata, IPhenomenaStreamUniqueKeyAware
    {
        /// <summary>
        /// NormalisedPhenomena must be set before this is read, because it is dereferenced without
        /// a null check.
        /// </summary>
        public string PhenomenaId => NormalisedPhenomena.Id;

        public TileType TileType { get; set; }

        public string PhenomenaStreamGroupId { get; set; }

        /// <summary>
        /// Returns null when Metadata is absent.
        /// </summary>
        public SensorDepth Depth => Metadata?.Depth;

        // The phenomena as the farm returns it on its API,
        // i.e. without our value-added metadata.
        public Phenomena Phenomena { get; set; }

        public IPhenomena NormalisedPhenomena { get; set; }
        public API.ResponseData.PhenomenaStream.Metadata Metadata { get; set; }

        private string DebuggerDisplay => $"{TileType} | {PhenomenaId} | {Depth?.Value}";
    }
}
