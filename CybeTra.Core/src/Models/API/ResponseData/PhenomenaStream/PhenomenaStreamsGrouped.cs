/*
 * Stream list tagged with its group id and with cache and emptiness flags. Unlike the other stream
 * lists, Cached starts false and has no JsonIgnore.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream
{
    public class PhenomenaStreamsGrouped : List<PhenomenaStream>, ICacheable, Models.Interfaces.IEmpty
    {
        public static PhenomenaStreamsGrouped Empty => new PhenomenaStreamsGrouped { IsEmpty = true };

        public bool IsEmpty { get; set; }

        [JsonIgnore]
        public string PhenomenaStreamGroupId { get; set; }

        public bool Cached { get; set; }
    }
}
