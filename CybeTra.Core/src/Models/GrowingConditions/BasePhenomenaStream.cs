/*
 * Holds a serialisable phenomena stream in which only Id and PhenomenaId are stored. The type,
 * type id and type name are worked out from PhenomenaId each time they are read, and are left out
 * of JSON.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Models.API.ResponseData.Plantings;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.Locations;

namespace CybeTra.Core.Models.GrowingConditions
{
    public class BasePhenomenaStream : BindableBase, IPhenomenaStream
    {
        public string Id { get; set; }

        public string PhenomenaId { get; set; }

        [JsonIgnore]
        public PhenomenaType PhenomenaType => PhenomenaTypeId.ToPhenomenaType();

        /// <summary>
        /// This is derived from PhenomenaId, and PhenomenaType is derived from it in turn, so all
        /// three derived values follow PhenomenaId.
        /// </summary>
        [JsonIgnore]
        public string PhenomenaTypeId => PhenomenaId.ToPhenomenaTypeId();

        [JsonIgnore]
        public string PhenomenaTypeName => PhenomenaStreamHelpers.RetrievePrefixByPhenomenaId(PhenomenaId);
    }
}
